using UnityEngine;

/// <summary>
/// Plays the host for the lobby tests: builds what the lobby scene and the screens' prefabs hold
/// (the message box, the sound listener, the fade shadow, the prefabs the database names), the
/// way the scene would, so src/'s own lobby code runs on the engine loop.
/// </summary>
public static class LobbyHost
{
	public static T Add<T>(GameObject parent, string strName) where T : Component
	{
		GameObject go = new GameObject(strName);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static GameObject Child(GameObject parent, string strName)
	{
		GameObject go = new GameObject(strName);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>The prefabs the Reference database names, as the game's prefabs hold them.</summary>
	public static void RegisterPrefabs() { Prefabs.Register(); }

	/// <summary>The lobby's message box: the general box under Camera2D/Panel_Messagebox, the
	/// friend info popup and the cash shop.</summary>
	public static MessageBoxController MakeMessageBox()
	{
		GameObject root = new GameObject("MessageBoxController");
		root.SetActive(false);
		MessageBoxController box = root.AddComponent<MessageBoxController>();

		GameObject popup = Child(Child(Child(root, "Camera2D"), "Panel_Messagebox"), "Popup_GeneralMessagebox");
		box.m_MessageBoxPopup = popup;
		box.m_TitleLabel = Add<UILabel>(popup, "Title");
		box.m_MessageLabel = Add<UILabel>(popup, "Message");
		box.m_DescLabel = Add<UILabel>(popup, "Desc");
		box.m_ConfirmLabel = Add<UILabel>(popup, "Confirm");
		box.m_IconSprite = Add<UISprite>(popup, "Sprite");
		box.m_CancelButton = Child(popup, "Cancel");
		popup.SetActive(false);

		box.m_FriendInfoPopup = Child(root, "FriendInfo");
		box.m_FriendNameLabel = Add<UILabel>(box.m_FriendInfoPopup, "Name");
		box.m_FriendIDLabel = Add<UILabel>(box.m_FriendInfoPopup, "ID");
		box.m_FriendCharacterSpr = Add<UISprite>(box.m_FriendInfoPopup, "Character");
		box.m_FriendInfoPopup.SetActive(false);

		box.m_CashShopUI = Add<UI_CashShop>(root, "CashShop");
		box.m_CashShopUI.gameObject.SetActive(false);

		root.SetActive(true);
		return box;
	}

	/// <summary>The sound listener of the lobby scene: the effect source on itself and the BGM source.</summary>
	/// <summary>The sound player as the first scene holds it, with a named clip per track.</summary>
	public static SoundListener MakeSoundListener()
	{
		SoundListener sound = Scenes.BuildSoundListener();
		for (int i = 0; i < sound.m_BGMClipList.Length; i++) sound.m_BGMClipList[i] = new AudioClip { name = ((BGMLIST_)i).ToString() };
		return sound;
	}

	public static FadeShadow MakeFadeShadow() { return Scenes.BuildFadeShadow(); }

	/// <summary>GameInit as the boot scene holds it, without booting (its Awake does not run).</summary>
	public static GameInit MakeGameInitSettings(bool bSaveSoundState)
	{
		GameObject go = new GameObject("GameInit");
		go.SetActive(false);
		GameInit init = go.AddComponent<GameInit>();
		init.isSaveSoundState = bSaveSoundState;
		GameInit.Self = init;
		return init;
	}

	/// <summary>The player's characters as the lobby holds them: owned, and the first ones in the
	/// party slots (slot 3 is the pet's).</summary>
	public static DDPlayerCharacter[] MakeParty(params uint[] ids)
	{
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		DDPlayerCharacter[] list = new DDPlayerCharacter[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			list[i] = parser.CreatePlayerCharacter(ids[i], 10);
			list[i].Purchase();
			player.m_HoldsCharacterList.Add(ids[i], list[i]);
			player.m_charSlotNumber.Add(ids[i]);
		}
		while (player.m_charSlotNumber.Count < 4) player.m_charSlotNumber.Add(0);
		return list;
	}

	/// <summary>The lobby's character stand: the slot pivots, woken with the party on them.</summary>
	public static CharacterRoot MakeCharacterRoot()
	{
		GameObject go = new GameObject("CharacterRoot");
		go.SetActive(false);
		CharacterRoot root = go.AddComponent<CharacterRoot>();
		root.m_MainMenuCharacterPivotList = new[] { Child(go, "Slot0").transform, Child(go, "Slot1").transform, Child(go, "Slot2").transform };
		root.m_MainMenuPetPivot = Child(go, "Pet").transform;
		go.SetActive(true);
		return root;
	}

	/// <summary>A piece of the Reference database's equipment, put in the player's inventory.</summary>
	public static IEquip AddToInventory(int iItemID, int iLevel, int iIndex, bool bNew = false)
	{
		IEquip equip = MonoSingleton<DDInventory>.instance.CreateEquipment(iItemID, iLevel, 0, 0, iIndex);
		equip.m_bNewItem = bNew;
		return equip;
	}

	static UISprite[] Stars(GameObject parent)
	{
		UISprite[] stars = new UISprite[6];
		for (int i = 0; i < stars.Length; i++) stars[i] = Add<UISprite>(parent, "Star" + i);
		return stars;
	}

	/// <summary>The inventory screen with its icon pool and its hidden item panel, as the lobby
	/// prefab holds them.</summary>
	public static UI_Inventory_Main MakeInventoryMain(int iCapacity)
	{
		MonoSingleton<DDInventory>.instance.UpdateCapacity(iCapacity);

		Engine.RegisterPrefab("Prefabs/UI/Button_InventoryEquip", go =>
		{
			Button_InventoryEquip icon = go.AddComponent<Button_InventoryEquip>();
			icon.m_StarSprList = Stars(go);
			icon.m_EquipIconSpr = Add<UISprite>(go, "Icon");
			icon.m_EnchantLabel = Add<UILabel>(go, "Enchant");
			icon.m_ClassSprite = Add<UISprite>(go, "Class");
			icon.m_EquipLabel = Add<UILabel>(go, "Equip");
			icon.m_GradeFrameSpr = Add<UISprite>(go, "Frame");
			icon.m_NewSprite = Add<UISprite>(go, "New");
			icon.m_EnchantIconSpr = Add<UILabel>(go, "EnchantIcon");
			icon.m_LockSpr = Add<UISprite>(go, "Lock");
			icon.m_SelectedSpr = Add<UISprite>(go, "Selected");
			icon.m_ButtonCollider = go.AddComponent<BoxCollider>();
		});
		ObjectSpawner.CreateObjectPool<Button_InventoryEquip>("Prefabs/UI/Button_InventoryEquip", 0, "UIButton_InventoryEquip");

		GameObject root = new GameObject("UI_Inventory_Main");
		root.SetActive(false);
		UI_Inventory_Main inven = root.AddComponent<UI_Inventory_Main>();
		inven.m_InvenCountLabel = Add<UILabel>(root, "Count");
		inven.m_MaxInvenLabel = Add<UILabel>(root, "Max");
		inven.m_ScrollView = Add<UIScrollView>(root, "ScrollView");
		inven.m_IconCreatePivot = Add<UIGrid>(inven.m_ScrollView.gameObject, "Grid");
		inven.m_Scrollbar = Add<UIScrollBar>(root, "ScrollBar");
		inven.m_SortButtonSprList = new UISprite[4];
		inven.m_SortSelectedSprList = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			inven.m_SortButtonSprList[i] = Add<UISprite>(root, "Sort" + i);
			inven.m_SortSelectedSprList[i] = Add<UISprite>(root, "SortSelected" + i);
		}
		inven.m_ItemInfoWindow = Add<UI_Inventory_ItemInfo>(root, "ItemInfo");
		Widgets(inven.m_ItemInfoWindow);
		inven.m_ItemInfoWindow.gameObject.SetActive(false);
		root.SetActive(true);
		return inven;
	}

	/// <summary>The icons the inventory shows, in grid order.</summary>
	public static Button_InventoryEquip[] InventoryIcons(UI_Inventory_Main inven)
	{
		return inven.m_IconCreatePivot.GetComponentsInChildren<Button_InventoryEquip>();
	}

	public static Button_ItemIcon MakeItemIcon(GameObject parent, string strName)
	{
		Button_ItemIcon icon = Add<Button_ItemIcon>(parent, strName);
		icon.m_StarSprList = Stars(icon.gameObject);
		icon.m_NameLabel = Add<UILabel>(icon.gameObject, "Name");
		icon.m_IconSpr = Add<UISprite>(icon.gameObject, "Icon");
		icon.m_EnchantLabel = Add<UILabel>(icon.gameObject, "Enchant");
		icon.m_GradeFrameSpr = Add<UISprite>(icon.gameObject, "Frame");
		icon.m_ClassSprite = Add<UISprite>(icon.gameObject, "Class");
		icon.gameObject.AddComponent<Animation>();
		return icon;
	}

	/// <summary>A screen's plain widgets as its prefab holds them: a child for each label, sprite,
	/// slider and object field still empty (labels with the change animation they play), and six
	/// stars for each sprite list.</summary>
	public static void Widgets(Component screen)
	{
		GameObject go = screen.gameObject;
		foreach (System.Reflection.FieldInfo f in screen.GetType().GetFields())
		{
			object v = f.GetValue(screen);
			if (f.FieldType == typeof(UISprite[]))
			{
				UISprite[] list = (UISprite[])v ?? new UISprite[6];
				for (int i = 0; i < list.Length; i++) list[i] = list[i] ?? Add<UISprite>(go, f.Name + i);
				f.SetValue(screen, list);
			}
			else if (v != null) continue;
			else if (f.FieldType == typeof(UILabel))
			{
				UILabel label = Add<UILabel>(go, f.Name);
				label.gameObject.AddComponent<Animation>();
				f.SetValue(screen, label);
			}
			else if (f.FieldType == typeof(UISprite)) f.SetValue(screen, Add<UISprite>(go, f.Name));
			else if (f.FieldType == typeof(UISlider)) f.SetValue(screen, Add<UISlider>(go, f.Name));
			else if (f.FieldType == typeof(GameObject)) f.SetValue(screen, Child(go, f.Name));
		}
	}

	/// <summary>The hero screen (UI_CharacterEquip) with the focus camera and class-skill window
	/// beside it and its pooled hero icons; it wakes on the party's leader.</summary>
	public static UI_CharacterEquip MakeCharacterEquip()
	{
		GameObject cam = new GameObject("Focus3DCamera");
		cam.SetActive(false);
		cam.AddComponent<Focus3DCamera>().m_Camera = cam.AddComponent<Camera>();
		cam.SetActive(true);
		UI_ClassSkill_Main skills = new GameObject("UI_ClassSkill_Main").AddComponent<UI_ClassSkill_Main>();
		Widgets(skills);
		for (int i = 0; i < skills.m_LockList.Length; i++) skills.m_LockList[i] = Child(skills.gameObject, "Lock" + i);

		Engine.RegisterPrefab("Prefabs/UI/UIIcon_Character_Inven", go =>
		{
			UIIcon_Character_Inven icon = go.AddComponent<UIIcon_Character_Inven>();
			Widgets(icon);
			icon.m_IconButton = go.AddComponent<UIButton>();
		});
		ObjectSpawner.CreateObjectPool<UIIcon_Character_Inven>("Prefabs/UI/UIIcon_Character_Inven", 0, "UIIcon_Character_Inven");

		GameObject root = new GameObject("UI_CharacterEquip");
		root.SetActive(false);
		UI_CharacterEquip screen = root.AddComponent<UI_CharacterEquip>();
		screen.m_CharacterScrollBar = Add<UIGrid>(Add<UIScrollView>(root, "ScrollView").gameObject, "Grid");
		screen.m_HeadEquipIcon = MakeItemIcon(root, "Head");
		screen.m_BodyEquipIcon = MakeItemIcon(root, "Body");
		screen.m_WeaponEquipIcon = MakeItemIcon(root, "Weapon");
		screen.m_DragCharacter = Add<Lobby_DragCharacter>(root, "Drag");
		Widgets(screen);
		root.SetActive(true);
		screen.UpdateCharacterList();
		return screen;
	}

	/// <summary>The daily stamp board: a slot per day holding its gift's Item sprite, Currency
	/// label and hidden Check stamp (with its one-second stamp animation), the hidden Accept button
	/// and the gift popup.</summary>
	public static DailyGift MakeDailyGift(int iDays)
	{
		GameObject root = new GameObject("DailyGift");
		root.SetActive(false);
		DailyGift gift = root.AddComponent<DailyGift>();
		gift.ui_stamp = Child(root, "Stamp");
		gift.ui_Popup = Child(root, "Popup");
		Child(gift.ui_Popup, "Sprite_Accept").AddComponent<BoxCollider>();
		gift.ui_Popup.SetActive(false);
		gift.AcceptButton = Child(gift.ui_stamp, "Accept");
		gift.AcceptButton.SetActive(false);
		gift.dailyItems_Arr = new Transform[iDays];
		for (int i = 0; i < iDays; i++)
		{
			GameObject day = Child(gift.ui_stamp, "Day" + i);
			Add<UISprite>(day, "Item");
			Add<UILabel>(day, "Currency");
			GameObject check = Child(day, "Check");
			check.AddComponent<UISprite>();
			check.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "StampCheck");
			check.SetActive(false);
			gift.dailyItems_Arr[i] = day.transform;
		}
		root.SetActive(true);
		return gift;
	}

	public static void Click(Component c) { c.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
	public static void Click(GameObject go) { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
}
