using UnityEngine;

/// <summary>
/// The battle scenes, "MainGame" and "Tutorial": what they hold, built under an inactive root and
/// woken together as a scene load wakes them; and the prefabs they load.
/// </summary>
public static class InGameScene
{
	public static GameObject Root;

	public static void Register()
	{
		Prefabs.Register();
		Engine.RegisterScene("MainGame", () => Build(false));
		Engine.RegisterScene("Tutorial", () => Build(true));
	}

	static T Add<T>(GameObject parent, string strName) where T : Component { return Prefabs.Add<T>(parent, strName); }
	static GameObject Child(GameObject parent, string strName) { return Scenes.Child(parent, strName); }
	static T Wire<T>(T c) where T : Component { return Prefabs.Wire(c); }
	static void Button(GameObject parent, string strName, MonoBehaviour target, string strMethod) { LobbyScene.Button(parent, strName, target, strMethod); }

	/// <summary>A UI event camera that draws the named layer.</summary>
	static void AddUICamera(GameObject go, string strLayer)
	{
		go.AddComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer(strLayer);
		go.AddComponent<UICamera>();
	}

	/// <summary>Builds the battle scene of the stage DDGame holds (or the tutorial scene: the same with the tutorial's manager and NPC) and wakes it.</summary>
	public static DDGameManager Build(bool bTutorial)
	{
		Root = new GameObject("MainBattleObject");
		Root.SetActive(false);

		// The lobby scene's 3D UI, which the damage numbers go under, drawn by the camera of the Lua
		// UI's layer; and the battle HUD's camera, of the 2D menus' layer.
		GameObject ui3D = Child(new GameObject("MainObject"), "UI Root (3D)");
		AddUICamera(Child(ui3D, "UICamera"), "UI");
		AddUICamera(Child(Root, "HUDCamera"), "MainMenu_2D");

		GameObject camera = Child(Child(Root, "CameraNode"), "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<MainCamera>();
		// The camera's clips into the spiral: halfway the party takes to the spiral, at the end
		// the view turns to it and the spiral starts to turn.
		camera.AddComponent<CameraEvent>();
		Animation cameraAni = camera.AddComponent<Animation>();
		foreach (string strClip in new[] { "BridgeUpToHelical", "BridgeDownToHelical" })
			Prefabs.EventClip(cameraAni, strClip, WrapMode.Once, "HelicalReadyEvent", "HelicalStartEvent");

		DDPartySystem party = Add<DDPartySystem>(Root, "Party");
		party.gameObject.AddComponent<CharacterController>();
		party.gameObject.AddComponent<Animation>();
		party.m_TagAttackCollider = Add<TagAttackCollider>(party.gameObject, "TagAttack");
		party.m_AttackCollider = Add<DDPlayerAttackCollider>(party.gameObject, "AttackCollider").gameObject;
		party.m_AttackCollider.tag = "PC_TRIGGER";
		party.m_AttackCollider.AddComponent<BoxCollider>();
		Wire(party);
		Wire(Add<SwapCharIcon>(Root, "SwapCharIcon"));
		Wire(Add<WeaponSkillCutInLauncher>(Root, "CutIn"));

		LevelSpawner level = Add<LevelSpawner>(Root, "LevelSpawner");
		DDObjectSpawner spawner = Add<DDObjectSpawner>(Root, "ObjectSpawner");

		ViewModeManager vmm = Add<ViewModeManager>(Root, "ViewModeManager");
		vmm.m_Party = party;
		vmm.m_LevelSpawner = level;
		vmm.m_Camera = camera.GetComponent<Camera>();
		CameraControll cam = Add<CameraControll>(Root, "CameraControll");
		cam.TargetCamera = camera.transform;
		Wire(cam);
		cam.target = party.transform;
		ChaseXZNode chase = Wire(Add<ChaseXZNode>(Root, "ChaseNode"));
		chase.m_Target = party.transform;
		// The dark mage hovers ahead of the party in the side view.
		chase.m_DarkMageSpawnPoint.localPosition = new Vector3(0, 0, 8);

		Wire(Add<HUD_BossStatePanel>(Root, "HUD_BossStatePanel"));
		Wire(Add<PC_HPBar>(Root, "PC_HPBar")).m_TagSprite.gameObject.AddComponent<TweenColor>();
		Wire(Add<NewDDGameManager>(Root, "NewDDGameManager"));
		Wire(Add<UI_TimeOutCount>(Root, "UI_TimeOutCount")).gameObject.AddComponent<Animation>();
		Wire(Add<UI_TargetMonsterIcon>(Root, "UI_TargetMonsterIcon")).gameObject.AddComponent<Animation>();
		Wire(Add<InGameUIController>(Root, "InGameUIController"));
		UI_SkillGage gage = Wire(Add<UI_SkillGage>(Root, "UI_SkillGage"));
		gage.gameObject.AddComponent<Animation>();
		// The skill button hands its click to DragChangeChar, which fires the hero's weapon skill.
		DragChangeChar drag = Add<DragChangeChar>(Root, "DragChangeChar");
		gage.skillButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(drag, "toUseWeaponSkill"));
		// The tag button hands its click to DragChangeChar too, which turns the party to the next character.
		GameObject tagUI = Child(Root, "TagUI");
		Child(tagUI, "TagButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(drag, "toChangeCharacterDirection"));

		if (bTutorial)
		{
			// The tutorial runs in the town; its scene sets the theme the stages take from their data.
			MonoSingleton<ThemeInfo>.instance.m_Theme = LEVELTHEME__.Town;
			Wire(Add<NPCDialog>(Root, "NPCDialog"));
			// The hand that shows where to tap.
			Wire(Add<UserInputGuide>(Root, "UserInputGuide")).m_TouchGuide.SetActive(false);
			TutorialManager tutorial = Add<TutorialManager>(Root, "TutorialManager");
			// The tag button shows once the tutorial's tag step comes.
			tutorial.m_TagUI = tagUI;
			tagUI.SetActive(false);
			// The arrow its target step shows over the target.
			tutorial.ts_09_Target.m_ArrowObj = Child(Root, "TargetArrow");
			// The tag hint: the hand under its panel, which holds the icons of the two tags it
			// points at.
			GameObject tagHint = Child(Child(Root, "TutorialUI"), "TagHint");
			Child(tagHint, "SkIcon");
			Child(tagHint, "SkIcon2");
			tutorial.m_DragTagUI2 = Child(Child(tagHint, "Hand"), "m_DragTagUI2");
			tutorial.m_DragTagUI2.AddComponent<Animation>();
			tutorial.monsterPrefab = Resources.Load("Prefabs/DynamicLoad/Monster/Skeleton") as GameObject;
			// Each step's NPC says one line, named after the step, that goes on by itself.
			foreach (var f in typeof(TutorialManager).GetFields())
				if (f.GetValue(tutorial) is TutorialSequence step)
					step.m_Dialog_Arr = new[] { new NPCDialogControl { m_strText = f.Name, m_bAutoDialog = true, m_fTextUpdateTime = 0.5f } };
			Wire(tutorial);
			// The tag and skill hints show when their steps come.
			tutorial.m_DragTagUI.SetActive(false);
			tutorial.m_DragSkillUI.SetActive(false);
			// The skip prompt, with its Yes and No, and the button that opens it.
			UI_SkipTutorial skip = Add<UI_SkipTutorial>(Root, "UI_SkipTutorial");
			Button(skip.gameObject, "Button_Yes", skip, "ClickYesButton");
			Button(skip.gameObject, "Button_No", skip, "ClickNoButton");
			skip.gameObject.SetActive(false);
			Child(Root, "Button_Skip").AddComponent<UIButton>().onClick.Add(new EventDelegate(() => skip.gameObject.SetActive(true)));
		}
		// The music and effects player is Main's, kept across loads; a run started without it has its own.
		if (!MonoSingleton<SoundListener>.isCreated) Scenes.BuildSoundListener().transform.parent = Root.transform;
		DDGameManager gm = Add<DDGameManager>(Root, "GameManager");
		gm.m_bTutorial = bTutorial;
		gm.m_Party = party;
		gm.m_LevelSpawner = level;
		gm.m_ObjectSpawner = spawner;
		Wire(gm);
		gm.m_MissionDescPivot.AddComponent<AnimationTimeScale>();
		// The mission window's button starts the run; the game over's revive button pays for a revive.
		Button(gm.m_MissionDescPivot, "Button_Start", gm, "UIResumeGame");
		Button(gm.m_GameOverSprite.gameObject, "Button_Revive", gm, "Regame");
		// The game over's logos show at a game over.
		gm.m_GameOverSprite.gameObject.SetActive(false);
		gm.m_GameOverSprite1.gameObject.SetActive(false);
		// The pause window, which the HUD's pause button opens, with its resume and return buttons.
		IngameWindow_Pause pause = Add<IngameWindow_Pause>(Root, "IngameWindow_Pause");
		pause.m_WindowPivot = Child(pause.gameObject, "WindowPivot");
		Button(pause.m_WindowPivot, "Button_Resume", pause, "Resume");
		Button(pause.m_WindowPivot, "Button_Lobby", pause, "ReturnLobby");
		pause.m_WindowPivot.SetActive(false);
		LobbyScene.Button(gm.m_PauseButton.gameObject, pause, "Pause");

		Root.SetActive(true);
		return gm;
	}
}
