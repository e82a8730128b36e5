// The project's UI resource manager (missing from the first commit), written from its callers:
// GameInit, LuaState, LuaUIManager, UiRead, UiLogic, LuaGame, JC_Loading, DataCentre and the
// files that call Lua back through MainUIState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml.Linq;
using UnityEngine;
using Game;

namespace UI
{
	/// <summary>
	/// Owns the two Lua states, reads the files under "/files/", loads UI groups from XML through
	/// UiRead, hands out atlases, and runs the loading screen and the message box.
	/// </summary>
	public class ResourceManager : MonoBehaviour
	{
		/// <summary>An atlas looked up once by name and shared by every sprite that names it.</summary>
		public class RefUIAtlas
		{
			public string name;
			public UIAtlas atlas;
		}

		static ResourceManager instance = null;

		/// <summary>The UI script's state: every UI group lives in it, and C# calls it by name.</summary>
		public static LuaState MainUIState = null;

		/// <summary>The state that map loading reports to (DataCentre, JC_Loading's "Game" group).</summary>
		public static LuaState MainGameState = null;

		public Font defaultFont;

		public UnZipAndroid unzipAndroid;

		Dictionary<string, UIGroup> groups = new Dictionary<string, UIGroup>();
		// The group most recently loaded into each state, for callers that know only the state.
		Dictionary<IntPtr, UIGroup> stateGroups = new Dictionary<IntPtr, UIGroup>();
		Dictionary<string, RefUIAtlas> atlases = new Dictionary<string, RefUIAtlas>();

		IntPtr loadingL = IntPtr.Zero;
		float loadingTime = 0;

		IntPtr msgBoxL = IntPtr.Zero;
		int msgBoxId = 0;
		string msgBoxRes = "MessageBox";
		int msgBoxCmd = 0;
		float msgBoxTime = 0;

		public static void SetInstance(ResourceManager res)
		{
			instance = res;
		}

		public static ResourceManager GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Takes the UI size from the first UIRoot, then starts the scripts. On Android the script
		/// files are first unpacked into persistentDataPath.
		/// </summary>
		public void OnInit()
		{
			if (UIRoot.list.Count > 0)
			{
				UIRoot root = UIRoot.list[0];
				UIManager.ScreenWidth = root.pixelSizeAdjustment * Screen.width;
				UIManager.ScreenHeight = root.pixelSizeAdjustment * Screen.height;
			}
			if (Application.platform == RuntimePlatform.Android && !File.Exists(Lua.DataCentre.GetUpdatePath("/files/main.lua")))
			{
				unzipAndroid.mOnUnzipFinished = StartLua;
				unzipAndroid.startLoad();
				return;
			}
			StartLua();
		}

		void StartLua()
		{
			MainGameState = new LuaState();
			MainGameState.InitGlobal();
			MainUIState = new LuaState();
			MainUIState.InitFromFile("main.lua");
		}

		/// <summary>The text of "/files/" + path (persistent copy first), or "" when there is none.</summary>
		public string loadData(string path)
		{
			string file = Lua.DataCentre.GetFilePath("/files/" + path);
			if (file.Length == 0)
			{
				return string.Empty;
			}
			return Lua.DataCentre.loadFileData(file);
		}

		/// <summary>
		/// Builds the group described by "/files/ui/" + name + ".xml" into MainUIState, or returns
		/// the group already loaded under that name. Null when the file is missing.
		/// </summary>
		public UIGroup LoadXML(string name)
		{
			UIGroup group = FindGroup(name);
			if (group != null)
			{
				return group;
			}
			string text = loadData("ui/" + name + ".xml");
			if (string.IsNullOrEmpty(text))
			{
				CLogger.LogError("UI file not found: " + name);
				return null;
			}
			group = new UIGroup(MainUIState);
			group.id = name;
			UiRead.currLoadGameLua = MainUIState;
			UiRead.currLoadUIGroup = group;
			group.u3dInstance = UiRead.startRead(ToSecurityElement(XElement.Parse(text)));
			UiRead.currLoadGameLua = null;
			UiRead.currLoadUIGroup = null;
			groups[name] = group;
			stateGroups[group.GetLuaState()] = group;
			return group;
		}

		// The element tree UiRead walks, built from the parsed file.
		static SecurityElement ToSecurityElement(XElement x)
		{
			SecurityElement e = new SecurityElement(x.Name.LocalName);
			foreach (XAttribute a in x.Attributes())
			{
				e.AddAttribute(a.Name.LocalName, SecurityElement.Escape(a.Value));
			}
			foreach (XElement c in x.Elements())
			{
				e.AddChild(ToSecurityElement(c));
			}
			return e;
		}

		public UIGroup FindGroup(string name)
		{
			UIGroup group = null;
			if (name != null)
			{
				groups.TryGetValue(name, out group);
			}
			return group;
		}

		public LuaState FromIntptrGetLuaState(IntPtr L)
		{
			if (MainUIState != null && MainUIState.GetLuaState() != null && MainUIState.GetLuaState().L == L)
			{
				return MainUIState;
			}
			if (MainGameState != null && MainGameState.GetLuaState() != null && MainGameState.GetLuaState().L == L)
			{
				return MainGameState;
			}
			return null;
		}

		public UIGroup FromIntptrGetGroup(IntPtr L)
		{
			UIGroup group = null;
			stateGroups.TryGetValue(L, out group);
			return group;
		}

		/// <summary>The atlas Resources holds under "Atlas/" + name, loaded on first use.</summary>
		public RefUIAtlas GetUIAtlas(string name)
		{
			RefUIAtlas item;
			if (!atlases.TryGetValue(name, out item))
			{
				item = new RefUIAtlas();
				item.name = name;
				item.atlas = Resources.Load<UIAtlas>("Atlas/" + name);
				atlases[name] = item;
			}
			return item;
		}

		/// <summary>
		/// Shows the "Loading" group with text. After timeout seconds without HideLoading it times
		/// out and calls OnLoadingTimeOut in L.
		/// </summary>
		public void ShowLoading(string text, int timeout, IntPtr L)
		{
			UIGroup group = LoadXML("Loading");
			if (group == null)
			{
				return;
			}
			group.u3dInstance.transform.Find("Text").GetComponent<UILabel>().text = text;
			group.Show = true;
			loadingL = L;
			loadingTime = timeout;
		}

		public void HideLoading()
		{
			loadingTime = 0;
			UIGroup group = FindGroup("Loading");
			if (group != null)
			{
				group.Show = false;
			}
		}

		public void LoadingTimeOut()
		{
			HideLoading();
			if (loadingL != IntPtr.Zero)
			{
				LuaState.CallFunc("OnLoadingTimeOut", loadingL, 0);
			}
		}

		/// <summary>
		/// Shows the "MessageBox" group. Its answer (OnMessageBox, or command 0 after timeout
		/// seconds) goes back to L as OnMessageBoxResult(id, command).
		/// </summary>
		public void ShowMessageBox(IntPtr L, string text, string caption, int id, string confirmText, string cancelText, int timeout)
		{
			UIGroup group = LoadXML("MessageBox");
			if (group == null)
			{
				return;
			}
			Transform root = group.u3dInstance.transform;
			root.Find("Text").GetComponent<UILabel>().text = text;
			root.Find("Caption").GetComponent<UILabel>().text = caption;
			if (!string.IsNullOrEmpty(confirmText))
			{
				root.Find("Ok/Label").GetComponent<UILabel>().text = confirmText;
			}
			if (!string.IsNullOrEmpty(cancelText))
			{
				root.Find("Cancel/Label").GetComponent<UILabel>().text = cancelText;
			}
			group.Show = true;
			msgBoxL = L;
			msgBoxId = id;
			msgBoxRes = group.id;
			msgBoxCmd = 0;
			msgBoxTime = timeout;
		}

		/// <summary>Answers the message box resId with cmdID, at once or after autoTime seconds.</summary>
		public void OnMessageBox(string resId, int cmdID, int autoTime)
		{
			msgBoxRes = resId;
			msgBoxCmd = cmdID;
			msgBoxTime = autoTime;
			if (autoTime <= 0)
			{
				CloseMessageBox();
			}
		}

		void CloseMessageBox()
		{
			msgBoxTime = 0;
			UIGroup group = FindGroup(msgBoxRes);
			if (group != null)
			{
				group.Show = false;
			}
			IntPtr L = msgBoxL;
			msgBoxL = IntPtr.Zero;
			if (L != IntPtr.Zero)
			{
				LuaState.PushArg(msgBoxId, L);
				LuaState.PushArg(msgBoxCmd, L);
				LuaState.CallFunc("OnMessageBoxResult", L, 2);
			}
		}

		void Update()
		{
			if (loadingTime > 0)
			{
				loadingTime -= Time.deltaTime;
				if (loadingTime <= 0)
				{
					LoadingTimeOut();
				}
			}
			if (msgBoxTime > 0)
			{
				msgBoxTime -= Time.deltaTime;
				if (msgBoxTime <= 0)
				{
					CloseMessageBox();
				}
			}
		}
	}
}
