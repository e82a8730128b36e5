/*
 * Drives an NGUI options screen: it toggles background music and effect sounds, shows and pages a
 * tutorial panel, shows credits, and routes buttons to the notice panel, message boxes and
 * external pages. OnEnable rebuilds the view each time the screen opens, reading the BGM and
 * EFFECT PlayerPrefs keys so the sound icons match the saved state. The click handlers change
 * SoundListener volumes and write those same keys back. While the tutorial is open, Update polls
 * the scroll view's position and greys out the back or next button at either end.
 */
using UnityEngine;

public class UI_Option : MonoSingleton<UI_Option>
{
	/// <summary>
	/// Sprite names in pairs: indices 0 and 1 are the music on and off icons for SoundSpr[0] and
	/// SoundBtn[0], and indices 2 and 3 are the effect on and off icons for slot 1.
	/// </summary>
	private string[] str_SoundSprite = new string[]
	{
		"UI_Button_BGM_On",
		"UI_Button_BGM_Off",
		"UI_Button_Sound_On",
		"UI_Button_Sound_Off"
	};

	public Transform tr_ScrollView;

	public Transform tr_ProgressBar;

	public Transform tr_EtcSettings;

	public GameObject ExitGameButton;

	public GameObject tr_NoticePanel;

	/// <summary>
	/// Alpha is 2 so that halving it in Update gives (0.5, 0.5, 0.5, 1): a dimmed button darkens
	/// but keeps full alpha.
	/// </summary>
	private Color m_Color = new Color(1f, 1f, 1f, 2f);

	/// <summary>
	/// Menu level, reset to 0 in OnEnable and read by GetClose.
	/// </summary>
	public int Menu_Depth;

	public UILabel ID;

	public UISprite[] SoundSpr;

	public UIButton[] SoundBtn;

	public UIScrollView TutorialScrollview;

	private bool IsTutorialActive;

	private bool IsCreditActive;

	public UISprite Back;

	public UISprite Next;

	public UILabel BackLb;

	public UILabel NextLb;

	public BoxCollider Back_coll;

	public BoxCollider Next_coll;

	public GameObject objTutorial;

	private AudioSource EffectSource;

	public UILabel m_FacebookButtonLabel;

	public UILabel m_GoogleButtonLabel;

	public UISprite m_GoogleButtonSpr;

	public UILabel m_BGMButtonLabel;

	public UILabel m_EffectButtonLabel;

	public GameObject m_Credit;

#pragma warning disable 108,114
	public bool isTutorialActive
	{
		get
		{
			return this.IsTutorialActive;
		}
	}

	public bool isCreditActive
	{
		get
		{
			return this.IsCreditActive;
		}
	}
#pragma warning restore 108,114

	public void ClickTutorial()
	{
		this.GoTutorial();
	}

	public void ClickNext()
	{
		// Scrolls one step forward; Update then sees the new position and enables or disables the
		// buttons to match.
		this.TutorialScrollview.Scroll(1f);
	}

	public void ClickBack()
	{
		this.TutorialScrollview.Scroll(-1f);
	}

	private void Update()
	{
		if (this.IsTutorialActive)
		{
			// Each branch also checks the collider's enabled flag, so a change runs once when a
			// bound is crossed, not every frame. Example: at x = -200 back is dimmed and its
			// collider turned off; at x = -2000 the third branch restores both if either was off;
			// at x = -4500 next is dimmed.
			if (this.TutorialScrollview.transform.localPosition.x > -430f && this.Back_coll.enabled)
			{
				this.Back.color = this.m_Color * 0.5f;
				this.BackLb.color = this.m_Color * 0.5f;
				this.Back_coll.enabled = false;
				CLogger.Log("back", null);
			}
			else if (this.TutorialScrollview.transform.localPosition.x < -4000f && this.Next_coll.enabled)
			{
				this.Next.color = this.m_Color * 0.5f;
				this.NextLb.color = this.m_Color * 0.5f;
				this.Next_coll.enabled = false;
				CLogger.Log("next", null);
			}
			else if (this.TutorialScrollview.transform.localPosition.x <= -430f && this.TutorialScrollview.transform.localPosition.x >= -4000f && (!this.Back_coll.enabled || !this.Next_coll.enabled))
			{
				this.Back.color = this.m_Color;
				this.Next.color = this.m_Color;
				this.BackLb.color = this.m_Color;
				this.NextLb.color = this.m_Color;
				this.Back_coll.enabled = true;
				this.Next_coll.enabled = true;
				CLogger.Log("back_next", null);
			}
		}
	}

	public void GoTutorial()
	{
		this.objTutorial.SetActive(true);
		// Update checks the scroll position only while this flag is true, so the buttons keep
		// their last state while the tutorial is closed.
		this.IsTutorialActive = true;
	}

	public void ClickCloseTutorial()
	{
		this.objTutorial.SetActive(false);
		this.IsTutorialActive = false;
	}

	protected override void Awake()
	{
		// base.Awake runs before the lookup, and SoundListener's instance must already exist here
		// because the AudioSource is read from its object.
		base.Awake();
		this.EffectSource = MonoSingleton<SoundListener>.instance.GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
		this.UpdateSocialButton();
		this.ShowScrollMenu(true);
		this.CheckSound();
		// Reopening always starts at the top level, so the first Close after opening hides the
		// whole screen.
		this.Menu_Depth = 0;
		this.ExitGameButton.SetActive(false);
		this.ID.text = string.Format("ID : {0}", MonoSingleton<DDPlayer>.instance.m_PlayerInfo.socialName);
	}

	private void CheckSound()
	{
		// A missing key counts as on, so a first run shows the on icons. bool.Parse throws
		// FormatException if the stored string is not a boolean.
		if (PlayerPrefs.HasKey("BGM"))
		{
			if (!bool.Parse(PlayerPrefs.GetString("BGM")))
			{
				// Both the idle sprite and the pressed sprite are set, so the button shows the
				// same icon while it is held.
				this.SoundSpr[0].spriteName = this.str_SoundSprite[1];
				this.SoundBtn[0].pressedSprite = this.str_SoundSprite[1];
			}
			else
			{
				this.SoundSpr[0].spriteName = this.str_SoundSprite[0];
				this.SoundBtn[0].pressedSprite = this.str_SoundSprite[0];
			}
		}
		else
		{
			this.SoundSpr[0].spriteName = this.str_SoundSprite[0];
			this.SoundBtn[0].pressedSprite = this.str_SoundSprite[0];
		}
		if (PlayerPrefs.HasKey("EFFECT"))
		{
			if (!bool.Parse(PlayerPrefs.GetString("EFFECT")))
			{
				this.SoundSpr[1].spriteName = this.str_SoundSprite[3];
				this.SoundBtn[1].pressedSprite = this.str_SoundSprite[3];
			}
			else
			{
				this.SoundSpr[1].spriteName = this.str_SoundSprite[2];
				this.SoundBtn[1].pressedSprite = this.str_SoundSprite[2];
			}
		}
		else
		{
			this.SoundSpr[1].spriteName = this.str_SoundSprite[2];
			this.SoundBtn[1].pressedSprite = this.str_SoundSprite[2];
		}
	}

	public void UpdateFacebookButton(bool bConnect)
	{
		bool flag = bConnect;
		if (flag)
		{
			this.m_FacebookButtonLabel.text = "Disconnect";
		}
		else
		{
			this.m_FacebookButtonLabel.text = "Connect";
		}
	}

	public void UpdateSocialButton()
	{
	}

	public void Close()
	{
		// At a depth of 0 or below the whole options object is hidden. Otherwise the screen stays
		// open and the scroll menu is shown again.
		if (this.GetClose())
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			this.ShowScrollMenu(true);
		}
	}

	private bool GetClose()
	{
		return this.Menu_Depth <= 0;
	}
	public void ClickFacebook()
	{
	}
	private void FBLogInProcess()
	{
	}

	private void FBLogOutProcess()
	{
		DDGame.ResetApplication();
	}
	public void ClickGoogle()
	{
	}
	public void ClickBGM()
	{
		// With no saved key, the current state is taken as on, so the first click turns music off.
		// When the state is not saved, the current icon gives the current state.
		if (!GameInit.Self.isSaveSoundState || PlayerPrefs.HasKey("BGM"))
		{
			if (GameInit.Self.isSaveSoundState ? bool.Parse(PlayerPrefs.GetString("BGM")) : this.SoundSpr[0].spriteName == this.str_SoundSprite[0])
			{
				// Both the stored level and the live AudioSource are zeroed, so the playing track
				// goes silent at once.
				MonoSingleton<SoundListener>.instance.m_fBGMVolume = 0f;
				MonoSingleton<SoundListener>.instance.m_BGMAudio.volume = 0f;
				this.SoundSpr[0].spriteName = this.str_SoundSprite[1];
				this.SoundBtn[0].pressedSprite = this.str_SoundSprite[1];
				if (GameInit.Self.isSaveSoundState)
				{
					PlayerPrefs.SetString("BGM", false.ToString());
				}
			}
			else
			{
				// Turning music back on sets 0.5, not whatever level it had before it was muted.
				MonoSingleton<SoundListener>.instance.m_fBGMVolume = 0.5f;
				MonoSingleton<SoundListener>.instance.m_BGMAudio.volume = 0.5f;
				this.SoundSpr[0].spriteName = this.str_SoundSprite[0];
				this.SoundBtn[0].pressedSprite = this.str_SoundSprite[0];
				if (GameInit.Self.isSaveSoundState)
				{
					PlayerPrefs.SetString("BGM", true.ToString());
				}
			}
		}
		else
		{
			MonoSingleton<SoundListener>.instance.m_fBGMVolume = 0f;
			MonoSingleton<SoundListener>.instance.m_BGMAudio.volume = 0f;
			this.SoundSpr[0].spriteName = this.str_SoundSprite[1];
			this.SoundBtn[0].pressedSprite = this.str_SoundSprite[1];
			if (GameInit.Self.isSaveSoundState)
			{
				PlayerPrefs.SetString("BGM", false.ToString());
			}
		}
	}

	public void ClickEffect()
	{
		// Fetched again on every click rather than relying on the reference cached in Awake.
		this.EffectSource = MonoSingleton<SoundListener>.instance.GetComponent<AudioSource>();
		// Unlike ClickBGM, this reads and writes the EFFECT key whatever isSaveSoundState says.
		// With no key the state counts as on, so the first click mutes effects and saves False.
		if (PlayerPrefs.HasKey("EFFECT"))
		{
			if (bool.Parse(PlayerPrefs.GetString("EFFECT")))
			{
				this.EffectSource.volume = 0f;
				this.SoundSpr[1].spriteName = this.str_SoundSprite[3];
				this.SoundBtn[1].pressedSprite = this.str_SoundSprite[3];
				PlayerPrefs.SetString("EFFECT", false.ToString());
			}
			else
			{
				// Effects come back at full volume 1, while music comes back at 0.5.
				this.EffectSource.volume = 1f;
				this.SoundSpr[1].spriteName = this.str_SoundSprite[2];
				this.SoundBtn[1].pressedSprite = this.str_SoundSprite[2];
				PlayerPrefs.SetString("EFFECT", true.ToString());
			}
		}
		else
		{
			this.EffectSource.volume = 0f;
			this.SoundSpr[1].spriteName = this.str_SoundSprite[3];
			this.SoundBtn[1].pressedSprite = this.str_SoundSprite[3];
			PlayerPrefs.SetString("EFFECT", false.ToString());
		}
	}

	public void ClickNotice()
	{
		// The options screen hides itself first, and the notice controller is initialised before
		// its panel is shown.
		base.gameObject.SetActive(false);
		MonoSingleton<UI_Notice>.instance.Init();
		this.tr_NoticePanel.SetActive(true);
	}

	public void ClickTerms()
	{
		if (MonoSingleton<DDGameConfig>.instance.m_BDisableRGObject)
		{
			return;
		}
	}

	public void ClickDDfacebook()
	{
		// DeligateDDFacebook is only handed to the message box as its callback, so this click
		// itself opens no page.
		MonoSingleton<MessageBoxController>.instance.MessageBox(new EventDelegate.Callback(this.DeligateDDFacebook), "Do you want to visit the \"Dungeon & Dash\" Facebook page?", 0, null);
	}
	public void DeligateDDFacebook()
	{
		// The config flag decides which of the two pages opens.
		if (MonoSingleton<DDGameConfig>.instance.m_BDisableRGObject)
		{
			Application.OpenURL("https://www.facebook.com/dungeonanddash");
			return;
		}
		Application.OpenURL("http://www.facebook.com/examplestudio");
	}
	public void ClickLearderBoards()
	{
	}
	public void ClickAchievements()
	{
	}
	public void ClickUserInfo()
	{
	}

	public void ClickSupport()
	{
		if (MonoSingleton<DDGameConfig>.instance.m_BDisableRGObject)
		{
			return;
		}
	}

	public void ClickSettings()
	{
		this.ShowScrollMenu(false);
	}
	public void ClickEnterGiftCode()
	{
	}

	public void ClickCredit()
	{
		// With the config flag set, the credits never open and IsCreditActive stays false.
		if (MonoSingleton<DDGameConfig>.instance.m_BDisableRGObject)
		{
			return;
		}
		this.m_Credit.SetActive(true);
		this.IsCreditActive = true;
	}

	public void ClickCreditClose()
	{
		this.m_Credit.SetActive(false);
		this.IsCreditActive = false;
	}

	public void ClickExitGame()
	{
		// OnExitGame is handed to the message box as its callback, so quitting happens only when
		// the box invokes it.
		MonoSingleton<MessageBoxController>.instance.MessageBox(new EventDelegate.Callback(this.OnExitGame), "Are you sure you want to quit the game?", 0, null);
	}

	public void ClickFacebookLike()
	{
		Application.OpenURL("http://www.facebook.com/examplestudio");
	}

	public void ClickYoutube()
	{
		Application.OpenURL("http://www.youtube.com/user/ExampleStudio");
	}

	public void ClickTwitter()
	{
		Application.OpenURL("http://www.twitter.com/ExampleStudio");
	}

	public void OnExitGame()
	{
		// Application.Quit has no effect when running inside the Unity editor.
		Application.Quit();
	}
	private void ShowScrollMenu(bool value)
	{
	}
}
