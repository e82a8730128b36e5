/*
 * Drives the story-stage map: one page of stage buttons per difficulty, with the leader character
 * standing on the focused stage and the scroll view centred on it. Awake and OnEnable work out the
 * focus slot and the difficulty from the player's story level and the last game result. They fill
 * the buttons from the stage table, offset by difficulty, and place the character. Button clicks
 * start jump coroutines that move the character and then open stage info. The static focus number
 * links these steps and outlives each instance, and each jump coroutine checks a shared counter so
 * only the latest jump opens stage info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ScrollStage : MonoSingleton<UI_ScrollStage>
{
	public AudioClip m_CharMoveSnd = null;
	public Camera m_CharacterCam = null;
	public UIScrollView m_ScrollView = null;
	
	public UI_StageShadow m_StageShadow = null;

	public UIPanel m_UIPanel = null;
	public Button_ScrollStage[] m_StageButton_Array = null;
	/// <summary>
	/// Set once the scroll view has been centred on the character, so later enables without a
	/// pending game result leave the scroll position alone.
	/// </summary>
	private bool m_bCharacterFocus = false;
	public UILabel m_ThemeLabel = null;
	private int m_iMaxThemeNumber = 0;
	/// <summary>
	/// Starts at -1 so the first Update always writes the theme label.
	/// </summary>
	private int m_iThemeNumber = -1;
	/// <summary>
	/// 1-based slot of the focused stage within the current difficulty page; -1 means unset, and
	/// Awake replaces it with a slot derived from the story level. Because it is static it survives
	/// the panel being destroyed and rebuilt.
	/// </summary>
	private static int st_iFocusStageNumber = -1;
	
	private int m_iTargetCharacterSlotNumber = 0;
	private DDPlayerCharacter m_TargetCharacter = null;
	
	// 캐릭터 이동 피벗
	public GameObject m_CharacterPivot = null;

	// 현재 타겟 버튼
	private Button_ScrollStage m_TargetButton = null;

	// 캐릭터 이동 스택
	private int m_iJumpStackNumber = 0;

	// 캐릭터 패널
	public UIPanel m_CharacterScrollPanel = null;

	// 캐릭터 스프라이트
	public UITexture m_CharacterSprite = null;

	public UI_StageInfo m_UI_StageInfo = null;

	// 난이도
	public UISprite m_DifficultySpr = null;
	public UIButton m_DifficultyButton = null;
	public UILabel m_DifficultyLabel = null;
	public GameObject m_DifficultyButtonPivot = null;
	/// <summary>
	/// Whether the difficulty dropdown is open; OpenDifficultyButton reads it to choose the
	/// animation direction and then flips it.
	/// </summary>
	private bool m_bOpen = false;
	public Collider[] m_DifficultyButtonCollider_Arr = null;
	public UISprite[] m_DifficultyGradeSpr_Arr = null;
	/// <summary>
	/// Indexed by the difficulty's integer value, so difficulties must map to 0..2.
	/// </summary>
	private Color[] m_DifficultyColor = new Color[] { new Color( 1.0f, 1.0f, 1.0f ), new Color( 1.0f, 0.7647059f, 0.0f ), new Color( 1.0f, 0.3529412f, 0.0f ) };
	
	public static int focusStageNumber
	{
		get { return st_iFocusStageNumber; }
		set { st_iFocusStageNumber = value; }
	}
	
	public static int stageNumber
	{
		set { st_iFocusStageNumber = value; }
	}
	
	public void UpdateShadow( EventDelegate.Callback callBack, int iDepth )
	{
		m_StageShadow.UpdateShadow(callBack, iDepth );
	}
	
	public void ReturnShadow()
	{
		m_StageShadow.ReturnShadow();
	}
	
	protected override void Awake()
	{
		base.Awake();

		m_StageShadow.Init( Close );
		
		m_iMaxThemeNumber = Singleton<DDGameDataParser>.instance.levelThemeDataList.Count;

		if( st_iFocusStageNumber == -1 ) // 스토리 모드 시작하면 현재 스토리 위치로
		{
			// Example with 10 buttons and story level 23: the focus becomes 24 and is reduced to
			// slot ((24 - 1) % 10) + 1 = 4. The cap holds it at the last slot of the third page.
			st_iFocusStageNumber = ( int )( MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel + 1 );

			if( st_iFocusStageNumber > m_StageButton_Array.Length * 3 )
				st_iFocusStageNumber = m_StageButton_Array.Length * 3;

			st_iFocusStageNumber = ( ( st_iFocusStageNumber - 1 ) % m_StageButton_Array.Length ) + 1;

			// The difficulty is the page the story level falls on (23 / 10 = 2 in the example),
			// capped at Hardest.
			MonoSingleton<DDGame>.instance.m_Difficulty = ( GAME_DIFFICULTY )( ( int )MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel / m_StageButton_Array.Length );

			if( MonoSingleton<DDGame>.instance.m_Difficulty > GAME_DIFFICULTY.Hardest )
				MonoSingleton<DDGame>.instance.m_Difficulty = GAME_DIFFICULTY.Hardest;
		}
		else if( MonoSingleton<DDGame>.instance.m_bGameResultStageClear &&
			st_iFocusStageNumber == ( int )MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel - 1 &&
			MonoSingleton<DDGame>.instance.m_Difficulty != GAME_DIFFICULTY.Hardest &&
			st_iFocusStageNumber != 1 &&
			st_iFocusStageNumber % m_StageButton_Array.Length == 0 )
		{
			// 마지막 스테이지를 클리어하면 다음 난이도로
			st_iFocusStageNumber = 1;

			// Reached only when the cleared stage is the last slot of its page (focus divisible by
			// the button count), equals story level minus one, isn't slot 1, and the difficulty is
			// below Hardest; the focus wraps to slot 1 of the next difficulty's page.
			MonoSingleton<DDGame>.instance.m_Difficulty++;
		}

		UpdateActvateDifficultyButton();
	}

	private int stagePerDifficultyOffset
	{
		// Stage-table key offset for the current difficulty page: with 10 buttons and difficulty 2
		// it is 20, so UpdateStage reads keys 21..30.
		get { return m_StageButton_Array.Length * ( int )MonoSingleton<DDGame>.instance.m_Difficulty; }
	}

	public void UpdateStage()
	{
		int iOffset = stagePerDifficultyOffset;

		Dictionary<int, StageData> stageList = Singleton<DDGameDataParser>.instance.GetStageDataList();

		for( int i = 0; i < m_StageButton_Array.Length; i++ )
		{
			// Stage keys are 1-based, and every key in the page's range must exist or the
			// dictionary lookup throws.
			m_StageButton_Array[i].UpdateStageButton( stageList[ i + 1 + iOffset ] );
		}
	}
	
	public void Close()
	{
		gameObject.SetActive( false );
	}

	// 캐릭터 세팅
	void OnDisable()
	{
		// Undoes what OnEnable set up on the character: it restores the Default layer, returns the
		// character to idle and drops the reference so the next enable looks it up again. When no
		// character was found, the camera stays enabled.
		if (m_TargetCharacter == null)
			return;

		MonoSingleton<Focus3DCamera>.instance.ChangeLayer( m_TargetCharacter.transform , "Default" );

		m_TargetCharacter.animation.Play("Idle1");

		m_TargetCharacter = null;
		
		if( m_CharacterCam != null )
			m_CharacterCam.enabled = false;
	}

	void OnEnable()
	{
		m_bOpen = false;

		// Plays the dropdown animation at time 0, samples that frame and stops, so the panel
		// always opens with the difficulty list in its closed pose, matching m_bOpen = false.
		m_DifficultyButtonPivot.animation.Play( "DifficultyOpen" );
		m_DifficultyButtonPivot.animation[ "DifficultyOpen" ].speed = 1.0f;
		m_DifficultyButtonPivot.animation[ "DifficultyOpen" ].time = 0.0f;
		m_DifficultyButtonPivot.animation.Sample();
		m_DifficultyButtonPivot.animation.Stop();

		UpdateStageButton();

		m_CharacterCam.enabled = true;
		
		_GetTargetCharacter();
		
		// Without a character nothing below runs, so the stages aren't filled and nothing is
		// placed.
		if (m_TargetCharacter == null)
			return;

		MonoSingleton<Focus3DCamera>.instance.ChangeLayer( m_TargetCharacter.transform , "Lobby3DFocus" );

		UpdateStage();

		// 초기 위치로 옮긴다.
		int iStageNumber = (( st_iFocusStageNumber - 1 ) % m_StageButton_Array.Length ) + 1;

		// Guards the slot to 1..N. The modulo already gives that for positive focus numbers, but a
		// focus of 0 yields slot 0, which becomes 1.
		if( iStageNumber >= m_StageButton_Array.Length + 1 )
			iStageNumber = m_StageButton_Array.Length;
		else if( iStageNumber < 1 )
			iStageNumber = 1;

		PutLeaderCharacterOnButton( m_StageButton_Array[ iStageNumber - 1 ] );

		// A pending game result plays the win or lose motion and always recentres; otherwise the
		// view is centred only on the first enable.
		if( MonoSingleton<DDGame>.instance.m_bMainMenuStageOpen )
		{
			Acting_GameResult();

			_UpdateScrollView_CharacterFocus();
		}
		else if( !m_bCharacterFocus )
		{
			m_bCharacterFocus = true;

			_UpdateScrollView_CharacterFocus();
		}
	}
	
	private void _UpdateScrollView_CharacterFocus()
	{
		// Indexes by the focus number, so it must already be a 1..N slot.
		Button_ScrollStage targetButton = m_StageButton_Array[ st_iFocusStageNumber - 1 ];
		Transform targetTr = targetButton.transform;

		// Moving the scroll view by the button's negated y brings that button to the view's
		// origin; x is forced to 0.
		Vector3 vPos = -targetTr.localPosition;
		vPos = new Vector3( 0, vPos.y, 0 );
		
		float fLimitCenter_Y = 999.0f * 0.5f;
		
		// A target in the first half screen (y in (20, 499.5]) snaps to the top, and anything
		// below -2268 is held at -2268. For example, a button at y -300 gives 300, which snaps to
		// 0.
		if( vPos.y <= fLimitCenter_Y &&
			vPos.y > 20 )
		{
			vPos.y = 0;
		}
		else if( vPos.y < -2268 )
		{
			vPos.y = -2268;
		}
		
		// The clip offset is set opposite to the view's new position so the panel's clip area
		// moves with the content and the visible region stays aligned.
		m_ScrollView.transform.localPosition = vPos;
		( m_ScrollView.GetComponent<UIPanel>() as UIPanel ).clipOffset = new Vector2( 0, -vPos.y );
	}
	
	public void Acting_GameResult()
	{
		StartCoroutine( _ControlCharacter_OnGameResult() );
	}
	
	private IEnumerator _ControlCharacter_OnGameResult()
	{
		// Cleared first so a later OnEnable doesn't replay the result.
		MonoSingleton<DDGame>.instance.m_bMainMenuStageOpen = false;

		bool bClearGame = MonoSingleton<DDGame>.instance.m_bGameResultStageClear;

		// Integer Random.Range excludes the maximum, so 0..2 picks one of three motions.
		int iMotionRnd = Random.Range( 0, 3 );

		string strMotionName = string.Empty;
		
		// 승리
		if( bClearGame )
		{
			switch( iMotionRnd )
			{
			case 0: 
				strMotionName = "Happy";
				break;
				
			case 1: 
				strMotionName = "com_bigsuccess";
				break;
				
			case 2: 
				strMotionName = "com_proud";
				break;
			}
		}
		// 패배
		else
		{
			switch( iMotionRnd )
			{
			case 0: 
				strMotionName = "com_discouraged1";
				break;
				
			case 1: 
				strMotionName = "Dead";
				break;
				
			case 2: 
				strMotionName = "com_discouraged2";
				break;
			}
		}
			
		// Waits for the motion's length plus 0.7 seconds before moving on.
		float fLength = m_TargetCharacter.animation[ strMotionName ].length + 0.7f;

		m_TargetCharacter.animation.Play( strMotionName );
		
		yield return new WaitForSeconds( fLength );

		// After a win the rate prompt is checked. A win on a slot that isn't the last of its page,
		// and isn't story level minus one, then jumps to array index st_iFocusStageNumber (the
		// next slot's 0-based index) without opening stage info; any other case just runs in
		// place.
		if( bClearGame )
			MonoSingleton<UIRateUs>.instance.CheckShowRateUI();

		// 다음 스테이지로 이동
		if( bClearGame && ( st_iFocusStageNumber % m_StageButton_Array.Length != 0 ) && st_iFocusStageNumber != ( ( int )MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel - 1 ) )
			StartCoroutine( _JumpCharacter( m_StageButton_Array[ st_iFocusStageNumber ], false ) );
		else
			m_TargetCharacter.animation.CrossFade( "Foward_Run", 0.2f );
	}

	public void PrevPage()
	{
		// Shifts the scroll view by a fixed 0.08 step and refreshes its scrollbars immediately.
		m_ScrollView.Scroll( -0.08f );
		
		m_ScrollView.UpdateScrollbars( true );
	}

	public void NextPage()
	{
		m_ScrollView.Scroll( 0.08f );

		m_ScrollView.UpdateScrollbars( true );
	}

	private void _UpdateThemeLabel()
	{
		float fScrollArea = 999.0f;
		float fOffset_Y = fScrollArea * 0.5f;
		
		float fStartPivot_Y = -88.0f;
		
		// Maps the scroll offset to a theme index, treating each theme as a 999-unit band shifted
		// by half a band minus 88. Example: the view at y -1000 gives (1000 + 499.5 - 88) / 999 ≈
		// 1.41, theme 1. The cast truncates toward zero, so values just below 0 still read as
		// theme 0.
		float fCurPivotTemp_Y = ( ( -m_ScrollView.transform.localPosition.y ) + fOffset_Y + fStartPivot_Y ) / fScrollArea;
		
		int iCurThemeNumber = (int)fCurPivotTemp_Y;
		
		// The label is rewritten only when the index changes and names an existing theme.
		if( iCurThemeNumber == m_iThemeNumber )
			return;
		
		if( m_iMaxThemeNumber <= iCurThemeNumber )
			return;
		else if( iCurThemeNumber < 0 )
			return;
		
		m_iThemeNumber = iCurThemeNumber;
		
		m_ThemeLabel.text = GString.Append( "{0} 区域", Singleton<DDGameDataParser>.instance.levelThemeDataList[ m_iThemeNumber ].name );
	}


	void Update()
	{
		_UpdateThemeLabel();
	}
	
	private void _GetTargetCharacter()
	{
		DDPlayerCharacter targetCharacter = null;
		
		// Takes the first non-null character slot as the leader and remembers its slot index for
		// the spawn effect in _JumpCharacter.
		for( int i = 0; i < MonoSingleton<CharacterRoot>.instance.m_CharacterList.Length; i++ )
		{
			if( MonoSingleton<CharacterRoot>.instance.m_CharacterList[ i ] != null )
			{
				targetCharacter = MonoSingleton<CharacterRoot>.instance.m_CharacterList[ i ];
				
				m_iTargetCharacterSlotNumber = i;
				break;
			}
		}
		
		// With no character found, the field keeps its previous value.
		if( targetCharacter == null )
			return;
		
		m_TargetCharacter = targetCharacter;
	}
	
	public void PutLeaderCharacterOnButton( Button_ScrollStage targetButton )
	{
		if (m_TargetCharacter == null)
			return;

		// Converts the stage ID to its 1-based slot on the page: with 10 buttons, stage 17 becomes
		// slot 7.
		st_iFocusStageNumber = ( ( targetButton.m_StageData.stageID - 1 ) % m_StageButton_Array.Length ) + 1;
		
		m_TargetCharacter.animation.Play("Foward_Run");
		
		// Places the pivot instantly in world space, with no jump.
		m_CharacterPivot.transform.position = targetButton.transform.position;
		
		m_TargetButton = targetButton;
	}
	
	public Button_ScrollStage targetButton
	{
		get { return m_TargetButton; }
	}
	
	public void JumpCharacter( Button_ScrollStage targetButton )
	{
		StartCoroutine( _JumpCharacter( targetButton ) );
	}
	
	private IEnumerator _JumpCharacter( Button_ScrollStage targetButton, bool bOpenStageInfo = true )
	{
		if (m_TargetCharacter == null)
			yield break;
		
		m_TargetCharacter.animation.Play("Foward_Run");

		// Clicking the stage the character already stands on opens its info (when bOpenStageInfo
		// is set) without moving; a stage whose activeStory exceeds the story level is ignored.
		if( targetButton == m_TargetButton )
		{
			if( bOpenStageInfo )
				m_UI_StageInfo.UpdateStageInfo( m_TargetButton.m_StageData, Singleton<DDGameDataParser>.instance.GetThemeInfo( m_TargetButton.m_StageData.theme ).name );
			
			yield break;
		}
		else if( targetButton.m_StageData.activeStory > MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel )
		{
			yield break;
		}
		
		// 점프 소리 재생.
		SoundListener.Play2D( m_CharMoveSnd );

		bool bJumpAble = true;

		// 캐릭터가 스크롤 패널 밖에 있으면 점프 안함.
		bJumpAble = m_CharacterScrollPanel.IsVisible( m_CharacterPivot.transform.position );
		
		// Each call takes a new stack number. A coroutine that sees a different number after a
		// yield has been overtaken by a newer jump and stops, so only the latest jump opens stage
		// info.
		++m_iJumpStackNumber;

		int iJumpStackNumber = m_iJumpStackNumber;
		
		// Target and focus are updated before any movement, so a click during a jump compares
		// against the new target.
		m_TargetButton = targetButton;

		st_iFocusStageNumber = ( ( targetButton.m_StageData.stageID - 1 ) % m_StageButton_Array.Length ) + 1;
		
		// 점프도 불가능한 곳
		if( !bJumpAble )
		{
			// From an off-screen start the pivot snaps to the target, the spawn effect plays on
			// the leader's slot, and the coroutine waits 0.8 seconds.
			Vector3 vEndPos = targetButton.transform.localPosition;

			m_CharacterPivot.transform.localPosition = vEndPos;
			
			MonoSingleton<CharacterRoot>.instance.Act_SpawnCharacterEff( m_iTargetCharacterSlotNumber );

			// 달리기 모션  
			m_TargetCharacter.animation.CrossFade( "Foward_Run", 0.2f );
			
			yield return new WaitForSeconds( 0.8f );
		}
		// 점프하는 곳
		else
		{
			Vector3 vStartPos = m_CharacterPivot.transform.localPosition;
			Vector3 vEndPos = targetButton.transform.localPosition;
			
			float fJumpTime = m_TargetCharacter.animation[ "Side_Jump" ].length;
			float fFallTime = m_TargetCharacter.animation[ "Side_Fall" ].length;
			
			float fTotalTime = fJumpTime + fFallTime;
			// Scales both clips so jump plus fall fit the 0.5-second flight: clips totalling 1
			// second play at speed 2.
			float fSpeed = fTotalTime / 0.5f;
			
			m_TargetCharacter.animation[ "Side_Jump" ].speed = fSpeed; 
			m_TargetCharacter.animation[ "Side_Fall" ].speed = fSpeed; 
			
			m_TargetCharacter.animation.Play( "Side_Jump" );
			
			m_TargetCharacter.animation.PlayQueued( "Side_Fall" );
			
			float fTime = 0.0f;
			
			// Position follows an eased curve in two 0.25-second halves, each mapped by t^0.65
			// onto half of the path. At 0.125 s the pivot is about 0.32 of the way (0.5^0.65 ×
			// 0.5).
			while( fTime <= 0.5f )
			{
				fTime += Time.deltaTime;
				
				float fT;
				
				// From 0.25 s the second half adds 0.5, so the curve meets the first half at the
				// midpoint.
				if( fTime * 2 >= 0.5f )
				{
					fT = ( fTime - 0.25f ) / 0.25f;
					fT = Mathf.Pow( fT, 0.65f ) * 0.5f;
					
					fT += 0.5f;
				}
				else
				{
					fT = fTime / 0.25f;
					fT = Mathf.Pow( fT, 0.65f ) * 0.5f;
				}
				
				// The last frame can pass 0.5 s, which would push fT above 1.
				if( fT > 1.0f )
					fT = 1.0f;
				
				m_CharacterPivot.transform.localPosition = Vector3.Lerp( vStartPos, vEndPos, fT );

				yield return null;
				
				// Checked after each frame so an overtaken jump stops moving the pivot.
				if( iJumpStackNumber != m_iJumpStackNumber )
					yield break;
			}

			// 달리기 모션  
			m_TargetCharacter.animation.CrossFade( "Foward_Run", 0.2f );
			
			yield return new WaitForSeconds( 0.1f );
		}
		
		// Waits one more frame and repeats the stack check before opening info, covering both the
		// off-screen path and the pause after landing.
		yield return null;
		
		if( iJumpStackNumber != m_iJumpStackNumber )
			yield break;
		
		if( bOpenStageInfo )
			m_UI_StageInfo.UpdateStageInfo( m_TargetButton.m_StageData, Singleton<DDGameDataParser>.instance.GetThemeInfo( m_TargetButton.m_StageData.theme ).name );
	}

	public void GameStart()
	{
		// Starts the stage the character stands on, so a target button must already have been set.
		MonoSingleton<DDGame>.instance.GameStart( DDGAMEMODE.STAGE_, m_TargetButton.m_StageData.stageID );
	}

	public void UpdateActvateDifficultyButton()
	{
		int iStoryLevel = ( int )MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel;
		// The highest unlocked difficulty is story level divided by the button count. With 10
		// buttons and level 15 that is 1, so buttons 0 and 1 are enabled and the rest are greyed.
		int iOpenDifficulty = iStoryLevel / m_StageButton_Array.Length;

		for( int i = 0; i < m_DifficultyButtonCollider_Arr.Length; i++ )
		{
			m_DifficultyButtonCollider_Arr[ i ].GetComponent<UIButton>().isEnabled = i <= iOpenDifficulty;
			m_DifficultyButtonCollider_Arr[ i ].GetComponentInChildren<UILabel>().color = ( i <= iOpenDifficulty ) ? Color.white : Color.grey;
		}
	}

	public void OpenDifficultyButton()
	{
		AnimationState state = m_DifficultyButtonPivot.animation[ "DifficultyOpen" ];

		// Opening plays forward from 0; closing plays backward from the clip's end.
		state.time = m_bOpen ? state.length : 0.0f;
		state.speed = m_bOpen ? -1.0f : 1.0f;

		m_DifficultyButtonPivot.animation.Play( "DifficultyOpen" );

		m_bOpen = !m_bOpen;
	}

	public void UpdateDifficulty( GAME_DIFFICULTY difficulty )
	{
		// Refreshes the difficulty indicator, refills the page from the new offset, then moves the
		// character.
		MonoSingleton<DDGame>.instance.m_Difficulty = difficulty;

		UpdateStageButton();

		UpdateStage();

		UpdateCharacterPos();
	}

	private void UpdateCharacterPos()
	{
		// Targets the next story stage, capped at the third page's last slot and at (difficulty +
		// 1) × 45, then reduced to a 1..N slot as in OnEnable.
		st_iFocusStageNumber = ( int )MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel + 1;

		if( st_iFocusStageNumber > m_StageButton_Array.Length * 3 )
			st_iFocusStageNumber = m_StageButton_Array.Length * 3;

		int iDifficultyLimit = ( ( int )MonoSingleton<DDGame>.instance.m_Difficulty + 1 ) * 45;

		if( st_iFocusStageNumber > iDifficultyLimit )
			st_iFocusStageNumber = iDifficultyLimit;

		int iStageNumber = (( st_iFocusStageNumber - 1 ) % m_StageButton_Array.Length ) + 1;

		if( iStageNumber >= m_StageButton_Array.Length + 1 )
			iStageNumber = m_StageButton_Array.Length;
		else if( iStageNumber < 1 )
			iStageNumber = 1;

		st_iFocusStageNumber = iStageNumber;

		// The jump doesn't open stage info, and the scroll recentres on the new slot at once while
		// the jump is still running.
		StartCoroutine( _JumpCharacter( m_StageButton_Array[ iStageNumber - 1 ], false ) );

		_UpdateScrollView_CharacterFocus();
	}

	public void UpdateStageButton()
	{
		GAME_DIFFICULTY difficulty = MonoSingleton<DDGame>.instance.m_Difficulty;

		m_DifficultySpr.color = m_DifficultyColor[ ( int )difficulty ];
		m_DifficultyButton.defaultColor = m_DifficultyColor[ ( int )difficulty ];

		if( difficulty == GAME_DIFFICULTY.Normal )
			m_DifficultyLabel.text = "普通";
		else if( difficulty == GAME_DIFFICULTY.Hard )
			m_DifficultyLabel.text = "困难";
		else if( difficulty == GAME_DIFFICULTY.Hardest )
			m_DifficultyLabel.text = "英雄";

		// Shows difficulty + 1 grade sprites: difficulty index 0 shows one and index 2 shows all
		// three.
		for( int i = 0; i < 3; i++ )
		{
			m_DifficultyGradeSpr_Arr[ i ].gameObject.SetActive( i <= ( int )difficulty );
		}
	}

	public void ClickNormalButton()
	{
		// Applies the choice, then toggles the dropdown, closing it if it was open.
		UpdateDifficulty( GAME_DIFFICULTY.Normal );
		OpenDifficultyButton();
	}

	public void ClickHardButton()
	{
		UpdateDifficulty( GAME_DIFFICULTY.Hard );
		OpenDifficultyButton();
	}

	public void ClickHardestButton()
	{
		UpdateDifficulty( GAME_DIFFICULTY.Hardest );
		OpenDifficultyButton();
	}
}
