/*
 * Creates and drives one embedded Lua interpreter for the game. Initialization builds the native
 * state, opens the standard libraries, registers C# callbacks as flat globals, grouped library
 * tables and named metatables, installs a custom module loader, and then optionally runs a startup
 * script. Calls into Lua use a push-then-call protocol: the instance PushArg overloads push values
 * and count them in nArgNum, and the instance CallFunc consumes and resets that count. The static
 * overloads work on a caller-supplied state pointer, count nothing, and leave the argument count
 * to the caller. Managed objects reach Lua as userdata that hold a GCHandle pointer and carry a
 * registered metatable, usually "View".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Game
{
	
	public class LuaState
	{
		/// <summary>
		/// Per-interpreter data: L is the native state pointer, pParam is the pointer handed to
		/// InitGlobal, nArgNum counts pending arguments, and stLuaObjectValue backs the result
		/// property.
		/// </summary>
		public class ST_LUA_THREAD
		{
			/// <summary>
			/// Number of arguments pushed by the instance PushArg overloads since the last instance
			/// CallFunc, which reads it as the argument count and resets it to zero.
			/// </summary>
			public int nArgNum;
			
			public System.IntPtr L 			= System.IntPtr.Zero;
			public System.IntPtr pParam 	= System.IntPtr.Zero;

			public lua.SLuaObjectValue stLuaObjectValue = new lua.SLuaObjectValue();
		}
		
		/// <summary>
		/// Null until InitGlobal succeeds and again after Release, so a non-null value means the
		/// interpreter exists. A second InitGlobal returns false while it is set.
		/// </summary>
		ST_LUA_THREAD m_luaThread;
		public LuaState()
		{
	
		}


		
		public LuaState.ST_LUA_THREAD GetLuaState()
		{
			return m_luaThread;
		}
		

		
		/// <summary>
		/// Builds the interpreter, then runs the script text that ResourceManager returns for
		/// lua_path. Any exception is logged and turned into false. If the script fails, the state
		/// stays created, so a later init call also returns false until Release runs.
		/// </summary>
		public bool InitFromFile(string lua_path)
		{
			try
			{
				if(!InitGlobal(IntPtr.Zero))
					return false;
				
				if(!LoadLuaFileBFS(lua_path))
					return false;
				
			}
			catch(Exception e ){
				
				CLogger.Log("InitFromFile error "+e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same as InitFromFile, but the script comes straight from luaStr through LuaDoString.
		/// </summary>
		public bool InitFromString(string luaStr)
		{
			try
			{
				if(!InitGlobal(IntPtr.Zero))
					return false;
				
				if(!LuaDoString(luaStr))
					return false;

			}
			catch(Exception e ){
				
				CLogger.Log("Init Lua error!\n"+ e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Creates and registers the interpreter without running any script. Code can then be run
		/// later with LuaDoString or LuaDoStringFromFile.
		/// </summary>
		public bool InitGlobal()
		{
			try
			{
				if(!InitGlobal(IntPtr.Zero))
					return false;
			}
			catch(Exception e ){
				
				CLogger.Log("Init Lua error!\n"+ e);
				return false;
			}
			return true;
		}

		
		/// <summary>
		/// The holder is allocated before InitLuaState because that method stores the native
		/// pointer into it. The loader is installed last because addLuaLoader reads
		/// package.loaders, which exists only after luaL_openlibs has run.
		/// </summary>
		private bool InitGlobal(IntPtr pParam)
		{
			if(m_luaThread !=null)
			{
				return false;
			}
			m_luaThread = new ST_LUA_THREAD();
			m_luaThread.pParam 			= pParam;
			
			if(!InitLuaState())
				return false;

			InitLuaCLib();
			CLogger.Log("add Load===================>" );
			addLuaLoader(m_luaThread.L,lua_loader);
			return true;
		}
		
		/// <summary>
		/// Does nothing when not initialized. Clearing the field after lua_close lets InitGlobal
		/// build a fresh state on this same object.
		/// </summary>
		public void Release()
		{
			if(m_luaThread== null)
			{
				return;
			}
			lua.lua_close( m_luaThread.L );
			m_luaThread = null;
		}
		
		
		private bool InitLuaState()
		{
			m_luaThread.L = lua.lua_open();
			
			lua.luaL_openlibs( m_luaThread.L );
			
			return true;
		}
		
		
		private bool RegCFunctions()
		{
			
			return true;
		}
		/// <summary>
		/// Static, so it is shared by every LuaState. isInitGlobalFun makes sure it is filled only
		/// once, because Dictionary.Add throws on a duplicate key if a second instance tries to add
		/// the same names.
		/// </summary>
		public static Dictionary<string,lua.lua_CFunction> globalCFun = new Dictionary<string, lua.lua_CFunction>();
		public static bool isInitGlobalFun = false;
		private static UIGame uigame = new UIGame();
		/// <summary>
		/// Registration reuses one dictionary in stages. Each LoadCLib call turns every current
		/// entry into a field of the named global table, so the Clear between groups keeps one
		/// group's functions out of the next. Within a group, keys must be unique because Add
		/// throws on duplicates.
		/// </summary>
		private void InitLuaCLib()
		{

			Dictionary<string ,lua.lua_CFunction> dCLib = new Dictionary<string, lua.lua_CFunction>();

			// 游戏逻辑
	
			
			LoadCFun(uigame.LoadGameLua());

			

			dCLib.Add("AWTweenGetVector3",		LuaGame.AWTweenGetVector3);
			dCLib.Add("AWTweenSetInitPos",		LuaGame.AWTweenSetInitPos);
			dCLib.Add("AMTShowNextDialog",		LuaGame.ShowNextDialog);

			dCLib.Add("GetText",				LuaGame.GetText);

			dCLib.Add("GameObjectFindTransform",	LuaGame.GameObjectFindTransform);
			dCLib.Add("V2",							LuaGame.V2);
			dCLib.Add("VC",							LuaGame.VC);

			dCLib.Add("VR",							LuaGame.VR);
			

			dCLib.Add("LoadTexture2D",				LuaGame.LoadTexture2D);

			dCLib.Add("AMTSetTopCamera",		LuaGame.AMTSetTopCamera);
			dCLib.Add("AMTSetTopCameraZero",		LuaGame.AMTSetTopCameraZero);

			dCLib.Add("GameObjectFindCamera",	LuaGame.GameObjectFindCamera);
			dCLib.Add("GameObjectFind",			LuaGame.GameObjectFind);
			dCLib.Add("GameFind",				LuaGame.GameObjectFind);
			dCLib.Add("V3",						LuaGame.v3);
			dCLib.Add("SetGameTime",			LuaGame.SetGameTime);
			dCLib.Add("GetGameTime",			LuaGame.GetGameTime);
			dCLib.Add("ToGenerateCurve",		LuaGame.ToGenerateCurve);
			dCLib.Add("ToList",					LuaGame.ToList);
			dCLib.Add("ToHash",					LuaGame.ToHash);
			dCLib.Add("CheckLongSize",			LuaGame.CheckLongSize);
			dCLib.Add("Instance",				LuaGame.Instance);


			dCLib.Add("SplitString",		LuaGame.SplitString);




			dCLib.Add("GOSetActive",		LuaGame.GOSetActive);
			dCLib.Add("DeleteAllSubGameObject",		LuaGame.DeleteAllSubGameObject);
			dCLib.Add("SendHttpByGet",		LuaGame.SendHttpByGet);
			dCLib.Add("SendHttpByPost",		LuaGame.SendHttpByPost);
			dCLib.Add("getDeviceID",		LuaGame.getDeviceID);
			dCLib.Add("DeleteGameObject",		LuaGame.DeleteGameObject);
			dCLib.Add("FindGameComponent",		LuaGame.FindGameComponent);
			
			dCLib.Add("FindGameObject",		LuaGame.FindGameObject);
			dCLib.Add("GetParent",			LuaGame.GetParent);
			dCLib.Add("AddGameObject",		LuaGame.AddGameObject);
			dCLib.Add("AddGameObjectXYLayer",		LuaGame.AddGameObjectXYLayer);
			
			dCLib.Add("AddGameObjectLayer",		LuaGame.AddGameObjectLayer);
			dCLib.Add("FindObject",		LuaGame.FindObject);
			dCLib.Add("DeleteObject",		LuaGame.DeleteObject);
			dCLib.Add("SetPlayTweenValue",		LuaGame.SetGameObjectChildValue);
			dCLib.Add("SetPlayTweensValue",		LuaGame.SetGameObjectChildsValue);
			dCLib.Add("SetPlayTweenValue_MainRoleBtn",		LuaGame.SetPlayTweenValue_MainRoleBtn);
			dCLib.Add("SetCurrentPlayerCharacterPassiveSkill",LuaGame.SetCurrentPlayerCharacterPassiveSkill);              	
			dCLib.Add("SetCurrentPlayerCharacterPassiveSkillRemove",LuaGame.SetCurrentPlayerCharacterPassiveSkillRemove);              	

			//角色控制器3D旋转
			dCLib.Add("SetGameObject3DRotate",		LuaGame.SetGameObject3DRotate);

			dCLib.Add("AddAnimitorControllerToUI",		LuaGame.AddAnimitorControllerToUI);
			
			dCLib.Add("AddEffectToUI",		LuaGame.AddEffectToUI);
			dCLib.Add("AddEffectToUI02",	LuaGame.AddEffectToUI02);
			dCLib.Add("PlayUIEffect",LuaGame.PlayUIEffect);
			
			dCLib.Add("CreateColor",		LuaGame.CreateColor);
			
			
			dCLib.Add("LoadLocalData",		LuaGame.LoadLocalData);
			dCLib.Add("SaveLocalData",		LuaGame.SaveLocalData);
			
			dCLib.Add("GetGameBossHeadTask",		LuaGame.GetGameBossHeadTask);
			
			dCLib.Add("ResumeGameByNewTask",		LuaGame.ResumeGameByNewTask);
			
			dCLib.Add("Getm_CurrentCount",HUD_BossStatePanel.Getm_CurrentCount);
			
			dCLib.Add("DeleteBattle",				LuaGame.DeleteBattle);
			dCLib.Add("Clear_BattlePlay",			LuaGame.Clear_BattlePlay);
			 

			dCLib.Add("SetScore",DRClickRanking.SetScore);         	

			dCLib.Add("onPayMany", TalkingDataGA.onPayMany);           	
            dCLib.Add("SettingGaiming", TalkingDataGA.onPayMany);        

            dCLib.Add("SetRoleEffect", LuaGame.SetRoleEffect);
            
			
			// Everything added since the start of this method becomes a plain global, for example
			// a Lua call GetText(...).
			LoadCFun(dCLib );
			
			// Clearing here is required, or EventFetch below would also pick up every global
			// registered above.
			dCLib.Clear();
			
			// 事件分派
			dCLib.Add("AddEvent",		LuaGame.AddEvent);
			dCLib.Add("DeleteEvent",	LuaGame.DeleteEvent);
			dCLib.Add("SendEvent",	LuaGame.SendEvent);
			dCLib.Add("SendNetEvent",	LuaGame.SendNetEvent);
			// Lua reaches these as fields of one table, for example EventFetch.SendEvent(...).
			LoadCLib("EventFetch",dCLib);
			
			dCLib.Clear();
			
			// 计时时间
			dCLib.Add("UpdateFunction",		DHTimerManager.UpdateFunction);
			dCLib.Add("StopFunction",		DHTimerManager.StopFunction);
			LoadCLib("TimeManager",dCLib);
			
			dCLib.Clear();
			
			// 游戏动画
			dCLib.Add("DoMoveTo",		LuaGame.DoMoveTo);
			dCLib.Add("DoPathMoveTo",		LuaGame.DoPathMoveTo);

			dCLib.Add("DoRotationTo",		LuaGame.DoRotationTo);
			
			dCLib.Add("DoScaleTo",		LuaGame.DoScaleTo);
			
			LoadCLib("DOTween",dCLib);
			
			dCLib.Clear();
			
			dCLib.Add("IntEncrypt",		LuaGame.IntEncrypt);
			dCLib.Add("FloatEncrypt",		LuaGame.FloatEncrypt);
			dCLib.Add("StringEncrypt",		LuaGame.StringEncrypt);
			
			dCLib.Add("IntDecrypt",			LuaGame.IntDecrypt);
			dCLib.Add("FloatDecrypt",		LuaGame.FloatDecrypt);
			dCLib.Add("StringDecrypt",		LuaGame.StringDecrypt);
			
			LoadCLib("Obscured",dCLib);
			
			dCLib.Clear();
			
			dCLib.Add("CreateDatabase", 		LuaGame.CreateDatabase);
			dCLib.Add("CreateTable",	LuaGame.CreateTable);
			dCLib.Add("AddTableRow",	LuaGame.AddTableRow);
			
			dCLib.Add("TableRowCount",	LuaGame.TableRowCount);
			dCLib.Add("GetTableRowIndex",	LuaGame.GetTableRowIndex);
			dCLib.Add("GetTableData",	LuaGame.GetTableData);
			
			dCLib.Add("FindTableData",	LuaGame.FindTableData);
			dCLib.Add("SetRowDataOfIndex",	LuaGame.SetRowDataOfIndex);
			dCLib.Add("SetRowDataOfFind",	LuaGame.SetRowDataOfFind);
			dCLib.Add("RemoveTableRow",	LuaGame.RemoveTableRow);
			
			dCLib.Add("RemoveTableRowOfFind",	LuaGame.RemoveTableRowOfFind);
			dCLib.Add("RemoveTable",	LuaGame.RemoveTable);
			LoadCLib("MMDB",dCLib);
			
			dCLib.Clear();
			
			dCLib.Add("add",			Luai64.LAdd);
			dCLib.Add("sub",			Luai64.LSub);
			dCLib.Add("mul",			Luai64.LMul);
			dCLib.Add("div",			Luai64.LDiv);
			dCLib.Add("equal",			Luai64.LEqual);
			dCLib.Add("morethan",		Luai64.LMorethan);
			// 大数-处理
			LoadCLib("long",dCLib);
			
			dCLib.Clear();
			
			// tcpclient
			dCLib.Add("TcpConnect",		LuaGame.TcpConnect);
		
			dCLib.Add("SendMessage",		LuaGame.SendMessage);
			

			LoadCLib("TcpClient",dCLib);
			
			dCLib.Clear();
			
			// ppList
			dCLib.Add("SetInt",LuaGame.SetInt);
			dCLib.Add("GetInt",LuaGame.GetInt);          	
			dCLib.Add("SetFloat",LuaGame.SetFloat);          	
			dCLib.Add("GetFloat",LuaGame.GetFloat);          	
			dCLib.Add("SetString",LuaGame.SetString);          	
			dCLib.Add("GetString",LuaGame.GetString);     

			dCLib.Add("HasKey",LuaGame.HasKey);         	
			dCLib.Add("DeleteKey",LuaGame.DeleteKey);         	
			dCLib.Add("DeleteAll",LuaGame.DeleteAll);         	
			dCLib.Add("Save",LuaGame.Save);       
			
			LoadCLib("PlayerPrefs",dCLib);
			dCLib.Clear();
			
			dCLib.Add("Length",LuaGame.Length);       
			dCLib.Add("Position",LuaGame.Position);       
			dCLib.Add("ReadUTF",LuaGame.ReadUTF);       		
			dCLib.Add("ReadBoolean",LuaGame.ReadBoolean);       
			dCLib.Add("ReadByte",LuaGame.ReadByte);       		
			dCLib.Add("ReadDouble",LuaGame.ReadDouble);       
			dCLib.Add("ReadFloat",LuaGame.ReadFloat);       
			dCLib.Add("ReadInt",LuaGame.ReadInt);       		
			dCLib.Add("ReadLong",LuaGame.ReadLong);       	
			dCLib.Add("ReadShort",LuaGame.ReadShort);       
			
			// These readers become methods in the ReadByteArray metatable rather than fields of a
			// global table.
			LoadReadByteArray( dCLib);
			
			
			dCLib.Clear();
		


			
			// Length and Position are added again because the dictionary was cleared. The reader
			// and writer metatables both get them.
			dCLib.Add("Length",LuaGame.Length);       
			dCLib.Add("Position",LuaGame.Position);       
			dCLib.Add("WriteUTF",LuaGame.WriteUTF);       		
			dCLib.Add("WriteBoolean",LuaGame.WriteBoolean);       
			dCLib.Add("WriteByte",LuaGame.WriteByte);       		
			dCLib.Add("WriteDouble",LuaGame.WriteDouble);       
			dCLib.Add("WriteFloat",LuaGame.WriteFloat);       
			dCLib.Add("WriteInt",LuaGame.WriteInt);       		
			dCLib.Add("WriteLong",LuaGame.WriteLong);       	
			dCLib.Add("WriteShort",LuaGame.WriteShort);       
			
			LoadWriteByteArray(dCLib);

		
			dCLib.Clear();



			

			
			dCLib.Add("LoadGroup",LuaUIManager.UILoadXML);
			dCLib.Add("FindGroup",LuaUIManager.UIFindGroup);
			dCLib.Add("ScreenWidth",LuaUIManager.UIScreenWidth);
			dCLib.Add("ScreenHeight",	LuaUIManager.UIScreenHeight);
			dCLib.Add("ShowLoading",	LuaUIManager.ShowLoading);
			dCLib.Add("HideLoading",	LuaUIManager.HideLoading);
			dCLib.Add("AddChildren",	LuaUIManager.UIAddChildren);
			dCLib.Add("LoadingTimeOut",	LuaUIManager.LoadingTimeOut);
			dCLib.Add("ShowMessageBox",	LuaUIManager.ShowMessageBox);
			dCLib.Add("ShowMessageBoxWithPrompt",	LuaUIManager.ShowMessageBox);
			dCLib.Add("OnMessageBox",	LuaUIManager.OnMessageBox);
			
			dCLib.Add("GetWidgetInfo",	LuaUIManager.GetWidgetInfo);
			dCLib.Add("UpdateUIAnchorTranform",	LuaUIManager.UpdateUIAnchorTranform);
			
			//UI表现特效

			dCLib.Add("MoveTo",	LuaUIManager.MoveTo);
			dCLib.Add("RotationTo",	LuaUIManager.RotationTo);
			dCLib.Add("AlphaTo",	LuaUIManager.AlphaTo);
			dCLib.Add("ScaleTo",	LuaUIManager.ScaleTo);
			
			dCLib.Add("ClearAction",	LuaUIManager.ClearAction);
			
			dCLib.Add("GetUIAtlas",	LuaUIManager.GetUIAtlas);
			
			dCLib.Add("CGExit2",	CGLogic.CGExit2);		
			
			dCLib.Add("PauseLuaData",	IngameWindow_Pause.PauseLuaData);		
			dCLib.Add("FailLuaData",	GameOverItmeShow.FailLuaData);	

			LoadCLib("UI",dCLib);
			
			dCLib.Clear();
			
			// The dictionary was just cleared, so AMTween becomes an empty global table.
			LoadCLib("AMTween",dCLib);
			dCLib.Clear();
			
			// ffi
			dCLib = LuaFFILib.OpenFFILib();
			LoadCLib("cs",dCLib);
			
			dCLib.Clear();
			
			lua.libopen_pb(m_luaThread.L);
			
			// The View metatable must exist before any push that looks it up with
			// luaL_getmetatable.
			LoadViewFun();


			
			dCLib.Clear();
				if(!isInitGlobalFun)
				{
					isInitGlobalFun = true;
					globalCFun.Add("GetWriteStream", UiLogic.GetWriteStream);
					globalCFun.Add("GetReadStream", UiLogic.GetReadStream);
					globalCFun.Add("SetLocalPosition", UiLogic.SetLocalPosition);
					globalCFun.Add("SetPosition",UiLogic.SetPosition);
					
					globalCFun.Add("GetLocalPosition", UiLogic.GetLocalPosition);
					globalCFun.Add("GetLocalPositionX", UiLogic.GetLocalPositionX);
					globalCFun.Add("GetLocalPositionY", UiLogic.GetLocalPositionY);
					globalCFun.Add("GetPositionX", UiLogic.GetPositionX);
					globalCFun.Add("GetPositionY", UiLogic.GetPositionY);	
					

					
					globalCFun.Add("ScrollViewInstance", UiLogic.ScrollViewInstance);
					globalCFun.Add("ScrollViewDeleteObject", UiLogic.ScrollViewDeleteObject);
					globalCFun.Add("Setoffset", UiLogic.Setoffset);
				}





			dCLib.Add("Start",	LuaUIManager.UILoadXML);
			dCLib.Add("CGExit2",	CGLogic.CGExit2);		
		}
		
		/// <summary>
		/// Builds a new table and stores each entry as a C closure with one upvalue, its zero-based
		/// position in enumeration order. The stack before lua_settable is [table, key, closure],
		/// so the table sits at -3. For example, EventFetch gets AddEvent with upvalue 0 and
		/// DeleteEvent with upvalue 1. lua_setglobal then pops the table into the global libname.
		/// </summary>
		public void LoadCLib(string libname,Dictionary<string,lua.lua_CFunction> dCLib)
		{
			lua.lua_newtable(m_luaThread.L);
			
			int i =0;
			foreach (KeyValuePair<string,lua.lua_CFunction> kvp  in dCLib )
			{
				lua.lua_pushstring(m_luaThread.L,kvp.Key);
				lua.lua_pushnumber(m_luaThread.L,i++);
				lua.lua_pushcclosure(m_luaThread.L,kvp.Value,1);
				
				lua.lua_settable(m_luaThread.L,-3);
			}
			
			lua.lua_setglobal(m_luaThread.L,libname);
		}
		
		/// <summary>
		/// Runs a chunk of source text. Returns false if there is no interpreter or if
		/// luaL_dostring reports a nonzero status; in that case the message from lua.geterror is
		/// logged.
		/// </summary>
		public bool LuaDoString(string str)
		{
			if(m_luaThread==null)
			{
				return false;
			}
			
			int iRet = lua.luaL_dostring(m_luaThread.L,str);
			
			if(iRet!=0)
			{
				string strErr = lua.geterror(m_luaThread.L); 
				CLogger.LogError(strErr);
				return false;
			}
			
			return true;
		}


		/// <summary>
		/// Loads the text through ResourceManager. Null or empty content is reported as a missing
		/// file before anything reaches Lua.
		/// </summary>
		public bool LuaDoStringFromFile(string filePath)
		{
			if(m_luaThread==null || string.IsNullOrEmpty(filePath))
			{
				return false;
			}

			string str = UI.ResourceManager.GetInstance().loadData( filePath);
			if(string.IsNullOrEmpty(str))
			{
				CLogger.Log("File "+filePath + "not found");

				return false;
			}
			int iRet = lua.luaL_dostring(m_luaThread.L,str);
			
			if(iRet!=0)
			{
				string strErr = lua.geterror(m_luaThread.L); 
				CLogger.LogError(strErr);
				return false;
			}
			
			return true;
		}
		
		private bool InitLuaGlobalValue()
		{
			
			return true;
		}
		
		private bool InitLuaGlobalFunction()
		{
			string str = "function LOG"+
				"( fmt, ...) XCLOG( string.format(fmt, unpack(arg))) end";
			
			return LuaDoString(str);
		}
		
		/// <summary>
		/// The script loader used by InitFromFile. A load or run error is logged and gives false.
		/// </summary>
		private bool LoadLuaFileBFS(string lua_path)
		{
			if(m_luaThread==null)
			{
				return false;
			}
			
			string str  = UI.ResourceManager.GetInstance().loadData( lua_path);
			
			int iRet = lua.luaL_dostring(m_luaThread.L,str);
			
			if(iRet!=0)
			{
				string strErr = lua.geterror(m_luaThread.L); 
				CLogger.LogError(strErr);
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Each entry is pushed as a plain C function with no upvalue and stored as a global under
		/// its key. A missing interpreter or an empty dictionary makes it a no-op.
		/// </summary>
		private void LoadCFun(Dictionary<string,lua.lua_CFunction> dCLib)
		{
			if(m_luaThread==null)
			{
				return ;
			}
			
			if(dCLib.Count ==0)
			{
				return ;
			}
			
			foreach (KeyValuePair<string,lua.lua_CFunction> kvp  in dCLib )
			{
				lua.lua_pushcfunction(m_luaThread.L,kvp.Value);
				lua.lua_setglobal(m_luaThread.L, kvp.Key);
			}
		}


	
		/// <summary>
		/// Calls the func.
		/// </summary>
		/// <param name="func">Func.</param>
		/// <param name="returnNum">Return number.</param>
		public void CallFunc(string func, int returnNum = 0)
		{

			/* push functions and arguments */
			lua.lua_getglobal(m_luaThread.L, func);  /* function to be called */
			// Arguments were pushed before the function was fetched, so the stack ends with
			// a1..aN, f. The count is cleared here so that a missing or failing function cannot
			// carry a stale count into the next call.
			int m_nargNum = m_luaThread.nArgNum;
			m_luaThread.nArgNum = 0;


				// With N=2 the stack is [a1, a2, f]. lua_insert at -1-2 = -3 gives [f, a1, a2],
				// which is the layout lua_pcall needs. Up to returnNum results are then left on
				// the stack for the Pop helpers to read.
				if(lua.lua_isfunction(m_luaThread.L, -1 ))
				{
					lua.lua_insert(m_luaThread.L,-1- m_nargNum);
					int error = lua.lua_pcall(m_luaThread.L, m_nargNum, returnNum, 0);
					
					if (error!=0)
					{
						CLogger.LogError(lua.geterror(m_luaThread.L));
					}
				}
				else
				{
					// If the name is not a function, the fetched value plus N arguments are
					// removed, but only when the stack is at least that deep.
					if(lua.lua_gettop(m_luaThread.L) >= m_nargNum +1)
					{
						lua.lua_pop(m_luaThread.L,m_nargNum+1);
						CLogger.Log("cannot findPath lua function: "+func );
					}
				}			
		}
		
		public lua.SLuaObjectValue result
		{
			get{
				return m_luaThread.stLuaObjectValue;
			}
		}


		
		/// <summary>
		/// The int is pushed as a Lua number and counted for the next CallFunc. It is silently
		/// ignored if no interpreter exists.
		/// </summary>
		public void PushArg(int arg)
		{
			if(m_luaThread==null)
			{
				return;
			}
			
			lua.lua_pushnumber( m_luaThread.L, arg);
			m_luaThread.nArgNum++;
		}


		/// <summary>
		/// This and the next two helpers read the value at index -1, the last result CallFunc left.
		/// Nothing here removes it from the stack.
		/// </summary>
		public string PopString()
		{
			return lua.IntPtr2String(lua.lua_tostring( m_luaThread.L,-1));
		}


	
		public double PopDouble()
		{
			return lua.lua_tonumber( m_luaThread.L,-1);
		}

	
		/// <summary>
		/// lua_toboolean yields 1 for every value except false and nil, so a number 0 or an empty
		/// string also reads as true.
		/// </summary>
		public bool PopBoolean()
		{
			return lua.lua_toboolean( m_luaThread.L,-1) == 1;
		}


	
		public void PushArg(bool arg)
		{
			if(m_luaThread==null)
			{
				return;
			}
			
			lua.lua_pushboolean( m_luaThread.L, arg? 1 :0);
			
			m_luaThread.nArgNum++;
		}
		
		public void PushArg(float arg)
		{
			if(m_luaThread==null)
			{
				return;
			}
			
			lua.lua_pushnumber( m_luaThread.L, arg);
			
			m_luaThread.nArgNum++;
		}
		
		public  void PushArg(string arg)
		{
			if(m_luaThread == null)
			{
				return;
			}
			
			lua.lua_pushstring(  m_luaThread.L, arg );
			
			m_luaThread.nArgNum++;
		}
		
		public void PushArg(Dictionary<int,float> arg)
		{
			if(m_luaThread==null)
			{
				return;
			}

			lua.lua_pushtable(m_luaThread.L,arg);
			
			m_luaThread.nArgNum++;
		}
		

		
		/// <summary>
		/// A non-null arg must be a UnityEngine.Object, or the cast throws. It is wrapped in a
		/// luaData with its class name, and a GCHandle to that wrapper is copied into pointer-sized
		/// userdata marked with the View metatable, whose __index, __newindex, __eq and __gc go to
		/// UiLogic. A null arg pushes nil, and both paths count as one argument.
		/// </summary>
		public void PushArg(object arg,string type)
		{
			if(arg != null)
			{
				
				
				luaData t2 = new luaData();
				t2.obj = (UnityEngine.Object)arg;
				t2.calssName = type;
				
				
				GCHandle targetHandle = GCHandle.Alloc(t2);
				IntPtr targetPtr = GCHandle.ToIntPtr(targetHandle);
				lua.lua_newuserdata_ptr( m_luaThread.L, IntPtr.Size,ref targetPtr);
				lua.luaL_getmetatable( m_luaThread.L , "View");
				lua.lua_setmetatable( m_luaThread.L , -2);
			}
			else
			{
				lua.lua_pushnil( m_luaThread.L);
			}
			
			m_luaThread.nArgNum++;
			
			
		}
		/// <summary>
		/// Like PushArg(object, string), but the handle points at the object itself, without a
		/// luaData wrapper.
		/// </summary>
		public void pushArg_obj(object o)
		{
			GCHandle targetHandle = GCHandle.Alloc(o);
			IntPtr targetPtr = GCHandle.ToIntPtr(targetHandle);
			lua.lua_newuserdata_ptr( m_luaThread.L, IntPtr.Size,ref targetPtr);
			
			lua.luaL_getmetatable( m_luaThread.L , "View");
			lua.lua_setmetatable( m_luaThread.L , -2);
			
			
			m_luaThread.nArgNum++;
		}

		/// <summary>
		/// The static overloads push onto the given state and do not touch any nArgNum. The caller
		/// must track the count and pass it to the static CallFunc. A zero pointer makes them
		/// no-ops.
		/// </summary>
		public static void PushArg(int arg,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			
			lua.lua_pushnumber( L, arg);
		}
		
		
		/// <summary>
		/// This is an instance method: it is gated on this object being initialized, yet it pushes
		/// onto the L that is passed in.
		/// </summary>
		public  void PushArg(bool arg,System.IntPtr L)
		{
			if(m_luaThread==null)
			{
				return;
			}
			
			lua.lua_pushboolean( L, arg? 1 :0);
			
		}
		
		public static void PushArg(float arg,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			
			lua.lua_pushnumber( L, arg);
		}
		
		public static void PushArg(string arg,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			
			lua.lua_pushstring(  L, arg );
		}
		/// <summary>
		/// Pushes a 1-based array of the first length bytes as numbers; for example {0x10, 0x20}
		/// with length 2 becomes {[1]=16, [2]=32}. length must not exceed arg.Length, or indexing
		/// throws.
		/// </summary>
		public static void PushNetData(byte[] arg,int length,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			lua.lua_newtable(L);
			
			for (int i = 0; i <  length; i++) 
			{
				lua.lua_pushinteger(L,i+1);
				lua.lua_pushnumber(L,arg[i]);				
				lua.lua_settable(L,-3);
			}
		}
		
		/// <summary>
		/// The same as the overload above, but it always uses the whole array.
		/// </summary>
		public static void PushNetData(byte[] arg,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			
			lua.lua_newtable(L);
			
			for (int i = 0; i <  arg.Length; i++) 
			{
				lua.lua_pushinteger(L,i+1);
				lua.lua_pushnumber(L,arg[i]);				
				lua.lua_settable(L,-3);
			}
		}
		
		public static void PushArg(Dictionary<int,float> arg,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}

			lua.lua_pushtable(L,arg);
		}
		
		/// <summary>
		/// Creates no new userdata. It fetches the global thisGroupViewVar, expects it to be View
		/// userdata, follows its GCHandle to the existing luaData, and points that object at arg in
		/// place. The fetched userdata stays on the stack as the pushed value.
		/// </summary>
		public static void PushArg(object arg,string type,System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			if(arg != null)
			{
				lua.lua_getglobal(L,"thisGroupViewVar");
				IntPtr targetPtr = IntPtr.Zero;
				lua.luaL_checkudata_ptr(L,-1,"View",ref targetPtr);
				
				GCHandle targetHandle = GCHandle.FromIntPtr(targetPtr);
				luaData t2 =(luaData)targetHandle.Target;
				t2.obj = (UnityEngine.Object)arg;
				t2.calssName = type;
			}
			else
			{
				lua.lua_pushnil( L);
			}
			
		}
		
		/// <summary>
		/// Pushes a GCHandle to o as View userdata on the given state. Nothing is counted.
		/// </summary>
		public static void pushArg_obj(object o,IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
	
			GCHandle targetHandle = GCHandle.Alloc(o);
			IntPtr targetPtr = GCHandle.ToIntPtr(targetHandle);
			
			lua.lua_newuserdata_ptr(L, IntPtr.Size,ref targetPtr);
			
			lua.luaL_getmetatable( L , "View");
			lua.lua_setmetatable( L , -2);
			

		}
		
		
		/// <summary>
		/// Like the overload above, but it attaches the metatable registered under oName, which
		/// must already exist in the registry.
		/// </summary>
		public static void pushArg_obj(object o,string oName, System.IntPtr L)
		{
			if(L == System.IntPtr.Zero)
			{
				return;
			}
			
			GCHandle targetHandle = GCHandle.Alloc(o);
			IntPtr targetPtr = GCHandle.ToIntPtr(targetHandle);
			lua.lua_newuserdata_ptr(L, IntPtr.Size,ref targetPtr);
			
			lua.luaL_getmetatable( L , oName);
			lua.lua_setmetatable( L , -2);
		}



	

		
		// 调用G表的函数-静态版本
		/// <summary>
		/// Calls the func.
		/// </summary>
		/// <param name="func">Func.</param>
		/// <param name="L">L.</param>
		public static void CallFunc(string func, System.IntPtr L,int nArgNum)
		{
			/* push functions and arguments */
			lua.lua_getglobal(L, func);  /* function to be called */
			
			// The stack layout and the lua_insert step are the same as in the instance CallFunc.
			// No results are kept, and errors go directly to the Unity console.
			if(lua.lua_isfunction(L, -1 ))
			{
				lua.lua_insert(L,-1- nArgNum);
				int error = lua.lua_pcall(L, nArgNum, 0, 0);
				
				if (error!=0)
				{
					UnityEngine.Debug.LogError(lua.geterror(L));
				}
			
			}
			else
			{
				if(lua.lua_gettop(L) >= nArgNum + 1)
				{
					lua.lua_pop(L,nArgNum + 1);
					CLogger.Log("cannot findPath lua function: "+func );
				}
			}			
			
		}

		/// <summary>
		/// Puts func into package.loaders at slot 2 and moves the existing entries up one place.
		/// With 4 loaders the loop runs for i = 5, 4, 3, copying 4→5, 3→4 and 2→3, and then func
		/// fills slot 2. During the loop the stack is [package, loaders, func, copied value], so
		/// loaders is at -3 for lua_rawseti. The final lua_setfield and lua_pop leave the stack as
		/// it was before the call.
		/// </summary>
		private void addLuaLoader(IntPtr m_state, lua.lua_CFunction func)
		{  
			if (func == null) return;  
			lua.lua_getglobal(m_state, "package");
			
			lua.lua_getfield(m_state, -1, "loaders");  
			
			lua.lua_pushcfunction(m_state, func);  
			for (int i = lua.lua_objlen(m_state, -2) + 1; i > 2; --i)  
			{  
				lua.lua_rawgeti(m_state, -2, i - 1);  
				// we call lua_rawgeti, so the loader table now is at -3  
				lua.lua_rawseti(m_state, -3, i);  
			}  
			
			lua.lua_rawseti(m_state, -2, 2);  
			// set loaders into package  
			lua.lua_setfield(m_state, -2, "loaders");  
			
			lua.lua_pop(m_state, 1);
		} 
		/// <summary>
		/// Module loader called by require. The name given as argument 1 becomes "&lt;name&gt;.lua"
		/// and is resolved through DataCentre under "/files/". For example, require "ui.main" looks
		/// up "/files/ui.main.lua", and the dots are kept as they are. On success the compiled
		/// chunk is returned as the one result. On a load error the message is logged and no result
		/// is returned.
		/// </summary>
		[AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
		private static int lua_loader(  System.IntPtr  L)
		{
			string fileName = lua.IntPtr2String(lua.luaL_XXCheckString(L, 1));  
			lua.lua_getglobal(L, "package");  
			lua.lua_getfield(L, -1, "path");
			lua.lua_pop(L, 1);
			string filePath = string.Format("{0}.lua", fileName);  
			CLogger.Log("load lua==>"+filePath);
			string strTemp = Lua.DataCentre.GetFilePath("/files/"+filePath);

			int error = lua.luaL_loadbuffer_path(L, strTemp, filePath);  
			
			if (error!=0)  
			{  
				string strLog = lua.geterror(L);
				UnityEngine.Debug.LogError(strLog);
				return 0; /* library not found in this path */
			}  
			

			return 1;
			
		}  
		
		
		/// <summary>
		/// Option 2 is LUA_GCCOLLECT in the Lua 5.1 API, so this call runs one full collection
		/// cycle.
		/// </summary>
		public void LuaGC()
		{
			lua.lua_gc(m_luaThread.L,2,0);
		}
		
		private void LoadGroupFun(Dictionary<string,lua.lua_CFunction> dCLib)
		{
			if(m_luaThread==null)
			{
				return ;
			}
			
			if(dCLib.Count ==0)
			{
				return ;
			}
			
			lua.luaL_newmetatable(m_luaThread.L,"UIGroup");
			int i =0;
			foreach (KeyValuePair<string,lua.lua_CFunction> kvp  in dCLib )
			{
				lua.lua_pushstring(m_luaThread.L,kvp.Key);
				lua.lua_pushnumber(m_luaThread.L,i++);
				lua.lua_pushcclosure(m_luaThread.L,kvp.Value,1);
				
				lua.lua_settable(m_luaThread.L,-3);
			}
			lua.lua_pushstring(m_luaThread.L, "__index");
			lua.lua_pushvalue(m_luaThread.L, -2);  /* pushes the metatable */
			
			lua.lua_settable(m_luaThread.L, -3);
		}

		/// <summary>
		/// Registers the View metatable in the registry. The userdata pushed by PushArg(object,
		/// string) and pushArg_obj carries it, so field reads, writes, equality checks and
		/// collection of those objects are handled by the UiLogic callbacks.
		/// </summary>
		private void LoadViewFun()
		{
			if(m_luaThread == null )
			{
				return ;
			}
			
			lua.luaL_newmetatable(m_luaThread.L,"View");

			lua.lua_pushstring(m_luaThread.L, "__index");
			lua.lua_pushcfunction( m_luaThread.L, UiLogic.lua_index );
			
			lua.lua_settable(m_luaThread.L, -3);


			lua.lua_pushstring(m_luaThread.L, "__eq");
			lua.lua_pushcfunction( m_luaThread.L, UiLogic.Equal );
			lua.lua_settable(m_luaThread.L, -3);


			lua.lua_pushstring(m_luaThread.L, "__gc");
			lua.lua_pushcfunction( m_luaThread.L, UiLogic.DestoryCTest );
			lua.lua_settable(m_luaThread.L, -3);
			
			
			
			lua.lua_pushstring(m_luaThread.L, "__newindex");
			lua.lua_pushcfunction( m_luaThread.L, UiLogic.lua_newindex );
			
			lua.lua_settable(m_luaThread.L, -3);
		}
		/// <summary>
		/// Exposes a global ReadByteArray constructor and fills the ReadByteArray metatable with
		/// __gc and the reader methods, each a closure with its index as upvalue. Setting __index
		/// to the metatable itself, through the stack [mt, "__index", mt], lets userdata with this
		/// metatable call obj:ReadInt() and the other readers.
		/// </summary>
		private void LoadReadByteArray(Dictionary<string,lua.lua_CFunction> dCLib)
		{
			if(m_luaThread==null)
			{
				return ;
			}
			
			if(dCLib.Count ==0)
			{
				return ;
			}
			
			lua.lua_pushcfunction(m_luaThread.L,LuaGame.ReadByteArray_Constructor);
			lua.lua_setglobal(m_luaThread.L,"ReadByteArray");
			
			lua.luaL_newmetatable(m_luaThread.L,"ReadByteArray");

			lua.lua_pushstring(m_luaThread.L, "__gc");
			lua.lua_pushcfunction(m_luaThread.L,LuaGame.ReadByteArray_Release);
			
			lua.lua_settable(m_luaThread.L, -3);
			
			int i =0;
			foreach (KeyValuePair<string,lua.lua_CFunction> kvp  in dCLib )
			{
				lua.lua_pushstring(m_luaThread.L,kvp.Key);
				lua.lua_pushnumber(m_luaThread.L,i++);
				lua.lua_pushcclosure(m_luaThread.L,kvp.Value,1);
				
				lua.lua_settable(m_luaThread.L,-3);
			}
			
			lua.lua_pushstring(m_luaThread.L, "__index");
			
			lua.lua_pushvalue(m_luaThread.L, -2);  /* pushes the metatable */
			
			lua.lua_settable(m_luaThread.L, -3);
		}
		
		/// <summary>
		/// The writer counterpart: a global WriteByteArray constructor, plus a WriteByteArray
		/// metatable with __gc, the writer methods and __index set to the metatable itself.
		/// </summary>
		private void LoadWriteByteArray(Dictionary<string,lua.lua_CFunction> dCLib)
		{
			if(m_luaThread==null)
			{
				return ;
			}
			
			if(dCLib.Count ==0)
			{
				return ;
			}
			
			lua.lua_pushcfunction(m_luaThread.L,LuaGame.WriteByteArray_Constructor);
			lua.lua_setglobal(m_luaThread.L,"WriteByteArray");
			
			lua.luaL_newmetatable(m_luaThread.L,"WriteByteArray");
			
			lua.lua_pushstring(m_luaThread.L, "__gc");
			lua.lua_pushcfunction(m_luaThread.L,LuaGame.ReadByteArray_Release);
			
			lua.lua_settable(m_luaThread.L, -3);
			
			int i =0;
			foreach (KeyValuePair<string,lua.lua_CFunction> kvp  in dCLib )
			{
				lua.lua_pushstring(m_luaThread.L,kvp.Key);
				lua.lua_pushnumber(m_luaThread.L,i++);
				lua.lua_pushcclosure(m_luaThread.L,kvp.Value,1);
				
				lua.lua_settable(m_luaThread.L,-3);
			}
			
			lua.lua_pushstring(m_luaThread.L, "__index");
			
			lua.lua_pushvalue(m_luaThread.L, -2);  /* pushes the metatable */
			
			lua.lua_settable(m_luaThread.L, -3);
		}
	}
	
}
