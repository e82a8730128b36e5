/*
 * Checks the lobby's menus against src's screens: DailyGift's stamp and accept popup,
 * MessageBoxController confirmations and alerts, and UI_Option's quit, sound and notice buttons.
 * It also covers SoundListener's saved volumes, LanguageController, DDGame's system parameter
 * table and the mail popup. Some tests start the Lobby scene through Program.Start and tap its
 * menu objects; others build a single screen through LobbyScene and call its methods directly.
 * Sound choices go to PlayerPrefs under the BGM key, and whether they are kept depends on
 * GameInit's isSaveSoundState.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's menus: the daily gift stamp, quests, the message box and the options (sound,
/// language and notices), run through src's own screens on the engine loop, in the Lobby scene
/// or on what the screen's prefab would hold.
/// </summary>
public class LobbyMenuTests : EngineTest
{
	public LobbyMenuTests()
	{
		// Unlike the other lobby test classes, Scenes.Register is called here only by the tests
		// that start the Lobby scene.
		Singleton.DisposeAllSingletonObject();
	}

	public override void Dispose()
	{
		Singleton.DisposeAllSingletonObject();
		// MakeGameInitSettings stores its GameInit in the static GameInit.Self, so it is cleared
		// here as well.
		GameInit.Self = null;
		base.Dispose();
	}

	[Fact]
	public void TheDailyGiftStampsTodaysSlotThenOffersAcceptAndClosingPutsTheStampAway()
	{
		// The ninth day signed in: the second day of the board's second week.
		PlayerPrefs.SetInt("UIGAME_Daily_Date_SingDays", 9);
		Scenes.Register();
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501, 502, 503);
		using (Program.Start(LobbyScene.Name))
		{
			DailyGift gift = MonoSingleton<DailyGift>.instance;
			GameObject[] checks = new GameObject[7];
			// Day 9 is 7 + 2, so the stamp goes in slot index 1 of the seven Check children.
			for (int i = 0; i < 7; i++) checks[i] = gift.dailyItems_Arr[i].FindChild("Check").gameObject;

			// Half a second in, the stamp comes down on the second day; Accept shows once it has landed.
			RunSeconds(0.6f);
			Assert.True(checks[1].activeSelf);
			Assert.True(checks[1].GetComponent<Animation>().IsPlaying("StampCheck"));
			Assert.False(checks[0].activeSelf);
			Assert.False(gift.AcceptButton.activeSelf);
			// One more second lets the stamp land, after which Accept appears.
			RunSeconds(1f);
			Assert.True(gift.AcceptButton.activeSelf);

			LobbyHost.Click(gift.AcceptButton);
			Assert.True(gift.ui_Popup.activeSelf);
			Assert.False(gift.IsStampClose);

			GameObject accept = gift.ui_Popup.transform.FindChild("Sprite_Accept").gameObject;
			LobbyHost.Click(accept);
			Assert.False(gift.ui_Popup.activeSelf);
			Assert.False(gift.ui_stamp.activeSelf);
			Assert.True(gift.IsStampClose);
			// The accept button cannot be tapped again once the popup is closed.
			Assert.False(accept.GetComponent<BoxCollider>().enabled);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void QuittingFromTheOptionsAsksFirstAndOnlyOkQuits()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		LobbyScene.BuildSoundListener();
		UI_Option option = LobbyScene.BuildOptions();
		Engine.Frame();

		// The quit request goes through the message box with a Cancel button; Engine.QuitRequested
		// records an actual quit.
		option.ClickExitGame();
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal("Are you sure you want to quit the game?", box.m_MessageLabel.text);
		Assert.True(box.m_CancelButton.activeSelf);

		box.ClickCancel();
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.False(Engine.QuitRequested);

		option.ClickExitGame();
		box.ClickOK();
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void APurchaseThePlayerCannotPayAsksNothingAndOneTheyCanAsksWithThePriceAndRunsOnlyOnOk()
	{
		Singleton<GameDB>.instance.ForceAwake();
		MessageBoxController box = LobbyScene.BuildMessageBox();
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		player.m_PlayerInfo.coin = 500;
		UISprite icon = LobbyScene.Add<UISprite>(new GameObject("shop"), "icon");
		icon.spriteName = "UI_Icon_Sword";
		int bought = 0;

		// 500 coins cannot cover 1000, so no box opens.
		player.VerifyPurchase((uint)CurrencyType.Gold, () => bought++, "Sword", 1000, icon);
		Assert.False(box.m_MessageBoxPopup.activeSelf);

		player.m_PlayerInfo.coin = 2000;
		// With 2000 coins the box shows the price, the item's name, the description and the passed
		// icon's sprite.
		player.VerifyPurchase((uint)CurrencyType.Gold, () => bought++, "Sword", 1000, icon);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Contains("1000", box.m_MessageLabel.text);
		Assert.Contains("Sword", box.m_MessageLabel.text);
		Assert.Equal("确认购买", box.m_DescLabel.text);
		Assert.Equal("UI_Icon_Sword", box.m_IconSprite.spriteName);

		box.ClickCancel();
		Assert.Equal(0, bought);

		player.VerifyPurchase((uint)CurrencyType.Gold, () => bought++, "Sword", 1000, icon);
		// The second OK does not run the purchase again: bought ends at 1.
		box.ClickOK();
		box.ClickOK();
		Assert.Equal(1, bought);

		// Without a confirmation the purchase runs at once.
		player.VerifyPurchase((uint)CurrencyType.Gold, () => bought++, "Sword", 1000, icon, false);
		Assert.Equal(2, bought);
	}

	[Fact]
	public void AnAlertHasOnlyOkRunsItsCallbackWhenClosedAndCanComeUpLater()
	{
		MessageBoxController box = LobbyScene.BuildMessageBox();
		int closed = 0;

		// An alert passed no icon has no Cancel and hides the icon sprite; its callback runs on
		// OK.
		box.AlertPop("Inventory is full.", null, "Notice", () => closed++);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.False(box.m_CancelButton.activeSelf);
		Assert.False(box.m_IconSprite.gameObject.activeSelf);
		Assert.Equal("Notice", box.m_TitleLabel.text);
		box.ClickOK();
		Assert.Equal(1, closed);

		// The fifth argument delays the alert by 1 s: at 0.5 s it is still hidden, and by 1.1 s it
		// is up.
		box.AlertPop("Later", null, null, null, 1f, false);
		RunSeconds(0.5f);
		Assert.False(box.m_MessageBoxPopup.activeSelf);
		RunSeconds(0.6f);
		Assert.True(box.m_MessageBoxPopup.activeSelf);
		Assert.Equal("Later", box.m_MessageLabel.text);
	}

	[Fact]
	public void MusicAndEffectsSwitchOffAndOnInTheOptionsAndTheChoiceIsKept()
	{
		LobbyScene.BuildMessageBox();
		SoundListener sound = LobbyScene.BuildSoundListener();
		// True makes UI_Option save the sound choice in PlayerPrefs.
		LobbyHost.MakeGameInitSettings(true);
		UI_Option option = LobbyScene.BuildOptions();
		Engine.Frame();

		// With nothing saved, sound counts as on, so the first click turns it off.
		option.ClickBGM();
		Assert.Equal(0f, sound.m_BGMAudio.volume);
		Assert.Equal("UI_Button_BGM_Off", option.SoundSpr[0].spriteName);
		Assert.Equal("False", PlayerPrefs.GetString("BGM"));

		option.ClickBGM();
		// Back on, music returns to 0.5 volume.
		Assert.Equal(0.5f, sound.m_BGMAudio.volume);
		Assert.Equal("UI_Button_BGM_On", option.SoundSpr[0].spriteName);
		Assert.Equal("True", PlayerPrefs.GetString("BGM"));

		option.ClickEffect();
		// Effects are the listener's own AudioSource; turning them off also clears
		// isPlaySndEffect.
		Assert.Equal(0f, sound.GetComponent<AudioSource>().volume);
		Assert.Equal("UI_Button_Sound_Off", option.SoundSpr[1].spriteName);
		Assert.False(sound.isPlaySndEffect);

		// The next start of the sound listener keeps the saved choice.
		option.ClickBGM();
		// A second listener reads the saved off values for both music and effects.
		SoundListener next = LobbyScene.BuildSoundListener();
		Engine.Frame();
		Assert.Equal(0f, next.m_BGMAudio.volume);
		Assert.Equal(0f, next.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void MainRemembersTheMusicSwitchSoTheLuaLobbysButtonTurnsItOffAndOnAgain()
	{
		using (Program.Start())
		{
			RunSeconds(1f);
			SoundListener sound = MonoSingleton<SoundListener>.instance;
			// Music starts on, so the Lua ClickBGM toggles it off, on, off; each call returns true
			// from LuaDoString and saves the new state.
			foreach (bool bOn in new[] { false, true, false })
			{
				Assert.True(UI.ResourceManager.MainUIState.LuaDoString("ClickBGM()"));
				Assert.Equal(bOn ? 0.5f : 0f, sound.m_BGMAudio.volume);
				Assert.Equal(bOn.ToString(), PlayerPrefs.GetString("BGM"));
			}
			// The next start of the sound player keeps music off.
			SoundListener next = Scenes.BuildSoundListener();
			Engine.Frame();
			Assert.Equal(0f, next.m_BGMAudio.volume);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void MusicIsSavedOnlyWhenTheGameSavesTheSoundStateAndTheIconsFollowTheSavedValueOnReopen()
	{
		LobbyScene.BuildMessageBox();
		SoundListener sound = LobbyScene.BuildSoundListener();
		// False: the click still mutes the music but writes no BGM key.
		LobbyHost.MakeGameInitSettings(false);
		UI_Option option = LobbyScene.BuildOptions();
		Engine.Frame();

		option.ClickBGM();
		Assert.Equal(0f, sound.m_BGMAudio.volume);
		Assert.False(PlayerPrefs.HasKey("BGM"));

		option.gameObject.SetActive(false);
		// Reopening rebuilds the icons from PlayerPrefs; with no key saved they show music on,
		// though the listener is muted.
		option.gameObject.SetActive(true);
		Assert.Equal("UI_Button_BGM_On", option.SoundSpr[0].spriteName);
	}

	[Fact]
	public void TheLanguageControllerLoadsItsLanguagesTextsAtStart()
	{
		var go = new GameObject("Language");
		go.AddComponent<LanguageController>();
		Engine.Frame();
		// The controller loads the texts during the first frame.
		Assert.Equal("Exit the game?", LanguageManager.GetText("ExitGame"));
		// A key the language has no text for shows as itself.
		Assert.Equal("NoSuchKey", LanguageManager.GetText("NoSuchKey"));
	}

	[Fact]
	public void OpeningTheNoticesFromTheOptionsShowsTheirPanelAndDownloadsEachNoticesPicture()
	{
		Scenes.Register();
		MonoSingleton<DDPlayer>.instance.LoadBuyCharacterInfo();
		LobbyHost.MakeParty(501, 502, 503);
		string strPicture = System.IO.Path.Combine(PersistentDir, "notice.png");
		// A 24-byte file starting with the PNG signature, written under the persistent directory
		// for the first notice URL; the second URL names a file that is never written.
		byte[] png = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
		png[19] = 4; png[23] = 2;
		System.IO.File.WriteAllBytes(strPicture, png);
		using (Program.Start(LobbyScene.Name))
		{
			UI_Notice notice = MonoSingleton<UI_Notice>.instance;
			notice.m_PictureUrlList = new[] { "file://" + strPicture, "file://" + strPicture + ".missing" };
			Engine.Frame();

			LobbyHost.Click(GameObject.Find("Menu/Button_Option"));
			LobbyHost.Click(GameObject.Find("UI_Option/Button_Notice"));
			// The Notice button closes the options window yet leaves its notice panel active.
			Assert.False(MonoSingleton<UI_Option>.instance.gameObject.activeSelf);
			Assert.True(MonoSingleton<UI_Option>.instance.tr_NoticePanel.activeInHierarchy);
			Assert.True(notice.m_bNoticePanelOn);

			// One frame completes the local file's download.
			Engine.Frame();
			Assert.True(notice.pictureData[0].IsDownLoadedComplete);
			Assert.Equal(4, notice.pictureData[0].picture.width);
			// A picture that cannot be had stays loading.
			Assert.False(notice.pictureData[1].IsDownLoadedComplete);

			// Each notice row spins its loading icon until its own notice's picture is in, then shows it.
			GameObject list = new GameObject("NoticeList");
			Button_Notice[] rows = new Button_Notice[2];
			for (int i = 0; i < 2; i++) rows[i] = LobbyScene.BuildNoticeRow(list);
			// Two frames let the new rows pick up their pictures before they are checked.
			Engine.Frame();
			Engine.Frame();
			Assert.False(rows[0].loadingIcon.activeSelf);
			Assert.Same(notice.pictureData[0].picture, rows[0].texture.mainTexture);
			Assert.True(rows[1].loadingIcon.activeSelf);
			Assert.Null(rows[1].texture.mainTexture);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void TheSystemParametersComeFromTheirTable()
	{
		DDGame game = MonoSingleton<DDGame>.instance;
		game.LoadSystemParam();
		// Two getters read the same table by name and column index, one as an int and one as a
		// string.
		Assert.Equal(600, game.GetSystemParameterByInt("PartyFriendship", 1));
		Assert.Equal("20", game.GetSystemParameterByString("PartyFriendship", 3));
		Assert.Equal(10, game.GetSystemParameterByInt("IngameContinue", 2));
		Assert.Equal(string.Empty, game.GetSystemParameterByString("IngameContinue", 3));
	}

	[Fact]
	public void OpeningAMailShowsItsItemAndIcon()
	{
		UI_MailBox mailBox = LobbyScene.BuildMailBox();
		Button_Mail row = LobbyScene.BuildMailRow(new GameObject("MailList"));
		row.m_ItemNameLabel.text = "500 Gold";
		row.m_ResourceIcon.spriteName = "UI_Icon_Gold";
		Engine.Frame();

		// ClickButton copies the row's item name and icon into the mailbox's popup.
		row.ClickButton();
		Assert.True(mailBox.m_MailPopup.activeSelf);
		Assert.Equal("500 Gold", mailBox.m_ItemNameLabel.text);
		Assert.Equal("UI_Icon_Gold", mailBox.m_ItemIconSpr.spriteName);

		mailBox.CloseMail();
		Assert.False(mailBox.m_MailPopup.activeSelf);
	}
}
