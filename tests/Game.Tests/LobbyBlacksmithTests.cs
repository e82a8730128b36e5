/*
 * Drives the blacksmith's enchant and compose screens end to end on the engine loop and checks
 * what each step shows, charges and leaves in the inventory. Each test starts from cleared
 * singletons and registered scenes, builds the screens it needs, and runs one engine frame before
 * it talks to them. Materials are picked by clicking inventory icons found through IconOf, which
 * reads the inventory kept in m_Inven by MakeEnchant or MakeCompose. The tests then confirm
 * through the popups, or call StartEnchant or StartCompose directly, and advance time with
 * RunSeconds so the forging scene can play. Most tests end by checking that the engine logged no
 * errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Enchanting and composing at the blacksmith, through src's own UI_Enchant, UI_Compose, their
/// confirm popups, the inventory they pick from and the forging scene (Acting_BlackSmith), on
/// the engine loop.
/// </summary>
public class LobbyBlacksmithTests : EngineTest
{
	/// <summary>
	/// Clearing every singleton before registering the scenes means no player, coins, inventory or
	/// screen left by an earlier test carries into this one.
	/// </summary>
	public LobbyBlacksmithTests()
	{
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		// The hero screen lets its focus camera go as it closes, before the engine clears the scene.
		if (MonoSingleton<UI_CharacterEquip>.isCreated) MonoSingleton<UI_CharacterEquip>.instance.gameObject.SetActive(false);
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	/// <summary>
	/// Set only by MakeEnchant and MakeCompose, so a test must call one of them before it uses
	/// IconOf.
	/// </summary>
	UI_Inventory_Main m_Inven;

	/// <summary>
	/// Single throws if no icon or more than one icon has the piece's sprite. A piece the screen
	/// has filtered out of the inventory therefore fails the test here, instead of a wrong icon
	/// being clicked.
	/// </summary>
	static Button_InventoryEquip IconOf(UI_Inventory_Main inven, IEquip equip)
	{
		// Icons show the item's icon; the tests use pieces with distinct icons.
		return LobbyHost.InventoryIcons(inven).Single(i => i.m_EquipIconSpr.spriteName == equip.m_EquipInfo.iconName);
	}

	/// <summary>The enchant screen, with the message box, the fade and the inventory it picks from.</summary>
	UI_Enchant MakeEnchant()
	{
		// The message box and the fade are built before the inventory and the enchant screen, and
		// the inventory is kept in m_Inven for IconOf.
		LobbyScene.BuildMessageBox();
		Scenes.BuildFadeShadow();
		m_Inven = LobbyHost.MakeInventoryMain(30);
		return LobbyScene.BuildEnchant();
	}

	/// <summary>
	/// Builds the same message box, fade and inventory as MakeEnchant, and then the compose screen.
	/// </summary>
	UI_Compose MakeCompose()
	{
		LobbyScene.BuildMessageBox();
		Scenes.BuildFadeShadow();
		m_Inven = LobbyHost.MakeInventoryMain(30);
		return LobbyScene.BuildCompose();
	}

	[Fact]
	public void EnchantingPicksMaterialsFromTheInventoryPaysPerMaterialAndConfirmsBeforeForging()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 5000;
		IEquip sword = LobbyHost.AddToInventory(35131, 1, 1);	// grade 5: 500 gold a material
		IEquip helm = LobbyHost.AddToInventory(31101, 1, 2);	// grade 1 materials: 50 exp each
		IEquip hood = LobbyHost.AddToInventory(31201, 1, 3);
		UI_Enchant enchant = MakeEnchant();
		// One frame runs before any screen is driven, so that the built objects have started.
		Engine.Frame();

		// Price trace: the grade 5 sword costs 500 a material, so the helm and the hood cost 2 ×
		// 500 = 1000 and give 2 × 50 = 100 exp. With the hood taken back out, the price is 500.
		enchant.UpdateEnchantUI(sword);
		Assert.Equal("Crusader Sword", enchant.m_NameLabel.text);
		Assert.Equal("UI_Icon_Iteminfo_Knight", enchant.m_ClassSprite.spriteName);
		// The target is marked and cannot be picked; the others can.
		Assert.False(IconOf(m_Inven, sword).m_ButtonCollider.enabled);
		Assert.True(IconOf(m_Inven, sword).m_EnchantIconSpr.gameObject.activeSelf);

		LobbyHost.Click(IconOf(m_Inven, helm));
		LobbyHost.Click(IconOf(m_Inven, hood));
		Assert.Equal(new[] { helm, hood }, enchant.enchantMaterials.ToArray());
		Assert.True(IconOf(m_Inven, hood).m_SelectedSpr.gameObject.activeSelf);
		Assert.Equal("1000", enchant.m_GoldLabel.text);
		Assert.Equal("100 点", enchant.m_ExpectedExpLabel.text);
		Assert.Equal("UI_Icon_Gold", enchant.m_CurrencyIcon.spriteName);
		Assert.True(enchant.m_EnchantStartLabel.gameObject.activeSelf);

		// A second click puts the material back.
		LobbyHost.Click(IconOf(m_Inven, hood));
		Assert.Equal("500", enchant.m_GoldLabel.text);

		// With 5000 coins and one material the popup opens. Closing it hides it, and it can be
		// opened again before OK.
		enchant.PopupConfirm();
		Popup_EnchantConfirm confirm = enchant.m_PopupConfirmWindow.GetComponent<Popup_EnchantConfirm>();
		Assert.True(confirm.gameObject.activeSelf);
		confirm.Close();
		Assert.False(confirm.gameObject.activeSelf);

		enchant.PopupConfirm();
		confirm.ClickOK();
		// OK starts the forging: the screen fades out.
		Assert.True(MonoSingleton<FadeShadow>.instance.isActive);
		// The fade is the only effect checked here. No forging scene is built in this test.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThePanelOfATappedPieceTakesItToTheEnchantScreenAsItsTarget()
	{
		// A party is made so that the hero screen built below has a character to show.
		LobbyHost.MakeParty(501);
		IEquip sword = LobbyHost.AddToInventory(30101, 1, 1);
		IEquip helm = LobbyHost.AddToInventory(31101, 1, 2);
		UI_Enchant enchant = MakeEnchant();
		// The enchant screen starts hidden, so only the item panel's Enchant button can open it.
		enchant.gameObject.SetActive(false);
		LobbyScene.BuildCharacterEquip();
		Engine.Frame();

		LobbyHost.Click(IconOf(m_Inven, sword));
		UI_Inventory_ItemInfo info = m_Inven.m_ItemInfoWindow;
		Assert.True(info.m_EnchantSprite.gameObject.activeSelf);
		// Enchant opens the enchant screen with the tapped sword as its target and closes the
		// panel.
		info.Enchant();

		Assert.True(enchant.gameObject.activeSelf);
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal("Training Sword", enchant.m_NameLabel.text);
		Assert.True(IconOf(m_Inven, sword).m_EnchantIconSpr.gameObject.activeSelf);
		// The other pieces are now picked as materials, not opened.
		LobbyHost.Click(IconOf(m_Inven, helm));
		Assert.Equal(new[] { helm }, enchant.enchantMaterials.ToArray());
		// Once the enchant screen is open, clicks add materials and the item panel stays closed.
		Assert.False(info.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnchantTakesAtMostFourMaterialsAndNeedsOneAndTheMoneyForThem()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 400;
		// Four heads at 100 gold each cost 400, which is exactly the 400 coins set above. The
		// fifth head only tests the limit of four.
		IEquip sword = LobbyHost.AddToInventory(30101, 1, 1);	// grade 1: 100 gold a material
		for (int i = 0; i < 5; i++) LobbyHost.AddToInventory(31101, 1, 2 + i);
		UI_Enchant enchant = MakeEnchant();
		Engine.Frame();
		enchant.UpdateEnchantUI(sword);

		// With no material picked, the confirm popup stays shut and the disable label shows.
		enchant.PopupConfirm();
		Assert.False(enchant.m_PopupConfirmWindow.activeSelf);
		Assert.True(enchant.m_EnchantDisableLabel.gameObject.activeSelf);

		// The five heads, in inventory order, with the target left out.
		IEquip[] materials = MonoSingleton<DDInventory>.instance.inven.Where(e => e != sword).ToArray();
		for (int i = 0; i < 4; i++) Assert.True(enchant.AddMaterial(materials[i]));
		// AddMaterial returns false for a fifth material and leaves the price at four materials.
		Assert.False(enchant.AddMaterial(materials[4]));
		Assert.Equal("400", enchant.m_GoldLabel.text);

		// 400 gold pays for four; one gold short, nothing opens.
		player.m_PlayerInfo.coin = 399;
		// At 399 coins, one short of the 400 price, nothing opens. At exactly 400 the popup opens,
		// so the check is coins ≥ price.
		enchant.PopupConfirm();
		Assert.False(enchant.m_PopupConfirmWindow.activeSelf);
		player.m_PlayerInfo.coin = 400;
		enchant.PopupConfirm();
		Assert.True(enchant.m_PopupConfirmWindow.activeSelf);
	}

	[Fact]
	public void APieceAtItsMaxLevelCannotBeEnchantedAndTheScreenClosesInstead()
	{
		IEquip sword = LobbyHost.AddToInventory(30101, 10, 1);	// grade 1 tops out at level 10
		UI_Enchant enchant = MakeEnchant();
		Engine.Frame();

		// A piece at its max level makes UpdateEnchantUI close the enchant screen.
		enchant.UpdateEnchantUI(sword);
		Assert.False(enchant.gameObject.activeSelf);
	}

	[Fact]
	public void ComposingListsOnlyMaxLevelPiecesOfTheTargetsGradeTakesTwoAndPaysTheFirstsPrice()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 50;
		IEquip sword = LobbyHost.AddToInventory(30101, 10, 1);	// grade 1 at max level 10
		IEquip helm = LobbyHost.AddToInventory(31101, 10, 2);
		IEquip hood = LobbyHost.AddToInventory(31201, 10, 3);
		// These two are left out of the compose list: one is grade 1 below its max level, the
		// other is grade 5, a different grade from the target.
		LobbyHost.AddToInventory(31301, 3, 4);					// grade 1 below max
		LobbyHost.AddToInventory(35121, 30, 5);					// grade 5 at max
		UI_Compose compose = MakeCompose();
		Engine.Frame();

		// Only the three grade 1 pieces at level 10 stay listed, and the target is shown as
		// already selected.
		compose.EnableComposeUI(sword);
		Assert.Equal(3, LobbyHost.InventoryIcons(m_Inven).Length);
		Assert.True(IconOf(m_Inven, sword).m_SelectedSpr.gameObject.activeSelf);
		// The start button stays hidden until a second piece joins the target.
		Assert.False(compose.m_StartComposeSpr.gameObject.activeSelf);

		LobbyHost.Click(IconOf(m_Inven, helm));
		Assert.Equal(new[] { sword, helm }, compose.composeEquipList.ToArray());
		Assert.True(compose.m_StartComposeSpr.gameObject.activeSelf);
		// The price is the first piece's: 100 gold for grade 1 at level 10.
		Assert.Equal("100", compose.m_GoldLabel.text);

		// A third piece is refused: the list stays at two and the hood is not marked.
		LobbyHost.Click(IconOf(m_Inven, hood));
		Assert.Equal(2, compose.composeEquipList.Count);
		Assert.False(IconOf(m_Inven, hood).m_SelectedSpr.gameObject.activeSelf);

		// 50 coins is below the 100 price, so the popup stays shut. At 100 coins it opens.
		compose.PopupConfirm();
		Assert.False(compose.m_ConfirmPopup.activeSelf);
		player.m_PlayerInfo.coin = 100;
		compose.PopupConfirm();
		Assert.True(compose.m_ConfirmPopup.activeSelf);

		compose.m_ConfirmPopup.GetComponent<Popup_ComposeConfirm>().ClickOK();
		Assert.True(MonoSingleton<FadeShadow>.instance.isActive);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnchantPaysFeedsTheMaterialsExpToThePieceInItsPlaceAndForgesWithTheResult()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 1000;
		// The sword is mounted on the knight so the test can check that the enchanted piece
		// replaces it on the character.
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		LobbyScene.BuildSoundListener();
		IEquip sword = LobbyHost.AddToInventory(30101, 1, 1);	// grade 1: 100 gold a material
		// Grade 1 heads, 50 exp each as materials.
		IEquip[] heads = new[] { 31101, 31201, 31301, 31401 }.Select((id, i) => LobbyHost.AddToInventory(id, 1, 2 + i)).ToArray();
		IEquip hat = LobbyHost.AddToInventory(31501, 1, 6);
		sword.Mount(knight);
		UI_Enchant enchant = MakeEnchant();
		LobbyScene.BuildCharacterEquip();
		Acting_BlackSmith forge = LobbyScene.BuildBlackSmith();
		Engine.Frame();

		enchant.UpdateEnchantUI(sword);
		foreach (IEquip head in heads) LobbyHost.Click(IconOf(m_Inven, head));
		enchant.PopupConfirm();
		enchant.m_PopupConfirmWindow.GetComponent<Popup_EnchantConfirm>().ClickOK();
		// By 0.8 s the enchant has been applied to the inventory. The forging scene is still
		// playing.
		RunSeconds(0.8f);

		// 200 exp: past level 2's 200, short of level 3's 450.
		DDInventory inventory = MonoSingleton<DDInventory>.instance;
		IEquip result = inventory.m_UpgradeEquip;
		Assert.Equal(3, result.m_iLevel);
		// Trace: 4 heads × 50 exp = 200 exp. The coins drop from 1000 by 4 × 100 = 400 to 600.
		Assert.Equal(200, result.m_iExp);
		Assert.Equal(600L, player.m_PlayerInfo.coin);
		// The four heads are gone. The result takes the sword's place: first in the list, at index
		// 1 (the index the sword was added with), and as the knight's weapon.
		Assert.Equal(new[] { result, hat }, inventory.inven.ToArray());
		Assert.Same(result, inventory.indexInven[1]);
		Assert.Same(result, knight.m_EquipSystem.m_Weapon);
		// With m_iLevel at 3, the level label reads +2.
		Assert.Equal("+2", enchant.m_LevelLabel.text);
		Assert.Empty(enchant.enchantMaterials);
		Assert.False(enchant.m_PopupConfirmWindow.activeSelf);

		// The forge strikes the four heads and shows the exp gained on the last.
		Assert.True(forge.m_ActCameraList[0].enabled);
		Assert.Equal("Icon_Helm02", forge.m_EquipIconList[3].m_IconSpr.spriteName);
		// The timing is the fade (0.7 s), a pause (0.5 s) and four strikes of 1.5 s, one for each
		// material.
		RunSeconds(0.7f + 0.5f + 4 * 1.5f);
		Assert.Equal("+200 点", forge.m_EnchantExpLabel.text);
		// 450 − 200 = 250 exp still needed.
		Assert.Equal("还需要 250 点!", forge.m_EquipExpLabel.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ExpPastTheLastLevelStopsAtTheMaxLevelAndTheEnchantScreenCloses()
	{
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 1000;
		LobbyHost.MakeParty(501);
		LobbyScene.BuildSoundListener();
		// The sword is made at level 9 with 4000 exp, 1000 short of the 5000 needed for level 10.
		IEquip sword = MonoSingleton<DDInventory>.instance.CreateEquipment(30101, 9, 4000, 0, 1);	// grade 1 tops out at 10 (5000 exp)
		IEquip helm = LobbyHost.AddToInventory(35121, 1, 2);	// grade 5: 800 exp each
		IEquip armor = LobbyHost.AddToInventory(35111, 1, 3);
		UI_Enchant enchant = MakeEnchant();
		LobbyScene.BuildCharacterEquip();
		Acting_BlackSmith forge = LobbyScene.BuildBlackSmith();
		Engine.Frame();

		enchant.UpdateEnchantUI(sword);
		enchant.AddMaterial(helm);
		enchant.AddMaterial(armor);
		// StartEnchant is called directly, without the confirm popup.
		enchant.StartEnchant();
		RunSeconds(0.8f);

		IEquip result = MonoSingleton<DDInventory>.instance.m_UpgradeEquip;
		Assert.Equal(10, result.m_iLevel);
		// 4000 + 2 × 800 = 5600. The level stops at 10, but the exp is kept whole and not cut back
		// to 5000.
		Assert.Equal(5600, result.m_iExp);
		// The result is now at max level, so the enchant screen closes.
		Assert.False(enchant.gameObject.activeSelf);
		// One strike each for the two materials, after the fade and the pause.
		RunSeconds(0.7f + 0.5f + 2 * 1.5f);
		Assert.Equal("最大等级!", forge.m_EquipExpLabel.text);
	}

	[Fact]
	public void AComposeTurnsTwoMaxLevelPiecesIntoOneOfTheNextGradeInTheFirstsPlace()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 1000;
		LobbyHost.MakeParty(501);
		LobbyScene.BuildSoundListener();
		// The cap's price sets the cost: 400 gold, taken from the 1000 coins, leaving 600.
		IEquip cap = LobbyHost.AddToInventory(35311, 25, 1);	// grade 4 at max level 25: 400 gold
		IEquip sword = LobbyHost.AddToInventory(30101, 1, 2);
		IEquip coat = LobbyHost.AddToInventory(35321, 25, 3);
		UI_Compose compose = MakeCompose();
		Scenes.BuildLogger();	// the boot scene's logger, which the compose's end reports to
		LobbyScene.BuildCharacterEquip();
		Acting_BlackSmith forge = LobbyScene.BuildBlackSmith();
		Engine.Frame();

		compose.EnableComposeUI(cap);
		LobbyHost.Click(IconOf(m_Inven, coat));
		compose.PopupConfirm();
		compose.m_ConfirmPopup.GetComponent<Popup_ComposeConfirm>().ClickOK();
		RunSeconds(0.8f);

		DDInventory inventory = MonoSingleton<DDInventory>.instance;
		IEquip result = inventory.m_UpgradeEquip;
		Assert.Equal(5, result.m_EquipInfo.grade);
		Assert.Equal(1, result.m_iLevel);
		// The coat is used up and the grade 5 result sits in the cap's place. The sword, which was
		// not part of the compose, stays.
		Assert.Equal(new[] { result, sword }, inventory.inven.ToArray());
		Assert.Same(result, inventory.indexInven[1]);
		Assert.Equal(600L, player.m_PlayerInfo.coin);
		Assert.False(compose.gameObject.activeSelf);
		Assert.False(compose.m_ConfirmPopup.activeSelf);

		// Both pieces are struck; the new one shows after the second.
		Assert.Equal("Icon_Cap04", forge.m_EquipIconList[0].m_IconSpr.spriteName);
		Assert.Equal("Icon_Coat04", forge.m_EquipIconList[1].m_IconSpr.spriteName);
		// The timing covers the fade, the pause and one strike for each of the two pieces.
		RunSeconds(0.7f + 0.5f + 2 * 1.5f);
		Assert.Equal("合成!", forge.m_EnchantResultLabel.text);
		Assert.Equal(result.m_EquipInfo.iconName, forge.m_TargetEquipIcon.m_IconSpr.spriteName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThePanelsComposeButtonTurnsTwoMaxLevelTrainingPiecesIntoAGradeTwoPiece()
	{
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 1000;
		LobbyHost.MakeParty(501);
		LobbyScene.BuildSoundListener();
		IEquip sword = LobbyHost.AddToInventory(30101, 10, 1);	// grade 1 at max level 10
		IEquip helm = LobbyHost.AddToInventory(31101, 10, 2);
		UI_Compose compose = MakeCompose();
		// Hidden at first, so only the item panel's Compose button can open it, with the tapped
		// piece as the first entry.
		compose.gameObject.SetActive(false);
		Scenes.BuildLogger();
		LobbyScene.BuildCharacterEquip();
		LobbyScene.BuildBlackSmith();
		Engine.Frame();

		LobbyHost.Click(IconOf(m_Inven, sword));
		UI_Inventory_ItemInfo info = m_Inven.m_ItemInfoWindow;
		Assert.True(info.m_ComposeSprite.gameObject.activeSelf);
		info.Compose();
		Assert.True(compose.gameObject.activeSelf);
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal(new[] { sword }, compose.composeEquipList.ToArray());

		LobbyHost.Click(IconOf(m_Inven, helm));
		// StartCompose is called directly, without the confirm popup.
		compose.StartCompose();
		RunSeconds(0.8f);
		IEquip result = MonoSingleton<DDInventory>.instance.m_UpgradeEquip;
		Assert.Equal(2, result.m_EquipInfo.grade);
		// Both grade 1 pieces are used up, and only the grade 2 result remains.
		Assert.Equal(new[] { result }, MonoSingleton<DDInventory>.instance.inven.ToArray());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EveryGradeBelowTheTopHasPiecesOfTheNextGradeToComposeInto()
	{
		// The pieces a compose draws from, as UI_Compose asks the Reference database for them.
		for (int iGrade = 1; iGrade < 6; iGrade++)
		{
			// The grade is put into the SQL through the {0} placeholder. Step returning false
			// means that grade has no rows.
			SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT item_id FROM Item_Equipment WHERE grade={0}", iGrade + 1));
			Assert.True(query.Step(), "no piece of grade " + (iGrade + 1));
			// Each query is closed before the next one is opened.
			query.Close();
		}
	}

	[Fact]
	public void TheForgingSceneStrikesOncePerMaterialShowsTheResultAndOkHandsTheCharacterBack()
	{
		Scenes.BuildFadeShadow();
		SoundListener sound = LobbyScene.BuildSoundListener();
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		IEquip sword = LobbyHost.AddToInventory(35131, 2, 1);
		sword.Mount(knight);
		// The knight's current parent is kept so the test can check that the character goes back
		// to it after the scene.
		Transform stand = knight.transform.parent;
		Acting_BlackSmith forge = LobbyScene.BuildBlackSmith();
		Engine.Frame();
		// Lobby music is set before the scene starts, so the test can check that it plays again
		// once the scene ends.
		sound.ChangeBGM(BGMLIST_.LOBBY_);
		// Counts how many times the end callback runs.
		int ended = 0;

		// Button_Item_Info is a value type, so the array elements are filled in place without new.
		Button_Item_Info[] materials = new Button_Item_Info[2];
		materials[0].grade = 1; materials[0].level = 1; materials[0].iconPath = "Icon_Helm01";
		materials[1].grade = 1; materials[1].level = 1; materials[1].iconPath = "Icon_Hood01";
		// The 100 passed here is the exp shown later as "+100 点". The two materials mean two
		// strikes.
		forge.StartActing(sword, materials, true, () => ended++, 100, 1, 0.5f);

		// Starting the scene switches to the acting cameras and moves the character onto the
		// forge's pivot.
		Assert.True(forge.m_ActCameraList[0].enabled);
		Assert.False(forge.m_CameraList[0].enabled);
		Assert.Same(forge.m_CharacterPivot, knight.transform.parent);
		Assert.Equal("Icon_Hood01", forge.m_EquipIconList[1].m_IconSpr.spriteName);

		// Fade in, a pause, then two strikes of about 1.5 s each: the result shows on the last.
		RunSeconds(0.7f + 0.5f + 16 / 30f + 29 / 30f);
		Assert.False(forge.m_TargetEquipIcon.gameObject.activeSelf);
		Assert.Equal("ENCHANT_", sound.m_BGMAudio.clip.name);
		// A further 16/30 + 0.1 s passes the point in the last strike where the result appears.
		RunSeconds(16 / 30f + 0.1f);
		Assert.True(forge.m_TargetEquipIcon.gameObject.activeSelf);
		Assert.Equal("+100 点", forge.m_EnchantExpLabel.text);
		Assert.False(forge.m_OKButton.gameObject.activeSelf);

		// The OK button shows only after the rest of the last strike and two more seconds.
		RunSeconds(29 / 30f + 2f);
		Assert.True(forge.m_OKButton.gameObject.activeSelf);

		forge.ClickEndActing();
		// A second click still runs the callback only once, as checked by ended.
		forge.ClickEndActing();
		// After 1.5 s the main cameras, the character's parent and the lobby music are all
		// restored.
		RunSeconds(1.5f);
		Assert.Equal(1, ended);
		Assert.True(forge.m_CameraList[0].enabled);
		Assert.False(forge.m_ActCameraList[0].enabled);
		Assert.Same(stand, knight.transform.parent);
		Assert.Equal("LOBBY_", sound.m_BGMAudio.clip.name);
		Assert.Empty(Engine.Errors);
	}
}
