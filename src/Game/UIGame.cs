/*
 * Exposes game, database, storage, time, audio and SDK operations to Lua as static callbacks that
 * read their arguments from the Lua stack and push results back. LoadGameLua builds the
 * name-to-callback table and returns it to its caller. Database access goes through opaque
 * userdata: LoadGameDB yields a connection handle, DBSelect turns it into a query handle, DBStep
 * moves through rows, the DBGet callbacks read columns by name and DBClose ends the query. Daily
 * sign-in state lives in PlayerPrefs keys shared by SaveDailyTime, ReadDailyDay, IsNewDayByDaily
 * and the two _CS helpers. The sound toggles keep their on/off state in PlayerPrefs strings.
 */
using UnityEngine;
using System.Collections.Generic;
using static Game.lua;
using Game;
using AOT;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
using System;
using Lua;



namespace  Game
{
	/// <summary>
	/// Each callback is static and carries MonoPInvokeCallback so native Lua code can call it under
	/// ahead-of-time compilation. The int it returns is the number of results Lua takes from the
	/// stack, as the lua_CFunction convention requires.
	/// </summary>
	public class UIGame : MonoBehaviour {

        /// <summary>
        /// The AudioSource on the SoundListener object, looked up on the first ClickEffect call and
        /// reused on later calls.
        /// </summary>
        private static AudioSource EffectSource;

        /// <summary>
        /// Maps each Lua-visible name to its callback. Dictionary.Add throws if a name is added
        /// twice, so every key must stay unique. Several Lua names differ from the C# method names,
        /// as in the SDK block where GamePayFunciton maps to IAPManagerToPay.
        /// </summary>
        public Dictionary<string, lua_CFunction> LoadGameLua()
        {
            Dictionary<string, lua_CFunction> luaFuncCfg = new Dictionary<string, lua_CFunction>();
            luaFuncCfg.Add("InitGamePlayerData", new lua_CFunction(UIGame.InitGamePlayerData));
            luaFuncCfg.Add("TestStartBattle", new lua_CFunction(UIGame.TestStartBattle));
            luaFuncCfg.Add("EquipUnMount", new lua_CFunction(UIGame.EquipUnMount));
            luaFuncCfg.Add("EquipMount", new lua_CFunction(UIGame.EquipMount));

            luaFuncCfg.Add("PlayBattle", new lua_CFunction(UIGame.PlayBattle));
            luaFuncCfg.Add("UnPlayBattle", new lua_CFunction(UIGame.UnPlayBattle));
            luaFuncCfg.Add("SwitchBattlePlayer", new lua_CFunction(UIGame.SwitchBattlePlayer));
            luaFuncCfg.Add("UpdateTalent", new lua_CFunction(UIGame.UpdateTalent));
            luaFuncCfg.Add("MountPet", new lua_CFunction(UIGame.MountPet));
            luaFuncCfg.Add("BattleBuyItem", new lua_CFunction(UIGame.BattleBuyItem));

            luaFuncCfg.Add("LoadGameDB", new lua_CFunction(UIGame.LoadGameDB));
            luaFuncCfg.Add("DBSelect", new lua_CFunction(UIGame.DBSelect));
            luaFuncCfg.Add("DBStep", new lua_CFunction(UIGame.DBStep));
            luaFuncCfg.Add("DBGetInt", new lua_CFunction(UIGame.DBGetInt));
            luaFuncCfg.Add("DBGetString", new lua_CFunction(UIGame.DBGetString));
            luaFuncCfg.Add("DBGetFloat", new lua_CFunction(UIGame.DBGetFloat));
            luaFuncCfg.Add("DBGetInt64", new lua_CFunction(UIGame.DBGetInt64));
            luaFuncCfg.Add("DBClose", new lua_CFunction(UIGame.DBClose));
            luaFuncCfg.Add("DBGameClose",new lua_CFunction(UIGame.DBGameClose));
		
			luaFuncCfg.Add("getStreamingAssetsPath",new lua_CFunction(UIGame.getStreamingAssetsPath));
	        luaFuncCfg.Add("getUpdatePath", new lua_CFunction(UIGame.getUpdatePath));


            luaFuncCfg.Add("SaveDailyTime", new lua_CFunction(UIGame.SaveDailyTime));
            luaFuncCfg.Add("IsNewDayByDaily", new lua_CFunction(UIGame.IsNewDayByDaily));
            luaFuncCfg.Add("GetNowOneIndex", new lua_CFunction(UIGame.GetNowOneIndex));

            luaFuncCfg.Add("ReadDailyDay", new lua_CFunction(UIGame.ReadDailyDay));
            luaFuncCfg.Add("WriteIntData", new lua_CFunction(UIGame.WriteIntData));
            luaFuncCfg.Add("ReadIntData", new lua_CFunction(UIGame.ReadIntData));
            luaFuncCfg.Add("IsDebug", new lua_CFunction(UIGame.IsDebug));
            luaFuncCfg.Add("IsNet", new lua_CFunction(UIGame.IsNet));

            luaFuncCfg.Add("ClickBGM", new lua_CFunction(UIGame.ClickBGM));
            luaFuncCfg.Add("ClickEffect", new lua_CFunction(UIGame.ClickEffect));

            luaFuncCfg.Add("GameQuit", new lua_CFunction(UIGame.GameQuit));
            luaFuncCfg.Add("GetDataTime", new lua_CFunction(UIGame.GetDataTime));
            luaFuncCfg.Add("GetGreenwichTime", new lua_CFunction(UIGame.GetGreenwichTime));
            luaFuncCfg.Add("GetGreenwichRandom", new lua_CFunction(UIGame.GetGreenwichRandom));


            //SDK接口
            luaFuncCfg.Add("GamePayFunciton", new lua_CFunction(UIGame.IAPManagerToPay));
            luaFuncCfg.Add("GameSetName", new lua_CFunction(UIGame.IAPManagerSetName));
            luaFuncCfg.Add("GameGetSeverRank", new lua_CFunction(UIGame.IAPManagerGetSeverRank));
            luaFuncCfg.Add("GameUpScore", new lua_CFunction(UIGame.IAPManagerUpScore));
            luaFuncCfg.Add("GameGetPlamId", new lua_CFunction(UIGame.IAPManagerGetPlamId));
            luaFuncCfg.Add("GameGetAbout", new lua_CFunction(UIGame.IAPManagerToGetGameAbout));
            luaFuncCfg.Add("Play2DAudioClip", new lua_CFunction(UIGame.Play2DAudioClip));

            luaFuncCfg.Add("GetBehaviorStatisticsManager", new lua_CFunction(UIGame.GetBehaviorStatisticsManager));
			luaFuncCfg.Add("IsMoreGame", new lua_CFunction(UIGame.IsMoreGame));
			luaFuncCfg.Add("ToMoreGame", new lua_CFunction(UIGame.ToMoreGame));
			// This entry binds directly to TalkingDataGA.onExit rather than to a method of this
			// class.
			luaFuncCfg.Add("SDKExitGame", new lua_CFunction(TalkingDataGA.onExit));


            return luaFuncCfg;
        }
		
		
		/// <summary>
		/// Takes the bought item id as a string argument, and int.Parse throws on text that is not
		/// an integer. Id 0 leaves everything unchanged. Any other id loads that id's passive
		/// skills onto every character in the player's character list.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
		public static int BattleBuyItem(System.IntPtr L)
		{
			
			int buyId = int.Parse(LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L,1)));
			if(buyId!=0)
			{
				Dictionary<uint ,DDPlayerCharacter > listDic = MonoSingleton<DDPlayer>.instance.characterList;
				foreach(KeyValuePair<uint,DDPlayerCharacter> de in listDic)
				{
					Singleton<DDGameDataParser>.instance.LoadPassiveskills(de.Value,buyId);	
				}	
			}			
			return 0;
		}
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int MountPet(System.IntPtr L)
        {
			// Lua numbers arrive as doubles, and the cast truncates toward zero, so 3.9 becomes
			// pet 3.
			int petId = (int)LuaDLL.lua_tonumber(L,1);
			MonoSingleton<DDPlayer>.instance.MountPet(petId);
			
            return 0;
        }
		
		/// <summary>
		/// Clears one equipment slot of character pid, where argument 2 is the index into
		/// IEquipList. UnMount runs on the old item before the slot is set to null, while the item
		/// can still be reached.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int EquipUnMount(System.IntPtr L)
        {
			uint pid = (uint)LuaDLL.lua_tonumber(L, 1);
			int zhuangbeiwei = (int)LuaDLL.lua_tonumber(L, 2);
			DDPlayerCharacter character = MonoSingleton<DDPlayer>.instance.GetCharacterAll(pid);

			IEquip oldIequip = character.IEquipList[zhuangbeiwei] as IEquip;
			if( oldIequip != null)
			{
				oldIequip.UnMount();
			}
			character.IEquipList[zhuangbeiwei] = null;
            return 0;
        }

		/// <summary>
		/// Replaces the item in a slot with a newly created one. The arguments are character id,
		/// slot index, equipment id and a prefab name string. The slot index serves both as the
		/// IEquipList index and, cast to DDEQUIPPART_, as the part passed to the factory, so the
		/// two numberings must match.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int EquipMount(System.IntPtr L)
        {

			uint pid = (uint)LuaDLL.lua_tonumber(L, 1);
			int zhuangbeiwei = (int)LuaDLL.lua_tonumber(L, 2);
			int equipid = (int)LuaDLL.lua_tonumber(L, 3);
			string strAnotherEquipPrefab = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 4));
			
			DDPlayerCharacter character = MonoSingleton<DDPlayer>.instance.GetCharacterAll(pid);

			IEquip oldIequip = character.IEquipList[zhuangbeiwei] as IEquip;
			if( oldIequip != null)
			{
				oldIequip.UnMount() ;
			}
			Debug.Log( "strAnotherEquipPrefab " + strAnotherEquipPrefab);
			// The equipment id is also passed in string form, so 1203 becomes "1203". The other
			// numeric arguments are fixed here.
			IEquip iequip = Singleton<DDGameDataParser>.instance.CreateEquipmentNew(equipid, 1, 0, 0, 0, strAnotherEquipPrefab,"" + equipid, (DDEQUIPPART_)zhuangbeiwei);
			// The old item was unmounted above, so the new one mounts and then takes over the
			// slot.
			iequip.Mount(character);
            character.IEquipList[zhuangbeiwei] = iequip;


            return 0;
        }

        /// <summary>
        /// Takes character pid out of the battle lineup through DDPlayer.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int UnPlayBattle(System.IntPtr L)
        {
            uint pid = (uint)LuaDLL.lua_tonumber(L, 1);
            MonoSingleton<DDPlayer>.instance.UnBattlePlayer(pid);
            return 0;
        }

        /// <summary>
        /// Hands the battle place of pid over to toPid through DDPlayer. Both ids arrive as Lua
        /// numbers truncated to uint.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int SwitchBattlePlayer(System.IntPtr L)
        {
            uint pid = (uint)LuaDLL.lua_tonumber(L, 1);
            uint toPid = (uint)LuaDLL.lua_tonumber(L, 2);

            MonoSingleton<DDPlayer>.instance.SwitchBattlePlayer(pid, toPid);
            return 0;
        }


        /// <summary>
        /// Sends character pid into battle. The optional second argument is the slot, and lua_type
        /// returns -1 (LUA_TNONE) when it was not passed.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int PlayBattle(System.IntPtr L)
        {
            uint pid = (uint)LuaDLL.lua_tonumber(L, 1);
            int position = -1;


            int type = LuaDLL.lua_type(L, 2);
            if (type == -1)
            {
                // With no slot given, the current slot index is checked only for the full case (3)
                // to log an error. ToBattlePlayer still receives -1 in this branch.
                position = MonoSingleton<DDPlayer>.instance.getNowSlotIndex();
                if (position == 3)
                {
                    CLogger.LogError("3个出战名额已经满了!!");
                }
                position = -1;
            }
            else
            {
                position = (int)LuaDLL.lua_tonumber(L, 2);
            }

            MonoSingleton<DDPlayer>.instance.ToBattlePlayer(position, pid);

            return 0;
        }
        /// <summary>
        /// Reads a ByteArray passed from Lua as a userdata holding a GCHandle. The layout is one
        /// int count, then count records of eleven ints each, then four trailing prop counts. Each
        /// record whose character is found has its base stats written into originalStats, followed
        /// by a skill update and InitHP.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int UpdateTalent(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            // lua_topointer_ptr recovers the pointer stored in the userdata. FromIntPtr turns it
            // back into the handle created with GCHandle.Alloc, and Target is the ByteArray.
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            ByteArray cba = (ByteArray)handle1.Target;


            ReadByteArray bb = new ReadByteArray(cba);

            // A count of 0 skips the loop and goes straight to the four trailing ints.
            int num = bb.ReadInt();

            for (int i = 0; i < num; i++)
            {

                int pId = bb.ReadInt();
                int hp = bb.ReadInt();
                int attack = bb.ReadInt();
                int criticalRate = bb.ReadInt();
                int fatalRate = bb.ReadInt();
                int skillValue = bb.ReadInt();
                int jinqian = bb.ReadInt();
                int score = bb.ReadInt();
                int exp = bb.ReadInt();
                int hp1 = bb.ReadInt();
                int attack1 = bb.ReadInt();
				// The two extra fields multiply the base values: hp 100 with hp1 2 becomes 100 *
				// (1 + 2) = 300. The scaled values are stored as Hp and MeleeAttack, while hp1 and
				// attack1 are also stored unscaled as hpadd and attackadd.
				hp *= 1 + hp1;
				attack *= 1 + attack1;
                DDPlayerCharacter character = MonoSingleton<DDPlayer>.instance.GetCharacterAll((uint)pId);
                // All eleven ints of the record were read before this lookup, so skipping an
                // unknown id keeps the stream aligned on the next record.
                if (character == null)
                {
                    CLogger.LogError("更新人物基本信息没找到这个人==>" + pId);
                    continue;
                }
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Hp, hp);
				character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.MeleeAttack, attack);
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Critical, criticalRate);
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.Fatal, fatalRate);
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.goldadd, jinqian);
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.scoreadd, score);
                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.expadd, exp);

                character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.hpadd, hp1);
				character.m_CharacterInfo.originalStats.SetStat(DDSTAT_.attackadd, attack1);
				

                // Receives the already scaled attack. InitHP runs after every stat of the record
                // has been set.
                Singleton<DDGameDataParser>.instance.UpdateStateSkill(character, pId, skillValue, attack);
                character.InitHP();

            }
			
			// These four ints follow the last record and are copied onto the matching GameManager
			// fields.
			int SpeedPropNum = bb.ReadInt();
            int ShieldNum = bb.ReadInt();
            int MagnetNum = bb.ReadInt();
            int EnergyNum = bb.ReadInt();
			Debug.Log("99999999999999999999999999999999999999999999999999999999999999999999999999999999999999999999 = " + ShieldNum);
			GameManager.getInstance().SpeedNum = SpeedPropNum;
			GameManager.getInstance().ShieldNum = ShieldNum;
			GameManager.getInstance().MagnetNum = MagnetNum;
			GameManager.getInstance().EnergyNum = EnergyNum;
            return 0;
        }

        /// <summary>
        /// Stores the battle id as OldBattleId before StartBattle runs, so the id is already
        /// recorded while the battle starts.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int TestStartBattle(System.IntPtr L)
        {
            int battleId = (int)LuaDLL.lua_tonumber(L, 1);
            GameManager.getInstance().OldBattleId = battleId;
            GameManager.getInstance().StartBattle(battleId);
            return 0;
        }

        /// <summary>
        /// Reads a ByteArray handed over as a GCHandle userdata, in this order: an int count, the
        /// PID, the prefab name via ReadUTF, and the level. The count is passed to LoadPlayerData
        /// as its third argument.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int InitGamePlayerData(System.IntPtr L)
        {

            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            ByteArray cba = (ByteArray)handle1.Target;

            ReadByteArray bb = new ReadByteArray(cba);
            int num = bb.ReadInt();


            PlayerModel data = new PlayerModel();
            data.PID = (uint)bb.ReadInt();
            data.prefab = bb.ReadUTF();
            data.Level = bb.ReadInt();

            MonoSingleton<DDPlayer>.instance.LoadPlayerData(data.PID, data, num);



            return 1;
        }

        /// <summary>
        /// Runs LoadGameData, then pushes the Reference connection to Lua as a userdata whose block
        /// holds a GCHandle pointer, tagged with the "View" metatable. DBSelect expects this
        /// userdata as its first argument.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int LoadGameDB(System.IntPtr L)
        {

            GameManager.getInstance().LoadGameData();


            string path = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));

            DBConnection connect = GameDB.instance.GetDBConnection(DDDBLIST_.Reference);


            // GCHandle.Alloc keeps the managed connection reachable through an unmanaged pointer.
            // The pointer is stored in a pointer-sized userdata and later recovered with
            // GCHandle.FromIntPtr.
            GCHandle g = GCHandle.Alloc(connect);
            IntPtr result = GCHandle.ToIntPtr(g);
            LuaDLL.lua_newuserdata_ptr(L, IntPtr.Size, ref result);
            LuaDLL.luaL_getmetatable(L, "View");
            LuaDLL.lua_setmetatable(L, -2);

            return 1;
        }

        /// <summary>
        /// Runs the SQL command in argument 2 on the connection userdata from LoadGameDB and
        /// returns the query as another GCHandle userdata. Passing a handle to any other type makes
        /// the cast throw InvalidCastException.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBSelect(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            DBConnection connect = (DBConnection)handle1.Target;
            string strCMD = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            SQLiteQuery squery = connect.GetQuary(strCMD);

            GCHandle g = GCHandle.Alloc(squery);
            IntPtr result = GCHandle.ToIntPtr(g);
            LuaDLL.lua_newuserdata_ptr(L, IntPtr.Size, ref result);
            LuaDLL.luaL_getmetatable(L, "View");
            LuaDLL.lua_setmetatable(L, -2);


            return 1;
        }

        /// <summary>
        /// Advances the query by one row and pushes true while a row is available, false at the
        /// end. The DBGet callbacks read from the row reached here.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBStep(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;
            if (squery.Step())
                LuaDLL.lua_pushboolean(L, 1);
            else
                LuaDLL.lua_pushboolean(L, 0);

            return 1;
        }

        /// <summary>
        /// Finds the column by name (argument 2) with GetOrdinal, then reads it as a 32-bit int.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBGetInt(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;

            string strValue = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            int value = squery.GetInt32(squery.GetOrdinal(strValue));

            LuaDLL.lua_pushinteger(L, value);

            return 1;
        }

        /// <summary>
        /// Uses the same column-by-name lookup and returns the value as a Lua string.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBGetString(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;

            string strValue = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            string value = squery.GetString(squery.GetOrdinal(strValue));

            LuaDLL.lua_pushstring(L, value);

            return 1;
        }
        /// <summary>
        /// Reads the named column as a float and pushes it as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBGetFloat(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;

            string strValue = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            float value = squery.GetFloat(squery.GetOrdinal(strValue));

            LuaDLL.lua_pushnumber(L, value);

            return 1;
        }
        /// <summary>
        /// Pushed as a decimal string rather than through lua_pushnumber. That call takes a double,
        /// which cannot hold every 64-bit integer above 2^53 exactly, so a value such as
        /// 9007199254740993 keeps all its digits only as text.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBGetInt64(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;

            string strValue = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            long value = squery.GetInt64(squery.GetOrdinal(strValue));

            LuaDLL.lua_pushstring(L, "" + value);

            return 1;
        }

        /// <summary>
        /// Closes the query userdata from DBSelect. The connection from LoadGameDB stays open until
        /// DBGameClose.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBClose(System.IntPtr L)
        {
            IntPtr r1 = IntPtr.Zero;
            LuaDLL.lua_topointer_ptr(L, 1, ref r1);
            GCHandle handle1 = GCHandle.FromIntPtr(r1);

            SQLiteQuery squery = (SQLiteQuery)handle1.Target;


            squery.Close();

            return 0;
        }
        /// <summary>
        /// Closes the Reference connection fetched again from GameDB, so this callback reads no Lua
        /// arguments.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int DBGameClose(System.IntPtr L)
        {
            DBConnection connect = GameDB.instance.GetDBConnection(DDDBLIST_.Reference);


            connect.Close();
            return 0;
        }
		
		/// <summary>
		/// Pushes Application.streamingAssetsPath as a string.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
		public static int getStreamingAssetsPath(System.IntPtr L)
		{
			LuaDLL.lua_pushstring(L,Application.streamingAssetsPath);

            return 1;
		}

        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GameQuit(System.IntPtr L)
        {
            Application.Quit();
            return 0;
        }
		
		/// <summary>
		/// Pushes Application.persistentDataPath as the update path.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int getUpdatePath(System.IntPtr L)
        {

            LuaDLL.lua_pushstring(L,Application.persistentDataPath);

            return 1;
        }
		/// <summary>
		/// Pushes the sign-in day to show, starting from the days since the first sign-in and
		/// raised to at least 1. When IsNewDayByDaily_CS(-1) returns 0 (no saved last date, or a
		/// last date that is neither today nor yesterday), the stored SingDays count is pushed
		/// instead.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int ReadDailyDay(System.IntPtr L)
        {

            int id1 = GetDayDiffFromFirstDayDaily_CS();
            Debug.Log("value eeeeee =======> " + id1);

            double value = id1 > 0 ? id1 : 1;

            int id = IsNewDayByDaily_CS(-1);
            Debug.Log("value rrr =======> " + value);

            // With no last date saved, IsNewDayByDaily_CS has just set SingDays to 1, so a first
            // launch reads 1.
            if (id == 0)
            {
                value = (double)PlayerPrefs.GetInt("UIGAME_Daily_Date_SingDays");
                Debug.Log("UIGAME_Daily_Date_SingDays    = "+value);
            }

            LuaDLL.lua_pushinteger(L, (int)value);
			CLogger.Log("value r===="+value);

            return 1;
        }

        /// <summary>
        /// Stores argument 2, truncated to int, under the PlayerPrefs key given in argument 1.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int WriteIntData(System.IntPtr L)
        {

            string value = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            int numbers = (int)LuaDLL.lua_tonumber(L, 2);

            PlayerPrefs.SetInt(value, numbers);
            return 1;
        }

        /// <summary>
        /// Argument 2 is the default returned when the key does not exist, so ReadIntData("coins",
        /// 0) gives 0 on a fresh install.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int ReadIntData(System.IntPtr L)
        {

            string value = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            int type = (int)LuaDLL.lua_tonumber(L, 2);

            int luaValue = PlayerPrefs.GetInt(value, type);
            LuaDLL.lua_pushnumber(L, luaValue);

            return 1;
        }

        /// <summary>
        /// Always reports false to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IsDebug(System.IntPtr L)
        {

            LuaDLL.lua_pushboolean(L, 0);
            return 1;
        }



        /// <summary>
        /// Pushes DataCentre.isNet to Lua as a boolean 1 or 0.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IsNet(System.IntPtr L)
        {

            LuaDLL.lua_pushboolean(L, Lua.DataCentre.isNet() ? 1:0);
            return 1;
        }



        /// <summary>
        /// Records today as the last sign-in date and adds one to SingDays on every call, without
        /// checking whether today was already recorded. The first date is written only when
        /// GetDayDiffFromFirstDayDaily_CS returns 0. That happens when no first date is stored, or
        /// when the stored one is at least two days after today.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int SaveDailyTime(System.IntPtr L)
        {
            int Value = PlayerPrefs.GetInt("UIGAME_Daily_Date_SingDays");
            DateTime dd = DateTime.Now;
            int first = GetDayDiffFromFirstDayDaily_CS();

            if (first <= 0)
            {
                PlayerPrefs.SetInt("UIGAME_Daily_First_Date_Year", dd.Year);
                PlayerPrefs.SetInt("UIGAME_Daily_First_Date_Month", dd.Month);
                PlayerPrefs.SetInt("UIGAME_Daily_First_Date_Day", dd.Day);
            }
            PlayerPrefs.SetInt("UIGAME_Daily_Date_Year", dd.Year);
            PlayerPrefs.SetInt("UIGAME_Daily_Date_Month", dd.Month);
            PlayerPrefs.SetInt("UIGAME_Daily_Date_Day", dd.Day);
            PlayerPrefs.SetInt("UIGAME_Daily_Date_SingDays", Value + 1);

            return 0;
        }

        /// <summary>
        /// Pushes the static UIModelAutoContainer.NowOneIndex as a Lua number.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GetNowOneIndex(System.IntPtr L)
        {
            int Value = UIModelAutoContainer.NowOneIndex;
            LuaDLL.lua_pushnumber(L, Value);
            return 1;
        }

        /// <summary>
        /// Checks the saved last sign-in date against today and yesterday (offset -1). When no date
        /// is saved, the call also resets SingDays to 1.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IsNewDayByDaily(System.IntPtr L)
        {

            int Value = IsNewDayByDaily_CS(-1);
            LuaDLL.lua_pushnumber(L, Value);
            return 1;
        }


        /// <summary>
        /// Formats local time with a 24-hour clock. In a custom .NET format, "/" is replaced by the
        /// current culture's date separator, so the separator can differ between devices.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GetDataTime(System.IntPtr L)
        {
            DateTime currentTime = DateTime.Now;
            string buildTime1 = currentTime.ToString("MM/dd/yyyy HH:mm:ss");
            LuaDLL.lua_pushstring(L, buildTime1);
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GetGreenwichTime(System.IntPtr L)
        {
            // Subtracts midnight of 1970-1-1, parsed with the current culture, from local time, so
            // the count follows the device clock and time zone. The seconds are rounded up, so
            // 12.3 becomes "13".
            TimeSpan span = DateTime.Now - DateTime.Parse("1970-1-1");
            LuaDLL.lua_pushstring(L, Math.Ceiling(span.TotalSeconds).ToString());
            return 1;
        }

        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GetGreenwichRandom(System.IntPtr L)
        {
            // The int overload of Random.Range excludes its maximum, so the value is a whole
            // number from 1 to 9999, stored as a float and then converted to a string.
            float value = UnityEngine.Random.Range(1, 10000);
            LuaDLL.lua_pushstring(L, value.ToString());
            return 1;
        }




        //IAPManager
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerToPay(IntPtr L)
        {
            // Seven string arguments arrive in this order: player name, server id, product id,
            // product name, price, role id and VIP level. All are forwarded as strings to
            // IAPManager.ToPay.
            string strPlayName = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            string strServerId = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            string strProductId = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 3));
            string strProductName = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 4));
            string strProductPrice = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 5));
            string strRoleID = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 6));
            string strVipLevel = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 7));
			
            IAPManager.GetInstance().ToPay(strPlayName, strServerId, strProductId, strProductName, strProductPrice, strRoleID, strVipLevel);
            return 0;
        }
        /// <summary>
        /// Forwards the name argument to IAPManager.ToSetName and pushes nothing to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerSetName(IntPtr L)
        {
            string name = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            IAPManager.GetInstance().ToSetName(name);
            return 0;
        }

        /// <summary>
        /// Forwards the server id to IAPManager.ToGetSeverRank and pushes nothing to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerGetSeverRank(IntPtr L)
        {
            string strServerId = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            IAPManager.GetInstance().ToGetSeverRank(strServerId);
            return 0;
        }

        /// <summary>
        /// Forwards the server id and the score, both as strings, to IAPManager.ToUploadScore.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerUpScore(IntPtr L)
        {
            string strServerId = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));
            string strScore = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 2));
            IAPManager.GetInstance().ToUploadScore(strServerId, strScore);
            return 0;
        }

        /// <summary>
        /// Calls IAPManager.ToGetPlamId and pushes nothing to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerGetPlamId(IntPtr L)
        {
            IAPManager.GetInstance().ToGetPlamId();
            return 0;
        }

        /// <summary>
        /// Calls IAPManager.ToGetGameAbout with no arguments and pushes nothing to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int IAPManagerToGetGameAbout(IntPtr L)
        {
            IAPManager.GetInstance().ToGetGameAbout();
            return 0;
        }
		
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
		public static int SDKExitGame(IntPtr L)
		{
			IAPManager.GetInstance().ExitGame();
			return 0;
        }
		/// <summary>
		/// Pushes IAPManager.IsMoreGame to Lua as a boolean 1 or 0.
		/// </summary>
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
		public static int IsMoreGame(IntPtr L)
		{
			LuaDLL.lua_pushboolean(L, IAPManager.GetInstance().IsMoreGame() ? 1 : 0);
			return 1;
		}
		[MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int ToMoreGame(IntPtr L)
        {
			IAPManager.GetInstance().IsMoreGame();
            IAPManager.GetInstance().ToMoreGame();
            return 0;
        }
        /// <summary>
        /// Loads the clip from the Resources path "Sound/" plus the given name on each call and
        /// plays it as 2D sound through SoundListener.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int Play2DAudioClip(System.IntPtr L)
        {
            String strAudio = LuaDLL.IntPtr2String(LuaDLL.lua_tostring(L, 1));

            AudioClip audioClip = (AudioClip)Resources.Load("Sound/" + strAudio);
            SoundListener.Play2D(audioClip);
            return 0;
        }
        /// <summary>
        /// Toggles background music between volume 0 and 0.5. When isSaveSoundState is set, the
        /// current state comes from the "BGM" PlayerPrefs string and the new state is written back
        /// there.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int ClickBGM(System.IntPtr L)
        {
            // When the state is not saved, the current volume gives the current state.
            if (!GameInit.Self.isSaveSoundState || PlayerPrefs.HasKey("BGM"))
            {
                // bool.Parse reads text written as false + "" or true + "", which produce "False"
                // and "True".
                if (GameInit.Self.isSaveSoundState ? bool.Parse(PlayerPrefs.GetString("BGM")) : SoundListener.instance.m_fBGMVolume > 0)
                {
                    SoundListener.instance.m_fBGMVolume = 0;
                    SoundListener.instance.m_BGMAudio.volume = 0;
                    if (GameInit.Self.isSaveSoundState)
                    {
                        PlayerPrefs.SetString("BGM", false + "");
                    }
                }
                else
                {
					SoundListener.instance.m_fBGMVolume = 0.5f;
					SoundListener.instance.m_BGMAudio.volume = 0.5f;
                    if (GameInit.Self.isSaveSoundState)
                    {
                        PlayerPrefs.SetString("BGM", true + "");
                    }
                }
            }
            else
            {
                // Reached only when saving is on and no "BGM" key exists yet. Music is switched
                // off and "False" is stored, so the next call turns it on.
                SoundListener.instance.m_fBGMVolume = 0;
                SoundListener.instance.m_BGMAudio.volume = 0;
                if (GameInit.Self.isSaveSoundState)
                {
                    PlayerPrefs.SetString("BGM", false + "");
                }
            }
            return 0;
        }



        /// <summary>
        /// Wraps the BehaviorStatisticsManager instance in a luaData with its runtime type name. It
        /// then hands that to Lua as a GCHandle userdata with the "View" metatable, the same way
        /// the database handles are passed.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int GetBehaviorStatisticsManager(System.IntPtr L)
        {

            luaData luaData1 = new luaData();
            luaData1.obj = Game.BehaviorStatisticsManager.GetInstance();
            luaData1.calssName = Game.BehaviorStatisticsManager.GetInstance().GetType().ToString();

            GCHandle g = GCHandle.Alloc(luaData1);
            IntPtr result = GCHandle.ToIntPtr(g);
            LuaDLL.lua_newuserdata_ptr(L, IntPtr.Size, ref result);
            LuaDLL.luaL_getmetatable(L, "View");
            LuaDLL.lua_setmetatable(L, -2);

            return 1;

        }


        /// <summary>
        /// Toggles the "EFFECT" PlayerPrefs flag and the EffectSource volume together. A missing
        /// key counts as on, so the first call switches effects off. Afterwards every AudioSource
        /// under MainBattleObject, if that object is found, is set to 1 or 0 by
        /// SoundListener.isPlaySndEffect, not by the flag just written.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(lua_CFunction))]
        public static int ClickEffect(System.IntPtr L)
        {
            if (EffectSource == null)
            {

                // GetComponent returns the first AudioSource on the SoundListener object. It runs
                // only while EffectSource is still null.
                EffectSource = SoundListener.instance.GetComponent<AudioSource>();
            }
            if (PlayerPrefs.HasKey("EFFECT"))
            {
                if (bool.Parse(PlayerPrefs.GetString("EFFECT")))
                {

                    EffectSource.volume = 0;
                    PlayerPrefs.SetString("EFFECT", false + "");

                }
                else
                {

                    EffectSource.volume = 1f;
                    PlayerPrefs.SetString("EFFECT", true + "");

                }
            }
            else
            {
                EffectSource.volume = 0;
                PlayerPrefs.SetString("EFFECT", false + "");
            }

            if (SoundListener.instance.isPlaySndEffect)
            {
                // GameObject.Find looks up active objects by name on each call, so an inactive or
                // absent battle object is skipped.
                GameObject isSingObj = GameObject.Find("MainBattleObject");
                if (isSingObj != null)
                {
                    AudioSource[] sss = isSingObj.transform.GetComponentsInChildren<AudioSource>();
                    foreach (AudioSource ss in sss)
                    {
                        ss.volume = 1;
                    }
                }
            }

            else
            {
                GameObject isSingObj = GameObject.Find("MainBattleObject");
                if (isSingObj != null)
                {
                    AudioSource[] sss = isSingObj.transform.GetComponentsInChildren<AudioSource>();
                    foreach (AudioSource ss in sss)
                    {
                        ss.volume = 0;
                    }
                }
            }
            return 0;
        }

        //0表示第一天 1表示跨天 2表示当天
        public static int IsNewDayByDaily_CS(int days)
        {
            // The stored last date is compared by its year, month and day parts only, so the time
            // of day never matters.
            DateTime Currentdd = DateTime.Now;
            int year = PlayerPrefs.GetInt("UIGAME_Daily_Date_Year");
            int month = PlayerPrefs.GetInt("UIGAME_Daily_Date_Month");
            int day = PlayerPrefs.GetInt("UIGAME_Daily_Date_Day");
            int Value = PlayerPrefs.GetInt("UIGAME_Daily_Date_SingDays");
            int result;
            // PlayerPrefs returns 0 for a missing key, so any missing part counts as no saved
            // date. The result is then 0, and SingDays is reset to 1 as a side effect.
            if (year == 0 || month == 0 || day == 0)
            {
                PlayerPrefs.SetInt("UIGAME_Daily_Date_SingDays", 1);
                result = 0;
                return result;
            }
            // lastdd shifts today by days. With -1 on the 5th it is the 4th, so a saved 4th gives
            // 1, while a saved 5th matches today first and gives 2.
            DateTime lastdd = Currentdd.AddDays((double)days);
            if (Currentdd.Year == year && Currentdd.Month == month && Currentdd.Day == day)
            {
                result = 2;
            }
            else
            {
                if (lastdd.Year == year && lastdd.Month == month && lastdd.Day == day)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        //传递当前时间和第一天的天数差 不小于零
        public static int GetDayDiffFromFirstDayDaily_CS()
        {
            // Counts days inclusively from the first sign-in: span.Days truncates partial days and
            // then one is added. A first date of today gives 0 + 1 = 1, and three days ago in the
            // afternoon gives 3 + 1 = 4. With no stored first date the result stays -1 until the
            // final clamp.
            int result = -1;
            DateTime Currentdd = DateTime.Now;
            int year = PlayerPrefs.GetInt("UIGAME_Daily_First_Date_Year");
            int month = PlayerPrefs.GetInt("UIGAME_Daily_First_Date_Month");
            int day = PlayerPrefs.GetInt("UIGAME_Daily_First_Date_Day");
            if (year == 0 || month == 0 || day == 0)
            {
                result = -1;
            }
            else
            {
                DateTime newtime = DateTime.Now;
                // The constructor builds midnight of the stored day, so span includes the hours
                // elapsed today. It throws ArgumentOutOfRangeException if the stored parts do not
                // form a valid date.
                DateTime oldtime = new DateTime(year, month, day);
                TimeSpan span = newtime.Subtract(oldtime);
                int dayDiff = span.Days + 1;
                if (dayDiff >= 0)
                {
                    result = dayDiff;
                }
            }


            // Any result at or below zero, including the missing-date case, becomes 0, so callers
            // never see a negative count.
            if (result <= 0)
            {
                result = 0;
            }
            return result;
        }

       
    }

}
