using System.Linq;
using UnityEngine;

/// <summary>
/// The lobby scene, "Lobby", which the game loads on leaving a run (DDGame.ReturnLobbyScene,
/// DDGame's boss-mode scene change, UI_GameResult.EndGameResultScene): the NGUI lobby's screens as
/// the scene holds them, each under its own root named after its script, woken together as a scene
/// load wakes them; the screens the lobby opens on demand then hide. The scene's spawner holds the
/// pools of pooled rows and icons. Each screen has its own builder, which the tests use alone.
/// Buttons are wired as NGUI wires them: a UIButton whose onClick names the screen's method.
/// </summary>
public static class LobbyScene
{
	public const string Name = "Lobby";

	public static void Register()
	{
		Engine.RegisterScene(Name, () => Build());
		Engine.RegisterPrefab("Prefabs/UI/Acting_PetUpgrade", BuildPetUpgrade);
		Engine.RegisterPrefab("Prefabs/UI/Button_InventoryEquip", BuildInventoryIcon);
		Engine.RegisterPrefab("Prefabs/UI/UIIcon_Character_Inven", go =>
		{
			UIIcon_Character_Inven icon = go.AddComponent<UIIcon_Character_Inven>();
			Widgets(icon);
			icon.m_IconButton = go.AddComponent<UIButton>();
		});
		Engine.RegisterPrefab("Prefabs/UI/UIButton_CharacterSelect", BuildCharacterEntry);
		Engine.RegisterPrefab("Prefabs/UI/Button_Quest", BuildQuestRow);
		Prefabs.Prefab<Button_Theme>("Prefabs/UI/Button_Theme", theme => theme.m_NormalButton = theme.gameObject.AddComponent<UIButton>());
		Prefabs.Prefab<Button_Stage>("Prefabs/UI/Button_Stage");
		Engine.RegisterPrefab("Prefabs/UI/Lobby/Button_SelectFriend", go => Prefabs.Wire(go.AddComponent<Button_SelectFriend>()).m_SelectButton = go.AddComponent<UIButton>());
	}

	public static T Add<T>(GameObject parent, string strName) where T : Component { return Prefabs.Add<T>(parent, strName); }
	public static GameObject Child(GameObject parent, string strName) { return Scenes.Child(parent, strName); }

	/// <summary>A button on go that calls the target's method when clicked.</summary>
	public static UIButton Button(GameObject go, MonoBehaviour target, string strMethod)
	{
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, strMethod));
		return button;
	}

	/// <summary>A child button of parent that calls the target's method when clicked.</summary>
	public static UIButton Button(GameObject parent, string strName, MonoBehaviour target, string strMethod)
	{
		return Button(Child(parent, strName), target, strMethod);
	}

	/// <summary>
	/// Builds the whole lobby and wakes it: the sound player, the character stand, the message box
	/// with the cash shop, the menu, the screens and the lobby acts; then hides the screens the
	/// lobby opens on demand.
	/// </summary>
	public static void Build()
	{
		// The sound player and the fade are kept from the scenes before; started on the lobby, it holds its own.
		if (!MonoSingleton<SoundListener>.isCreated) BuildSoundListener();
		if (!MonoSingleton<FadeShadow>.isCreated) Scenes.BuildFadeShadow();
		BuildCharacterRoot();
		BuildMessageBox();

		UI_CharacterSelect select = BuildCharacterSelect();
		UI_CharacterInfo info = BuildCharacterInfo();
		UI_CharacterStory story = BuildCharacterStory();
		UI_Inventory_Main inven = BuildInventoryMain();
		UI_CharacterEquip equip = _BuildCharacterEquip();
		UI_Enchant enchant = BuildEnchant();
		UI_Compose compose = BuildCompose();
		Acting_BlackSmith forge = BuildBlackSmith();
		UI_Gacha gacha = BuildGacha();
		Acting_Gacha gachaAct = BuildGachaAct();
		UI_Pet pet = BuildPetBook();
		UI_Quest quest = BuildQuest();
		UI_MailBox mail = BuildMailBox();
		UI_Notice notice = BuildNotice();
		UI_Option option = BuildOptions();
		UI_ScrollStage map = BuildStageMap();
		UI_SelectStage selectStage = BuildSelectStage();
		UI_SelectFriend friend = BuildSelectFriend();
		UI_IngameItemShop itemShop = BuildIngameItemShop();
		UIRateUs rateUs = BuildRateUs();
		UI_UnlockAct unlock = BuildUnlockAct();
		BuildDailyGift();
		BuildDialogAndGuide();

		// The stage info's play button records the stage and opens the item shop before the run.
		map.m_UI_StageInfo.transform.Find("Button_Play").GetComponent<UIButton>().onClick.Add(new EventDelegate(itemShop, "OpenIngameItemShop"));

		// The menu's buttons, each opening its screen.
		// The menu's buttons, each opening its screen (the hero screen on the party's leader).
		GameObject menu = new GameObject("Menu");
		GameObject characterButton = Open(menu, "Button_Character", select);
		Button(Open(menu, "Button_Equip", equip), equip, "UpdateCharacterList");
		GameObject stageButton = Open(menu, "Button_Stage", map);
		Open(menu, "Button_SelectStage", selectStage);
		Open(menu, "Button_Friend", friend);
		Open(menu, "Button_Gacha", gacha);
		Open(menu, "Button_Pet", pet);
		Button(menu, "Button_Quest", quest, "OpenQuest");
		Open(menu, "Button_Mail", mail);
		Open(menu, "Button_Option", option);
		// The character entries' info buttons open the character panel with its picker; the menu
		// tutorial's skill step points at the first's.
		GameObject[] infoButtons = select.GetComponentsInChildren<UIButton_CharacterSelect>().Select(e => Button(e.transform.Find("Button_Info").gameObject, info, "OpenSelectSkill").gameObject).ToArray();
		BuildMenuTutorial(characterButton, infoButtons.FirstOrDefault(), stageButton,
			map.m_UI_StageInfo.transform.Find("Button_Play").gameObject, itemShop.transform.Find("Button_Start").gameObject,
			MonoSingleton<Background_Focus>.instance.m_SelectCharBoxCollider.Skip(1).Select(c => c.gameObject).ToArray());

		// The screens the lobby opens on demand start hidden.
		foreach (Component screen in new Component[] { select, info, story, inven, equip, enchant, compose, gacha, pet, quest, mail,
			option, map, selectStage, friend, itemShop, unlock })
			screen.gameObject.SetActive(false);
		rateUs.m_Popup.SetActive(false);
		notice.gameObject.SetActive(true);
		forge.gameObject.SetActive(true);
		gachaAct.gameObject.SetActive(true);
	}

	/// <summary>A menu button that shows the screen.</summary>
	static GameObject Open(GameObject menu, string strName, Component screen)
	{
		GameObject go = Child(menu, strName);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => screen.gameObject.SetActive(true)));
		return go;
	}

	/// <summary>The sound player as the lobby holds it, with a named clip per track.</summary>
	public static SoundListener BuildSoundListener()
	{
		SoundListener sound = Scenes.BuildSoundListener();
		for (int i = 0; i < sound.m_BGMClipList.Length; i++) sound.m_BGMClipList[i] = new AudioClip { name = ((BGMLIST_)i).ToString() };
		return sound;
	}

	/// <summary>The lobby's message box: the general box under Camera2D/Panel_Messagebox, the
	/// friend info popup and the cash shop with its rows and its goods.</summary>
	public static MessageBoxController BuildMessageBox()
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
		Button(popup, "OK", box, "ClickOK");
		box.m_CancelButton = Button(popup, "Cancel", box, "ClickCancel").gameObject;
		popup.SetActive(false);

		box.m_FriendInfoPopup = Child(root, "FriendInfo");
		box.m_FriendNameLabel = Add<UILabel>(box.m_FriendInfoPopup, "Name");
		box.m_FriendIDLabel = Add<UILabel>(box.m_FriendInfoPopup, "ID");
		box.m_FriendCharacterSpr = Add<UISprite>(box.m_FriendInfoPopup, "Character");
		Button(box.m_FriendInfoPopup, "Close", box, "CloseFriendInfo");
		box.m_FriendInfoPopup.SetActive(false);

		UI_CashShop shop = Add<UI_CashShop>(root, "CashShop");
		box.m_CashShopUI = shop;
		Button(shop.gameObject, "Tab_Gold", shop, "UpdateGoldItem");
		Button(shop.gameObject, "Tab_Crystal", shop, "UpdateCrystalItem");
		Button(shop.gameObject, "Tab_Ticket", shop, "UpdateTicketItem");
		shop.m_ButtonList = new Button_LobbyShop[4];
		for (int i = 0; i < shop.m_ButtonList.Length; i++) shop.m_ButtonList[i] = BuildShopRow(shop.gameObject, i);
		// Its goods, the plainest of each tab: gold for crystals, crystals for money (by purchase code), tickets for gold.
		shop.m_GoldItemList = new[] { ShopItem("Gold x1000", CurrencyType.Gems, 10f, 1000, "UI_Icon_Gold", "") };
		shop.m_CrystalItemList = new[] { ShopItem("Crystal x130", CurrencyType.Cash, 6f, 130, "UI_Icon_Crystal", "2001") };
		shop.m_TicketItemList = new[] { ShopItem("Battery x5", CurrencyType.Gold, 500f, 5, "UI_Icon_Battery", "") };
		shop.gameObject.SetActive(false);

		root.SetActive(true);
		return box;
	}

	static LobbyShopButtonInfo ShopItem(string strName, CurrencyType payment, float fPrice, int iCount, string strIcon, string strPurchaseCode)
	{
		return new LobbyShopButtonInfo { itemName = strName, bonusDesc = "", paymentID = (int)payment, price = fPrice, iconName = strIcon, chargeCnt = iCount, purchaseCode = strPurchaseCode };
	}

	static Button_LobbyShop BuildShopRow(GameObject parent, int i)
	{
		Button_LobbyShop row = Add<Button_LobbyShop>(parent, "Row" + i);
		GameObject go = row.gameObject;
		row.m_BackgroundSpr = Add<UISprite>(go, "Background");
		row.m_MainButton = Button(go, row, "BuyItem");
		row.m_ItemNameLabel = Add<UILabel>(go, "Name");
		row.m_BonusLabel = Add<UILabel>(go, "Bonus");
		row.m_PriceLabel = Add<UILabel>(go, "Price");
		row.m_IconSprite = Add<UISprite>(go, "Icon");
		row.m_PayTypeSpr = Add<UISprite>(go, "PayType");
		row.m_PriceBackgroundSpr = Add<UISprite>(go, "PriceBackground");
		return row;
	}

	/// <summary>The lobby's character stand: the slot pivots, woken with the party on them.</summary>
	public static CharacterRoot BuildCharacterRoot()
	{
		GameObject go = new GameObject("CharacterRoot");
		go.SetActive(false);
		CharacterRoot root = go.AddComponent<CharacterRoot>();
		root.m_MainMenuCharacterPivotList = new[] { Child(go, "Slot0").transform, Child(go, "Slot1").transform, Child(go, "Slot2").transform };
		root.m_MainMenuPetPivot = Child(go, "Pet").transform;
		go.SetActive(true);
		return root;
	}

	static UISprite[] Stars(GameObject parent)
	{
		UISprite[] stars = new UISprite[6];
		for (int i = 0; i < stars.Length; i++) stars[i] = Add<UISprite>(parent, "Star" + i);
		return stars;
	}

	static void BuildInventoryIcon(GameObject go)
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
	}

	/// <summary>The inventory screen with its icon pool, its sort buttons and its hidden item panel.</summary>
	public static UI_Inventory_Main BuildInventoryMain()
	{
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
		string[] sorts = { "SortDefault", "SortClass", "SortPart", "SortGrade" };
		for (int i = 0; i < 4; i++)
		{
			inven.m_SortButtonSprList[i] = Add<UISprite>(root, "Sort" + i);
			Button(inven.m_SortButtonSprList[i].gameObject, inven, sorts[i]);
			inven.m_SortSelectedSprList[i] = Add<UISprite>(root, "SortSelected" + i);
		}
		Button(root, "Button_AddSlot", inven, "AddInventorySlot");
		inven.m_ItemInfoWindow = BuildItemInfo(root);
		inven.m_ItemInfoWindow.gameObject.SetActive(false);
		root.SetActive(true);
		return inven;
	}

	/// <summary>The item panel: the piece's widgets; its mount, unmount, release, enchant and compose
	/// buttons are the sprites it shows and hides.</summary>
	public static UI_Inventory_ItemInfo BuildItemInfo(GameObject parent)
	{
		UI_Inventory_ItemInfo info = Add<UI_Inventory_ItemInfo>(parent, "ItemInfo");
		Widgets(info);
		Button(info.m_MountSprite.gameObject, info, "Mount");
		Button(info.m_UnmountSprite.gameObject, info, "Unmount");
		Button(info.m_DeleteSprite.gameObject, info, "Release");
		Button(info.m_EnchantSprite.gameObject, info, "Enchant");
		Button(info.m_ComposeSprite.gameObject, info, "Compose");
		return info;
	}

	/// <summary>An item icon: its stars, name, icon, enchant level, frame and class, with the animation it plays.</summary>
	public static Button_ItemIcon BuildItemIcon(GameObject parent, string strName)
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

	/// <summary>The focus camera the hero and character screens turn on a character.</summary>
	static void BuildFocusCamera()
	{
		if (MonoSingleton<Focus3DCamera>.isCreated) return;
		GameObject cam = new GameObject("Focus3DCamera");
		cam.SetActive(false);
		cam.AddComponent<Focus3DCamera>().m_Camera = cam.AddComponent<Camera>();
		cam.SetActive(true);
	}

	/// <summary>The hero screen (UI_CharacterEquip) with the focus camera and class-skill window
	/// beside it and its pooled hero icons; it wakes on the party's leader.</summary>
	public static UI_CharacterEquip BuildCharacterEquip()
	{
		UI_CharacterEquip screen = _BuildCharacterEquip();
		screen.UpdateCharacterList();
		return screen;
	}

	/// <summary>The hero screen, showing no one until it is opened.</summary>
	static UI_CharacterEquip _BuildCharacterEquip()
	{
		BuildFocusCamera();
		UI_ClassSkill_Main skills = new GameObject("UI_ClassSkill_Main").AddComponent<UI_ClassSkill_Main>();
		Widgets(skills);
		for (int i = 0; i < skills.m_LockList.Length; i++) skills.m_LockList[i] = Child(skills.gameObject, "Lock" + i);

		ObjectSpawner.CreateObjectPool<UIIcon_Character_Inven>("Prefabs/UI/UIIcon_Character_Inven", 0, "UIIcon_Character_Inven");

		GameObject root = new GameObject("UI_CharacterEquip");
		root.SetActive(false);
		UI_CharacterEquip screen = root.AddComponent<UI_CharacterEquip>();
		screen.m_CharacterScrollBar = Add<UIGrid>(Add<UIScrollView>(root, "ScrollView").gameObject, "Grid");
		screen.m_HeadEquipIcon = BuildItemIcon(root, "Head");
		screen.m_BodyEquipIcon = BuildItemIcon(root, "Body");
		screen.m_WeaponEquipIcon = BuildItemIcon(root, "Weapon");
		screen.m_DragCharacter = Add<Lobby_DragCharacter>(root, "Drag");
		Widgets(screen);
		// The set panel is held hidden, as the code that turned the set effect off leaves it.
		screen.m_SetItemPivot.SetActive(false);
		foreach (string action in new[] { "OpenSelectClassSkill", "OpenInventoryMain", "OpenSWSInfo", "PrevPage", "NextPage" })
			Button(root, "Button_" + action, screen, action);
		root.SetActive(true);
		return screen;
	}

	/// <summary>The daily stamp board: a slot per day (a week) holding its gift's Item sprite,
	/// Currency label and hidden Check stamp (with its one-second stamp animation), the hidden
	/// Accept button and the gift popup with its accept and close buttons.</summary>
	public static DailyGift BuildDailyGift(int iDays = 7)
	{
		GameObject root = new GameObject("DailyGift");
		root.SetActive(false);
		DailyGift gift = root.AddComponent<DailyGift>();
		gift.ui_stamp = Child(root, "Stamp");
		gift.ui_Popup = Child(root, "Popup");
		Button(gift.ui_Popup, "Sprite_Accept", gift, "Close").gameObject.AddComponent<BoxCollider>();
		gift.ui_Popup.SetActive(false);
		gift.AcceptButton = Button(gift.ui_stamp, "Accept", gift, "StampAccept").gameObject;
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

	static UIButton_CharFunc CharFunc(GameObject parent, string strName, CHARSELECT_BUTTONSTATE_ func)
	{
		UISprite spr = Add<UISprite>(parent, strName);
		spr.gameObject.AddComponent<UIButton>();
		Add<UILabel>(spr.gameObject, "Label");
		UIButton_CharFunc button = spr.gameObject.AddComponent<UIButton_CharFunc>();
		button.m_Func = func;
		return button;
	}

	static UIButton_CharFunc[] CharFuncs(GameObject parent)
	{
		GameObject buttons = Child(parent, "Buttons");
		return new[]
		{
			CharFunc(buttons, "Button_BuyGold", CHARSELECT_BUTTONSTATE_.BuyGold),
			CharFunc(buttons, "Button_BuyCash", CHARSELECT_BUTTONSTATE_.BuyCash),
			CharFunc(buttons, "Button_Join", CHARSELECT_BUTTONSTATE_.JoinParty),
			CharFunc(buttons, "Button_Leave", CHARSELECT_BUTTONSTATE_.LeaveParty),
		};
	}

	static void BuildCharacterEntry(GameObject go)
	{
		UIButton_CharacterSelect entry = go.AddComponent<UIButton_CharacterSelect>();
		entry.m_PortraitSpr = Add<UISprite>(go, "Portrait");
		entry.m_GradeStarSprList = Enumerable.Range(0, 6).Select(i => Add<UISprite>(go, "Star" + i)).ToArray();
		foreach (var f in new[] { "m_LevelLabel", "m_MaxLevelLabel", "m_AliasLabel", "m_NameLabel", "m_HpLabel", "m_AddHpLabel", "m_AttLabel",
			"m_AddAttLabel", "m_SkillAttLabel", "m_AddSkillAttLabel", "m_RecoveryLabel", "m_AddRecoveryLabel", "m_LeaderLabel", "m_BuyGoldLabel", "m_BuyCashLabel", "Description" })
			typeof(UIButton_CharacterSelect).GetField(f).SetValue(entry, Add<UILabel>(go, f));
		entry.m_SkillSpr = Add<UISprite>(go, "Skill");
		entry.m_AbilitySpr = Add<UISprite>(go, "Ability");
		entry.m_SkillToolTip = Add<SkillToolTip>(go, "SkillTip");
		entry.m_SkillToolTip.m_Label = Add<UILabel>(entry.m_SkillToolTip.gameObject, "Label");
		entry.m_AbilityToolTip = Add<SkillToolTip>(go, "AbilityTip");
		entry.m_AbilityToolTip.m_Label = Add<UILabel>(entry.m_AbilityToolTip.gameObject, "Label");
		entry.m_SelectedSprite = Add<UISprite>(go, "Selected");
		entry.m_MainButton = Add<UISprite>(go, "Main");
		entry.m_MainButton.gameObject.AddComponent<UIButton>();
		entry.LockSprite = Child(go, "Lock");
		entry.m_ButtonList = CharFuncs(go);
		Button(go, "Button_Info", entry, "ClickInfoButton");
	}

	/// <summary>
	/// The character list (UI_CharacterSelect) with its pooled entries, and the dim it opens
	/// behind the party slots (Background_Focus), which wakes with the lobby and hides until asked
	/// for; the slot boxes on the dim forward their taps to it.
	/// </summary>
	public static UI_CharacterSelect BuildCharacterSelect()
	{
		ObjectSpawner.CreateObjectPool<UIButton_CharacterSelect>("Prefabs/UI/UIButton_CharacterSelect", 0, "UIButton_CharacterSelect");

		GameObject focus = new GameObject("Background_Focus");
		focus.SetActive(false);
		Background_Focus background = focus.AddComponent<Background_Focus>();
		background.m_Sprite = focus.AddComponent<UISprite>();
		background.m_Collider = focus.AddComponent<BoxCollider>();
		background.m_SelectCharBoxCollider = new BoxCollider[3];
		for (int i = 0; i < 3; i++)
		{
			background.m_SelectCharBoxCollider[i] = Add<BoxCollider>(focus, "Slot" + i);
			UIButtonMessage forward = background.m_SelectCharBoxCollider[i].gameObject.AddComponent<UIButtonMessage>();
			forward.target = focus;
			forward.functionName = "OnClick";
		}
		focus.SetActive(true);
		background.Hide();

		GameObject root = new GameObject("UI_CharacterSelect");
		root.SetActive(false);
		UI_CharacterSelect list = root.AddComponent<UI_CharacterSelect>();
		list.m_ButtonPivot = Add<UIGrid>(Add<UIScrollView>(root, "ScrollView").gameObject, "Grid");
		Button(root, "Button_Prev", list, "PrevPage");
		Button(root, "Button_Next", list, "NextPage");
		root.SetActive(true);
		return list;
	}

	/// <summary>The character panel (UI_CharacterInfo) with the class-skill picker beside it, whose
	/// icons pick their steps.</summary>
	public static UI_CharacterInfo BuildCharacterInfo()
	{
		BuildFocusCamera();
		GameObject root = new GameObject("UI_CharacterInfo");
		root.SetActive(false);
		UI_CharacterInfo info = root.AddComponent<UI_CharacterInfo>();
		info.m_FocusCamera = MonoSingleton<Focus3DCamera>.instance.m_Camera;
		info.m_DragCharacter = Add<Lobby_DragCharacter>(root, "Drag");
		info.m_GradeStarSprList = Stars(root);
		Widgets(info);
		Button(info.m_SelectSkillSprite.gameObject, info, "OpenSelectSkill");
		UI_SelectClassSkill picker = root.AddComponent<UI_SelectClassSkill>();
		for (int i = 0; i < picker.m_SkillIconList.Length; i++)
		{
			picker.m_SkillIconList[i] = Add<UISprite>(root, "ClassSkill" + i);
			picker.m_LockList[i] = Child(picker.m_SkillIconList[i].gameObject, "Lock");
			picker.m_SelectList[i] = Child(picker.m_SkillIconList[i].gameObject, "Select");
			int iStep = i + 1;
			picker.m_SkillIconList[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => picker.SelectSkill(iStep)));
		}
		root.SetActive(true);
		return info;
	}

	/// <summary>The character's story panel with its buy, join and leave buttons.</summary>
	public static UI_CharacterStory BuildCharacterStory()
	{
		GameObject root = new GameObject("UI_CharacterStory");
		root.SetActive(false);
		UI_CharacterStory story = root.AddComponent<UI_CharacterStory>();
		story.m_ButtonList = CharFuncs(root);
		Widgets(story);
		root.SetActive(true);
		return story;
	}

	/// <summary>The options screen: the sound switches, quit, the player's id, and the notice panel beside it.</summary>
	public static UI_Option BuildOptions()
	{
		GameObject root = new GameObject("UI_Option");
		root.SetActive(false);
		UI_Option option = root.AddComponent<UI_Option>();
		option.SoundSpr = new[] { Add<UISprite>(root, "BGM"), Add<UISprite>(root, "Effect") };
		option.SoundBtn = new[] { Button(option.SoundSpr[0].gameObject, option, "ClickBGM"), Button(option.SoundSpr[1].gameObject, option, "ClickEffect") };
		option.ExitGameButton = Button(root, "Exit", option, "ClickExitGame").gameObject;
		option.ID = Add<UILabel>(root, "ID");
		// The notice panel stands beside the options screen, which hides itself as it shows the panel.
		GameObject notice = option.tr_NoticePanel = new GameObject("NoticePanel");
		Child(notice, "Button_Close").AddComponent<UIButton>().onClick.Add(new EventDelegate(() => notice.SetActive(false)));
		notice.SetActive(false);
		Button(root, "Button_Notice", option, "ClickNotice");
		Button(root, "Button_Close", option, "Close");
		root.SetActive(true);
		return option;
	}

	/// <summary>The enchant screen: the target's details, four material slots, the price and the confirm popup.</summary>
	public static UI_Enchant BuildEnchant()
	{
		GameObject root = new GameObject("UI_Enchant");
		root.SetActive(false);
		UI_Enchant enchant = root.AddComponent<UI_Enchant>();
		enchant.m_NameLabel = Add<UILabel>(root, "Name");
		enchant.m_GradeStarSprList = new UISprite[6];
		for (int i = 0; i < 6; i++) enchant.m_GradeStarSprList[i] = Add<UISprite>(root, "Star" + i);
		enchant.m_LevelLabel = Add<UILabel>(root, "Level");
		enchant.m_ExpLabel = Add<UILabel>(root, "Exp");
		enchant.m_MaxExpLabel = Add<UILabel>(root, "MaxExp");
		enchant.m_ExpSlider = Add<UISlider>(root, "ExpSlider");
		enchant.m_ItemFrameSpr = Add<UISprite>(root, "Frame");
		enchant.m_ItemIconSpr = Add<UISprite>(root, "Icon");
		enchant.m_ClassSprite = Add<UISprite>(root, "Class");
		enchant.m_ExpectedExpSlider = Add<UISlider>(root, "ExpectedSlider");
		enchant.m_ExpectedExpLabel = Add<UILabel>(root, "Expected");
		enchant.m_MaterialIconList = new Button_ItemIcon[4];
		for (int i = 0; i < 4; i++) enchant.m_MaterialIconList[i] = BuildItemIcon(root, "Material" + i);
		enchant.m_GoldLabel = Add<UILabel>(root, "Gold");
		enchant.m_CurrencyIcon = Add<UISprite>(root, "Currency");
		enchant.m_EnchantStartLabel = Add<UISprite>(root, "Start");
		Button(enchant.m_EnchantStartLabel.gameObject, enchant, "PopupConfirm");
		enchant.m_EnchantDisableLabel = Add<UISprite>(root, "Disable");
		Button(root, "Button_Close", enchant, "Close");
		Popup_EnchantConfirm confirm = Add<Popup_EnchantConfirm>(root, "Confirm");
		Button(confirm.gameObject, "OK", confirm, "ClickOK");
		Button(confirm.gameObject, "Cancel", confirm, "Close");
		enchant.m_PopupConfirmWindow = confirm.gameObject;
		enchant.m_PopupConfirmWindow.SetActive(false);
		root.SetActive(true);
		return enchant;
	}

	/// <summary>The compose screen: the two slots, the price and the confirm popup.</summary>
	public static UI_Compose BuildCompose()
	{
		GameObject root = new GameObject("UI_Compose");
		root.SetActive(false);
		UI_Compose compose = root.AddComponent<UI_Compose>();
		compose.m_EquipIconList = new[] { BuildItemIcon(root, "Slot0"), BuildItemIcon(root, "Slot1") };
		compose.m_GoldLabel = Add<UILabel>(root, "Gold");
		compose.m_CurrencyIcon = Add<UISprite>(root, "Currency");
		compose.m_StartComposeSpr = Add<UISprite>(root, "Start");
		Button(compose.m_StartComposeSpr.gameObject, compose, "PopupConfirm");
		compose.m_DisableStartComposeSpr = Add<UISprite>(root, "Disable");
		Button(root, "Button_Close", compose, "Close");
		Popup_ComposeConfirm confirm = Add<Popup_ComposeConfirm>(root, "Confirm");
		Button(confirm.gameObject, "OK", confirm, "ClickOK");
		Button(confirm.gameObject, "Cancel", confirm, "Close");
		compose.m_ConfirmPopup = confirm.gameObject;
		compose.m_ConfirmPopup.SetActive(false);
		root.SetActive(true);
		return compose;
	}

	/// <summary>The forging act of the blacksmith: its cameras, the struck icons, the smith and the result.</summary>
	public static Acting_BlackSmith BuildBlackSmith()
	{
		GameObject root = new GameObject("Acting_BlackSmith");
		root.SetActive(false);
		Acting_BlackSmith forge = root.AddComponent<Acting_BlackSmith>();
		forge.m_CameraList = new[] { Add<Camera>(root, "LobbyCam") };
		forge.m_ActCameraList = new[] { Add<Camera>(root, "ForgeCam") };
		forge.m_ActCameraList[0].enabled = false;
		forge.m_EquipIconList = new Button_ItemIcon[4];
		forge.m_IconTwincleParticle = new ParticleSystem[4];
		for (int i = 0; i < 4; i++)
		{
			forge.m_EquipIconList[i] = BuildItemIcon(root, "Material" + i);
			forge.m_IconTwincleParticle[i] = Add<ParticleSystem>(root, "Twinkle" + i);
		}
		forge.m_TargetEquipIcon = BuildItemIcon(root, "Target");
		forge.m_TargetEquipIcon.gameObject.SetActive(false);
		forge.m_MoruHitParticle = Add<ParticleSystem>(root, "Anvil");
		forge.m_Collider = root.AddComponent<BoxCollider>();
		forge.m_Collider.enabled = false;
		forge.m_NPC = Child(root, "Smith");
		forge.m_NPC.AddComponent<Animation>();
		forge.m_NPCHammer = Child(forge.m_NPC, "Hammer");
		forge.m_OKButton = Button(root, "OK", forge, "ClickEndActing");
		// The act's OK comes up only as the act ends.
		forge.m_OKButton.gameObject.SetActive(false);
		forge.m_EnchantResultLabel = Add<UILabel>(root, "Result");
		forge.m_EnchantExpLabel = Add<UILabel>(root, "GotExp");
		forge.m_EquipExpLabel = Add<UILabel>(root, "NeedExp");
		forge.m_ExpSlider = Add<UISlider>(root, "ExpSlider");
		forge.FB_COMPOSE_SHARE = Add<UISprite>(root, "Share");
		forge.m_CharacterPivot = Child(root, "CharacterPivot").transform;
		root.SetActive(true);
		return forge;
	}

	static Animation Animated(GameObject go) { return go.AddComponent<Animation>(); }

	/// <summary>The lucky draw's act: its cameras, the juggler, the floor and the drawn piece's icon.</summary>
	public static Acting_Gacha BuildGachaAct()
	{
		GameObject root = new GameObject("Acting_Gacha");
		root.SetActive(false);
		Acting_Gacha act = root.AddComponent<Acting_Gacha>();
		act.m_CameraList = new[] { Add<Camera>(root, "LobbyCam") };
		act.m_ActCameraList = new[] { Add<Camera>(root, "DrawCam") };
		act.m_ActCameraList[0].enabled = false;
		act.m_TargetEquipIcon = BuildItemIcon(root, "Target");
		act.m_Collider = root.AddComponent<BoxCollider>();
		act.m_3DActCam = Add<Camera>(root, "3DCam");
		Animated(act.m_3DActCam.gameObject);
		act.m_BackgroundSprite = Add<UITexture>(root, "Background");
		Animated(act.m_BackgroundSprite.gameObject);
		act.m_NPC = Child(root, "Juggler");
		Animated(act.m_NPC);
		act.m_Gfloor = Child(root, "Floor");
		Animated(act.m_Gfloor);
		act.FB_SHARE_GACHA = Add<UISprite>(root, "Share");
		act.m_ExplosionEffect = Add<ParticleSystem>(root, "Explosion");
		act.m_OKButton = Button(root, "OK", act, "EndActing");
		act.m_OKButton.gameObject.SetActive(false);
		act.m_CharacterPivot = Child(root, "CharacterPivot").transform;
		root.SetActive(true);
		return act;
	}

	/// <summary>A draw button of the lucky draw, with its price.</summary>
	public static Button_Gacha BuildGachaButton(GameObject parent, int iGachaNumber)
	{
		GameObject go = Child(parent, "Button_Gacha" + iGachaNumber);
		go.SetActive(false);
		Button_Gacha button = go.AddComponent<Button_Gacha>();
		button.m_iGachaNumber = iGachaNumber;
		button.m_PayLabel = Add<UILabel>(go, "Pay");
		button.m_PaymentIconSpr = Add<UISprite>(go, "PayIcon");
		go.SetActive(true);
		return button;
	}

	/// <summary>The lucky draw screen with a draw button per price of its price list.</summary>
	public static UI_Gacha BuildGacha()
	{
		GameObject root = new GameObject("UI_Gacha");
		UI_Gacha gacha = root.AddComponent<UI_Gacha>();
		for (int i = 0; i < gacha.gachapaydata.Length; i++) BuildGachaButton(root, i);
		return gacha;
	}

	static Button_Pet BuildPetButton(GameObject parent, int i)
	{
		Button_Pet button = Add<Button_Pet>(parent, "Pet" + i);
		GameObject go = button.gameObject;
		button.m_UnknownSpr = Add<UISprite>(go, "Unknown");
		button.m_IconSpr = Add<UISprite>(go, "Icon");
		button.m_PetIDLabel = Add<UILabel>(go, "ID");
		button.m_ClassSpr = Add<UISprite>(go, "Class");
		button.m_GradeSpr = Add<UISprite>(go, "Grade");
		button.m_LevelLabel = Add<UILabel>(go, "Level");
		button.m_EquipSpr = Add<UISprite>(go, "Equip");
		button.m_PetSelectedSprite = Add<UISprite>(go, "Selected");
		button.m_UnknownSelectedSprite = Add<UISprite>(go, "UnknownSelected");
		button.m_NameLabel = Add<UILabel>(go, "Name");
		button.m_NewSpr = Add<UISprite>(go, "New");
		return button;
	}

	/// <summary>The pet book: a button per pet of the game's data, the info panel and its
	/// upgrade and use buttons; the list is placed (CalculatePosition) before it opens. It is
	/// built closed.</summary>
	public static UI_Pet BuildPetBook()
	{
		GameObject root = new GameObject("UI_Pet");
		root.SetActive(false);
		UI_Pet book = root.AddComponent<UI_Pet>();
		book.m_PetScrollView = Add<UIScrollView>(root, "ScrollView");
		book.m_PetScrollView.gameObject.AddComponent<UIPanel>();
		int iPets = 0;
		while (Singleton<DDGameDataParser>.instance.GetPetInfo_PetID(iPets + 1) != null) iPets++;
		book.m_ButtonList = new Button_Pet[iPets];
		for (int i = 0; i < book.m_ButtonList.Length; i++) book.m_ButtonList[i] = BuildPetButton(book.m_PetScrollView.gameObject, i);
		book.m_SprUnknown = Add<UISprite>(root, "Unknown");
		book.m_PetIDLabel = Add<UILabel>(root, "ID");
		book.m_IconSprite = Add<UISprite>(root, "Icon");
		book.m_PetNameLabel = Add<UILabel>(root, "Name");
		book.m_ClassSprite = Add<UISprite>(root, "Class");
		book.m_ClassLabel = Add<UILabel>(root, "ClassName");
		book.m_GradeSpr = Add<UISprite>(root, "Grade");
		book.m_LevelLabel = Add<UILabel>(root, "Level");
		book.m_StackLabel = Add<UILabel>(root, "Stack");
		book.m_StackSpritesPivot = Child(root, "Stacks").transform;
		book.m_StackSprites = new UISprite[3];
		for (int i = 0; i < 3; i++) book.m_StackSprites[i] = Add<UISprite>(book.m_StackSpritesPivot.gameObject, "Stack" + i);
		book.m_EquipSprite = Add<UISprite>(root, "Equip");
		book.m_CatchDescriptionLabel = Add<UILabel>(root, "Catch");
		book.m_AttackDescriptionLabel = Add<UILabel>(root, "Attack");
		book.m_ComboAttackDescriptionLabel = Add<UILabel>(root, "Combo");
		book.m_UpgradeCurrencyIcon = Add<UISprite>(root, "Currency");
		book.m_PriceLabel = Add<UILabel>(root, "Price");
		Button(root, "Button_Upgrade", book, "ClickUpgradeButton");
		book.m_UseButtonSprite = Add<UISprite>(root, "Use");
		Button(book.m_UseButtonSprite.gameObject, book, "ClickUseButton");
		book.m_UseButtonLabel = Add<UILabel>(root, "UseLabel");
		book.m_LevelUpTweener = Add<TweenAlpha>(root, "LevelUp");
		Button(root, "Button_Close", book, "Close");
		book.CalculatePosition();
		return book;
	}

	/// <summary>The pet upgrade's act (a prefab): the pets' pivots, the pet's name, level and icon, its clip.</summary>
	static void BuildPetUpgrade(GameObject go)
	{
		Acting_PetUpgrade act = go.AddComponent<Acting_PetUpgrade>();
		act.m_PetPivot = new[] { Child(go, "P0").transform, Child(go, "P1").transform, Child(go, "P2").transform };
		act.m_PetNameLabel = Add<UILabel>(go, "Name");
		act.m_PetLevelLabel = Add<UILabel>(go, "Level");
		act.m_PetIconSpr = Add<UISprite>(go, "Icon");
		act.m_Clip_Arr = new[] { new AnimationClip { length = 2f } };
	}

	static void BuildQuestRow(GameObject go)
	{
		Button_Quest row = go.AddComponent<Button_Quest>();
		row.Title = Add<UILabel>(go, "Title");
		row.Contents = Add<UILabel>(go, "Contents");
		row.spr_Icon = Add<UISprite>(go, "Icon");
		row.Before = Child(go, "Before");
		row.Percent = Add<UILabel>(row.Before, "Percent");
		row.Gauge = Add<UISprite>(row.Before, "Gauge");
		row.rewardIcon = Add<UISprite>(go, "RewardIcon");
		row.rewardCnt = Add<UILabel>(go, "RewardCount");
		row.After = Child(go, "After");
		Add<UILabel>(row.After, "Label");
		row.ExpBack = Child(go, "ExpBack");
		row.RewardButton = Button(go, "Reward", row, "ClickRewardButton").gameObject;
		row.ClearSpr = Child(go, "Clear");
	}

	/// <summary>The quest screen: its four tabs, the pooled quest rows and get-all.</summary>
	public static UI_Quest BuildQuest()
	{
		ObjectSpawner.CreateObjectPool<Button_Quest>("Prefabs/UI/Button_Quest", 0, "Button_Quest");

		GameObject root = new GameObject("UI_Quest");
		root.SetActive(false);
		UI_Quest quest = root.AddComponent<UI_Quest>();
		quest.m_EventTapSprite = Button(Add<UISprite>(root, "Event").gameObject, quest, "ClickEventTap").GetComponent<UISprite>();
		quest.m_BattleTapSprite = Button(Add<UISprite>(root, "Battle").gameObject, quest, "ClickBattleTap").GetComponent<UISprite>();
		quest.m_CollectionTapSprite = Button(Add<UISprite>(root, "Collection").gameObject, quest, "ClickCollectionTap").GetComponent<UISprite>();
		quest.m_CommunityTapSprite = Button(Add<UISprite>(root, "Community").gameObject, quest, "ClickCommunityTap").GetComponent<UISprite>();
		quest.m_ScrollView = Add<UIScrollView>(root, "ScrollView");
		quest.m_GridPivot = Add<UIGrid>(quest.m_ScrollView.gameObject, "Grid");
		quest.m_ScrollBar = Add<UIScrollBar>(root, "ScrollBar");
		Button(root, "Button_GetAll", quest, "ClickGetAll");
		Button(root, "Button_Close", quest, "Close");
		root.SetActive(true);
		return quest;
	}

	/// <summary>The mailbox with its mail popup.</summary>
	public static UI_MailBox BuildMailBox()
	{
		GameObject root = new GameObject("UI_MailBox");
		UI_MailBox mailBox = root.AddComponent<UI_MailBox>();
		mailBox.m_MailPopup = Child(root, "Popup");
		mailBox.m_ItemNameLabel = Add<UILabel>(mailBox.m_MailPopup, "Name");
		mailBox.m_ItemIconSpr = Add<UISprite>(mailBox.m_MailPopup, "Icon");
		Button(mailBox.m_MailPopup, "Button_Close", mailBox, "CloseMail");
		mailBox.m_MailPopup.SetActive(false);
		return mailBox;
	}

	/// <summary>A mail row, as the mailbox lists it.</summary>
	public static Button_Mail BuildMailRow(GameObject parent)
	{
		Button_Mail row = Add<Button_Mail>(parent, "Button_Mail");
		row.m_ItemNameLabel = Add<UILabel>(row.gameObject, "Item");
		row.m_ResourceIcon = Add<UISprite>(row.gameObject, "Icon");
		Button(row.gameObject, row, "ClickButton");
		return row;
	}

	/// <summary>The notices, which fetch their pictures (the picture list is the scene's setting).</summary>
	public static UI_Notice BuildNotice()
	{
		return new GameObject("UI_Notice").AddComponent<UI_Notice>();
	}

	/// <summary>A notice row: its picture and its loading icon.</summary>
	public static Button_Notice BuildNoticeRow(GameObject parent)
	{
		Button_Notice row = Add<Button_Notice>(parent, "Button_Notice");
		row.texture = Add<UITexture>(row.gameObject, "Picture");
		row.loadingIcon = Child(row.gameObject, "Loading");
		return row;
	}

	/// <summary>The stage map as the lobby holds it: 45 stage buttons down a scroll view, the
	/// shadow, the stage info popup (with its play button) and the difficulty menu.</summary>
	public static UI_ScrollStage BuildStageMap()
	{
		GameObject root = new GameObject("UI_ScrollStage");
		root.SetActive(false);
		UI_ScrollStage map = root.AddComponent<UI_ScrollStage>();
		map.m_CharacterCam = root.AddComponent<Camera>();

		map.m_ScrollView = Add<UIScrollView>(root, "ScrollView");
		map.m_ScrollView.gameObject.AddComponent<UIPanel>();
		map.m_CharacterScrollPanel = Add<UIPanel>(root, "CharacterPanel");
		map.m_CharacterScrollPanel.baseClipRegion = new Vector4(0f, 0f, 100000f, 100000f);
		map.m_CharacterPivot = Child(root, "CharacterPivot");
		map.m_ThemeLabel = Add<UILabel>(root, "Theme");

		map.m_StageShadow = Add<UI_StageShadow>(root, "Shadow");
		map.m_StageShadow.m_Panel = map.m_StageShadow.gameObject.AddComponent<UIPanel>();
		map.m_StageShadow.m_Panel.depth = 5;

		map.m_UI_StageInfo = Add<UI_StageInfo>(root, "StageInfo");
		GameObject info = map.m_UI_StageInfo.gameObject;
		map.m_UI_StageInfo.m_Panel = info.AddComponent<UIPanel>();
		map.m_UI_StageInfo.m_Panel.depth = 20;
		map.m_UI_StageInfo.m_StageNameLabel = Add<UILabel>(info, "Name");
		map.m_UI_StageInfo.m_ThemeNameLabel = Add<UILabel>(info, "ThemeName");
		map.m_UI_StageInfo.m_TargetDescLabel = Add<UILabel>(info, "Target");
		Button(info, "Button_Play", map, "GameStart");
		Button(info, "Button_Close", map.m_UI_StageInfo, "Close");
		info.SetActive(false);

		map.m_StageButton_Array = new Button_ScrollStage[45];
		for (int i = 0; i < 45; i++)
		{
			Button_ScrollStage button = Add<Button_ScrollStage>(map.m_ScrollView.gameObject, "Stage" + (i + 1));
			button.transform.localPosition = new Vector3(0f, -60f * i, 0f);
			button.m_StageNumberLabel = Add<UILabel>(button.gameObject, "Number");
			button.m_LockSprite = Child(button.gameObject, "Lock");
			map.m_StageButton_Array[i] = button;
		}

		map.m_DifficultySpr = Add<UISprite>(root, "Difficulty");
		map.m_DifficultyButton = Button(map.m_DifficultySpr.gameObject, map, "OpenDifficultyButton");
		map.m_DifficultyLabel = Add<UILabel>(root, "DifficultyLabel");
		map.m_DifficultyButtonPivot = Child(root, "DifficultyMenu");
		map.m_DifficultyButtonPivot.AddComponent<Animation>();
		map.m_DifficultyButtonCollider_Arr = new Collider[3];
		map.m_DifficultyGradeSpr_Arr = new UISprite[3];
		string[] difficulties = { "ClickNormalButton", "ClickHardButton", "ClickHardestButton" };
		for (int i = 0; i < 3; i++)
		{
			BoxCollider col = Add<BoxCollider>(map.m_DifficultyButtonPivot, "Difficulty" + i);
			Button(col.gameObject, map, difficulties[i]);
			Add<UILabel>(col.gameObject, "Label");
			map.m_DifficultyButtonCollider_Arr[i] = col;
			map.m_DifficultyGradeSpr_Arr[i] = Add<UISprite>(root, "Grade" + i);
		}
		Button(root, "Button_Close", map, "Close");

		root.SetActive(true);
		return map;
	}

	/// <summary>The theme tabs and stage list (UI_SelectStage), with the pools of their buttons.</summary>
	public static UI_SelectStage BuildSelectStage()
	{
		ObjectSpawner.CreateObjectPool<Button_Theme>("Prefabs/UI/Button_Theme", 0, "Button_Theme");
		ObjectSpawner.CreateObjectPool<Button_Stage>("Prefabs/UI/Button_Stage", 0, "Button_Stage");

		GameObject root = new GameObject("UI_SelectStage");
		root.SetActive(false);
		UI_SelectStage select = root.AddComponent<UI_SelectStage>();
		select.m_ThemeScrollGrid = Add<UIGrid>(root, "ThemeGrid");
		select.m_StageScrollGrid = Add<UIGrid>(Add<UIScrollView>(root, "ScrollView").gameObject, "Grid");
		select.m_StageListScrollBar = Add<UIScrollBar>(root, "ScrollBar");
		select.m_ToolTip = Child(root, "ToolTip");
		select.m_ToolTipLabel = Add<UILabel>(select.m_ToolTip, "Label");
		Button(root, "Button_Close", select, "Close");
		root.SetActive(true);
		return select;
	}

	/// <summary>The friend pick before a run, with its sort and start buttons.</summary>
	public static UI_SelectFriend BuildSelectFriend()
	{
		GameObject root = new GameObject("UI_SelectFriend");
		root.SetActive(false);
		UI_SelectFriend friend = root.AddComponent<UI_SelectFriend>();
		friend.m_FriendGetPointLabel = Add<UILabel>(root, "FriendPoint");
		friend.m_PlayerGetPointLabel = Add<UILabel>(root, "PlayerPoint");
		friend.m_GameStartBtn = Add<UISprite>(root, "Button_Start");
		Button(friend.m_GameStartBtn.gameObject, friend, "GameStart");
		friend.m_SelectFriendLabel = Add<UILabel>(root, "SelectFriend");
		friend.m_Panel = root.AddComponent<UIPanel>();
		friend.m_Grid = Add<UIGrid>(Add<UIScrollView>(root, "ScrollView").gameObject, "Grid");
		Button(root, "Button_SortGrade", friend, "SortGrade");
		Button(root, "Button_SortLevel", friend, "SortLevel");
		Button(root, "Button_Close", friend, "Close");
		root.SetActive(true);
		return friend;
	}

	/// <summary>The item shop before a run, with its start button.</summary>
	public static UI_IngameItemShop BuildIngameItemShop()
	{
		UI_IngameItemShop shop = new GameObject("UI_IngameItemShop").AddComponent<UI_IngameItemShop>();
		Button(shop.gameObject, "Button_Start", shop, "GameStart");
		return shop;
	}

	/// <summary>The rating request, with its popup (hidden) and its rate and later buttons.</summary>
	public static UIRateUs BuildRateUs()
	{
		GameObject rate = new GameObject("UIRateUs");
		UIRateUs rateUs = rate.AddComponent<UIRateUs>();
		rateUs.m_Popup = Child(rate, "Popup");
		Button(rateUs.m_Popup, "Button_Rate", rateUs, "ClickRate");
		Button(rateUs.m_Popup, "Button_Later", rateUs, "ClickLater");
		rateUs.m_Popup.SetActive(false);
		return rateUs;
	}

	/// <summary>The unlock popup, which the menu tutorial waits to see hidden.</summary>
	public static UI_UnlockAct BuildUnlockAct()
	{
		return new GameObject("UI_UnlockAct").AddComponent<UI_UnlockAct>();
	}

	/// <summary>The tutorial's NPC dialog and its touch guide.</summary>
	public static NPCDialog BuildDialogAndGuide()
	{
		GameObject npc = new GameObject("NPCDialog");
		npc.SetActive(false);
		NPCDialog dialog = npc.AddComponent<NPCDialog>();
		dialog.m_DialogPivot = Child(npc, "Pivot");
		dialog.m_BalloonLabel = Add<UILabel>(dialog.m_DialogPivot, "Balloon");
		dialog.m_TalkSprite = Add<UISprite>(dialog.m_DialogPivot, "Face");
		dialog.m_Emotion_Arr = new GameObject[0];
		npc.SetActive(true);

		GameObject guideGo = new GameObject("UserInputGuide");
		guideGo.SetActive(false);
		UserInputGuide guide = guideGo.AddComponent<UserInputGuide>();
		guide.m_TouchGuide = Child(guideGo, "Touch");
		guideGo.SetActive(true);
		return dialog;
	}

	/// <summary>
	/// The menu tutorial: its shadows, the layer the lifted buttons go under, and the lobby buttons
	/// its steps point at (the menu's character button, a character entry's info button, the
	/// menu's stage button, the stage info's play and the item shop's start), and the party slots the
	/// character step puts the two characters it buys into (the leader holds the first). Its
	/// dialogs' texts are the scene's, and none are known: the character step holds the five lines
	/// it says (three, one, one, between its prompts), blank; the others none. The character list's
	/// buy and join buttons that step points at are pooled entries, which hand themselves to its
	/// two-button lists as the list fills at run time.
	/// </summary>
	public static MenuTutorialManager BuildMenuTutorial(GameObject characterButton, GameObject skillButton = null,
		GameObject stageButton = null, GameObject playButton = null, GameObject startButton = null, GameObject[] characterSlots = null)
	{
		GameObject root = new GameObject("MenuTutorialManager");
		root.SetActive(false);
		MenuTutorialManager tutorial = root.AddComponent<MenuTutorialManager>();
		tutorial.m_Shadow = Child(root, "Shadow");
		tutorial.m_Shadow_sub = Child(root, "ShadowSub");
		tutorial.new_Parent = Child(root, "Popup2").transform;
		foreach (MenuTutorialSequence sequence in new MenuTutorialSequence[] { tutorial.mt_MENU_01, tutorial.mt_MENU_02_BUY_CHARACTER,
			tutorial.mt_MENU_05_SKILL, tutorial.mt_MENU_07_INTO_STAGE, tutorial.mt_MENU_08_INGAME_ITEMSHOP, tutorial.mt_MENU_09_SELECT_FRIEND })
			sequence.m_Dialog_Arr = new NPCDialogControl[0];
		tutorial.mt_MENU_02_BUY_CHARACTER.m_Dialog_Arr = Enumerable.Range(0, 5).Select(i => new NPCDialogControl()).ToArray();
		tutorial.mt_MENU_02_BUY_CHARACTER.Buy_Btn = new GameObject[2];
		tutorial.mt_MENU_02_BUY_CHARACTER.Join_Btn = new GameObject[2];
		tutorial.mt_MENU_02_BUY_CHARACTER.Character_Slot = characterSlots;
		tutorial.mt_MENU_01.Character_Btn = characterButton;
		tutorial.mt_MENU_05_SKILL.Skill_Btn = skillButton;
		tutorial.mt_MENU_07_INTO_STAGE.Stage_Btn = stageButton;
		tutorial.mt_MENU_08_INGAME_ITEMSHOP.Play_Btn = tutorial.mt_MENU_09_SELECT_FRIEND.Play_Btn = playButton;
		tutorial.mt_MENU_08_INGAME_ITEMSHOP.Start_Btn = tutorial.mt_MENU_09_SELECT_FRIEND.Start_Btn = startButton;
		root.SetActive(true);
		return tutorial;
	}
}
