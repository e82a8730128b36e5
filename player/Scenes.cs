using UnityEngine;

/// <summary>
/// What the game's scenes and prefabs hold. They are engine assets, so the player builds their
/// objects here as the scene or prefab would hold them, registered by scene name and prefab path.
/// </summary>
public static class Scenes
{
	/// <summary>The first scene: the one holding GameInit.</summary>
	public const string First = "Main";

	public static void Register()
	{
		Engine.RegisterScene(First, BuildMain);
		Engine.RegisterScene("LoadScene", BuildLoadScene);
		Engine.RegisterPrefab("Prefabs/UI/LoadingADController", BuildLoadingAd);
		InGameScene.Register();
		PvpScene.Register();
		LobbyScene.Register();
		GameResultScene.Register();
		Engine.RegisterScene("DownloadAssetBundle", BuildDownloadAssetBundle);
		Engine.RegisterScene("PreIntro", BuildPreIntro);
		// GameStart.startgame loads "game"; no code of src/ runs in it or looks for anything there.
		Engine.RegisterScene("game", () => { });
	}

	/// <summary>Where the additional-data download fetches its zip from (the scene's setting): the resource-server stand-in the player starts.</summary>
	public static string AssetBundleZipUrl;

	/// <summary>Adds a child named name under parent.</summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The UI root, the platform channel and GameInit with the objects its fields need; GameInit's
	/// object wakes once they are in place, as a scene load wakes its objects.
	/// </summary>
	static void BuildMain()
	{
		// The lobby's UI root, with its camera and the layer the UI effects go under.
		GameObject uiRoot = Child(new GameObject("MainObject"), "UI Root (3D)");
		uiRoot.AddComponent<UIRoot>();
		Child(uiRoot, "UICamera").AddComponent<Camera>();
		Child(uiRoot, "UIEffects");
		new GameObject("ChannelObject").AddComponent<IAPManager>();
		BuildGameConfig();
		BuildSoundListener();
		BuildFadeShadow();

		// The logger the scripts report to, and the language the UI texts are read in.
		BuildLogger();
		new GameObject("LanguageController").AddComponent<LanguageController>();
		// The ranking panel beside the Lua lobby, whose main UI and tutorial balloon it calls, and the name screen.
		BuildRanking();
		BuildNetName();

		GameObject go = new GameObject("GameInit");
		go.SetActive(false);
		GameInit init = go.AddComponent<GameInit>();
		init.UIRoot = uiRoot;
		init.jiankangsp = Child(uiRoot, "jiankangsp");
		init.unzipAndroid = go.AddComponent<UnZipAndroid>();
		// The unpacking screen: its view, with the progress text and bar, hidden until an unpack shows it.
		init.unzipAndroid.UnZipView = Child(uiRoot, "UnZipView");
		init.unzipAndroid.text = Prefabs.Add<UILabel>(init.unzipAndroid.UnZipView, "Text");
		init.unzipAndroid.mSlider = Prefabs.Add<UISlider>(init.unzipAndroid.UnZipView, "Slider");
		init.unzipAndroid.jiankangsp = init.jiankangsp;
		init.unzipAndroid.UnZipView.SetActive(false);
		init.defaultFont = new Font();
		// The sound switches are remembered (the "BGM" pref), so music toggles off and on.
		init.isSaveSoundState = true;
		init.StartGameUnHideUI = new string[0];
		go.SetActive(true);
	}

	/// <summary>
	/// The game's settings, which each start scene holds: the assets ship inside the game
	/// (Resources), not as downloaded bundles. A copy met where one is kept destroys itself.
	/// </summary>
	static void BuildGameConfig()
	{
		new GameObject("DDGameConfig").AddComponent<DDGameConfig>().m_bFullAssetMode = true;
	}

	/// <summary>The logger the scripts report to (CLogger.SpeakShort needs one awake).</summary>
	public static CLogger BuildLogger()
	{
		return new GameObject("CLogger").AddComponent<CLogger>();
	}

	/// <summary>
	/// The ranking panel, found as "RankingUI": its open/close tab, the backdrop, the two ranking
	/// tabs, the header row "item1111", the row template "item" (the one drag-scroll child) in the
	/// grid it clones its rows into, and the player's own rank; the panel slides in and out. Beside
	/// it, the network controller (DRClickRanking) that logs in and fetches the boards.
	/// </summary>
	public static UpdateRanking BuildRanking()
	{
		new GameObject("Controller").AddComponent<DRClickRanking>();
		GameObject root = new GameObject("RankingUI");
		root.SetActive(false);
		root.AddComponent<TweenPosition>().enabled = false;
		Child(Child(root, "OPEN_CLOSE"), "Background").AddComponent<UISprite>();
		Child(root, "imgBgCollise").AddComponent<TweenAlpha>().enabled = false;
		GameObject top = Child(root, "imgTop");
		Child(Child(top, "btn_wujin"), "Background");
		Child(Child(top, "btn_guanqia"), "Background");
		RankingRow(root, "item1111");
		Prefabs.Add<UILabel>(Child(Child(root, "Down"), "RankBg"), "LabSelfRankingValue");
		GameObject grid = Prefabs.Add<UIGrid>(Prefabs.Add<UIScrollView>(root, "ScrollView").gameObject, "Grid").gameObject;
		RankingRow(grid, "item").AddComponent<UIDragScrollView>();
		UpdateRanking ranking = root.AddComponent<UpdateRanking>();
		root.SetActive(true);
		return ranking;
	}

	/// <summary>
	/// The name screen (NetName) at the paths its Start finds: the nickname's input and change
	/// button, the redeem-code button, and its popups, hidden: the message (erji), the code's input
	/// with its OK and close buttons (erji2) and the code's answer (erji3).
	/// </summary>
	public static NetName BuildNetName()
	{
		GameObject root = new GameObject("NetName");
		root.SetActive(false);
		GameObject obj = Child(root, "obj");
		TextInput(obj);
		GameObject center = Child(obj, "AnchorCenter");
		Prefabs.Add<BoxCollider>(Child(center, "BottomPos"), "btnExit111");
		Prefabs.Add<BoxCollider>(Child(center, "Bottonduihuanma"), "btnExit111");
		GameObject erji = Child(obj, "erji"), erji2 = Child(obj, "erji2"), erji3 = Child(obj, "erji3");
		Child(erji, "btnClose");
		Prefabs.Add<UILabel>(erji, "Label");
		TextInput(erji2);
		Child(erji2, "btn");
		Child(erji2, "btn2");
		Child(erji3, "btn3");
		Prefabs.Add<UILabel>(erji3, "Label");
		erji.SetActive(false);
		erji2.SetActive(false);
		erji3.SetActive(false);
		NetName name = root.AddComponent<NetName>();
		root.SetActive(true);
		return name;
	}

	static UIInput TextInput(GameObject parent)
	{
		UIInput input = Prefabs.Add<UIInput>(parent, "Input");
		input.label = Prefabs.Add<UILabel>(input.gameObject, "Label");
		return input;
	}

	static GameObject RankingRow(GameObject parent, string strName)
	{
		GameObject row = Child(parent, strName);
		Prefabs.Add<UILabel>(Child(row, "imgNameBg"), "LabName");
		Prefabs.Add<UILabel>(Child(row, "labBestScore"), "LabBestScoreValue");
		Prefabs.Add<UILabel>(Child(row, "LabBestlevel"), "LabBestnum");
		Prefabs.Add<UILabel>(row, "LabLevel");
		Prefabs.Add<UILabel>(row, "BigLab");
		Child(row, "Position");
		return row;
	}

	/// <summary>The music and effects player: the BGM source, the effects source, an empty slot per track.</summary>
	public static SoundListener BuildSoundListener()
	{
		GameObject sound = new GameObject("SoundListener");
		sound.SetActive(false);
		sound.AddComponent<AudioSource>();
		SoundListener listener = sound.AddComponent<SoundListener>();
		listener.m_BGMAudio = Child(sound, "BGM").AddComponent<AudioSource>();
		listener.m_BGMClipList = new AudioClip[(int)BGMLIST_.BGM_MAX_];
		sound.SetActive(true);
		return listener;
	}

	/// <summary>The full-screen fade that scene changes and the lobby's acts go through.</summary>
	public static FadeShadow BuildFadeShadow()
	{
		GameObject go = new GameObject("FadeShadow");
		go.SetActive(false);
		FadeShadow fade = go.AddComponent<FadeShadow>();
		fade.m_Sprite = go.AddComponent<UISprite>();
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.from = 0f; tween.to = 1f; tween.enabled = false;
		fade.m_Tweener = tween;
		fade.m_Collider = go.AddComponent<BoxCollider>();
		fade.m_ShadowCamera = go.AddComponent<Camera>();
		go.SetActive(true);
		return fade;
	}

	/// <summary>The loading scene: its loading bar, and LoadingScene, which loads the level named in DDGame.</summary>
	static void BuildLoadScene()
	{
		GameObject go = new GameObject("LoadingScene");
		go.SetActive(false);
		go.AddComponent<LoadingScene>();
		Child(go, "NowLoading").AddComponent<UISlider>();
		go.SetActive(true);
	}

	/// <summary>
	/// The additional-data download: DDAssetBundleDownload with its progress bar and label, the
	/// error screen (its message and the quit button) and the hidden button that goes on once the
	/// download is complete.
	/// </summary>
	static void BuildDownloadAssetBundle()
	{
		GameObject go = new GameObject("DDAssetBundleDownload");
		go.SetActive(false);
		System.Type type = typeof(DDAssetBundle).Assembly.GetType("DDAssetBundleDownload");
		MonoBehaviour download = (MonoBehaviour)go.AddComponent(type);
		GameObject error = Child(go, "Error");
		error.SetActive(false);
		GameObject relaunch = Child(go, "Button_Relaunch");
		relaunch.AddComponent<UIButton>().onClick.Add(new EventDelegate(download, "ClickDownloadCompleteButton"));
		relaunch.SetActive(false);
		Child(error, "Button_Quit").AddComponent<UIButton>().onClick.Add(new EventDelegate(download, "Cancel"));
		type.GetField("m_ProgressBar").SetValue(download, Prefabs.Add<UIProgressBar>(go, "ProgressBar"));
		type.GetField("m_DownloadTargetLabel").SetValue(download, Prefabs.Add<UILabel>(go, "Label"));
		type.GetField("m_ErrorPivot").SetValue(download, error);
		type.GetField("m_ErrorLabel").SetValue(download, Prefabs.Add<UILabel>(error, "Message"));
		type.GetField("m_RelaunchButton").SetValue(download, relaunch);
		type.GetField("m_strZipPath").SetValue(download, AssetBundleZipUrl);
		go.SetActive(true);
	}

	/// <summary>
	/// The clean start the game goes back to after a download or a reset: the game's settings and
	/// the title's root ("StartRoot", which the tutorial's start removes) with GameStart and its
	/// buttons to the tutorial, the game and a battle. Started straight, with nothing of Main's boot
	/// kept, it loads the game's data as that boot does (GameInit.InitGameData, on a GameInit that
	/// does not wake), with the music player it plays the title's music on; back from the download,
	/// which takes DDGame away, it loads DDGame's part of that data again.
	/// </summary>
	static void BuildPreIntro()
	{
		BuildGameConfig();
		if (!MonoSingleton<DDInventory>.isCreated)
		{
			BuildSoundListener();
			GameObject boot = new GameObject("GameData");
			boot.SetActive(false);
			boot.AddComponent<GameInit>().InitGameData();
			Object.Destroy(boot);
		}
		else if (!MonoSingleton<DDGame>.isCreated)
		{
			MonoSingleton<DDGame>.instance.LoadSystemParam();
		}
		GameObject root = new GameObject("StartRoot");
		GameStart start = root.AddComponent<GameStart>();
		Child(root, "Button_Tutorial").AddComponent<UIButton>().onClick.Add(new EventDelegate(start, "startTutorial"));
		Child(root, "Button_Start").AddComponent<UIButton>().onClick.Add(new EventDelegate(start, "startgame"));
		Child(root, "Button_Battle").AddComponent<UIButton>().onClick.Add(new EventDelegate(start, "GotoBattle"));
	}

	static void BuildLoadingAd(GameObject go)
	{
		LoadingAdController ad = go.AddComponent<LoadingAdController>();
		for (int i = 0; i < ad.m_DotObject_Arr.Length; i++)
			ad.m_DotObject_Arr[i] = Child(go, "Dot" + i);
		ad.m_BackgroundTexture = Child(go, "Background").AddComponent<UITexture>();
		ad.m_Texture_Arr = new Texture[0];
		ad.m_LogoObject = Child(go, "Logo");
		ad.DefaultBG = Child(go, "DefaultBG");
		ad.CGBG = Child(go, "CGBG");
		ad.Mesasge = Child(go, "Message").AddComponent<UILabel>();
	}
}
