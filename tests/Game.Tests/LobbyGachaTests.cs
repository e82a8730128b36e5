/*
 * Drives the lucky draw end to end: a Button_Gacha built for a draw index shows its price, and a
 * tap asks through the message box. OK takes the currency and adds the drawn piece, then
 * Acting_Gacha moves the party's first character onto its pivot and plays a timed show until
 * EndActing restores the lobby. The tests check the shown price, an unpaid draw that opens
 * nothing, and that repeated draws each get their own inventory key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lucky draw, through src's own Button_Gacha, UI_Gacha and the draw scene (Acting_Gacha),
/// with the lobby's message box, on the engine loop.
/// </summary>
public class LobbyGachaTests : EngineTest
{
	public LobbyGachaTests()
	{
		// Singletons are torn down before and after each test, so currency set on the player or
		// pieces drawn into the inventory never carry into the next test.
		Singleton.DisposeAllSingletonObject();
		Scenes.Register();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	[Fact]
	public void ADrawIsConfirmedPaidPutsANewPieceInTheInventoryAndPlaysTheDrawUntilOk()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		Scenes.BuildFadeShadow();
		SoundListener sound = LobbyScene.BuildSoundListener();
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		// The knight's stand is kept so the draw's end can be checked to put it back there.
		Transform stand = knight.transform.parent;
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		// 100 crystals against the 30-crystal second draw leaves 70 after paying, as checked
		// below.
		player.m_PlayerInfo.cash = 100;
		Acting_Gacha act = LobbyScene.BuildGachaAct();
		Button_Gacha button = LobbyScene.BuildGachaButton(new GameObject("Gacha"), 1);
		Engine.Frame();

		// The second draw costs 30 crystals.
		Assert.Equal("30", button.m_PayLabel.text);
		Assert.Equal("UI_Icon_Crystal", button.m_PaymentIconSpr.spriteName);

		LobbyHost.Click(button);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		// Nothing is drawn until the box's OK.
		Assert.Empty(MonoSingleton<DDInventory>.instance.inven);
		box.ClickOK();

		Assert.Equal(70L, player.m_PlayerInfo.cash);
		IEquip drawn = MonoSingleton<DDInventory>.instance.inven.Single();
		Assert.True(drawn.m_bNewItem);
		Assert.Equal(1, drawn.m_iLevel);
		Assert.True(act.m_ActCameraList[0].enabled);
		Assert.Same(act.m_CharacterPivot, knight.transform.parent);

		// Fade in, 3.5 s of juggling, the fall, then the piece shows and OK comes up 2 s later.
		RunSeconds(0.7f + 3.5f + 0.1f);
		Assert.True(act.m_TargetEquipIcon.gameObject.activeSelf);
		Assert.Equal(drawn.m_EquipInfo.iconName, act.m_TargetEquipIcon.m_IconSpr.spriteName);
		Assert.False(act.m_OKButton.gameObject.activeSelf);
		// 2.1 s carries past the 2 s wait before OK shows.
		RunSeconds(2.1f);
		Assert.True(act.m_OKButton.gameObject.activeSelf);

		act.EndActing();
		// 0.8 s after EndActing the lobby cameras, the knight's stand and the hidden icon are
		// back; a further 0.8 s ends the fade.
		RunSeconds(0.8f);
		Assert.True(act.m_CameraList[0].enabled);
		Assert.False(act.m_ActCameraList[0].enabled);
		Assert.Same(stand, knight.transform.parent);
		Assert.False(act.m_TargetEquipIcon.gameObject.activeSelf);
		// The draw's end fades the lobby back in.
		RunSeconds(0.8f);
		Assert.Equal(0f, MonoSingleton<FadeShadow>.instance.m_Sprite.alpha, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADrawThePlayerCannotPayForAsksNothingAndDrawsNothing()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		LobbyHost.MakeParty(501);
		// One coin short of the 3000-coin first draw, so the tap must open no box and take
		// nothing.
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 2999;
		LobbyScene.BuildGachaAct();
		Button_Gacha button = LobbyScene.BuildGachaButton(new GameObject("Gacha"), 0);
		Engine.Frame();
		Assert.Equal("3000", button.m_PayLabel.text);

		LobbyHost.Click(button);
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.Empty(MonoSingleton<DDInventory>.instance.inven);
		Assert.Equal(2999L, MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin);
	}

	[Fact]
	public void EachDrawGoesUnderItsOwnInventoryKey()
	{
		LobbyScene.BuildMessageBox();
		Scenes.BuildFadeShadow();
		LobbyScene.BuildSoundListener();
		LobbyHost.MakeParty(501);
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 10000;
		// Key 7 is taken first, so the two draws land on keys 8 and 9, and 10000 less two
		// 3000-coin draws leaves 4000.
		LobbyHost.AddToInventory(30101, 1, 7);
		LobbyScene.BuildGachaAct();
		Engine.Frame();

		MonoSingleton<UI_Gacha>.instance.StartGacha(0);
		MonoSingleton<UI_Gacha>.instance.StartGacha(0);
		Assert.Equal(new[] { 7, 8, 9 }, MonoSingleton<DDInventory>.instance.indexInven.Keys.OrderBy(k => k).ToArray());
		Assert.Equal(4000L, MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin);
	}
}
