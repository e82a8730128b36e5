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
	}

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
		// The assets ship inside the game (Resources), not as downloaded bundles.
		new GameObject("DDGameConfig").AddComponent<DDGameConfig>().m_bFullAssetMode = true;

		BuildSoundListener();
		BuildFadeShadow();

		// The logger the scripts report to, and the language the UI texts are read in.
		new GameObject("CLogger").AddComponent<CLogger>();
		new GameObject("LanguageController").AddComponent<LanguageController>();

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
		init.StartGameUnHideUI = new string[0];
		go.SetActive(true);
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
