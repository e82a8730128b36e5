/*
 * Runs one battle scene: builds the list of stage views, counts kills toward each view's goal,
 * decides when a view is complete, spawns the view bosses, and drives the mission panel,
 * game-over/continue and clear screens. Awake loads coin values and then either the normal setup
 * (theme and stage rows from the reference DB, party, spawners, boss HP total, and fellows in boss
 * mode) or the tutorial setup with hard-coded views and party. Start places the level, reads the
 * stage clear time and opens the mission panel, which freezes time until UIResumeGame runs. During
 * play, OnMonsterDeath feeds AddMissionCount and RecieveBossDeath; either path can reach
 * OnChangeViewCondition, which only sets m_bReadyProgressUp, and the next OnBattleViewStart is
 * what advances m_iStageProgressNumber. Most properties index m_stageInfoList with that number, so
 * the list must be loaded before they are read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scene-wide manager reached through MonoSingleton&lt;DDGameManager&gt;.instance; Awake and
/// OnDestroy call the base versions first.
/// </summary>
public class DDGameManager : MonoSingleton<DDGameManager>
{
	public UnityEngine.GameObject m_MissionDescPivot;
	public UILabel m_MissionDescLabel;
	public UILabel m_MissionDescLabel1;
	public UILabel m_MissionDescLabel2;
	public UnityEngine.GameObject DefenLabel;
	public UILabel m_MissionDescName;
	public UILabel TargetNameLabel;
	public UILabel LevelLabel;
	public UILabel IntegrationLabel;
	public UILabel RoleNameLabel;
	public UISprite RoleIconSprite;
	float oldTime;

	/// <summary>
	/// When true, Update polls the cheat keys through _CheckCheatKey; Awake forces it off on
	/// Android and iPhone players whatever the inspector holds.
	/// </summary>
	public bool m_bCheatMode;
	public DDObjectSpawner m_ObjectSpawner;
	public LevelSpawner m_LevelSpawner;
	public DDPartySystem m_Party;
	public Transform m_UIRoot;
	public UnityEngine.GameObject m_SkillOnPivot;
	public UnityEngine.GameObject m_TagOnPivot;
	/// <summary>
	/// Sum of goalQuantity over every view: filled by _LoadStageInfo_StageMode, or raised by one
	/// per tutorial view; the boss-mode loader leaves it at zero.
	/// </summary>
	ObscuredInt m_iTotalGoalQuantity;
	/// <summary>
	/// Set by OnChangeViewCondition when the current view's goal is met; OnBattleViewStart consumes
	/// it by advancing m_iStageProgressNumber and clearing it. While set, AddMissionCount cannot
	/// fire the view condition again and OnViewBossesDeath does not respawn bosses.
	/// </summary>
	bool m_bReadyProgressUp;
	public UISprite m_PauseButton;
	public UISprite m_ClearSprite;
	public UISprite m_GameOverSprite;
	public UISprite m_GameOverSprite1;
	public UISprite m_ContinueNumberSprite;
	public UILabel m_ContinueCashLabel;
	public UILabel m_MessageCashLabel;
	public UISprite m_ContinueCurrencyIcon;
	public bool m_bTutorial;
	public IObjectPool m_FloatingTextObjPool;
	public Camera m_EffCamera;
	public AudioClip m_TouchSnd;
	public UILabel m_UltimateLabel;
	public bool m_bOneShotMode;
	public UILabel m_OneShotLabel;
	public UILabel m_RequireCashLabel;
	public bool m_bInput = true;
	/// <summary>
	/// Coin value per coin type, read from the coin prefabs in InitCoinData and exposed through
	/// coinGetData.
	/// </summary>
	DropCoinByType m_CoinGetData;
	/// <summary>
	/// Copied into the static Monster.m_iMaxDropCoinByType by InitCoinData.
	/// </summary>
	public int m_iMinDropCoin = 5;
	/// <summary>
	/// Running count of mission targets over the whole stage; it is not reset between views, which
	/// is why currentGoalQuantity is cumulative as well.
	/// </summary>
	ObscuredInt m_iMissionTargetCount = 0;
	/// <summary>
	/// One entry per view, in play order; m_iStageProgressNumber is the index of the view being
	/// played.
	/// </summary>
	public List<StageViewInfo> m_stageInfoList = new List<StageViewInfo>();
	ObscuredInt m_iStageProgressNumber = 0;
	/// <summary>
	/// While true, Update adds scaled frame time to m_fGamePlayTime.
	/// </summary>
	bool m_bGameProgress = true;
	/// <summary>
	/// Gate for AddMissionCount and _RegenBoss: cleared when the last view completes, set again at
	/// each OnBattleViewStart.
	/// </summary>
	bool m_bCheckViewCondition = true;
	/// <summary>
	/// Seconds of scaled time (WaitForSeconds) that _RegenBoss waits before respawning a boss in
	/// Hunt_, Collect_ or Resque_ views.
	/// </summary>
	float m_fBossMonsterRegenerateTime = 5f;
	/// <summary>
	/// Bosses alive in the current view: CallSpawnBoss adds them, RecieveBossDeath removes them,
	/// OnChangeViewCondition notifies and clears them.
	/// </summary>
	List<Monster> m_ViewTargetMonsterList = new List<Monster>();
	/// <summary>
	/// Effect name handed to m_TouchEffCaller in Awake.
	/// </summary>
	public string m_strTouchEffName = "Ef_Touch";

	/// <summary>
	/// Waits 0.3 s of scaled time, then spends the active character's speedstart passive: it
	/// triggers the speed item and removes that passive through the data parser. ShowMissionDesc
	/// sets Time.timeScale to 0 right after starting this, so the wait only elapses once scaled
	/// time runs again.
	/// </summary>
	private IEnumerator CheckStartSpeed()
	{
		yield return new WaitForSeconds(0.3f);
		var speedstart = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.speedstart);
		if (speedstart > 0)
		{
			DDPartySystem.system.activeCharacter.UseSpeedItem();
			Singleton<DDGameDataParser>.instance.RemovePassiveskills(DDPartySystem.system.activeCharacter, DDSTAT_.speedstart);
		}
	}

    /// <summary>
    /// Acts only in stage mode outside the tutorial. Fills the mission panel from the stage row and
    /// the active character's Role row, decides whether the new-task right button shows, plays the
    /// MissionDesc animation and freezes the game; UIResumeGame is the counterpart that resumes it.
    /// </summary>
    public void ShowMissionDesc()
    {
		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.STAGE_)
        {
			if (MonoSingleton<DDGameManager>.instance.m_bTutorial)
			{
				return;
			}
			// Stage IDs of 136 and above take a separate setup: mission pivot hidden, DefenLabel
			// shown, the integration score on NewDDGameManager set to "0" and the start-speed
			// check queued. The pivot is switched on again further down in both cases.
			var maxStage = MonoSingleton<DDGame>.instance.m_iStageID >= 136;
			if (maxStage)
            {
				m_MissionDescPivot.gameObject.SetActive(false);
				DefenLabel.SetActive(true);
				MonoSingleton<NewDDGameManager>.instance.IntegrationLabel.text = "0";
				StartCoroutine(CheckStartSpeed());
			}
			else
			{
				DefenLabel.SetActive(false);
			}
			// Battle start data is reset before the stage's two start conditions are registered on
			// GameManager.
			GameManager.getInstance().InitBattleStartData();

			string strDesc = string.Empty;
			DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
			StageData stageData = parser.GetStageData(MonoSingleton<DDGame>.instance.m_iStageID);
			GameManager.getInstance().AddStartType(stageData.s_cond1);
			GameManager.getInstance().AddStartType(stageData.s_cond2);

			// Role name and icon come from the Role reference row whose id equals the active
			// character's m_iCharID.
			SQLiteQuery reader = parser.GetReaderFromReferenceTable("id", (int)DDPartySystem.system.activeCharacter.m_iCharID, "Role");
			string RoleIconSpriteName = reader.GetString(reader.GetOrdinal("icon_sprite_name"));
			string strRoleNameLabel = reader.GetString(reader.GetOrdinal("name"));
			
			RoleNameLabel.GetComponent<UILabel>().text = strRoleNameLabel;
			RoleIconSprite.GetComponent<UISprite>().spriteName = RoleIconSpriteName;

			int step = 21;
			// Step 21 progress from PlayerPrefs key "NewTaskStep_21", -1 when absent. A stored
			// -10000 hides the right button on stages 1 to 4 and shows it from stage 5; any other
			// value, the -1 default included, shows it.
			int newTaskStep = PlayerPrefs.GetInt("NewTaskStep_" + step, -1);

			if (newTaskStep == -10000)
			{
				MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BRightButton.active = false;
				if (MonoSingleton<DDGame>.instance.m_iStageID > 4)
				{
					MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BRightButton.active = true;
				}
			}
			else
			{
				MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BRightButton.active = true;
			}

			// strDesc starts empty, so the main label shows targetDesc alone.
			strDesc += stageData.targetDesc;
			
			m_MissionDescLabel.text = strDesc;
			
			m_MissionDescLabel1.text = stageData.s_desc1;
			m_MissionDescLabel2.text = stageData.s_desc2;
			
			m_MissionDescName.text = stageData.name;
			float fLength = m_MissionDescPivot.animation.clip.length;
			
			m_MissionDescPivot.gameObject.SetActive(true);
			// The open animation is played through AnimationTimeScale with no completion callback;
			// closing happens in UIResumeGame.
			AnimationTimeScale pivotControl = m_MissionDescPivot.GetComponent<AnimationTimeScale>();
			pivotControl.PlayAnimation("MissionDesc", null);

			// Freezes the game only after the panel has been filled and activated.
			StartGamePause();
		}
    }

	/// <summary>
	/// Stops both Unity scaled time and the TimeController; UIResumeGame clears the TimeController
	/// flag.
	/// </summary>
	public void StartGamePause()
	{
		Time.timeScale = 0;
		TimeController.GetController().isStop = true;
	}

	/// <summary>
	/// Completion callback of the MissionDescClose animation. Sets every AudioSource under
	/// MainBattleObject to volume 0 when sound effects are off and to 1 when they are on; audio is
	/// untouched if that object is not found. The mission panel is hidden either way.
	/// </summary>
	public void HideResumeGameUI()
    {
		if (!MonoSingleton<SoundListener>.instance.isPlaySndEffect)
		{
			GameObject main = GameObject.Find("MainBattleObject");
			if (main != null)
			{
				AudioSource[] soundlist = main.transform.GetComponentsInChildren<AudioSource>();

				foreach (var audio in soundlist)
				{
					audio.volume = 0;
				}
			}
		}
		else
		{
			GameObject main = GameObject.Find("MainBattleObject");
			if (main != null)
			{
				AudioSource[] soundlist = main.transform.GetComponentsInChildren<AudioSource>();

				foreach (var audio in soundlist)
				{
					audio.volume = 1;
				}
			}
		}
		m_MissionDescPivot.gameObject.SetActive(false);
    }

	/// <summary>
	/// Resumes the game after the mission panel. Order: clear the TimeController stop, play the
	/// close animation that ends in HideResumeGameUI, grant skill gauge, then run the step 10 and
	/// step 13 tutorial checks.
	/// </summary>
	public void UIResumeGame()
    {
		TimeController.GetController().isStop = false;

		AnimationTimeScale pivotControl = m_MissionDescPivot.GetComponent<AnimationTimeScale>();
		pivotControl.PlayAnimation("MissionDescClose", HideResumeGameUI);

		// The energy passive is truncated to int before being added: a passive of 12.7 adds 12
		// gauge.
		DDPartySystem.system.activeCharacter.AddSkillGage((int)(DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.energy)));


		int step = 10;
		int newTaskStep = PlayerPrefs.GetInt("NewTaskStep_" + step, -1);

		// The step 10 tutorial only runs on stage 1 while its PlayerPrefs key is still absent
		// (-1).
		if (newTaskStep == -1 && MonoSingleton<DDGame>.instance.m_iStageID == 1)
		{
			//인게임 튜토리얼 01번 (보스 스폰 시)
			//벌룬 닫기
			{
				// Arguments pushed before CallFunc are consumed by the named script function, so
				// their order and count must match what that function reads.
				UI.ResourceManager.MainUIState.PushArg(step);
				UI.ResourceManager.MainUIState.PushArg(-1);
				UI.ResourceManager.MainUIState.PushArg(false);
				UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);
			}

			//벌룬 열기
			{
				UI.ResourceManager.MainUIState.PushArg(step);
				UI.ResourceManager.MainUIState.PushArg(0);
				UI.ResourceManager.MainUIState.PushArg(MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BossHead, MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BossHead.name);

				//LUA 쪽은 아바타 삭제 후 다시 nguiManage의 index 값을 초기화 했기 때문에 text 파람 부분을 비워둬도 상관 없음.
				UI.ResourceManager.MainUIState.PushArg(string.Empty);

				// The boss head sits under the MainMenu_2D camera: its position goes to screen
				// space with that camera, z is zeroed, and the UI camera turns it back into world
				// space, so the balloon is placed in UI-layer coordinates.
				var cameraNGUI2 = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
				var cameraNGUI2_ = cameraNGUI2.camera;
				var cameraNGUI = UICamera.FindCameraForLayer(LayerMask.NameToLayer("MainMenu_2D"));
				var cameraNGUI_ = cameraNGUI.camera;

				Vector3 p = cameraNGUI_.WorldToScreenPoint(MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BossHead.transform.position);
				p.z = 0;
				Vector3 p2 = cameraNGUI2_.ScreenToWorldPoint(p);

				UI.ResourceManager.MainUIState.PushArg(p2.x);
				UI.ResourceManager.MainUIState.PushArg(p2.y);
				UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));
				UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTask2in1_CS", 0);

				//게임 중지 부분 추가
				TimeController.GetController().isStop = true;
			}
		}

		// Step 13 check: when it is stored as -10000 and GameManager reports the add-role task,
		// the change-role button is locked on NewDDGameManager.
		step = 13;
		newTaskStep = PlayerPrefs.GetInt("NewTaskStep_" + step, -1);

		if (newTaskStep == -10000)
        {
			if (GameManager.getInstance().IsNewTask_AddRole)
			{
				MonoSingleton<NewDDGameManager>.instance.isNewTask_ChangeRole_LockButton = true;
			}
        }
    }

	/// <summary>
	/// Same close-then-open balloon sequence as the step 10 block in UIResumeGame, but keyed by
	/// step 210000, anchored on the right button and with no layer argument. Afterwards it stops
	/// the TimeController, forces the button visible and flags newTaskItem on TutorialManager when
	/// that manager exists.
	/// </summary>
	public void run_NewTask_SetNewTask2in1_CSi7()
    {
		var _nStep = 210000;

		//벌룬 닫기
		{
			UI.ResourceManager.MainUIState.PushArg(_nStep);
			UI.ResourceManager.MainUIState.PushArg(-1);
			UI.ResourceManager.MainUIState.PushArg(false);
			UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);
		}

		//벌룬 열기
		{
			UI.ResourceManager.MainUIState.PushArg(_nStep);
			UI.ResourceManager.MainUIState.PushArg(0);
			var BRightButton = MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BRightButton;
			UI.ResourceManager.MainUIState.PushArg(BRightButton, BRightButton.name);
			UI.ResourceManager.MainUIState.PushArg(string.Empty);

			var cameraNGUI2 = UICamera.FindCameraForLayer(UnityEngine.LayerMask.NameToLayer("UI"));
			var cameraNGUI2_ = cameraNGUI2.camera;
			var cameraNGUI = UICamera.FindCameraForLayer(UnityEngine.LayerMask.NameToLayer("MainMenu_2D"));
			var cameraNGUI_ = cameraNGUI.camera;

			// Same camera round trip as in UIResumeGame: MainMenu_2D world to screen, z zeroed,
			// then UI camera screen to world.
			Vector3 p = cameraNGUI_.WorldToScreenPoint(BRightButton.transform.position);
			p.z = 0;
			Vector3 p2 = cameraNGUI2_.ScreenToWorldPoint(p);

			UI.ResourceManager.MainUIState.PushArg(p2.x);
			UI.ResourceManager.MainUIState.PushArg(p2.y);
			UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTask2in1_CSi7", 0);

			//게임 중지 부분 추가
			TimeController.GetController().isStop = true;
			MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BRightButton.active = true;

			if (TutorialManager.isCreated)
			{
				TutorialManager.instance.newTaskItem = true;
			}
		}
	}

	/// <summary>
	/// Each call starts its own coroutine; with overlapping calls the first to finish hides the
	/// pivot.
	/// </summary>
	public void ShowSkillOn()
    {
		StartCoroutine(_EffectSkillOn());
    }

	/// <summary>
	/// Keeps the pivot visible for its clip length plus 0.5 s of scaled time.
	/// </summary>
	private IEnumerator _EffectSkillOn()
    {
		m_SkillOnPivot.gameObject.SetActive(true);

		yield return new WaitForSeconds(m_SkillOnPivot.animation.clip.length + 0.5f);

		m_SkillOnPivot.gameObject.SetActive(false);
	}

	public void ShowTagOn()
	{
		StartCoroutine(_EffectTagOn());
	}

	/// <summary>
	/// Same timing as _EffectSkillOn: clip length plus 0.5 s of scaled time, then hidden.
	/// </summary>
	private IEnumerator _EffectTagOn()
	{
		m_TagOnPivot.gameObject.SetActive(true);

		yield return new WaitForSeconds(m_TagOnPivot.animation.clip.length + 0.5f);

		m_TagOnPivot.gameObject.SetActive(false);
	}

	public void SetIntegrationLabel(string data)
	{
		IntegrationLabel.text = data;
	}

	/// <summary>
	/// Coin data is loaded and the random seed is set before either init path, and boss-mode setup
	/// draws fellows through UnityEngine.Random. The touch effect is prepared before init so both
	/// paths have it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_bCheatMode = false;
		}
		InitCoinData();
		// DateTime.Ticks is a long; the unchecked cast keeps its low 32 bits as the seed.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

		m_TouchEffCaller.InitEffectCaller(m_strTouchEffName, EFFECTCALLTYPE_.ROOT_, null);
		if (m_bTutorial) {
			InitGameManager_Tutorial();
		}
		else {
			InitGameManager();
		}
	}

	public DropCoinByType coinGetData {
		get {
			return m_CoinGetData;
		}
	}

	/// <summary>
	/// Reads the getCoin value from the Coin component of four prefabs under
	/// Resources/Prefabs/DynamicLoad/Item: bronze, silver, gold and pouch, in that order.
	/// </summary>
	public void InitCoinData()
	{
		GameObject goCoin = Resources.Load("Prefabs/DynamicLoad/Item/Coin_Bronze") as GameObject;
		Coin scrCoin = goCoin.GetComponent<Coin>();
		int iTemp = scrCoin.getCoin;
		m_CoinGetData.bronze = iTemp;
		
		goCoin = Resources.Load("Prefabs/DynamicLoad/Item/Coin_Silver") as GameObject;
		scrCoin = goCoin.GetComponent<Coin>();
		iTemp = scrCoin.getCoin;
		m_CoinGetData.silver = iTemp;

		goCoin = Resources.Load("Prefabs/DynamicLoad/Item/Coin_Gold") as GameObject;
		scrCoin = goCoin.GetComponent<Coin>();
		iTemp = scrCoin.getCoin;
		m_CoinGetData.gold = iTemp;

		goCoin = Resources.Load("Prefabs/DynamicLoad/Item/Coin_Pouch") as GameObject;
		scrCoin = goCoin.GetComponent<Coin>();
		iTemp = scrCoin.getCoin;
		m_CoinGetData.pouch = iTemp;

		// The static per-type drop cap on Monster takes m_iMinDropCoin, 5 unless the inspector
		// changes it.
		Monster.m_iMaxDropCoinByType = m_iMinDropCoin;
	}


	public void ChangeCharacterDirection()
    {
		DDPartySystem.system.ChangeCharacterDirection(true);
	}

	/// <summary>
	/// Handles one monster death: fires the MONSTER_DEAD_ ability event, sends non-bosses to the
	/// kill counter and bosses to RecieveBossDeath, and tallies kills per monster ID. It counts
	/// toward the mission only when the mission type is neither MAX_ nor Boss_ and the monster ID
	/// equals the current view's targetID.
	/// </summary>
	public void OnMonsterDeath(Monster mon)
	{
		DDPartySystem.LaunchEvent(ABILITY_EVENT_.MONSTER_DEAD_);

		if (mon.m_bBoss == false)
		{
			MonoSingleton<DDGame>.instance.AddKillMonNumber();
		}
		else
		{
			RecieveBossDeath(mon);
		}
		

		// The first kill of an ID creates an entry with count 1; later kills increment it.
		if (m_HuntInfo_Dic.ContainsKey(mon.m_MonsterInfo.id) == false)
		{
			HuntInfo huntInfo = new HuntInfo();
			huntInfo.ID = mon.m_MonsterInfo.id;
			huntInfo.huntCount = 1;
			m_HuntInfo_Dic.Add(mon.m_MonsterInfo.id, huntInfo);
		}
		else
		{
			m_HuntInfo_Dic[mon.m_MonsterInfo.id].huntCount++;
		}

		//잡은 몬스터 타입이 해당 스테이지 미션의 대상 몬스터 타입이 아니라면, 뷰 체인지에는 아무런 연관성을 가지지 않으므로 리턴.
		if (currentStageMissionType == DD_Stage_Mission_Type_.MAX_ || currentStageMissionType == DD_Stage_Mission_Type_.Boss_)
		{
			return;
		}

		if (mon.m_MonsterInfo.id != currentStageViewInfo.targetID)
        {
			return;
        }
		AddMissionCount();
	}

	/// <summary>
	/// Does nothing once the final view completed. Each call adds one and refreshes the HUD. The
	/// view condition fires when the cumulative count reaches currentGoalQuantity, and only once
	/// per view, because m_bReadyProgressUp blocks repeats until OnBattleViewStart clears it.
	/// </summary>
	public void AddMissionCount()
	{
		if (m_bCheckViewCondition == false)
		{
			return;
		}

		m_iMissionTargetCount++;

		HUD_BossStatePanel.instance.OnAddMissionCount();

		//현 스테이지의 미션 목표치에 달성했다면 뷰 변경 준비 시점을 true로 한다.
		//실제 뷰 변경 시점은 보스나 타겟을 전부 잡음과 동시에 뷰 변경 시점이 true라면 하게 된다.
		if (this.m_iMissionTargetCount >= this.currentGoalQuantity && m_bReadyProgressUp == false)
		{
			OnChangeViewCondition();
		}
	}

	/// <summary>
	/// The ObscuredInt field converts implicitly to int on return.
	/// </summary>
	public int totalGoalQuantity
	{
        get
        {
			return m_iTotalGoalQuantity;
        }
    }

	/// <summary>
	/// Cumulative goal up to and including the current view: goals [3, 5, 2] with progress 1 give
	/// 8. It reads indexes 0 through progress, so progress must be below m_stageInfoList.Count.
	/// </summary>
	public int currentGoalQuantity
	{
		get
		{
			int iResult = 0;
			for (int i = 0; i <= m_iStageProgressNumber; i++)
			{
				iResult += m_stageInfoList[i].goalQuantity;
			}
			return iResult;
		}
	}

	/// <summary>
	/// This property and those below read m_stageInfoList directly at m_iStageProgressNumber.
	/// </summary>
	public StageViewInfo currentStageViewInfo
	{
		get
		{
			return m_stageInfoList[m_iStageProgressNumber];
		}
	}

	public DD_Stage_Mission_Type_ currentStageMissionType
	{
		get
		{
			return m_stageInfoList[m_iStageProgressNumber].missionType;
		}
	}

	/// <summary>
	/// Resolves the view's targetID through the collect map; an unregistered ID gives OBJECT_MAX_.
	/// </summary>
	public DDOBJECT_TYPE__ currentCollectObjType
	{
		get
		{
			return GetCollectObjType(m_stageInfoList[m_iStageProgressNumber].targetID);
		}
	}

	public int stageProgress
	{
		get
		{
			return m_iStageProgressNumber;
		}
	}

	/// <summary>
	/// Kill tally per monster ID, filled by OnMonsterDeath and cleared in Start.
	/// </summary>
	Dictionary<int, DDGameManager.HuntInfo> m_HuntInfo_Dic = new Dictionary<int, DDGameManager.HuntInfo>();

	/// <summary>
	/// One entry of the kill tally: the monster ID and how many of it were killed.
	/// </summary>
	public class HuntInfo
	{
		public int ID;
		public int huntCount;
	}

	public bool gameProgress
	{
		get
		{
			return m_bGameProgress;
		}
		set
		{
			m_bGameProgress = value;
		}
	}

	/// <summary>
	/// Scaled seconds accumulated by Update while gameProgress is true.
	/// </summary>
	public float gamePlayTime
	{
		get
		{
			return m_fGamePlayTime;
		}
	}

	/// <summary>
	/// In stage mode this is the 20-entry array read from columns Property0 to Property19.
	/// </summary>
	public int[] bossProperty {
		get {
			return m_stageInfoList[m_iStageProgressNumber].bossProperty;
		}
	}

	/// <summary>
	/// Tutorial: m_iTutorialMonsterAttackRate while enabled, otherwise 0. Progress equal to the
	/// list count gives 0. Outside time-out mode the view's own rate is used. In time-out mode the
	/// rate moves from rate + 15 to max(rate * 2, 30) by timeOutMonsterEnchantRate and is clamped
	/// to 0..100: rate 20 at 0.5 gives Lerp(35, 40, 0.5) = 37.5, returned as 37.
	/// </summary>
	public int monsterAttackRate
    {
        get
        {
			if (m_bTutorial)
			{
				return m_bTutorialMonsterAttackEnable ? m_iTutorialMonsterAttackRate : 0;
			}
			if (m_iStageProgressNumber == m_stageInfoList.Count)
			{
				return 0;
			}
			if (timeOutMode == false)
				return m_stageInfoList[m_iStageProgressNumber].monsterAttackRate;

			int iOriginRate = m_stageInfoList[m_iStageProgressNumber].monsterAttackRate;
			float fRate = Mathf.Lerp(iOriginRate + 15, Mathf.Max(iOriginRate * 2, 30), timeOutMonsterEnchantRate);

			return (int)Mathf.Clamp(fRate, 0, 100);
			
		}
    }

	public bool viewReadyProgressUp
	{
		get
		{
			return m_bReadyProgressUp;
		}
	}

	/// <summary>
	/// Read by monsterAttackRate in the tutorial; while false, tutorial monsters get an attack rate
	/// of 0.
	/// </summary>
	public bool m_bTutorialMonsterAttackEnable;

	public int m_iTutorialMonsterAttackRate = 30;

	/// <summary>
	/// Completes the current view. On the last view it ends the HUD mission, stops mission counting
	/// and calls GameClear; otherwise it switches the camera to the next view's mode. Both paths
	/// then notify and clear the tracked bosses, set the ready flag and play the character's
	/// mission-complete act. Callers are AddMissionCount, OnViewBossesDeath and the Keypad0 cheat.
	/// </summary>
	public void OnChangeViewCondition()
	{
		//m_iStageProgressNumber의 최대치가 현 스테이지의 실행 횟수 한계를 나타낸다.
		//최대치로부터 1을 뺀 값이 스테이지 보스까지 실행하고 마지막 뷰 변경이 일어나지 않아야하는 경우
		//즉, 마지막 미션의 완료 상황을 일으킨다.
		if (m_iStageProgressNumber >= m_stageInfoList.Count - 1)
		{
			//최종 뷰변경은 안일어나지만 보스 잡힌 효과는 보여야한다.
			HUD_BossStatePanel.instance.OnEndMission();
			//게임의 마지막 미션을 완료했을 때이며 모든 미션이 완료된 상황이므로 스테이지 클리어로 넘어간다.
			m_bCheckViewCondition = false;
			MonoSingleton<DDGame>.instance.GameClear();
		}
		else
		{
			// Stage 136 reloads stage monster data before each view change, using 136 + progress +
			// 1: leaving view 0 loads 137, leaving view 1 loads 138.
			if (MonoSingleton<DDGame>.instance.m_iStageID == 136)
			{
				Singleton<DDGameDataParser>.instance.SetStageMonsterData(136 + m_iStageProgressNumber + 1);

			}
			//지정된 스테이지 번호에서 다음 실행 번호로 인자를 주어 Progress를 위해 지정된 메소드를 호출한다.
			ViewModeManager.GetManager().ChangeView(m_stageInfoList[m_iStageProgressNumber + 1].viewMode);
		}

		// Every boss still tracked gets OnViewChange before the list is emptied, so none of them
		// carries over into the next view's count.
		for (int i = 0; i < m_ViewTargetMonsterList.Count; i++)
		{
			m_ViewTargetMonsterList[i].OnViewChange();
		}
		m_ViewTargetMonsterList.Clear();

		// The index itself is advanced later, in OnBattleViewStart.
		m_bReadyProgressUp = true;

		//캐릭터가 뷰 체인지 구역에 진입했을 때 전구호출
		DDPartySystem.system.activeCharacter.OnMissionCompleteAct();
	}

	/// <summary>
	/// Toggled by the cheat keys; NonSerialized keeps both flags out of Unity's inspector and scene
	/// data.
	/// </summary>
	[System.NonSerialized]
	public bool m_bMonsterUltimate = false;
	[System.NonSerialized]
	public bool m_bUltimate = false;

	/// <summary>
	/// Runs when the last tracked boss of the view dies. In Wanted_ and Boss_ missions the bosses
	/// are the goal, so the view completes at once and the target icon updates. In Hunt_, Collect_
	/// and Resque_ the boss is respawned after a delay unless the goal was already met; MAX_ does
	/// nothing here.
	/// </summary>
	public void OnViewBossesDeath()
	{
		switch (currentStageMissionType)
		{
		case DD_Stage_Mission_Type_.Wanted_:
		case DD_Stage_Mission_Type_.Boss_:
			OnChangeViewCondition();
			MonoSingleton<UI_TargetMonsterIcon>.instance.GetMonster();
			break;
		case DD_Stage_Mission_Type_.Hunt_:
		case DD_Stage_Mission_Type_.Collect_:
		case DD_Stage_Mission_Type_.Resque_:
			if (m_bReadyProgressUp == false)
			{
				StartCoroutine(_RegenBoss());
			}
			break;
		}
	}

	/// <summary>
	/// After the regenerate delay, respawns the view's boss with bRespawn true, which moves Wanted
	/// types to z 30 instead of 10. It does nothing if the stage has finished or the party system's
	/// bIsStateControlAnimation is false.
	/// </summary>
	IEnumerator _RegenBoss()
	{
		yield return new WaitForSeconds(m_fBossMonsterRegenerateTime);
		if (m_bCheckViewCondition == false)
		{
			yield break;
		}
		if (DDPartySystem.system.bIsStateControlAnimation)
		{
			CallSpawnBoss(false, null , true);
		}
		
	}

	/// <summary>
	/// Switches the end-of-battle UI: pause button hidden, clear or game-over sprite shown,
	/// matching BGM. The game-over coroutine is started by its name so _EndProcessReGame can stop
	/// it by that same name.
	/// </summary>
	public void ControlLogo(bool bGameClear)
	{
		m_PauseButton.gameObject.SetActive(false);
		m_ClearSprite.gameObject.SetActive(bGameClear);
		m_GameOverSprite.gameObject.SetActive(!bGameClear);

		if (bGameClear == true) {
			m_ClearSprite.animation.Play("ClearLogo");
		}
		else {
			StartCoroutine("_GameOverNumberControl");
		}

		if (bGameClear == true) {
			MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.CLEAR_);
		}
		else {
			MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.GAMEOVER_);
		}
	}

	/// <summary>
	/// Stage mode with stage ID 136 or above, or with CaseNum 0: plays the boss-mode logo on the
	/// second sprite, waits its length plus 1 s and ends the battle. Otherwise it offers a paid
	/// continue with a countdown, and ends the battle if nothing was chosen. Boss mode only plays a
	/// logo. Waits go through CoroutineUtil's wait helper.
	/// </summary>
	IEnumerator _GameOverNumberControl()
	{
		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.STAGE_)
		{
			if (MonoSingleton<DDGame>.instance.m_iStageID >= 136 || GameManager.getInstance().CaseNum == 0)
			{
				m_GameOverSprite1.gameObject.SetActive(true);
				m_GameOverSprite.gameObject.SetActive(false);

				m_GameOverSprite1.animation.Play("BossMode_GameOverLogo");

				yield return StartCoroutine(CoroutineUtil.WaitForSeconds_TCPause_Unscaled(
					m_GameOverSprite1.animation["BossMode_GameOverLogo"].length + 1f));

				GameManager.getInstance().BattleOver();
				yield break;
			}

			MonoSingleton<IngameWindow_Pause>.instance.m_bReturnSelect = false;
			MonoSingleton<GameOverItmeShow>.instance.callfunlua();
			GameManager.getInstance().InBattleFlage = false;
			m_GameOverSprite.animation.Play("GameOverLogo");

			UITweener[] tween = m_GameOverSprite.gameObject.GetComponents<UITweener>();
			for (int i = 0; i < tween.Length; ++i)
			{
				tween[i].PlayForward();
			}

			// Continue price is (5 - CaseNum) * 20: CaseNum 4 shows 20 and CaseNum 2 shows 60.
			// Regame charges by the same formula, so the two must change together.
			m_ContinueCashLabel.text = ((5 - GameManager.getInstance().CaseNum) * 20).ToString();
			m_MessageCashLabel.text = "本场战斗还有" + GameManager.getInstance().CaseNum +"次复活机会";
			m_ContinueCurrencyIcon.spriteName = Singleton<DDGameDataParser>.instance.GetCurrencyIconName(MonoSingleton<DDGame>.instance.m_ContinueCurrency);
			m_ContinueNumberSprite.spriteName = "jqms-9";

			yield return StartCoroutine(CoroutineUtil.WaitForSeconds_TCPause_Unscaled(
				m_GameOverSprite.animation["GameOverLogo"].length));

			// The countdown runs ten 1 s steps starting from sprite "jqms-9" and stops early once
			// IngameWindow_Pause sets m_bReturnSelect.
			int iCount = 9;
			while (iCount >= 0) {
				--iCount;
				m_ContinueNumberSprite.spriteName = "jqms-" + iCount;
				yield return StartCoroutine(CoroutineUtil.WaitForSeconds_TCPause_Unscaled(1f));
				if (MonoSingleton<IngameWindow_Pause>.instance.m_bReturnSelect == true) {
					break;
				}
			}			

			// If no choice was made during the countdown, GameOverEnd plays and the battle ends.
			if (MonoSingleton<IngameWindow_Pause>.instance.m_bReturnSelect == false) {
                m_GameOverSprite.animation.Play("GameOverEnd");

				yield return StartCoroutine(CoroutineUtil.WaitForSeconds_TCPause_Unscaled(
					m_GameOverSprite.animation["GameOverEnd"].length));

				GameManager.getInstance().BattleOver();
			}
		}
		else if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
		{
			m_GameOverSprite.animation.Play("BossMode_GameOverLogo");
		}

		// Continues are refused from here on. _EndProcessReGame stops this coroutine by name, so a
		// continue taken during the countdown never reaches this line.
		m_bRegameAvailable = false;

		yield return StartCoroutine(CoroutineUtil.WaitForSeconds_TCPause_Unscaled(
			m_GameOverSprite.animation["BossMode_GameOverLogo"].length + 1f));
	}

	/// <summary>
	/// Checked first by Regame; cleared at the end of the game-over sequence.
	/// </summary>
	bool m_bRegameAvailable = true;

	/// <summary>
	/// Restores the in-battle state after a continue: pause button back, game-over sprite hidden,
	/// and music chosen the same way as at spawn (raid or boss BGM in a boss view, otherwise the
	/// theme BGM as in Start).
	/// </summary>
	public void ControlLogo_Regame()
	{
		//재시작되면서 배틀을 다시 진행
		m_PauseButton.gameObject.SetActive(true);
		m_GameOverSprite.gameObject.SetActive(false);

		if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.BOSS_)
		{
			if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
			{
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.RAID_BOSS_);
			}
			else
			{
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.BOSS_);
			}
		}
		else
		{
			switch (MonoSingleton<ThemeInfo>.instance.m_Theme)
			{
			case LEVELTHEME__.Town:
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_TOWN_);
				break;
			case LEVELTHEME__.Forest:
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_FOREST_);
				break;
			case LEVELTHEME__.Catacomb:
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_CATACOMB_);
				break;
			}
		}
	}

	/// <summary>
	/// Progress of the current view, scaled by its stageRate. Boss missions: HP of bosses already
	/// killed plus damage on living ones, over m_iTotalBossHp, which covers every boss view of the
	/// stage. Other missions: kills inside this view over its goal; goals [3, 5], progress 1 and
	/// count 6 give (6 - (8 - 5)) / 5 = 0.6.
	/// </summary>
	public float GetCurrentMissionRate()
	{
		float fResult;
		switch (currentStageMissionType)
		{
		case DD_Stage_Mission_Type_.Wanted_:
		case DD_Stage_Mission_Type_.Boss_:

			float fCurrentBossHp = m_iBossHpDown;

			for (int i = 0; i < m_ViewTargetMonsterList.Count; ++i)
			{
				// Damage on a living boss is its max Hp stat minus its current HP.
				float fTargetMonsterHp = m_ViewTargetMonsterList[i].m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp) -
										(int)m_ViewTargetMonsterList[i].m_iCurrentHp;

				fCurrentBossHp += fTargetMonsterHp;
			}

			float fTotalBossHp = m_iTotalBossHp;
			fResult = fCurrentBossHp / fTotalBossHp;
			break;
		default:
			float fCurrentGoalQuantity = (int)m_iMissionTargetCount - (currentGoalQuantity - (int)currentStageViewInfo.goalQuantity);
			float fTotalGoalQuantity = currentStageViewInfo.goalQuantity;
			fResult = fCurrentGoalQuantity / fTotalGoalQuantity;
			break;
		}

		return fResult * currentStageViewInfo.stageRate;
	}

	/// <summary>
	/// Whole-stage percentage: stageRates of finished views plus the current partial rate, over the
	/// sum of all stageRates, times 100, truncated. Rates [1, 1, 2] at progress 1 with a partial
	/// 0.5 give (1 + 0.5) / 4 * 100 = 37.5, returned as 37.
	/// </summary>
	public byte GetFinalMissionRate()
	{
		float fResult = GetCurrentMissionRate();
		float fStageRateSum = 0;
		for (int i = 0; i < m_stageInfoList.Count; i++)
		{
			fStageRateSum += m_stageInfoList[i].stageRate;
		}
		float fProgressNum = fResult;
		for (int j = 0; j < m_iStageProgressNumber; j++)
		{
			fProgressNum += m_stageInfoList[j].stageRate;
		}
		float fEnd = fProgressNum / fStageRateSum * 100;

		int iRounds = (int)fEnd;
		byte bRound = (byte)iRounds;

		return bRound;
	}

	/// <summary>
	/// The boss is removed first so OnViewBossesDeath sees an empty list when the last one dies.
	/// Boss-type missions then add the boss's full Hp stat to m_iBossHpDown, which
	/// GetCurrentMissionRate counts as fully damaged, and get 1 s of slow motion; other missions
	/// get 0.4 s.
	/// </summary>
	public void RecieveBossDeath(Monster dieMon)
	{
		m_ViewTargetMonsterList.Remove(dieMon);
		if (m_ViewTargetMonsterList.Count == 0)
		{
			OnViewBossesDeath();
		}

		switch (this.currentStageMissionType)
		{
		case DD_Stage_Mission_Type_.Wanted_:
		case DD_Stage_Mission_Type_.Boss_:
			m_iBossHpDown += (int)dieMon.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
			TimeController.GetController().StartSlowMotion(1f);
			break;
		default:
			TimeController.GetController().StartSlowMotion(0.4f);
			break;
		}
	}

	/// <summary>
	/// Starts a battle view: re-enables mission counting, applies a pending progress step (the only
	/// place the index moves), and spawns the view's boss when asked. Only the first view opens the
	/// collect-style HP bar and target icon for Hunt_, Collect_ and Resque_ missions.
	/// </summary>
	public void OnBattleViewStart(bool bBossSpawn)
	{
		m_bCheckViewCondition = true;

		if (m_bReadyProgressUp)
		{
			++m_iStageProgressNumber;
			m_bReadyProgressUp = false;
		}
		if (bBossSpawn)
		{
			CallSpawnBoss(false, null, false);
		}
		if (m_iStageProgressNumber != 0)
		{
			return;
		}
		switch (this.currentStageMissionType)
		{
		case DD_Stage_Mission_Type_.Hunt_:
		case DD_Stage_Mission_Type_.Collect_:
		case DD_Stage_Mission_Type_.Resque_:
			HUD_BossStatePanel.instance.OpenHPBar_CollectMode((int)m_iMissionTargetCount, this.totalGoalQuantity, currentStageViewInfo.targetName);
			if (m_iStageProgressNumber == 0)
			{
				MonoSingleton<UI_TargetMonsterIcon>.instance.StartGame_Target(currentStageViewInfo.targetIcon);
			}
			break;
		}
	}

	/// <summary>
	/// The tutorial passes false, so no boss spawns automatically when a view starts.
	/// </summary>
	public void OnBattleViewStart()
	{
		if (!m_bTutorial)
		{
			OnBattleViewStart(true);
		}
		else
		{
			OnBattleViewStart(false);
		}
	}

	/// <summary>
	/// Attack stat of the boss-mode boss, set in CallSpawnBoss; stays 0 in other modes.
	/// </summary>
	int m_iBossMode_BossAttackDamage = 0;

	/// <summary>
	/// Boss HP of the whole stage from _LoadStageBossTotalHp, and the HP of bosses killed so far
	/// from RecieveBossDeath; both feed GetCurrentMissionRate.
	/// </summary>
	int m_iTotalBossHp = 0;
	int m_iBossHpDown = 0;

	/// <summary>
	/// 1.1 times the boss-mode boss's Attack, truncated: attack 200 gives 220; 0 until such a boss
	/// has spawned.
	/// </summary>
	public int bossModeFellowCharacterHP
    {
        get
        {
			float fTempHp = (float)m_iBossMode_BossAttackDamage * 1.1f;

			return (int)(fTempHp);
		}
    }

	/// <summary>
	/// Spawns the current view's boss or bosses and tracks each in m_ViewTargetMonsterList. A
	/// bossID of 0 returns null with nothing changed. Wanted_ and Boss_ missions spawn goalQuantity
	/// copies, other missions one; the large boss types also switch BGM. The last spawned boss is
	/// returned and drives the icon and HP bar.
	/// </summary>
	public Monster CallSpawnBoss(bool bBurglarSpawnReady, Transform refTransform = null, bool bRespawn = false)
	{
		int iBossID = m_stageInfoList[m_iStageProgressNumber].bossID;
		if (iBossID == 0)
		{
			//해당 스테이지에 보스가 없는 경우에는 그냥 리턴한다.
			return null;
		}

		DDMONSTER_TYPE_ monType = Singleton<DDGameDataParser>.instance.GetMonsterType(iBossID);
		DDObject ddObj = null;
		Monster attMon = null;
		bool bIsRotateMon = false;

		int iBossCount;
		switch (MonoSingleton<DDGameManager>.instance.currentStageMissionType)
		{
		case DD_Stage_Mission_Type_.Wanted_:
		case DD_Stage_Mission_Type_.Boss_:
			iBossCount = (int)MonoSingleton<DDGameManager>.instance.currentStageViewInfo.goalQuantity;
			break;
		default:
			iBossCount = 1;
			break;
		}

		switch (monType)
		{
		case DDMONSTER_TYPE_.Raid_Troll:
		case DDMONSTER_TYPE_.Mino:
		case DDMONSTER_TYPE_.Wood:

		case DDMONSTER_TYPE_.Raid_Ogre:
		case DDMONSTER_TYPE_.Ghostknight:
		
		case DDMONSTER_TYPE_.Raid_Spector:
		case DDMONSTER_TYPE_.Ogre:
		case DDMONSTER_TYPE_.Troll:
		case DDMONSTER_TYPE_.Spector:
			if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
			{
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.RAID_BOSS_);
			}
			else
			{
				MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.BOSS_);
			}
			break;
		}

		for (int nBossIndex = 0; nBossIndex < iBossCount; ++nBossIndex)
		{
			// Only the Wanted placement uses this offset. Several bosses form rows of three 1.2
			// apart around x 0, each row 1.5 deeper: index 4 gets (0, 0, 1.5). A single boss gets
			// no offset.
			Vector3 posAdder = iBossCount == 1 ? Vector3.zero : new Vector3(-1.2f + (nBossIndex % 3) * 1.2f, 0, (nBossIndex / 3) * 1.5f);
			DDOBJECT_TYPE__ objType = DDObjectSpawner.ChangeObjTypeToMonsterType(monType);
			switch (monType)
			{
			case DDMONSTER_TYPE_.OrcWanted:
			case DDMONSTER_TYPE_.GoblinWanted:
			case DDMONSTER_TYPE_.SkeletonWanted:
			case DDMONSTER_TYPE_.Orc_Wanted_V2:
			case DDMONSTER_TYPE_.Goblin_Wanted_V2:
			case DDMONSTER_TYPE_.Skeleton_Wanted_V2:
				// Wanted bosses are placed relative to the chase node in forward view, at z 10
				// plus the offset, or z 30 plus the offset when respawned.
				ddObj = DDObjectSpawner.PlaceObject(objType, ChaseXZNode.GetChaseNode().transform, bRespawn ? new Vector3(posAdder.x, 0, 30 + posAdder.z) : new Vector3(posAdder.x, 0, 10 + posAdder.z), VIEWMODE__.FOWARD_);
				break;
			case DDMONSTER_TYPE_.DarkWitch:
			case DDMONSTER_TYPE_.Wyvern:
			case DDMONSTER_TYPE_.Gargoyle:
			case DDMONSTER_TYPE_.UndeadMage:
			case DDMONSTER_TYPE_.Darkmage:
			case DDMONSTER_TYPE_.Darkmage_V2:
			case DDMONSTER_TYPE_.DarkWitch_V2:
			case DDMONSTER_TYPE_.Demon:
			case DDMONSTER_TYPE_.Demon_V2:
			case DDMONSTER_TYPE_.Griffon_V2:
			case DDMONSTER_TYPE_.Griffon:
			case DDMONSTER_TYPE_.Gargoyle_V2:
			case DDMONSTER_TYPE_.Wyvern_V2:
			case DDMONSTER_TYPE_.UndeadMage_V2:
				// Flying and caster bosses appear at the chase node's dark-mage spawn point in
				// side view, and their object type is set again from objType.
				ddObj = DDObjectSpawner.PlaceObject(objType, ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint, Vector3.zero, VIEWMODE__.SIDE_);
				ddObj.m_ObjType = objType;
				break;
			case DDMONSTER_TYPE_.GoblinBurglar:
			case DDMONSTER_TYPE_.SkeletonBurglar:
			case DDMONSTER_TYPE_.Burglar:
			case DDMONSTER_TYPE_.Burglar_V2:
			case DDMONSTER_TYPE_.Burglar_V3:
			case DDMONSTER_TYPE_.GoblinRobber_V2:
			case DDMONSTER_TYPE_.GoblinRobber_V3:
			case DDMONSTER_TYPE_.Unknown_V2:
			case DDMONSTER_TYPE_.Unknown_V3:
				// Without bBurglarSpawnReady the burglar is placed under the party at the burglar
				// spawn point's offset, lowered by the party's height above the helical ground
				// level, and takes that point's rotation; otherwise LevelSpawner places it from
				// refTransform.
				if (bBurglarSpawnReady == false)
				{
					//물리적 이상이 생길 수 있으므로 위치를 변경한다.
					Vector3 vecTemp = DDPartySystem.system.m_BurglarSpawnPoint.position -
						DDPartySystem.system.transform.position;
					vecTemp.y -= (DDPartySystem.system.transform.position.y - DDPartySystem.system.m_State_Helical.m_fGroundHeight);

					ddObj = DDObjectSpawner.PlaceObject(objType,
						DDPartySystem.system.transform, vecTemp, VIEWMODE__.HELICAL_);
					ddObj.transform.rotation = DDPartySystem.system.m_BurglarSpawnPoint.rotation;
				}
				else
				{
					ddObj = LevelSpawner.GetLevelSpawner().SpawnBurglar(objType, refTransform);
				}
				break;
			// Ogre, troll and spector types use their own placement helpers and mark the target
			// icon as rotating.
			case DDMONSTER_TYPE_.Ogre:
			case DDMONSTER_TYPE_.Raid_Ogre:
			case DDMONSTER_TYPE_.Mino:
				ddObj = DDObjectSpawner.PlaceBossOgreType(objType);
				bIsRotateMon = true;
				break;
			case DDMONSTER_TYPE_.Troll:
			case DDMONSTER_TYPE_.Raid_Troll:
			case DDMONSTER_TYPE_.Wood:
				ddObj = DDObjectSpawner.PlaceBossTrollType(objType);
				bIsRotateMon = true;
				break;
			case DDMONSTER_TYPE_.Spector:
			case DDMONSTER_TYPE_.Raid_Spector:
			case DDMONSTER_TYPE_.Ghostknight:
				ddObj = DDObjectSpawner.PlaceBossSpectorType(objType);
				bIsRotateMon = true;
				break;
			}
			// A missing object is logged with the boss ID; the result is tracked as a Monster
			// either way.
			if (ddObj == null)
			{
				CLogger.LogError("boss 加载出错!" + iBossID);
			}
			attMon = ddObj as Monster;

			m_ViewTargetMonsterList.Add(attMon);
		}
			
		// In boss mode the last spawned boss takes the mode's stored info and start HP, and its
		// Attack stat becomes the base for bossModeFellowCharacterHP.
		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
		{
			attMon.m_MonsterInfo = MonoSingleton<DDGame>.instance.m_BossModeBossInfo;
			attMon.m_iCurrentHp = MonoSingleton<DDGame>.instance.m_iBossStartHP;
			attMon.m_MonsterInfo.stats.SetStat(DDMONSTERSTAT_.Hp, MonoSingleton<DDGame>.instance.m_iBossStartHP);

			m_iBossMode_BossAttackDamage = attMon.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack);
		}


		// TargetBoss Icon
		if (currentStageMissionType == DD_Stage_Mission_Type_.Boss_ ||
			currentStageMissionType == DD_Stage_Mission_Type_.MAX_)
		{
			if (m_iStageProgressNumber == 0)
			{
				MonoSingleton<UI_TargetMonsterIcon>.instance.StartGame(attMon.m_MonsterInfo.iconName, bIsRotateMon);
			}
			else
			{
				MonoSingleton<UI_TargetMonsterIcon>.instance.NextView(attMon.m_MonsterInfo.iconName, bIsRotateMon);
			}
		}

		if (monType == DDMONSTER_TYPE_.OrcWanted || monType == DDMONSTER_TYPE_.SkeletonWanted || monType == DDMONSTER_TYPE_.GoblinWanted)
		{
			HUD_BossStatePanel.instance.OpenHPBar_BossMode(null, attMon);
		}
		else
		{
			//보스 몬스터 체력 UI
			HUD_BossStatePanel.instance.OpenHPBar_BossMode(null, attMon);
		}

		return attMon;
	}

	/// <summary>
	/// Sums hp over the tracked bosses, skipping negative values; 0 when none are tracked.
	/// </summary>
	public int currentTargetMonsterHP
	{
		get
		{
			if (m_ViewTargetMonsterList.Count == 0)
			{
				return 0;
			}
			int iResult = 0;
			for (int i = 0; i < m_ViewTargetMonsterList.Count; i++)
			{
				if (m_ViewTargetMonsterList[i].hp >= 0)
				iResult += m_ViewTargetMonsterList[i].hp;
			}

			return iResult;
		}
	}

	/// <summary>
	/// Caches the reference DB connection, which the fellow queries also use, and fills
	/// m_stageInfoList for stage or boss mode; any other mode leaves the list empty.
	/// </summary>
	void _LoadStageInfo()
	{
		m_referenceDB = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference);
		
		switch (MonoSingleton<DDGame>.instance.m_GameMode)
		{
		case DDGAMEMODE.STAGE_:
			_LoadStageInfo_StageMode();
			break;

		case DDGAMEMODE.BOSS_:
			_LoadStageInfo_BossMode();
			break;
		}
	}

	/// <summary>
	/// Boss mode has one Boss_ view with goal 1 taken from the boss-mode record; the total goal
	/// count is left unchanged.
	/// </summary>
	void _LoadStageInfo_BossMode()
	{
		BossModeData bossData = Singleton<DDGameDataParser>.instance.GetBossModeData(MonoSingleton<DDGame>.instance.m_iStageID);

		StageViewInfo tempStageData = new StageViewInfo();
        
		tempStageData.viewMode = VIEWMODE__.BOSS_;
		tempStageData.prefabFolderPath = bossData.levelPrefabPath;
        
		tempStageData.bossID = bossData.bossID;
		tempStageData.targetID = bossData.bossID;
		tempStageData.targetName = bossData.bossName;
		tempStageData.targetIcon = string.Empty;
        
		tempStageData.monsterAttackRate = bossData.monsterRageRate;
		
		tempStageData.bossProperty = bossData.bossProperty;
        
		tempStageData.goalQuantity = 1;
		tempStageData.missionDescription = string.Empty;
		tempStageData.missionType = DD_Stage_Mission_Type_.Boss_;
		tempStageData.collectAllocateType = DD_Collect_Allocate_Type_.TYPE_MAX_;
		tempStageData.collectDropRate = 0;
        
		m_stageInfoList.Add(tempStageData);
	}

	/// <summary>
	/// Loads stage monster data for the stage, then adds one view per Stage row with this stage_id,
	/// in the order the rows come back, and sums their goals into m_iTotalGoalQuantity.
	/// </summary>
	void _LoadStageInfo_StageMode()
	{
		Singleton<DDGameDataParser>.instance.SetStageMonsterData(MonoSingleton<DDGame>.instance.m_iStageID);
		SQLiteQuery reader = m_referenceDB.GetQuary("SELECT * FROM Stage WHERE stage_id=" + MonoSingleton<DDGame>.instance.m_iStageID);

		while (reader.Step())
		{
			StageViewInfo tempStageData = new StageViewInfo();
            
			tempStageData.viewMode = GetViewModeToString(reader, "view_code");
			tempStageData.prefabFolderPath = reader.GetString(reader.GetOrdinal("prefab_folder"));
			
			tempStageData.bossID = reader.GetInt32(reader.GetOrdinal("boss_id"));
			tempStageData.targetID = reader.GetInt32(reader.GetOrdinal("target_id"));
			tempStageData.targetName = reader.GetString(reader.GetOrdinal("target_name"));
			tempStageData.targetIcon = reader.GetString(reader.GetOrdinal("target_icon"));

			tempStageData.monsterAttackRate = reader.GetInt32(reader.GetOrdinal("monster_attack_rate"));

			tempStageData.bossProperty = new int[20];

			tempStageData.goalQuantity = reader.GetInt32(reader.GetOrdinal("goal_quantity"));
			tempStageData.missionDescription = reader.GetString(reader.GetOrdinal("mission_desc"));
			tempStageData.missionType = StageViewInfo.GetMissionType(reader.GetString(reader.GetOrdinal("mission_type")));

			tempStageData.collectAllocateType = StageViewInfo.GetAllocateType(reader.GetString(reader.GetOrdinal("collect_allocate_type")));
			tempStageData.collectDropRate = reader.GetInt32(reader.GetOrdinal("collect_drop_rate"));
			tempStageData.maxBossGoldDrop = reader.GetInt32(reader.GetOrdinal("max_boss_gold_drop"));
			// Columns Property0 to Property19 fill the 20 boss property slots.
			for (int i = 0; i < tempStageData.bossProperty.Length; i++)
			{
				tempStageData.bossProperty[i] = reader.GetInt32(reader.GetOrdinal("Property" + i));
			}

			m_stageInfoList.Add(tempStageData);
		}
		// The reader is closed before the goal sum; that loop reads only the list.
		reader.Close();

		for (int i = 0; i < m_stageInfoList.Count; i++)
		{
			m_iTotalGoalQuantity += m_stageInfoList[i].goalQuantity;
		}
	}

	/// <summary>
	/// Totals boss HP over views that have a boss and are not Hunt_, Collect_ or Resque_. Base Hp
	/// is scaled by 1 + spawnRate / 100 and multiplied by goalQuantity in Wanted_ and Boss_ views:
	/// Hp 1000, spawnRate 20 and goal 3 give 1200 * 3 = 3600. The killed-HP counter is reset at the
	/// same time.
	/// </summary>
	private void _LoadStageBossTotalHp()
	{
		int monsterID = 0;
		int monsterHP = 0;
		int buffa = DDObjectSpawner.spawnRate;

		m_iTotalBossHp = 0;
		m_iBossHpDown = 0;
		for (int i = 0; i < m_stageInfoList.Count; i++)
		{
			monsterID = m_stageInfoList[i].bossID;
			if (monsterID == 0) continue;
			switch (m_stageInfoList[i].missionType)
			{
			case DD_Stage_Mission_Type_.Hunt_:
			case DD_Stage_Mission_Type_.Collect_:
			case DD_Stage_Mission_Type_.Resque_:
				continue;
			}

			DDMONSTER_TYPE_ monType = Singleton<DDGameDataParser>.instance.GetMonsterType(monsterID);
			// monsterInfoList is indexed by the numeric value of the monster type, not by the
			// monster ID.
			monsterHP = Singleton<DDGameDataParser>.instance.monsterInfoList[(int)monType].originalStats.GetStat(DDMONSTERSTAT_.Hp);

			float _monsterHP = 1.0f + (buffa * 0.01f);
			float _calcRet = monsterHP * _monsterHP;
			monsterHP = (int)_calcRet;	


			switch (m_stageInfoList[i].missionType)
			{
			case DD_Stage_Mission_Type_.Wanted_:
			case DD_Stage_Mission_Type_.Boss_:
				monsterHP *= m_stageInfoList[i].goalQuantity;
				break;
			}
			m_iTotalBossHp += monsterHP;
		}
	}

	/// <summary>
	/// Maps view_code text "Forward", "Side", "Helical" or "Boss" to a view mode; CompareTo is a
	/// culture-aware compare. Any other text is logged and returns VIEWMODE_MAX_.
	/// </summary>
	VIEWMODE__ GetViewModeToString(SQLiteQuery reader, string strFieldName)
	{
		string strCompare = reader.GetString(reader.GetOrdinal(strFieldName));
		if (strCompare.CompareTo("Forward") == 0)
		{
			return VIEWMODE__.FOWARD_;
		}
		if (strCompare.CompareTo("Side") == 0)
		{
			return VIEWMODE__.SIDE_;
		}
		if (strCompare.CompareTo("Helical") == 0)
		{

			return VIEWMODE__.HELICAL_;
		}
		if (strCompare.CompareTo("Boss") == 0)
		{
			return VIEWMODE__.BOSS_;
		}

		CLogger.SpeakShort("DDGameManager::GetViewMode] Correct ViewMode ");
		return VIEWMODE__.VIEWMODE_MAX_;

	}

	/// <summary>
	/// Reads region_id from the Main row of the stage: 1 gives Town, 2 Forest, 3 Catacomb; any
	/// other code leaves MAX_, and Start and ControlLogo_Regame then play no theme BGM.
	/// </summary>
	void _SetTheme()
	{
		LEVELTHEME__ resultTheme = LEVELTHEME__.MAX_;
		string strQuery = string.Empty;
		switch (MonoSingleton<DDGame>.instance.m_GameMode)
		{
		case DDGAMEMODE.STAGE_:
			strQuery = "SELECT * FROM Main WHERE stage_id=" + MonoSingleton<DDGame>.instance.m_iStageID;
			break;
		case DDGAMEMODE.BOSS_:
			CLogger.LogError("没有buss模式了!!");
			break;
		}
		SQLiteQuery reader = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(strQuery);
		reader.Step();
		Debug.Log("3tttttttttttttttttttttttttttttttttttttttt33");
		int iRegionCode = reader.GetInt32(reader.GetOrdinal("region_id"));
		reader.Close();

		switch (iRegionCode)
		{
		case 1:
			resultTheme = LEVELTHEME__.Town;
			break;
		case 2:
			resultTheme = LEVELTHEME__.Forest;
			break;
		case 3:
			resultTheme = LEVELTHEME__.Catacomb;
			break;
		}
		MonoSingleton<ThemeInfo>.instance.m_Theme = resultTheme;
	}

	/// <summary>
	/// The flag set in the coroutine makes repeated calls ignored while a rescue is running.
	/// </summary>
	public void RecoveryCharacterHP_Tutorial()
    {
		if (m_bRecoveryTutorialProcess)
        {
			return;
        }
		StartCoroutine(_RecoveryCharacterHP_Tutorial());
    }

	bool m_bRecoveryTutorialProcess = false;
	int m_iHPTutoRecNumber = 0;
	/// <summary>
	/// On the tutorial's last boss this ends the tutorial instead of healing. Otherwise it takes
	/// time-scale control from the TimeController, freezes time, shows the NPC balloon for 1 s
	/// counted with unscaledDeltaTime because scaled time is stopped, heals 1000 and then gives
	/// time control back.
	/// </summary>
	private IEnumerator _RecoveryCharacterHP_Tutorial()
    {
		if (TutorialManager.isCreated && TutorialManager.instance.m_bTutorialLastBoss)
        {
			TutorialManager.instance.m_bTutorialFinalFlag = true;
			TutorialManager.instance.EndTutorial();

			yield break;
        }
		else
        {
			m_bRecoveryTutorialProcess = true;
			TimeController.GetController().controlTimeScale = false;
			Time.timeScale = 0;
			if (TutorialManager.isCreated)
			{
				TutorialManager.instance.ShadowOn();
			}

			// The balloon's trailing dots grow by one per rescue: the first rescue shows two.
			m_iHPTutoRecNumber++;
			string strRec = ".";
			for (int i = 0; i < m_iHPTutoRecNumber; i++)
			{
				strRec += ".";
			}
			
			NPCDialog.instance.EmotionOn(NPCEmotionType.Request);
			NPCDialog.instance.BalloonText("当心!!! \n 只有这一次, 我能帮助你" + strRec);

			float fDTime = 0;
			while (fDTime < 1f)
			{
				fDTime += UnityEngine.Time.unscaledDeltaTime;
				yield return null;
			}
			NPCDialog.instance.DialogOff();
			if (TutorialManager.isCreated)
			{
				TutorialManager.instance.ShadowOff();
			}
			DDPartySystem.system.activeCharacter.Recovery(1000, true);
			m_bRecoveryTutorialProcess = false;

			Time.timeScale = 1;
			TimeController.GetController().controlTimeScale = true;
        }
    }

	/// <summary>
	/// Builds three fixed characters at level 90 with fixed equipment IDs, registers their IDs in
	/// the player's slot list, then gives each a fixed weapon skill. makePartyParam, the texture
	/// rows and the skill calls line up by index.
	/// </summary>
	private void _CreateTutorialParty()
	{
		DDPlayer.MakeCharData[] makePartyParam = new DDPlayer.MakeCharData[3];
		
		//고정템

		//크루세이더
		makePartyParam[0] = new DDPlayer.MakeCharData();
		makePartyParam[0].ID = 501;
		makePartyParam[0].BodyID = 35111;
		makePartyParam[0].HeadID = 35121;
		makePartyParam[0].WeaponID = 35131;

		//로우
		makePartyParam[1] = new DDPlayer.MakeCharData();
		makePartyParam[1].ID = 502;
		makePartyParam[1].HeadID = 35211;
		makePartyParam[1].BodyID = 35221;
		makePartyParam[1].WeaponID = 35231;

		//사냥꾼
		makePartyParam[2] = new DDPlayer.MakeCharData();
		makePartyParam[2].ID = 503;
		makePartyParam[2].HeadID = 35311;
		makePartyParam[2].BodyID = 35321;
		makePartyParam[2].WeaponID = 35331;

		int iMaxLevel = 90;

		//texture path
		string[][] iEquipTexturePath = new string[][]
        {
			new string[]{"Knight_Rare2", "Knight_Rare2", "Knight_Rare2_Weapon"},
			new string[]{"Thief_Rare1", "Thief_Rare1", "Thief_rare1_weapon"},
			new string[]{"Archer_rare1", "Archer_rare1", "archer_rare1_bow"}
		};

		DDPlayerCharacter[] playerCharacter = new DDPlayerCharacter[3];
		for (int nCharIndex = 0; nCharIndex < makePartyParam.Length; ++nCharIndex)
		{
			DDPlayerCharacter attChar = _CreateTutorialCharacter(makePartyParam[nCharIndex], iMaxLevel, iEquipTexturePath[nCharIndex]);

			MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Add((uint)makePartyParam[nCharIndex].ID);
			playerCharacter[nCharIndex] = attChar;
		}

		SetWeaponSkill_Tutorial(playerCharacter[0], 10101);
		SetWeaponSkill_Tutorial(playerCharacter[1], 10301);
		SetWeaponSkill_Tutorial(playerCharacter[2], 10203);

	}

	/// <summary>
	/// Creates the ability at level 1 under the character. A weapon skill is linked to the
	/// character from both sides, stored on the equipment system and sets the character's max
	/// gauge; SetSkill runs again once those links are in place.
	/// </summary>
	void SetWeaponSkill_Tutorial(DDPlayerCharacter character, int iSkillID)
    {
		DDAbility tmpSkill = Singleton<DDGameDataParser>.instance.CreateAbility(iSkillID, 1);
		tmpSkill.transform.parent = character.transform;

		character.SetSkill(tmpSkill);
		Ability_WeaponSkill weaponSkill = tmpSkill as Ability_WeaponSkill;
		if (weaponSkill != null)
		{
			character.m_SpecifyWeaponSkill = weaponSkill;
			character.m_SpecifyWeaponSkill.m_Player = character;
			character.m_EquipSystem.m_SpecifyWeaponAbility = weaponSkill;
			character.SetSkill(tmpSkill);
			weaponSkill.m_Player = character;
			character.SetMaxGage(character.m_SpecifyWeaponSkill.m_iSkillGage);
		}
	}

	/// <summary>
	/// Stats are computed twice: once for the bare purchased character and again after the three
	/// tutorial items are mounted. Equipment textures are loaded from prefabs/TutorialEquip/.
	/// </summary>
	DDPlayerCharacter _CreateTutorialCharacter(DDPlayer.MakeCharData charData, int iMaxLevel, string[] strAnotherEquip)
	{
		// 선택된 charID 로 캐릭터를 생성한다.
		DDPlayerCharacter giveChar = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter((uint)charData.ID, iMaxLevel);

		// 고정 레어도.
		giveChar.m_CharacterInfo.grade = 6;

		MonoSingleton<DDPlayer>.instance.characterList.Add((uint)charData.ID, giveChar);

		// 신규 지급.
		giveChar.Purchase();

		// 새로생긴 케릭터라면 경험치 부분 계산 실행. 체력량 변경이 필요하므로 그 값도 넣어준다.
		giveChar.ApplyStat_LevelRate();
		giveChar.UpdateStats_OnlyCharacter();

		string path = "prefabs/TutorialEquip/";
		// 무기 착용
		IEquip tempEquip = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.WeaponID, 1, 0, 0, 0, path + strAnotherEquip[2]);
		tempEquip.Mount(giveChar);

		// 헤드기어 착용.
		tempEquip = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.HeadID, 1, 0, 0, 0, path + strAnotherEquip[0]);
		tempEquip.Mount(giveChar);

		// 몸통 착용.
		tempEquip = Singleton<DDGameDataParser>.instance.CreateEquipment(charData.BodyID, 1, 0, 0, 0, path + strAnotherEquip[1]);
		tempEquip.Mount(giveChar);

		// 장비를 착용하면서 생긴 스텟 변경점을 적용하도록 한다.
		giveChar.ApplyStat_LevelRate();
		giveChar.UpdateStats_OnlyCharacter();
		
		return giveChar;
	}

	/// <summary>
	/// Writes four entries of StageMonsterData, forces stage mode and appends four single-target
	/// Wanted_ views in forward, side, helical and boss view, adding one to the total goal for
	/// each. bossProperty slots not written stay 0.
	/// </summary>
	private void _LoadTutorialStageInfo()
	{

		//방어력 특별 처리
		Singleton<DDGameDataParser>.instance.StageMonsterData[4] = 1000;
		//노력치 특별처리
		Singleton<DDGameDataParser>.instance.StageMonsterData[6] = 1000;
		//최대치 특별처리
		Singleton<DDGameDataParser>.instance.StageMonsterData[8] = 3;
		//체력 특별처리
		Singleton<DDGameDataParser>.instance.StageMonsterData[10] = 1000;

		MonoSingleton<DDGame>.instance.m_GameMode = DDGAMEMODE.STAGE_;


		StageViewInfo tutoStage00 = new StageViewInfo();
		tutoStage00.viewMode = VIEWMODE__.FOWARD_;
		tutoStage00.prefabFolderPath = "";
		tutoStage00.bossID = 110023;
		tutoStage00.targetID = 110023;
		tutoStage00.targetName = "骷髅弓箭手";
		tutoStage00.targetIcon = "wanted_SkeletonArcher01";
		tutoStage00.goalQuantity = 1;
		tutoStage00.bossProperty = new int[20];
		tutoStage00.bossProperty[0] = 300;
		tutoStage00.bossProperty[1] = 50;
		tutoStage00.bossProperty[2] = 3;
		tutoStage00.bossProperty[3] = 100;
		tutoStage00.bossProperty[4] = 30;
		tutoStage00.bossProperty[5] = 100;
		
		tutoStage00.bossProperty[6] = 1;
		tutoStage00.bossProperty[7] = 33;
		tutoStage00.bossProperty[8] = 100;
		tutoStage00.monsterAttackRate = 0;

		tutoStage00.missionDescription = string.Empty;
		tutoStage00.missionType = DD_Stage_Mission_Type_.Wanted_;
		tutoStage00.collectAllocateType = DD_Collect_Allocate_Type_.TYPE_MAX_;
		tutoStage00.collectDropRate = 0;
		m_stageInfoList.Add(tutoStage00);
		m_iTotalGoalQuantity++;
		
		StageViewInfo tutoStage01 = new StageViewInfo();
		tutoStage01.viewMode = VIEWMODE__.SIDE_;
		tutoStage01.prefabFolderPath = "";
		tutoStage01.bossID = 110015;
		tutoStage01.targetID = 110015;
		tutoStage01.targetName = "石像鬼";
		tutoStage01.targetIcon = "wanted_Gagoyle01";
		tutoStage01.goalQuantity = 1;
		tutoStage01.bossProperty = new int[20];
		tutoStage01.bossProperty[0] = 50;
		tutoStage01.bossProperty[1] = 75;
		tutoStage01.bossProperty[2] = 3;
		tutoStage01.bossProperty[3] = 1;
		tutoStage01.bossProperty[4] = 100;
		tutoStage01.bossProperty[5] = 100;
		tutoStage01.bossProperty[6] = 30;
		tutoStage01.bossProperty[7] = 150;
		tutoStage01.monsterAttackRate = 0;
		tutoStage01.missionDescription = string.Empty;
		tutoStage01.missionType = DD_Stage_Mission_Type_.Wanted_;
		tutoStage01.collectAllocateType = DD_Collect_Allocate_Type_.TYPE_MAX_;
		tutoStage01.collectDropRate = 0;
		m_stageInfoList.Add(tutoStage01);
		m_iTotalGoalQuantity++;
		
		StageViewInfo tutoStage02 = new StageViewInfo();
		tutoStage02.viewMode = VIEWMODE__.HELICAL_;
		tutoStage02.prefabFolderPath = "";
		tutoStage02.bossID = 110016;
		tutoStage02.targetID = 110016;
		tutoStage02.targetName = "鬼魂";
		tutoStage02.targetIcon = "wanted_Ghost03";
		tutoStage02.goalQuantity = 1;
		tutoStage02.bossProperty = new int[20];
		
		tutoStage02.bossProperty[0] = 300;
		tutoStage02.bossProperty[1] = 70;

		tutoStage02.monsterAttackRate = 0;
		tutoStage02.missionDescription = string.Empty;
		tutoStage02.missionType = DD_Stage_Mission_Type_.Wanted_;
		tutoStage02.collectAllocateType = DD_Collect_Allocate_Type_.TYPE_MAX_;
		tutoStage02.collectDropRate = 0;
		m_stageInfoList.Add(tutoStage02);
		m_iTotalGoalQuantity++;

		StageViewInfo tutoStage03 = new StageViewInfo();
		tutoStage03.viewMode = VIEWMODE__.BOSS_;
		tutoStage03.prefabFolderPath = "";
		tutoStage03.bossID = 110017;
		tutoStage03.targetID = 110017;
		tutoStage03.targetName = "幽灵";
		tutoStage03.targetIcon = "wanted_Specter01";
		tutoStage03.goalQuantity = 1;
		tutoStage03.bossProperty = new int[20];
		tutoStage03.bossProperty[0] = 150;
		tutoStage03.bossProperty[1] = 100;
		tutoStage03.bossProperty[2] = 2;
		tutoStage03.bossProperty[3] = 6;
		tutoStage03.bossProperty[4] = 50;
		tutoStage03.bossProperty[5] = 20;
		tutoStage03.monsterAttackRate = 0;
		tutoStage03.missionDescription = string.Empty;
		tutoStage03.missionType = DD_Stage_Mission_Type_.Wanted_;
		tutoStage03.collectAllocateType = DD_Collect_Allocate_Type_.TYPE_MAX_;
		tutoStage03.collectDropRate = 0;
		m_stageInfoList.Add(tutoStage03);
		m_iTotalGoalQuantity++;


	}

	/// <summary>
	/// The theme comes before the stage info. Boss HP is totalled after the stage info, since it
	/// reads the view list, and is skipped in PVP mode along with the object spawner. Fellows are
	/// built only in boss mode, after _LoadStageInfo has cached the DB connection they query.
	/// </summary>
	public void InitGameManager()
	{
		// 테마 설정은 방별로 바뀌므로 스테이지 데이터를 만든 다음 "수행"할 수 밖에 없다.
		_SetTheme();
		_LoadStageInfo();

		// 파티 시스템의 초기화를 한번에 할 수 있도록 InitPartySystem를 호출해준다.
		m_Party.InitPartySystem();

		// 보스모드 일경우는 저장된 동료 목록과 짤렸던 정보를 이용해 보스모드 동료 유닛들을 합성해 생성해줘야함.
		m_Party.InitFriendCharacter();

		// 레벨 스포너는 스테이지에 사용될 지형과 배경을 생성해줄 수 있도록 한다.
		m_LevelSpawner.InitLevelSpawner();

		// PVP 모드에서는 스테이지 몬스터를 셋팅하지 않는다.
		if (MonoSingleton<DDGame>.instance.m_GameMode != DDGAMEMODE.PVP_)
		{
			// 오브젝트 스포너는 이동상황에 따라 배치될 오브젝트들을 관리한다.
			m_ObjectSpawner.InitObjectSpawner();
			_LoadStageBossTotalHp();
		}

		// 상황에 따라 필요한 물체를 미리 메모리 풀을 만들어 지정해둔다.
		m_FloatingTextObjPool = ObjectSpawner.CreateObjectPool<UI_FloatingCombatText>("Prefabs/UI/DamageText", 30, "FloatingDamageText");
		ObjectSpawner.CreateObjectPool<Button_LobbyShop>("Prefabs/UI/Lobby/Button_LobbyShopItem", 10, "Button_LobbyShop");

		// ● 채집 오브젝트중에서 NGUI 와 연계되어 보여질 오브젝트들과 대상이 되는 몬스터들을 배치한다.
		RegisterCollectID_Manual();

		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
		{
			InitUseFriendData();
		}

	}

	#region For Collect Mode

	Dictionary<int, DDOBJECT_TYPE__> m_CollectObject_Dic = new Dictionary<int, DDOBJECT_TYPE__>();
	DDEffectCaller m_TouchEffCaller = new DDEffectCaller();

	/// <summary>
	/// Returns OBJECT_MAX_ for an ID that RegisterCollectID_Manual did not register.
	/// </summary>
	public DDOBJECT_TYPE__ GetCollectObjType(int iID)
    {
		if (m_CollectObject_Dic.ContainsKey(iID) == false)
        {
			return DDOBJECT_TYPE__.OBJECT_MAX_;
        }
		return m_CollectObject_Dic[iID];
    }

	/// <summary>
	/// Fixed map from target IDs to collect object types. Dictionary.Add throws on an existing key,
	/// so this must run once per manager; each init path calls it once.
	/// </summary>
	void RegisterCollectID_Manual()
	{
		m_CollectObject_Dic.Add(60015, DDOBJECT_TYPE__.PRISON_);
		m_CollectObject_Dic.Add(60016, DDOBJECT_TYPE__.PRISONER_);
		m_CollectObject_Dic.Add(60017, DDOBJECT_TYPE__.TREASURE_CHEST_);
		m_CollectObject_Dic.Add(60018, DDOBJECT_TYPE__.COLLECT_DUMMY_);
		m_CollectObject_Dic.Add(60019, DDOBJECT_TYPE__.COLLECT_BUG_);
		m_CollectObject_Dic.Add(60020, DDOBJECT_TYPE__.COLLECT_FRUIT_);
		m_CollectObject_Dic.Add(60021, DDOBJECT_TYPE__.COLLECT_HAM_);
		m_CollectObject_Dic.Add(60022, DDOBJECT_TYPE__.COLLECT_MAGICMINERAL_);
		m_CollectObject_Dic.Add(60023, DDOBJECT_TYPE__.COLLECT_PICNICBASKET_);
		m_CollectObject_Dic.Add(60026, DDOBJECT_TYPE__.COLLECT_MONSTERMEDAL_);
		m_CollectObject_Dic.Add(60027, DDOBJECT_TYPE__.COLLECT_ORE_);
	}
	#endregion


	public void OnTouchAct()
	{
	}

	/// <summary>
	/// Differs from InitGameManager: no theme or DB stage load, no boss HP total, a pool of 20
	/// damage texts, and the tutorial is started at the end when its manager exists.
	/// </summary>
	public void InitGameManager_Tutorial()
	{
		_LoadTutorialStageInfo();

		// On a first start the player has no party yet: the tutorial plays with its own.
		if (MonoSingleton<DDPlayer>.instance.m_charSlotNumber.Count == 0)
			_CreateTutorialParty();

		// 파티 시스템의 초기화를 한번에 할 수 있도록 InitPartySystem를 호출해준다.
		m_Party.InitPartySystem();

        // 레벨 스포너는 스테이지에 사용될 지형과 배경을 생성해줄 수 있도록 한다.
        m_LevelSpawner.InitLevelSpawner();
		
        // 오브젝트 스포너는 이동상황에 따라 배치될 오브젝트들을 관리한다.
        m_ObjectSpawner.InitObjectSpawner();

        // 상황에 따라 필요한 물체를 미리 메모리 풀을 만들어 지정해둔다.
        m_FloatingTextObjPool = ObjectSpawner.CreateObjectPool<UI_FloatingCombatText>("Prefabs/UI/DamageText", 20, "FloatingDamageText");

        // ● 채집 오브젝트중에서 NGUI 와 연계되어 보여질 오브젝트들과 대상이 되는 몬스터들을 배치한다.
        RegisterCollectID_Manual();

		if (TutorialManager.isCreated)
		{
			TutorialManager.instance.StartTutorial();
		}
    }
	/// <summary>
	/// Loaded from the clear_time column in Start; timeOutTime is derived from it.
	/// </summary>
	private float m_fStageClearTime = 0;

	public float stageClearTime
	{
		get
		{
			return m_fStageClearTime;
		}
	}
	/// <summary>
	/// Runs after Awake's init: view manager, camera and start level come first, then theme BGM.
	/// clear_time is read from the Main row for m_iStageID in every mode, the kill tally is
	/// cleared, boss-mode entries are counted, and the mission panel opens last, which pauses the
	/// game in stage mode.
	/// </summary>
	private void Start()
	{
		// 이동 분위기설정에 적합하도록 추가된 클래스 3종
		ViewModeManager.GetManager().InitVMM();
		CameraControll.GetCamControl().InitControl();
		LevelSpawner.GetLevelSpawner().PlaceStartLevel();

		switch (MonoSingleton<ThemeInfo>.instance.m_Theme)
		{
		case LEVELTHEME__.Town:
			MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_TOWN_);
			break;
		case LEVELTHEME__.Forest:
			MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_FOREST_);
			break;
		case LEVELTHEME__.Catacomb:
			MonoSingleton<SoundListener>.instance.ChangeBGM(BGMLIST_.INGAME_CATACOMB_);
			break;
		}

		Trigger_ActiveLevel.OnGameStart();
		string strQuery = "SELECT * FROM Main WHERE stage_id=" + MonoSingleton<DDGame>.instance.m_iStageID;
		SQLiteQuery reader = null;
		reader = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(strQuery);
		reader.Step();
		m_fStageClearTime = reader.GetInt32(reader.GetOrdinal("clear_time"));
		reader.Close();

		// Hunt
		m_HuntInfo_Dic.Clear();

		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
		{
			CheckBossModeAchieve();
		}

		m_ClearSprite.gameObject.SetActive(false);

		ShowMissionDesc();
    }

	/// <summary>
	/// Counts boss-mode entries in PlayerPrefs key "BossModeJoinCount", starting from 0 when
	/// absent.
	/// </summary>
	void CheckBossModeAchieve()
	{
		int iBossModeJoinCount = PlayerPrefs.GetInt("BossModeJoinCount", 0);

		++iBossModeJoinCount;
		PlayerPrefs.SetInt("BossModeJoinCount", iBossModeJoinCount);
	}

	public void ClickOneshotButton()
    {
		//일단 밖에서 안쓰이므로 냅두는데 제거 시도시 버튼쪽에서 문제 생길 수 있음.
		if (m_bCheatMode == true)
		{
			PressOneshotKey();
		}
	}
	float m_fGamePlayTime = 0;
	
	/// <summary>
	/// Toggled by cheat key 1.
	/// </summary>
	public bool m_bOnlyCritical = false;

	/// <summary>
	/// Cheat keys run only in cheat mode, but Q (direction change while alive) and W (weapon skill)
	/// are polled in every build. Play time advances on scaled time; the time-out check runs only
	/// in stage mode.
	/// </summary>
	private void Update()
	{
		if (m_bCheatMode == true)
		{
			_CheckCheatKey();
		}

		// 디버그 버튼 : 캐릭터 방향 교체
		if (Input.GetKeyDown(KeyCode.Q) == true && DDPartySystem.system.activeCharacter.isDead == false)
		{
			DDPartySystem.system.ChangeCharacterDirection(true);
		}

		if (Input.GetKeyDown(KeyCode.W) == true)
		{
			DDPartySystem.system.activeCharacter.UseWeaponSkill();
		}

		//게임 타임 체크
		if (m_bGameProgress)
		{
			m_fGamePlayTime += Time.deltaTime;
		}

		//TimeAttack 체크
		if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.STAGE_)
		{
			UpdateTimeOut();
		}
	}

	/// <summary>
	/// Scaled seconds since the stage started or since the last continue; read by stageAccureTime
	/// and timeOutMonsterEnchantRate.
	/// </summary>
	float m_fTimeOutAccureDTime = 0;

	//★ 이 변수의 값에 값을 곱합으로써 시간 짧게
	public float m_fTimeOutTimeRate = 0.1f;

	/// <summary>
	/// clear_time 300 with rate 0.1 gives a time-out after 30 s.
	/// </summary>
	public float timeOutTime
	{
		get
		{
			return m_fStageClearTime * m_fTimeOutTimeRate;
		}
	}

	/// <summary>
	/// Time accumulates in the tutorial too, but time-out mode never starts there. The switch
	/// happens once, on the first frame past timeOutTime, and starts the on-screen time-out
	/// counter.
	/// </summary>
	void UpdateTimeOut()
	{
		m_fTimeOutAccureDTime += Time.deltaTime;

		if (m_bTimeOutMode == false && m_bTutorial == false)
		{
			if (m_fTimeOutAccureDTime > timeOutTime)
			{
				Debug.Log("时间结束了~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~!");
				MonoSingleton<UI_TimeOutCount>.instance.activeTimeCounting = true;
				m_bTimeOutMode = true;
			}
		}
	}

	public float stageAccureTime
	{
		get
		{
			return m_fTimeOutAccureDTime;
		}
	}

	/// <summary>
	/// 0 at timeOutTime, rising linearly to 1 at twice that time: with a 30 s time-out, 45 s gives
	/// 0.5.
	/// </summary>
	public float timeOutMonsterEnchantRate
	{
		get
		{
			return Mathf.Clamp01((m_fTimeOutAccureDTime - timeOutTime) / timeOutTime);
		}
	}

	bool m_bTimeOutMode = false;

	public bool timeOutMode
	{
		get
		{
			return m_bTimeOutMode;
		}
	}

	public void ReturnLobbyScene()
	{
		MonoSingleton<DDGame>.instance.ReturnLobbyScene();
	}

	/// <summary>
	/// Destroys every created fellow, closes the object spawner when present and drops its
	/// reference.
	/// </summary>
	public void SceneChange()
	{
		for (int i = 0; i < m_CreateFellowCharacter_List.Count; i++)
		{
			Destroy(m_CreateFellowCharacter_List[i]);
		}
		if (m_ObjectSpawner != null)
		{
			m_ObjectSpawner.Close();
		}
		m_ObjectSpawner = null;
	}


	/// <summary>
	/// The else-if chain lets at most one cheat key act per frame, checked in order: 1 to 9, then 0
	/// or Delete, then Keypad0, then End.
	/// </summary>
	void _CheckCheatKey()
	{
		bool bActive = true;

		if (Input.GetKeyDown(KeyCode.Alpha1) == true)
		{
			// XOR with true flips the flag on each press.
			m_bOnlyCritical ^= bActive;
			CLogger.Log("Force Critical:: " + m_bOnlyCritical.ToString());
		}
		else if (Input.GetKeyDown(KeyCode.Alpha2) == true)
		{
			DDPartySystem.system.activeCharacter.Hitted(1);
		}
		else if (Input.GetKeyDown(KeyCode.Alpha3) == true)
		{
			DDPartySystem.system.activeCharacter.Recovery();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha4) == true)
		{
			DDPartySystem.system.activeCharacter.UseSpeedItem();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha5) == true)
		{
			DDPartySystem.system.activeCharacter.StartMagnetItem();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha6) == true)
		{
			DDPartySystem.system.activeCharacter.StartShieldItem();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha7) == true)
		{
			//★ 일격 효과. 미리 완성했다.
			PressOneshotKey();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha8) == true)
		{
			//★ 플레이어 궁극기
			PressUltimateKey();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha9) == true)
		{
			//★ 몬스터 궁극기
			PressMonsterUlti();
			CLogger.SpeakShort("Press Monster Ultimate");
		}
		else if (Input.GetKeyDown(KeyCode.Alpha0) == true ||
				Input.GetKeyDown(KeyCode.Delete) == true)
		{
			//★ 전체 캐릭터 스킬 게이지 완충
			DDPartySystem.system.activeCharacter.SkillGageFull();
		}
		else if (Input.GetKeyDown(KeyCode.Keypad0) == true)
		{
			// 스토리 모드: 강제로 다음 뷰로 진행
			OnChangeViewCondition();
			CLogger.SpeakShort("Force Next View->");
		}
		else if (Input.GetKeyDown(KeyCode.End) == true)
		{
			// 스토리 모드: 몬스터 처치수 임의로 증가
			AddMissionCount();
		}
	}

	/// <summary>
	/// Each press flips m_bMonsterUltimate.
	/// </summary>
	void PressMonsterUlti()
	{
		//이펙트를 봐야하니 Active 해주긴 한다.
		bool bActive = true;

		m_bMonsterUltimate ^= bActive;
	}

	/// <summary>
	/// Flips the ultimate flag and its label's visibility together.
	/// </summary>
	void PressUltimateKey()
	{
		bool bActive = true;

		if (m_UltimateLabel.gameObject.activeSelf == false)
		{
			m_UltimateLabel.gameObject.SetActive(true);
		}
		else
		{
			m_UltimateLabel.gameObject.SetActive(false);
		}

		m_bUltimate ^= bActive;
	}

	/// <summary>
	/// Flips one-shot mode and shows the label only while it is on.
	/// </summary>
	void PressOneshotKey()
	{
		bool bActive = true;
		m_bOneShotMode ^= bActive;
		m_OneShotLabel.gameObject.SetActive(m_bOneShotMode);
	}

	public void ResetSideMode()
	{
	}

	/// <summary>
	/// Both "Buy" analytics events are logged before the availability check. The price (5 -
	/// CaseNum) * 20 is pushed as a negative amount to the script function
	/// Game_ConsumptionDiamond2, whose boolean result is popped; success spends one continue and
	/// restarts the battle, failure returns to the lobby.
	/// </summary>
	public void Regame()
	{
		BehaviorStatisticsManager.GetInstance().TDOnBegin("游戏内付费-复活-Buy");
		BehaviorStatisticsManager.GetInstance().TDOnCompleted("游戏内付费-复活-Buy");

        //인게임 재화 20 + 원, 매회 소모 수량 증가
        if (m_bRegameAvailable == false)
        {
            return;
        }

        int iPrice = (5 - GameManager.getInstance().CaseNum) * 20;
        UI.ResourceManager.MainUIState.PushArg(-iPrice);
        UI.ResourceManager.MainUIState.CallFunc("Game_ConsumptionDiamond2", 1);
        bool bRegamePossible = UI.ResourceManager.MainUIState.PopBoolean();

        if (bRegamePossible == true)
        {
            GameManager.getInstance().CaseNum--;
            _EndProcessReGame();
			BehaviorStatisticsManager.GetInstance().TDOnBegin("游戏内付费-复活-Ok");
			BehaviorStatisticsManager.GetInstance().TDOnCompleted("游戏内付费-复活-Ok");
        }
        else
        {
			CLogger.Log("金币不足回到游戏");
			MonoSingleton<IngameWindow_Pause>.instance.ReturnLobby();
		}
	}

	/// <summary>
	/// Shows the label for 3 s of scaled time.
	/// </summary>
	IEnumerator ShowRequireCash()
    {
		m_RequireCashLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(3);
		m_RequireCashLabel.gameObject.SetActive(false);
    }

    private void _BeginGameContinue()
    {
    }

	/// <summary>
	/// Resets the time-out timer and mode, so the revived run gets a fresh time-out, and stops the
	/// game-over coroutine by the name ControlLogo used to start it. DDGame then restarts the
	/// battle, and the UI and music are restored last.
	/// </summary>
	void _EndProcessReGame()
	{
		m_fTimeOutAccureDTime = 0;
		m_bTimeOutMode = false;
		MonoSingleton<UI_TimeOutCount>.instance.activeTimeCounting = false;

		StopCoroutine("_GameOverNumberControl");

		// 게임을 재시작한다.
		MonoSingleton<DDGame>.instance.ReGame();

		ControlLogo_Regame();
	}

	// 게임 오버되면 나오는 버튼. 로비로 돌아간다.
	public void EndGame()
	{
        MonoSingleton<DDGame>.instance.EndGame_GameOver();
	}

	#region For Fellow Characters
	/// <summary>
	/// Set in _LoadStageInfo and used by the fellow queries.
	/// </summary>
	DBConnection m_referenceDB = null;

	/// <summary>
	/// Fellow entries built by SelectFriendName, one character per entry.
	/// </summary>
	List<FellowData> m_FellowData_List = new List<FellowData>();
	/// <summary>
	/// Fellows available to hand out; GetFellowCharacter takes from it and ReturnFellowCharacter
	/// puts back.
	/// </summary>
	List<DDPlayerCharacter> m_FellowCharacter_List = new List<DDPlayerCharacter>();
	/// <summary>
	/// Every fellow created, kept so SceneChange can destroy them all.
	/// </summary>
	List<DDPlayerCharacter> m_CreateFellowCharacter_List = new List<DDPlayerCharacter>();
	/// <summary>
	/// Bag of classes drawn without replacement by _CreateFellowCharacter.
	/// </summary>
	List<DDCHARACTERCLASS_> m_FellowClass_List = new List<DDCHARACTERCLASS_>();

	/// <summary>
	/// Names come first because LoadFellowCharacter creates one character per entry.
	/// </summary>
	void InitUseFriendData()
	{
		SelectFriendName();
		LoadFellowCharacter();
	}

	/// <summary>
	/// Adds ten dummy entries: five fixed names with suffix 0, then the same five with suffix 1,
	/// all marked bDummy and using m_FellowDummyIcon.
	/// </summary>
	void SelectFriendName()
	{
		FellowData newData = new FellowData();
		newData.icon = m_FellowDummyIcon;
		int i = 0;
		for (int j = 0; j < 2; j++)
		{
			newData = new FellowData();
			{
				newData.name = "SexyImp" + j.ToString();
				newData.icon = m_FellowDummyIcon;
				newData.bDummy = true;
				i++; m_FellowData_List.Add(newData);
			}
			newData = new FellowData();
			{
				newData.name = "Mr.Goblin" + j.ToString();
				newData.icon = m_FellowDummyIcon;
				newData.bDummy = true;
				i++; m_FellowData_List.Add(newData);
			}
			newData = new FellowData();
			{
				newData.name = "Miss.Gargoyle" + j.ToString();
				newData.icon = m_FellowDummyIcon;
				newData.bDummy = true;
				i++; m_FellowData_List.Add(newData);
			}
			newData = new FellowData();
			{
				newData.name = "Ph.D.Dummy" + j.ToString();
				newData.icon = m_FellowDummyIcon;
				newData.bDummy = true;
				i++; m_FellowData_List.Add(newData);
			}
			newData = new FellowData();
			{
				newData.name = "Dr.Dummer" + j.ToString();
				newData.icon = m_FellowDummyIcon;
				newData.bDummy = true;
				i++; m_FellowData_List.Add(newData);
			}
		}
	}
	#endregion


	/// <summary>
	/// Fills the class bag with every class from FIGHTER_ up to MAX_, twice, then creates one
	/// character per fellow entry. Each creation removes one class from the bag, so the bag must
	/// hold at least as many entries as there are fellows.
	/// </summary>
	void LoadFellowCharacter()
	{
		for (int i = 0; i < 2; ++i)
		{
			for (DDCHARACTERCLASS_ j = DDCHARACTERCLASS_.FIGHTER_; j < DDCHARACTERCLASS_.MAX_; ++j)
			{
				m_FellowClass_List.Add(j);
			}
		}
		for (int i = 0; i < m_FellowData_List.Count; ++i)
		{
			_CreateFellowCharacter(m_FellowData_List[i]);
		}
	}

	/// <summary>
	/// Draws a class, then picks a random item_id of that class from Character_ChrList, creates it
	/// at level 1 and binds the fellow data. It mounts a random weapon of the class and, 4 times in
	/// 5, a random head item, then hides the character and adds it to both the available and
	/// created lists.
	/// </summary>
	private void _CreateFellowCharacter(FellowData data)
	{
		// The int overload of Random.Range excludes the upper bound, so any index of the bag can
		// be drawn.
		int iIndex = UnityEngine.Random.Range(0, m_FellowClass_List.Count);
		DDCHARACTERCLASS_ eClass = m_FellowClass_List[iIndex];
		m_FellowClass_List.RemoveAt(iIndex);
		string strClass = string.Empty;
		switch (eClass)
		{
		case DDCHARACTERCLASS_.FIGHTER_:
			strClass = "Knight";
			break;
		case DDCHARACTERCLASS_.THIEF_:
			strClass = "Thief";
			break;
		case DDCHARACTERCLASS_.ELF_:
			strClass = "Elf";
			break;
		case DDCHARACTERCLASS_.DWARF_:
			strClass = "Dwarf";
			break;
		case DDCHARACTERCLASS_.MAGE_:
			strClass = "Magician";
			break;
		}

		Debug.Log("yyyyyyyyyyyyyyyyyyyyyyyyyyyyyyyyy");

		string strQuery = "SELECT * FROM Character_ChrList WHERE class = '" + strClass + "'";
		SQLiteQuery reader = m_referenceDB.GetQuary(strQuery);
		List<int> iTempList = new List<int>();
		while (reader.Step())
		{
			iTempList.Add(reader.GetInt32(reader.GetOrdinal("item_id")));
		}
		reader.Close();
		int iRandom = UnityEngine.Random.Range(0, iTempList.Count);
		int iId = iTempList[iRandom];
		//일단 1 레벨로 생성
		DDPlayerCharacter tempChar = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter((uint)iId, 1);
		tempChar.SetFellow(data);

		//무기 장착
		strQuery = "SELECT item_id FROM Item_Equipment " +
			"WHERE class='" + strClass + "'" +
			" AND equip_slot='Weapon' ORDER BY RANDOM() LIMIT 1";
		reader = m_referenceDB.GetQuary(strQuery);
		reader.Step();
		int itemId = reader.GetInt32(reader.GetOrdinal("item_id"));
		reader.Close();
		//기본 장비 장착
		IEquip tempEquip = Singleton<DDGameDataParser>.instance.CreateEquipment(itemId, 1, 0, 0, -1);
		tempEquip.Mount(tempChar);

		//헬멧이 있을수도 있고 없을 수도 있음
		if (UnityEngine.Random.Range(0, 5) != 0)
		{
			strQuery = "SELECT item_id FROM Item_Equipment " +
				"WHERE class='" + strClass + "'" +
				" AND equip_slot='Head' ORDER BY RANDOM() LIMIT 1";
			reader = m_referenceDB.GetQuary(strQuery);
			reader.Step();
			int headID = reader.GetInt32(reader.GetOrdinal("item_id"));
			reader.Close();
			tempEquip = Singleton<DDGameDataParser>.instance.CreateEquipment(headID, 1, 0, 0, -1);
			tempEquip.Mount(tempChar);
		}
		tempChar.gameObject.SetActive(false);
		m_FellowCharacter_List.Add(tempChar);
		m_CreateFellowCharacter_List.Add(tempChar);
	}

	/// <summary>
	/// Scratch list, cleared at the start of each GetFellowCharacter call.
	/// </summary>
	List<DDPlayerCharacter> m_FellowOutputList = new List<DDPlayerCharacter>();

	/// <summary>
	/// Returns null when no fellow is available. Non-dummy fellows are preferred; a dummy is chosen
	/// only when no real one is left. The chosen fellow leaves the pool and is initialized;
	/// ReturnFellowCharacter puts it back.
	/// </summary>
	public DDPlayerCharacter GetFellowCharacter()
	{
		if (m_FellowCharacter_List.Count == 0)
		{
			return null;
		}
		m_FellowOutputList.Clear();
		for (int i = 0; i < m_FellowCharacter_List.Count; ++i)
		{
			if (m_FellowCharacter_List[i].fellowData.bDummy == false)
			{
				m_FellowOutputList.Add(m_FellowCharacter_List[i]);
			}
		}
		DDPlayerCharacter oFellow = null;
		if (m_FellowOutputList.Count == 0)
		{
			oFellow = m_FellowCharacter_List[UnityEngine.Random.Range(0, m_FellowCharacter_List.Count)];
		}
		else
		{
			oFellow = m_FellowOutputList[UnityEngine.Random.Range(0, m_FellowOutputList.Count)];
		}
		m_FellowCharacter_List.Remove(oFellow);
		oFellow.InitFellowCharacter();

		return oFellow;
	}

	public void ReturnFellowCharacter(DDPlayerCharacter character)
	{
		m_FellowCharacter_List.Add(character);
	}

	public Transform m_PetStartPivot;

	public UnityEngine.Texture m_FellowDummyIcon;
	public UnityEngine.Animation m_FellowMsgAniPivot;
	public UISprite m_FellowDeadSpr;
	public UITexture m_FellowMsgIcon;
	public UILabel m_FellowMsgLabel;
	/// <summary>
	/// Set while the fellow message animation plays; SendAniMsg is ignored during that time.
	/// </summary>
	bool m_bActiveAniMsg = false;

	/// <summary>
	/// A message arriving during playback is dropped, not queued.
	/// </summary>
	public void SendAniMsg(Texture texture, string strMsg, bool bDeadMsg)
	{
		if (m_bActiveAniMsg == true)
		{
			return;
		}
		m_FellowDeadSpr.gameObject.SetActive(bDeadMsg);
		m_FellowMsgLabel.text = strMsg;
		m_FellowMsgIcon.mainTexture = texture;
		StartCoroutine(_SendAniMsg());
	}

	/// <summary>
	/// The busy flag is cleared after the clip length in scaled time.
	/// </summary>
	IEnumerator _SendAniMsg()
	{
		m_bActiveAniMsg = true;
		m_FellowMsgAniPivot.Play("SendFellowCharMsg");
		yield return new WaitForSeconds(m_FellowMsgAniPivot["SendFellowCharMsg"].length);
		m_bActiveAniMsg = false;
	}


	/// <summary>
	/// The touch effect loaded in Awake is unloaded after the base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_TouchEffCaller != null)
		{
			m_TouchEffCaller.UnloadEffect();
		}
	}

	/// <summary>
	/// Acts only while step 29 is absent from PlayerPrefs: closes any open balloon, then asks the
	/// script function NewTask_Setting_Gaiming to set up its effect on the UI layer. The step key
	/// is not written here.
	/// </summary>
	public void showGaiming()
    {
        {
            int step = 29;
            int newTaskStep = PlayerPrefs.GetInt("NewTaskStep_" + step, -1);

            if (newTaskStep == -1)
            {
                UI.ResourceManager.MainUIState.PushArg(step);
                UI.ResourceManager.MainUIState.PushArg(-1);
                UI.ResourceManager.MainUIState.PushArg(false);
                UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);

                UI.ResourceManager.MainUIState.PushArg(step);
                UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));
                UI.ResourceManager.MainUIState.CallFunc("NewTask_Setting_Gaiming", 0);
            }
        }
    }

}
