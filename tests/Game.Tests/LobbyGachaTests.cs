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
		Singleton.DisposeAllSingletonObject();
		LobbyHost.RegisterPrefabs();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		base.Dispose();
	}

	static Animation Animated(GameObject go) { return go.AddComponent<Animation>(); }

	Acting_Gacha MakeDrawScene()
	{
		GameObject root = new GameObject("Acting_Gacha");
		root.SetActive(false);
		Acting_Gacha act = root.AddComponent<Acting_Gacha>();
		act.m_CameraList = new[] { LobbyHost.Add<Camera>(root, "LobbyCam") };
		act.m_ActCameraList = new[] { LobbyHost.Add<Camera>(root, "DrawCam") };
		act.m_ActCameraList[0].enabled = false;
		act.m_TargetEquipIcon = LobbyHost.MakeItemIcon(root, "Target");
		act.m_Collider = root.AddComponent<BoxCollider>();
		act.m_3DActCam = LobbyHost.Add<Camera>(root, "3DCam");
		Animated(act.m_3DActCam.gameObject);
		act.m_BackgroundSprite = LobbyHost.Add<UITexture>(root, "Background");
		Animated(act.m_BackgroundSprite.gameObject);
		act.m_NPC = LobbyHost.Child(root, "Juggler");
		Animated(act.m_NPC);
		act.m_Gfloor = LobbyHost.Child(root, "Floor");
		Animated(act.m_Gfloor);
		act.FB_SHARE_GACHA = LobbyHost.Add<UISprite>(root, "Share");
		act.m_ExplosionEffect = LobbyHost.Add<ParticleSystem>(root, "Explosion");
		act.m_OKButton = LobbyHost.Add<UIButton>(root, "OK");
		act.m_CharacterPivot = LobbyHost.Child(root, "CharacterPivot").transform;
		root.SetActive(true);
		return act;
	}

	Button_Gacha MakeDrawButton(int iGachaNumber)
	{
		GameObject go = new GameObject("Button_Gacha");
		go.SetActive(false);
		Button_Gacha button = go.AddComponent<Button_Gacha>();
		button.m_iGachaNumber = iGachaNumber;
		button.m_PayLabel = LobbyHost.Add<UILabel>(go, "Pay");
		button.m_PaymentIconSpr = LobbyHost.Add<UISprite>(go, "PayIcon");
		go.SetActive(true);
		return button;
	}

	[Fact]
	public void ADrawIsConfirmedPaidPutsANewPieceInTheInventoryAndPlaysTheDrawUntilOk()
	{
		MessageBoxController box = LobbyHost.MakeMessageBox();
		LobbyHost.MakeFadeShadow();
		SoundListener sound = LobbyHost.MakeSoundListener();
		DDPlayerCharacter knight = LobbyHost.MakeParty(501)[0];
		Transform stand = knight.transform.parent;
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.cash = 100;
		Acting_Gacha act = MakeDrawScene();
		Button_Gacha button = MakeDrawButton(1);
		Engine.Frame();

		// The second draw costs 30 crystals.
		Assert.Equal("30", button.m_PayLabel.text);
		Assert.Equal("UI_Icon_Crystal", button.m_PaymentIconSpr.spriteName);

		LobbyHost.Click(button);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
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
		RunSeconds(2.1f);
		Assert.True(act.m_OKButton.gameObject.activeSelf);

		act.EndActing();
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
		MessageBoxController box = LobbyHost.MakeMessageBox();
		LobbyHost.MakeParty(501);
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 2999;
		MakeDrawScene();
		Button_Gacha button = MakeDrawButton(0);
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
		LobbyHost.MakeMessageBox();
		LobbyHost.MakeFadeShadow();
		LobbyHost.MakeSoundListener();
		LobbyHost.MakeParty(501);
		MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin = 10000;
		LobbyHost.AddToInventory(30101, 1, 7);
		MakeDrawScene();
		Engine.Frame();

		MonoSingleton<UI_Gacha>.instance.StartGacha(0);
		MonoSingleton<UI_Gacha>.instance.StartGacha(0);
		Assert.Equal(new[] { 7, 8, 9 }, MonoSingleton<DDInventory>.instance.indexInven.Keys.OrderBy(k => k).ToArray());
		Assert.Equal(4000L, MonoSingleton<DDPlayer>.instance.m_PlayerInfo.coin);
	}
}
