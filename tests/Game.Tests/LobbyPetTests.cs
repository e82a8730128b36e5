/*
 * Tests for the lobby pet book: each test sets pet levels, copy counts and the player's gold on
 * fresh singletons, builds UI_Pet and runs one frame, then taps its pet buttons. The tests check
 * the labels and sprites, the confirm box and its payment, and the timed upgrade scene. Pet info
 * is changed only through the parser's own DDPetInfo objects, always before the book is built.
 */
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
		// Clearing every singleton first gives each test a fresh DDPlayer and parser, so no coin,
		// pet level or mounted pet carries over from another test.
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>
	/// Returns the parser's own object, not a copy: the test on mounting asserts it is the same
	/// instance the player holds, so field changes made here reach the book.
	/// </summary>
	static DDPetInfo Pet(int iPetID) { return Singleton<DDGameDataParser>.instance.GetPetInfo_PetID(iPetID); }

	[Fact]
	public void ChoosingAPetShowsItsUpgradePriceAndPayingItRaisesThePetBehindItsUpgradeScene()
	{
		Scenes.BuildFadeShadow();
		LobbyScene.BuildSoundListener();
		MessageBoxController box = LobbyScene.BuildMessageBox();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 5000;
		Pet(2).level = 3;
		Pet(2).upgradeStack = 2;
		Pet(3).level = 0;
		UI_Pet book = LobbyScene.BuildPetBook();
		book.gameObject.SetActive(true);
		// One engine frame lets the book set itself up before any button is clicked.
		Engine.Frame();

		// Button index 1 is pet 2, as the "No. 002" label shows.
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
		// With two copies, stack sprite 1 is shown and sprite 2 is hidden.
		Assert.True(book.m_StackSprites[1].gameObject.activeSelf);
		Assert.False(book.m_StackSprites[2].gameObject.activeSelf);

		book.ClickUpgradeButton();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Contains("3000", box.m_MessageLabel.text);
		box.ClickOK();
		// The trace is 5000 − 3000 = 2000 gold, level 3 → 4 and copies 2 → 1, all settled the
		// moment OK is clicked, before any scene plays.
		Assert.Equal(2000L, player.m_PlayerInfo.coin);
		Assert.Equal(4, Pet(2).level);
		Assert.Equal(1, Pet(2).upgradeStack);

		// After 0.6 s the upgrade scene exists, showing the new level and three DDPet objects.
		RunSeconds(0.6f);
		Acting_PetUpgrade scene = Object.FindObjectOfType<Acting_PetUpgrade>();
		Assert.Equal("Lv.4!", scene.m_PetLevelLabel.text);
		Assert.Equal(3, Object.FindObjectsOfType<DDPet>().Length);

		// The longest clip and half a second from the swap, then a fade out and in again; the book
		// then shows the new level and the next price.
		RunSeconds(2.5f + 0.4f);
		// In the middle of the scene the book still shows the old level.
		Assert.Equal("3", book.m_LevelLabel.text);
		RunSeconds(0.6f);
		Assert.Null(Object.FindObjectOfType<Acting_PetUpgrade>());
		Assert.Equal("4", book.m_LevelLabel.text);
		// The asserts pair level 3 with a price of 3000 and level 4 with 4000.
		Assert.Equal("4000", book.m_PriceLabel.text);
		Assert.False(book.m_StackSprites[1].gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NoUpgradeWithoutCopiesOrAtLevelNineAndAnUnknownPetShowsOnlyItsNumber()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 100000;
		// Pet 1 is at level 9 with copies and pet 2 has none, so neither pet may be upgraded and
		// no price is shown.
		Pet(1).level = 9;
		Pet(1).upgradeStack = 3;
		Pet(2).level = 2;
		Pet(2).upgradeStack = 0;
		Pet(3).level = 0;
		UI_Pet book = LobbyScene.BuildPetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		LobbyHost.Click(book.m_ButtonList[0]);
		Assert.False(book.m_PriceLabel.gameObject.activeSelf);
		book.ClickUpgradeButton();
		LobbyHost.Click(book.m_ButtonList[1]);
		Assert.False(book.m_PriceLabel.gameObject.activeSelf);
		Assert.Equal("0", book.m_StackLabel.text);
		book.ClickUpgradeButton();
		// Neither upgrade tap opened a confirm box, and both levels stay as they were.
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal(9, Pet(1).level);
		Assert.Equal(2, Pet(2).level);

		// Pet 3 at level 0 shows the unknown sprite, yet it keeps its name; the description is
		// hidden and the use button is gone.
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
		UI_Pet book = LobbyScene.BuildPetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		LobbyHost.Click(book.m_ButtonList[0]);
		book.ClickUseButton();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		Assert.Same(Pet(1), player.m_Pet.m_PetInfo);
		// The pet id the player records differs from the pet book's id of 1.
		Assert.Equal(1001, player.petId);
		Assert.True(book.m_EquipSprite.gameObject.activeSelf);
		Assert.Equal("卸下宠物", book.m_UseButtonLabel.text);

		// A second use on the mounted pet takes it off, clearing both m_Pet and petId.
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
		// Pet 2 alone is flagged new, so the book opens on it ("Fox") with no click.
		Pet(2).checkNew = true;
		UI_Pet book = LobbyScene.BuildPetBook();
		book.gameObject.SetActive(true);
		Engine.Frame();

		Assert.Equal("Fox", book.m_PetNameLabel.text);
		Assert.True(book.m_ButtonList[1].m_NewSpr.gameObject.activeSelf);
		// Choosing the pet clears the flag on the shared info and hides the button's new sprite.
		LobbyHost.Click(book.m_ButtonList[1]);
		Assert.False(Pet(2).checkNew);
		Assert.False(book.m_ButtonList[1].m_NewSpr.gameObject.activeSelf);
	}
}
