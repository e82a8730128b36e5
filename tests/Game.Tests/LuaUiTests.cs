#if LUA_UI
// Builds only once Game.csproj compiles LuaState and the UI files (the project defines LUA_UI then).
using System;
using System.IO;
using Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The Lua UI: the boot (GameInit -> UI.ResourceManager.OnInit -> main.lua), the groups LuaState
/// registers for the UI scripts (UI, EventFetch, the "View" metatable and its global functions),
/// and the functions the game calls back by name.
/// </summary>
public class LuaUiTests : EngineTest
{
	GameObject uiRoot;
	UI.ResourceManager res;

	/// <summary>The scene GameInit starts in, as the player builds it.</summary>
	void Boot()
	{
		Scenes.Register();
		Engine.LoadScene(Scenes.First);
		uiRoot = GameObject.Find("UI Root (3D)");
		res = UI.ResourceManager.GetInstance();
	}

	static LuaState Main { get { return UI.ResourceManager.MainUIState; } }

	static void Run(string chunk)
	{
		Assert.True(Main.LuaDoString(chunk), chunk);
	}

	static double Number(string expr)
	{
		Run("_result = " + expr);
		IntPtr L = Main.GetLuaState().L;
		lua.lua_getglobal(L, "_result");
		double n = lua.lua_tonumber(L, -1);
		lua.lua_pop(L, 1);
		return n;
	}

	static string Text(string expr)
	{
		Run("_result = " + expr);
		IntPtr L = Main.GetLuaState().L;
		lua.lua_getglobal(L, "_result");
		string s = lua.IntPtr2String(lua.lua_tostring(L, -1));
		lua.lua_pop(L, 1);
		return s;
	}

	GameObject Find(string path) { return uiRoot.transform.Find(path).gameObject; }

	[Fact]
	public void BootLoadsThePurseShowsTheMainUiAndSavesEveryFiveSeconds()
	{
		WriteByteArray save = new WriteByteArray();
		save.WriteInt(40); save.WriteInt(7); save.WriteInt(0); save.WriteInt(0);
		File.WriteAllBytes(Path.Combine(PersistentDir, "save.dat"), save.Buffer[..save.Length]);

		Boot();

		Assert.Equal(40, Number("Player.diamond"));
		Assert.True(res.FindGroup("MainUI").Show);
		Assert.True(Find("MainUI").activeSelf);
		Run("Player.diamond = 41");
		RunSeconds(5.1f);
		ReadByteArray saved = new ReadByteArray(File.ReadAllBytes(Path.Combine(PersistentDir, "save.dat")));
		Assert.Equal(41, saved.ReadInt());
		Assert.Equal(7, saved.ReadInt());
	}

	[Fact]
	public void UiGroupLoadsFindsMeasuresAndTweensWidgets()
	{
		Boot();
		Run("g = UI.LoadGroup('Loading'); same = (UI.FindGroup('Loading') == g)");
		Assert.Equal("true", Text("tostring(same)"));
		Assert.Equal(1280, Number("UI.ScreenWidth()"));
		Assert.Equal(80, Number("select(3, UI.GetWidgetInfo(MainUI_phb))"));

		// A downloaded view whose root's button names a child of its own as its target gets that child.
		Directory.CreateDirectory(Application.persistentDataPath + "/files/ui");
		File.WriteAllText(Application.persistentDataPath + "/files/ui/Tip.xml", "<UI name=\"Tip\" x=\"0\" y=\"0\" active=\"1\">"
			+ "<Component cname=\"UIButton\" tweenTarget=\"Label\" /><gameObjects name=\"Label\" x=\"0\" y=\"0\" active=\"1\" /></UI>");
		Run("UI.LoadGroup('Tip')");
		Assert.Same(Find("Tip/Label"), Find("Tip").GetComponent<UIButton>().tweenTarget);

		Run("function Moved() moved = true end UI.MoveTo(MainUI_phb, 0, 0, 100, 50, 0.5, 0, 0, 0, 'Moved')");
		RunSeconds(1f);
		Assert.Equal(new Vector3(100, 50, 0), Find("MainUI/phb").transform.localPosition);
		Assert.Equal("true", Text("tostring(moved)"));
	}

	[Fact]
	public void MessageBoxAnswersTheStateThatOpenedItThroughItsButtons()
	{
		Boot();
		Main.CallFunc("AndroidBackFunc");
		Assert.True(Find("MessageBox").activeSelf);
		Assert.Equal("Exit the game?", Find("MessageBox/Text").GetComponent<UILabel>().text);
		Engine.Frame();

		Find("MessageBox/Ok").SendMessage("OnClick");

		Assert.False(Find("MessageBox").activeSelf);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void LoadingTimesOutIntoLuaUnlessHidden()
	{
		Boot();
		Run("UI.ShowLoading('Wait', 1) UI.HideLoading()");
		RunSeconds(1.5f);
		Assert.Null(res.FindGroup("MessageBox"));

		Run("UI.ShowLoading('Wait', 1)");
		Assert.Equal("Wait", Find("Loading/Text").GetComponent<UILabel>().text);
		RunSeconds(1.5f);
		Assert.False(Find("Loading").activeSelf);
		Assert.Equal("Loading timed out.", Find("MessageBox/Text").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ViewObjectsReadAndWriteMembersCallMethodsAndLoadResourcesOnShow()
	{
		Boot();
		UISprite sprite = Find("MainUI/phb").GetComponent<UISprite>();

		Assert.Equal("phb", Text("MainUI_phb.name .. ''"));
		Assert.Equal("phb", Text("MainUI_phb_UISprite.spriteName"));
		Run("MainUI_phb_UISprite.width = 64 MainUI_phb:SetLocalPosition(10, 20) MainUI_phb.active = false");
		Assert.Equal(64, sprite.width);
		Assert.Equal(new Vector3(10, 20, 0), sprite.transform.localPosition);
		Assert.False(sprite.gameObject.activeSelf);
		// A method of the object's own takes a Lua boolean as it is.
		Run("MainUI_phb:SetActive(true)");
		Assert.True(sprite.gameObject.activeSelf);
		Assert.Equal(10, Number("MainUI_phb:GetLocalPositionX()"));
		// A number tagged as a float (the fourth decimal 2) keeps its sign and fraction.
		Run("MainUI_phb.transform:Translate(-1.5002, 0.0002, 0.0002)");
		Assert.Equal(8.5f, sprite.transform.localPosition.x, 3);
		Run("child = MainUI_phb:GetComponent('UISprite')");
		Assert.Equal("phb", Text("child.spriteName"));

		Assert.Same(res.GetUIAtlas("MainUI").atlas, sprite.atlas);
		Assert.NotNull(sprite.atlas);
	}

	[Fact]
	public void EventFetchDeliversEventsToTheLuaHandlersUntilDeleted()
	{
		Boot();
		Run("got = 0 function OnUiEvent(ba) got = got + ba:ReadInt() end EventFetch.AddEvent(9101, 'OnUiEvent')");
		WriteByteArray ba = new WriteByteArray();
		ba.WriteInt(5);
		EventFetch.GetInstance().SendEvent(9101, ba);
		Run("local w = WriteByteArray() w:WriteInt(2) EventFetch.SendEvent(9101, w)");
		Engine.Frame();
		Assert.Equal(7, Number("got"));

		Run("EventFetch.DeleteEvent(9101, 'OnUiEvent') EventFetch.SendEvent(9101, nil)");
		Engine.Frame();
		Assert.Equal(7, Number("got"));
	}

	[Fact]
	public void TutorialBalloonOpensOnceAtTheGivenPointAndCloses()
	{
		Boot();
		GameObject target = new GameObject("BossHead");
		Main.PushArg(10);
		Main.PushArg(0);
		Main.PushArg(target, target.name);
		Main.PushArg("Boss!");
		Main.PushArg(0.5f);
		Main.PushArg(-0.25f);
		Main.PushArg(LayerMask.NameToLayer("UI"));
		Main.CallFunc("NewTask_SetNewTask2in1_CS");

		Assert.True(Find("NewTask").activeSelf);
		Assert.Equal("Boss!", Find("NewTask/Balloon/Label").GetComponent<UILabel>().text);
		Assert.Equal(new Vector3(0.5f, -0.25f, 0), Find("NewTask/Balloon").transform.position);
		Assert.Equal(0, PlayerPrefs.GetInt("NewTaskStep_10", -1));

		Main.PushArg(10);
		Main.PushArg(-1);
		Main.PushArg(false);
		Main.CallFunc("NewTask_CloseNewTaskEffectNoLmt");
		Assert.False(Find("NewTask").activeSelf);
	}

	[Fact]
	public void DiamondsAreSpentOnlyWhenThePurseCoversThePrice()
	{
		Boot();
		Run("Player.diamond = 30");
		Main.PushArg(-20);
		Main.CallFunc("Game_ConsumptionDiamond2", 1);
		Assert.True(Main.PopBoolean());
		Main.PushArg(-20);
		Main.CallFunc("Game_ConsumptionDiamond2", 1);
		Assert.False(Main.PopBoolean());
		Assert.Equal(10, Number("Player.diamond"));
	}

	[Fact]
	public void RankDataIsReadFromTheStreamTheSdkAnswerBuilds()
	{
		Boot();
		WriteByteArray ba = new WriteByteArray();
		foreach (string s in new[] { "me", "90", "3", "p1" }) ba.WriteUTF(s);
		ba.WriteInt(1);
		foreach (string s in new[] { "top", "120", "1", "p2" }) ba.WriteUTF(s);
		IntPtr L = Main.GetLuaState().L;
		LuaState.pushArg_obj(ba, "ReadByteArray", L);
		LuaState.CallFunc("ChallengeMode_GetRankData", L, 1);

		Assert.Equal("3", Text("ChallengeMode.self.rank"));
		Assert.Equal("top", Text("ChallengeMode.ranks[1].name"));
	}

	[Fact]
	public void MissingUiFileGivesNilAndFailingScriptsReportFalse()
	{
		Boot();
		Assert.Equal("nil", Text("tostring(UI.LoadGroup('NoSuchGroup'))"));
		Assert.Null(res.FindGroup("NoSuchGroup"));

		Assert.False(Main.LuaDoString("error('boom')"));
		Main.CallFunc("MainUI_ShowPlayer");
		Assert.True(Find("MainUI/Player").activeSelf);

		Directory.CreateDirectory(Path.Combine(PersistentDir, "files"));
		File.WriteAllText(Path.Combine(PersistentDir, "files", "bad.lua"), "function (");
		Assert.False(new LuaState().InitFromFile("bad.lua"));
		Assert.False(Main.LuaDoString("require 'nosuchmodule'"));
	}
}
#endif
