using UnityEngine;

/// <summary>
/// The result scene, "GameResult", which DDGame loads after a stage-mode run: UI_GameResult with
/// its grade and experience windows, the party's pivots, the reward boxes and icons, its buttons,
/// the item shop it opens for a retry or the next stage, its popups, the message box and the sound
/// player; built under an inactive root and woken together as a scene load wakes them.
/// </summary>
public static class GameResultScene
{
	public const string Name = "GameResult";

	public static void Register()
	{
		Engine.RegisterScene(Name, () => Build());
	}

	static T Add<T>(GameObject parent, string strName) where T : Component { return Prefabs.Add<T>(parent, strName); }
	static GameObject Child(GameObject parent, string strName) { return Scenes.Child(parent, strName); }

	/// <summary>Objects of the result screen named after the field and numbered, each with its component.</summary>
	static T[] List<T>(GameObject parent, string strName, int iCount) where T : Component
	{
		T[] list = new T[iCount];
		for (int i = 0; i < iCount; i++) list[i] = Add<T>(parent, strName + i);
		return list;
	}

	/// <summary>An object with the Animation the screen plays on it.</summary>
	static GameObject Animated(GameObject go)
	{
		if (go.GetComponent<Animation>() == null) go.AddComponent<Animation>();
		return go;
	}

	/// <summary>Builds the result scene and wakes it; the screen fills itself from the run's result as it starts.</summary>
	public static UI_GameResult Build()
	{
		GameObject root = new GameObject("GameResultObject");
		root.SetActive(false);
		// The sound player is kept from the run; started on the result, the scene holds its own.
		if (!MonoSingleton<SoundListener>.isCreated) LobbyScene.BuildSoundListener();
		LobbyScene.BuildMessageBox().transform.parent = root.transform;

		UI_GameResult result = Add<UI_GameResult>(root, "UI_GameResult");
		GameObject go = result.gameObject;
		result.m_LevelupSprite = List<UISprite>(go, "m_LevelupSprite", 3);
		result.m_CharacterLevelLabel = List<UILabel>(go, "m_CharacterLevelLabel", 3);
		result.m_CharacterExpSlider = List<UISlider>(go, "m_CharacterExpSlider", 3);
		result.m_GrdaeStarSprArr = List<UISprite>(go, "m_GrdaeStarSprArr", 3);
		result.m_CharacterPivot = new Transform[3];
		result.m_Box2DPivot = new Transform[3];
		result.m_RewardBox = new GameObject[3];
		result.m_RewardBoxCollider = new Collider[3];
		result.m_SmallEquipIcon = new Button_ItemIcon[3];
		for (int i = 0; i < 3; i++)
		{
			result.m_CharacterPivot[i] = Child(go, "CharacterPivot" + i).transform;
			result.m_Box2DPivot[i] = Child(go, "Box2DPivot" + i).transform;
			result.m_RewardBox[i] = Animated(Child(go, "RewardBox" + i));
			// A tap on a box picks it.
			int iBox = i;
			result.m_RewardBoxCollider[i] = Add<BoxCollider>(go, "RewardBoxCollider" + i);
			result.m_RewardBoxCollider[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => result.OnBoxClick(iBox)));
			result.m_RewardBoxCollider[i].gameObject.SetActive(false);
			result.m_SmallEquipIcon[i] = LobbyScene.BuildItemIcon(go, "SmallEquipIcon" + i);
		}
		result.m_BigEquipIcon = new Button_ItemIcon[2];
		for (int i = 0; i < 2; i++)
		{
			result.m_BigEquipIcon[i] = LobbyScene.BuildItemIcon(go, "BigEquipIcon" + i);
			result.m_BigEquipIcon[i].gameObject.AddComponent<TweenPosition>().enabled = false;
			result.m_BigEquipIcon[i].gameObject.SetActive(false);
		}
		result.m_MixAniPivot = Animated(Child(go, "MixAniPivot"));
		result.m_NPC = Animated(Child(go, "NPC"));
		result.m_BasicRewardTweener = Add<TweenAlpha>(go, "BasicRewardTweener");
		result.m_ReSelectRewardButton = LobbyScene.Button(go, "ReSelectRewardButton", result, "ClickReselectRewardButton");
		result.m_Recommend_PetLevelUp_Popup = Add<Popup_Recommend_PetLevelUp>(go, "Popup_Recommend_PetLevelUp");
		result.m_Recommend_Enchant_Popup = Add<Popup_Recommend_Enchant>(go, "Popup_Recommend_Enchant");
		result.m_UnlockPetUI = Add<UIUnlockPet>(go, "UIUnlockPet");
		result.m_MainCam = Add<Camera>(go, "MainCam");

		// The item shop before a retry or the next stage, whose start goes back through the result.
		UI_IngameItemShop shop = LobbyScene.BuildIngameItemShop();
		shop.transform.parent = go.transform;
		shop.transform.Find("Button_Start").GetComponent<UIButton>().onClick[0] = new EventDelegate(result, "GameStart");
		result.m_UI_IngameItemShop = shop.gameObject;
		Prefabs.Wire(result);

		LobbyScene.Button(result.m_OKButton.gameObject, result, "ChangeRewardUI");
		LobbyScene.Button(result.m_RegameButton.gameObject, result, "OpenIngameItemShop_Regame");
		LobbyScene.Button(result.m_NextStageButton.gameObject, result, "OpenInGameItemShop_NextStage");
		LobbyScene.Button(result.m_ToStageButton.gameObject, result, "EndGameResultScene");
		foreach (Component hidden in new Component[] { result.m_ReSelectRewardButton, result.m_ShadowSprite, result.m_Recommend_PetLevelUp_Popup,
			result.m_Recommend_Enchant_Popup, result.m_UnlockPetUI, shop })
			hidden.gameObject.SetActive(false);
		foreach (GameObject hidden in new[] { result.m_BasicRewardWindow, result.m_SelectRewardWindow, result.m_InventoryFullGameobj })
			hidden.SetActive(false);

		root.SetActive(true);
		return result;
	}
}
