using UnityEngine;
using Xunit;

/// <summary>
/// Choosing a pet in the pet book and its upgrade, through src's own UI_Pet, its Button_Pet list
/// and the upgrade scene (Acting_PetUpgrade), on the engine loop.
/// </summary>
public class LobbyPetTests : EngineTest
{
	public LobbyPetTests()
	{
		Singleton.DisposeAllSingletonObject();
		LobbyHost.RegisterPrefabs();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static DDPetInfo Pet(int iPetID) { return Singleton<DDGameDataParser>.instance.GetPetInfo_PetID(iPetID); }

	Button_Pet MakePetButton(GameObject parent, int i)
	{
		Button_Pet button = LobbyHost.Add<Button_Pet>(parent, "Pet" + i);
		GameObject go = button.gameObject;
		button.m_UnknownSpr = LobbyHost.Add<UISprite>(go, "Unknown");
		button.m_IconSpr = LobbyHost.Add<UISprite>(go, "Icon");
		button.m_PetIDLabel = LobbyHost.Add<UILabel>(go, "ID");
		button.m_ClassSpr = LobbyHost.Add<UISprite>(go, "Class");
		button.m_GradeSpr = LobbyHost.Add<UISprite>(go, "Grade");
		button.m_LevelLabel = LobbyHost.Add<UILabel>(go, "Level");
		button.m_EquipSpr = LobbyHost.Add<UISprite>(go, "Equip");
		button.m_PetSelectedSprite = LobbyHost.Add<UISprite>(go, "Selected");
		button.m_UnknownSelectedSprite = LobbyHost.Add<UISprite>(go, "UnknownSelected");
		button.m_NameLabel = LobbyHost.Add<UILabel>(go, "Name");
		button.m_NewSpr = LobbyHost.Add<UISprite>(go, "New");
		return button;
	}

	/// <summary>The pet book as its prefab holds it: three pet buttons and the info panel; the
	/// lobby places the list (CalculatePosition) before it opens.</summary>
	UI_Pet MakePetBook()
	{
		GameObject root = new GameObject("UI_Pet");
		root.SetActive(false);
		UI_Pet book = root.AddComponent<UI_Pet>();
		book.m_PetScrollView = LobbyHost.Add<UIScrollView>(root, "ScrollView");
		book.m_PetScrollView.gameObject.AddComponent<UIPanel>();
		book.m_ButtonList = new Button_Pet[3];
		for (int i = 0; i < 3; i++) book.m_ButtonList[i] = MakePetButton(book.m_PetScrollView.gameObject, i);
		book.m_SprUnknown = LobbyHost.Add<UISprite>(root, "Unknown");
		book.m_PetIDLabel = LobbyHost.Add<UILabel>(root, "ID");
		book.m_IconSprite = LobbyHost.Add<UISprite>(root, "Icon");
		book.m_PetNameLabel = LobbyHost.Add<UILabel>(root, "Name");
		book.m_ClassSprite = LobbyHost.Add<UISprite>(root, "Class");
		book.m_ClassLabel = LobbyHost.Add<UILabel>(root, "ClassName");
		book.m_GradeSpr = LobbyHost.Add<UISprite>(root, "Grade");
		book.m_LevelLabel = LobbyHost.Add<UILabel>(root, "Level");
		book.m_StackLabel = LobbyHost.Add<UILabel>(root, "Stack");
		book.m_StackSpritesPivot = LobbyHost.Child(root, "Stacks").transform;
		book.m_StackSprites = new UISprite[3];
		for (int i = 0; i < 3; i++) book.m_StackSprites[i] = LobbyHost.Add<UISprite>(book.m_StackSpritesPivot.gameObject, "Stack" + i);
		book.m_EquipSprite = LobbyHost.Add<UISprite>(root, "Equip");
		book.m_CatchDescriptionLabel = LobbyHost.Add<UILabel>(root, "Catch");
		book.m_AttackDescriptionLabel = LobbyHost.Add<UILabel>(root, "Attack");
		book.m_ComboAttackDescriptionLabel = LobbyHost.Add<UILabel>(root, "Combo");
		book.m_UpgradeCurrencyIcon = LobbyHost.Add<UISprite>(root, "Currency");
		book.m_PriceLabel = LobbyHost.Add<UILabel>(root, "Price");
		book.m_UseButtonSprite = LobbyHost.Add<UISprite>(root, "Use");
		book.m_UseButtonLabel = LobbyHost.Add<UILabel>(root, "UseLabel");
		book.m_LevelUpTweener = LobbyHost.Add<TweenAlpha>(root, "LevelUp");
		book.CalculatePosition();
		return book;
	}

	[Fact]
	public void ChoosingAPetShowsItsUpgradePriceAndPayingItRaisesThePetBehindItsUpgradeScene()
	{
		LobbyHost.MakeFadeShadow();
		LobbyHost.MakeSoundListener();
		MessageBoxController box = LobbyHost.MakeMessageBox();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 5000;
		Pet(2).level = 3;
		Pet(2).upgradeStack = 2;
		Pet(3).level = 0;
		UI_Pet book = MakePetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		LobbyHost.Click(book.m_ButtonList[1]);
		Assert.Equal("Fox", book.m_PetNameLabel.text);
		Assert.Equal("No. 002", book.m_PetIDLabel.text);
		Assert.Equal("辅助", book.m_ClassLabel.text);
		Assert.Equal("3", book.m_LevelLabel.text);
		Assert.True(book.m_ButtonList[1].m_SelectSpr.gameObject.activeSelf);
		Assert.False(book.m_ButtonList[0].m_SelectSpr.gameObject.activeSelf);
		Assert.Equal("装备宠物", book.m_UseButtonLabel.text);
		// Two copies gathered: raising grade 1 from level 3 costs 3000 gold.
		Assert.True(book.m_PriceLabel.gameObject.activeSelf);
		Assert.Equal("3000", book.m_PriceLabel.text);
		Assert.Equal("UI_Icon_Gold", book.m_UpgradeCurrencyIcon.spriteName);
		Assert.True(book.m_StackSprites[1].gameObject.activeSelf);
		Assert.False(book.m_StackSprites[2].gameObject.activeSelf);

		Engine.RegisterPrefab("Prefabs/UI/Acting_PetUpgrade", go =>
		{
			Acting_PetUpgrade act = go.AddComponent<Acting_PetUpgrade>();
			act.m_PetPivot = new[] { LobbyHost.Child(go, "P0").transform, LobbyHost.Child(go, "P1").transform, LobbyHost.Child(go, "P2").transform };
			act.m_PetNameLabel = LobbyHost.Add<UILabel>(go, "Name");
			act.m_PetLevelLabel = LobbyHost.Add<UILabel>(go, "Level");
			act.m_PetIconSpr = LobbyHost.Add<UISprite>(go, "Icon");
			act.m_Clip_Arr = new[] { new AnimationClip { length = 2f } };
		});
		book.ClickUpgradeButton();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Contains("3000", box.m_MessageLabel.text);
		box.ClickOK();
		Assert.Equal(2000L, player.m_PlayerInfo.coin);
		Assert.Equal(4, Pet(2).level);
		Assert.Equal(1, Pet(2).upgradeStack);

		RunSeconds(0.6f);
		Acting_PetUpgrade scene = Object.FindObjectOfType<Acting_PetUpgrade>();
		Assert.Equal("Lv.4!", scene.m_PetLevelLabel.text);
		Assert.Equal(3, Object.FindObjectsOfType<DDPet>().Length);

		// The longest clip and half a second from the swap, then a fade out and in again; the book
		// then shows the new level and the next price.
		RunSeconds(2.5f + 0.4f);
		Assert.Equal("3", book.m_LevelLabel.text);
		RunSeconds(0.6f);
		Assert.Null(Object.FindObjectOfType<Acting_PetUpgrade>());
		Assert.Equal("4", book.m_LevelLabel.text);
		Assert.Equal("4000", book.m_PriceLabel.text);
		Assert.False(book.m_StackSprites[1].gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NoUpgradeWithoutCopiesOrAtLevelNineAndAnUnknownPetShowsOnlyItsNumber()
	{
		MessageBoxController box = LobbyHost.MakeMessageBox();
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 100000;
		Pet(1).level = 9;
		Pet(1).upgradeStack = 3;
		Pet(2).level = 2;
		Pet(2).upgradeStack = 0;
		Pet(3).level = 0;
		UI_Pet book = MakePetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		LobbyHost.Click(book.m_ButtonList[0]);
		Assert.False(book.m_PriceLabel.gameObject.activeSelf);
		book.ClickUpgradeButton();
		LobbyHost.Click(book.m_ButtonList[1]);
		Assert.False(book.m_PriceLabel.gameObject.activeSelf);
		Assert.Equal("0", book.m_StackLabel.text);
		book.ClickUpgradeButton();
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal(9, Pet(1).level);
		Assert.Equal(2, Pet(2).level);

		LobbyHost.Click(book.m_ButtonList[2]);
		Assert.True(book.m_SprUnknown.gameObject.activeSelf);
		Assert.Equal("Drake", book.m_PetNameLabel.text);
		Assert.Equal("???", book.m_CatchDescriptionLabel.text);
		Assert.False(book.m_UseButtonSprite.gameObject.activeSelf);
	}

	[Fact]
	public void UsingAPetMountsItAndUsingItAgainTakesItOff()
	{
		Pet(1).level = 2;
		Pet(2).level = 1;
		UI_Pet book = MakePetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		LobbyHost.Click(book.m_ButtonList[0]);
		book.ClickUseButton();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		Assert.Same(Pet(1), player.m_Pet.m_PetInfo);
		Assert.Equal(1001, player.petId);
		Assert.True(book.m_EquipSprite.gameObject.activeSelf);
		Assert.Equal("卸下宠物", book.m_UseButtonLabel.text);

		book.ClickUseButton();
		Assert.Null(player.m_Pet);
		Assert.Equal(0, player.petId);
		Assert.False(book.m_EquipSprite.gameObject.activeSelf);
		Assert.Equal("装备宠物", book.m_UseButtonLabel.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBookOpensOnTheNewestNewPetAndTheOneTheButtonMarksNewStopsBeingNewWhenChosen()
	{
		Pet(1).level = 5;
		Pet(2).level = 1;
		Pet(2).checkNew = true;
		UI_Pet book = MakePetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		Assert.Equal("Fox", book.m_PetNameLabel.text);
		Assert.True(book.m_ButtonList[1].m_NewSpr.gameObject.activeSelf);
		LobbyHost.Click(book.m_ButtonList[1]);
		Assert.False(Pet(2).checkNew);
		Assert.False(book.m_ButtonList[1].m_NewSpr.gameObject.activeSelf);
	}
}
