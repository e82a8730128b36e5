/*
 * Runs the burglar boss that flees the hero along a helical path and drops coins when struck.
 * InitObject builds a state machine over six states, stores this instance as the static burglar
 * and prepares hit and spawn effects. PlaceObj then resets per-placement state and, in helical
 * view, starts it running at once. Each Update drops pending coins first; only while alive and not
 * in a forced node move does it recover speed, advance the helical rotation, time booby-trap
 * installs and tick the state machine. Hits change m_fBurglarSpeedWeight, which the rotation step
 * reads, and m_bHitAvailable gates melee reactions until that weight settles back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Burglar : Monster
{
	/// <summary>
	/// Created in _InitState, so it stays null until InitObject has run; the FSM property and
	/// OnDestroy both read it.
	/// </summary>
	FSM< Burglar , BURGLARSTATE > m_FSM;
	public FSM< Burglar , BURGLARSTATE > FSM { get { return m_FSM; }}
	public GameObject m_WantedIcon;
	
	/// <summary>
	/// Start point of each helical step: Run's BeginState resets it from the transform and
	/// _UpdateRotateHelical writes the moved position back.
	/// </summary>
	public Vector3 m_vOriginPos;
	/// <summary>
	/// Only x and z matter, since the rotation pivot's y is replaced with the current height.
	/// </summary>
	Vector3 m_vRotateAxis;
	

	public Transform[] m_MoveNode_Arr;

	static Burglar st_Burglar = null;
	public static Burglar burglar { get { return st_Burglar; } }
	
	//=======================================================
	// 시작 서버 연출
	//=======================================================
	bool m_bRotateHeilcal = false;
	/// <summary>
	/// Seconds spent in RUN_ toward the next booby trap; cleared on placement and after each
	/// install.
	/// </summary>
	float m_fBoobyDTime;


	float m_fCoinDropTimeCount = 0;
	public Transform m_CoinGenPoint;

	// 돌 회전을 다 돌았는가.
	public bool m_bHelicalEnd;
	/// <summary>
	/// Records that rotation stopped because the active character died, so it restarts only in that
	/// case once the character is alive.
	/// </summary>
	bool m_bRotateStop_CharDead;
	Vector3 m_vRotatePoint;

	//=======================================================
	// State
	//========================================================
	public StateBurglar_Idle m_State_Idle = new StateBurglar_Idle();
	public StateBurglar_Run m_State_Run = new StateBurglar_Run();
	public StateBurglar_Jump m_State_Jump = new StateBurglar_Jump();
	public StateBurglar_Hit m_State_Hit = new StateBurglar_Hit();
	public StateBurglar_Dead m_State_Dead = new StateBurglar_Dead();
	public StateBurglar_InstallBoobyTrap m_State_InstallBoobyTrap = new StateBurglar_InstallBoobyTrap();
	
	// 중립지형에서 쓰임.
	MoveNode m_MoveNode = new MoveNode();

	//=========================================================
	// 부비트랩
	//=========================================================
	DDEffectCaller m_SlashEffCaller = new DDEffectCaller();
	DDEffectCaller m_SlashSmallEffectCaller = new DDEffectCaller();
	DDEffectCaller m_SpawnEffCaller = new DDEffectCaller();

	public Transform m_EffectPoint;

	//==========================================================
	// 코인 드랍.
	//==========================================================
	float m_fInstallBoobyTime = 5f;
	public int m_iMaxCoin = 10;
	/// <summary>
	/// Coins dropped so far; a drop is in progress only while this differs from m_iMaxCoin.
	/// </summary>
	int m_iCoinCount = 10;
	public float m_fCoinDropTime = 0.1f;
	/// <summary>
	/// One entry per coin still to drop; each drop draws and removes a random entry.
	/// </summary>
	List<COIN_TYPE> m_CoinType_List = new List< COIN_TYPE >();

	//=========================================================
	// 버글러 속도.
	//=========================================================
	public float m_fBurglarSpeedWeight = 1f;

	// 달리면서 기본 속도의 몇 배율로 빨라지는가.
	public float m_fSpeedUpScale = 1.5f;
	// 버글러가 충분히 달릴수 있도록 일정시간 공격을 막음.
	bool m_bHitAvailable = true;

	Vector3 m_vFloatingTextOffset = new Vector3( 0 , 1 , 0 );
	
	public override void InitObject()
	{
		base.InitObject ();
		_InitState();
		st_Burglar = this;
		m_SlashEffCaller.InitEffectCaller("Ef_SlashHit",EFFECTCALLTYPE_.ATTACH_ ,GetHitEffectPoint() );
		m_SlashSmallEffectCaller.InitEffectCaller("Ef_SlashHitSmall",EFFECTCALLTYPE_.ATTACH_ ,GetHitEffectPoint() );
		m_SpawnEffCaller.InitEffectCaller("Ef_CharacterChangeSmoke",EFFECTCALLTYPE_.ATTACH_ ,GetHitEffectPoint() );

		DDObjectSpawner.GetSpawner().LoadObject( DDOBJECT_TYPE__.BOOBYTRAP_  );
	}

	void OnDestroy()
	{
		m_FSM.OnDestroyEntity();
		if( m_SlashEffCaller != null )
			m_SlashEffCaller.UnloadEffect();
		if( m_SlashSmallEffectCaller != null )
			m_SlashSmallEffectCaller.UnloadEffect();
		if( m_SpawnEffCaller != null )
			m_SpawnEffCaller.UnloadEffect();
	}

	public void HideWantedIcon()
	{
		if( m_WantedIcon != null )
		m_WantedIcon.gameObject.SetActive( false );
	}

	/// <summary>
	/// Shows the wanted icon only for Wanted and Boss missions and hides it for every other mission
	/// type.
	/// </summary>
	void _ControlWantedIcon()
	{
		switch( DDGameManager.instance.currentStageMissionType )
		{			
		case DD_Stage_Mission_Type_.Wanted_:
		case DD_Stage_Mission_Type_.Boss_:
			if( m_WantedIcon != null )
			m_WantedIcon.gameObject.SetActive( true );
			break;
			
		default:
			if( m_WantedIcon != null )
			m_WantedIcon.gameObject.SetActive( false );
			break;
		}

	}

	public MoveNode moveNode { get { return m_MoveNode; } }
	public void InitOriginPos()
	{
		m_vOriginPos = this.transform.position;
	}

	void _InitState()
	{
		m_FSM = new FSM< Burglar , BURGLARSTATE >(this);
		m_FSM.RegisterState( m_State_Idle );
		m_FSM.RegisterState( m_State_Run );
		m_FSM.RegisterState( m_State_Jump );
		m_FSM.RegisterState( m_State_Hit );
		m_FSM.RegisterState( m_State_Dead );
		m_FSM.RegisterState( m_State_InstallBoobyTrap );

		m_MoveNode.InitMoveNode( this.gameObject );
	}

	public void Event_AppearHero()
	{
		StartCoroutine( _RunAway() );
	}

	/// <summary>
	/// Hit plays at double speed, and half its clip length is the whole clip at that speed: a 1.2 s
	/// clip waits 0.6 s. Then the HP bar opens, Run plays at double speed and RUN_ begins.
	/// </summary>
	IEnumerator _RunAway()
	{
		animation[ "Hit" ].speed = 2;
		this.animation.Play( "Hit" );

		float fLength = this.animation[ "Hit" ].length * 0.5f;

		yield return new WaitForSeconds( fLength );
		HUD_BossStatePanel.instance.OpenHPBar_BossMode( null , this );

		animation[ "Run" ].speed = 2;
		this.animation.Play( "Run" );
		FSM.ChangeState( BURGLARSTATE.RUN_ );
		
		// Calls ForceMove for each node in array order.
		for(int i =0; i < m_MoveNode_Arr.Length; i++ )
		{
			m_MoveNode.ForceMove( m_MoveNode_Arr[i].transform.position , 6 , false );
		}

		m_vRotateAxis = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform().position;
	}

	public void UpdateRotateAxis()
	{
		m_vRotateAxis = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform().position;
	}
	
	public void Jump()
	{
		FSM.ChangeState( BURGLARSTATE.JUMP_ );
	}
	
	public override void PlaceObj( Transform refTransform , Vector3 vOffset , VIEWMODE__ deactiveMode)
	{
		base.PlaceObj ( refTransform , vOffset, deactiveMode);

		st_Burglar = this;
		// Placement always restarts in IDLE_, so the bRotateHelical write below plays no
		// animation; only the helical branch moves it to RUN_.
		this.FSM.ChangeState( BURGLARSTATE.IDLE_ );
		
		bRotateHelical = false;
		m_bHelicalEnd = false;
		// Matching m_iMaxCoin means no coins drop until StartCoinDrop starts a new
		// drop.
		m_iCoinCount = m_iMaxCoin;

		m_fBoobyDTime = 0;

		//세션전투의 버글러
		if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ )
		{
			// Helical view runs at once: unparented so the rotation works in world space, switched
			// to RUN_ immediately, set rotating, and given the current axis. burglar is this
			// object, set above.
			HUD_BossStatePanel.instance.OpenHPBar_BossMode( null , this );

			burglar.transform.parent = null;
			burglar.FSM.ChangeState( BURGLARSTATE.RUN_ , CHANGESTATEMODE_.NOW_ );
			burglar.bRotateHelical = true;
			burglar.UpdateRotateAxis();
		}

		m_bRotateStop_CharDead = false;

		SetBossProperty( DDGameManager.instance.bossProperty );

		m_SpawnEffCaller.Play( GetHitEffectPoint() );

		_ControlWantedIcon();
	}

	/// <summary>
	/// Values are hundredths of a second: property[0] of 450 gives a trap every 4.5 s of running;
	/// property[1] sets the install time the same way. The array needs at least two entries.
	/// </summary>
	public override void SetBossProperty( int[] property )
	{
		m_fInstallBoobyTime = ( property[0]  * 0.01f );
		m_State_InstallBoobyTrap.m_fInstallTime =  (property[1] *0.01f );
	}

	public void OnDeactive()
	{
		_OnDeactive();
	}

	protected override void _OnDeactive()
	{
		FSM.ChangeState( null );

		base._OnDeactive ();
	}

	/// <summary>
	/// Writing the flag swaps the animation only in RUN_: Run when rotation starts, Idle when it
	/// stops. With no current state the flag is just stored.
	/// </summary>
	public bool bRotateHelical
	{
		set
		{
			m_bRotateHeilcal = value;
			
			if( FSM.GetCurrentState() == null )
				return;
			
			if( m_bRotateHeilcal )
			{
				if( FSM.currentStateFlag == BURGLARSTATE.RUN_ )
				{
					this.animation.Play( "Run" );
				}
			}
			
			else if( !m_bRotateHeilcal )
			{
				if( FSM.currentStateFlag == BURGLARSTATE.RUN_ )
				{
					this.animation.Play( "Idle" );
				}
			}
		}
		
		get
		{
			return m_bRotateHeilcal; 
		}
	}

	IEnumerator SpeedUp( float fDelay )
	{
		yield return new WaitForSeconds( fDelay );
		SpeedUp();
	}

	/// <summary>
	/// Coin drops run first so they continue after death; a dead burglar only ticks its state
	/// machine.
	/// </summary>
	protected override void Update()
	{
		_UpdateCoinDrop();
		
		// 죽으면 딴 업데이트는 아무것도 안함.
		if( m_bDead == true )
		{
			m_FSM.Update();

			return;
		}
		
		// 지형 이동 포스 무브.
		bool	bEnable = m_MoveNode.UpdateForceMove();

		// UpdateForceMove returning true means a forced node move is still running, and all below
		// waits. After game over this runs only while the state flag differs from the enum's
		// default.
		if( bEnable == false )
		{
			// 게임 오버 되면힛 어빌리타 리턴
			if( m_bGameOver == false || m_FSM.currentStateFlag != default( BURGLARSTATE ) )
			{
				if( m_bHitAvailable == true )
				{
					Vector3 vCharPos = ChaseXZNode.GetChaseNode().transform.position;
					Vector3 vBurglarPos = transform.position;
					
					// Boosts when lower and at smaller z than the chase node; SpeedUp clears
					// m_bHitAvailable, so this fires once until the weight is back at 1.
					if( vBurglarPos.y < vCharPos.y && vBurglarPos.z < vCharPos.z )
					{
						animation.Play( "Run" );
						SpeedUp();
					}
				}

				// 도망 속도 업데이트.
				UpdateSpeed();

				// 헬리컬 뷰 모드일떄 회전 처리.
				_UpdateRotateHelical();
				
				
				// 스탯 인터페이스 상에서 뽑기.
				if( DDPartySystem.system.bIsStateControlAnimation == true )
					_CheckInstallBoobyTrap();

				m_FSM.Update();
			}
		}
	}

	/// <summary>
	/// Counts only in RUN_ and keeps, without resetting, time counted before other states
	/// interrupt: 3 s of running, a hit, then 1.5 s more reaches a 4.5 s limit.
	/// </summary>
	void _CheckInstallBoobyTrap()
	{
		if( m_bGameOver == true )
			return;
		
		if( m_FSM.currentState != null && m_FSM.currentStateFlag == BURGLARSTATE.RUN_ )
		{
			m_fBoobyDTime += Time.deltaTime;
			if( m_fBoobyDTime >= m_fInstallBoobyTime )
			{
				m_FSM.ChangeState( BURGLARSTATE.INSTALL_BOOBYTRAP_ );
				m_fBoobyDTime = 0;
			}
		}
	}

	/// <summary>
	/// Does nothing unless m_bBossGoldDrop is set. Pouch, gold, silver and bronze counts of 1, 2,
	/// 3, 4 give a 10-entry pool; zeroing the count starts _UpdateCoinDrop. Each coin removes one
	/// entry, so the pool needs at least numberOfCoin entries.
	/// </summary>
	public void StartCoinDrop()
	{
		if( m_bBossGoldDrop == false )
			return;

		DropCoinByType coinType = GetDropCoinType();
		
		m_iMaxCoin = coinType.numberOfCoin;
		m_CoinType_List.Clear();
		
		for( int i = 0 ; i < coinType.pouch  ; i++ )
		{
			m_CoinType_List.Add( COIN_TYPE.Pouch );
		}
		
		for( int i = 0 ; i < coinType.gold  ; i++ )
		{
			m_CoinType_List.Add( COIN_TYPE.Gold );
		}
		
		for( int i = 0 ; i < coinType.silver  ; i++ )
		{
			m_CoinType_List.Add( COIN_TYPE.Silver );
		}
		
		for( int i = 0 ; i < coinType.bronze  ; i++ )
		{
			m_CoinType_List.Add( COIN_TYPE.Bronze );
		}
		
		m_iCoinCount = 0;
		m_fCoinDropTimeCount = 0;
	}

	void _UpdateCoinDrop()
	{
		if( m_iMaxCoin == m_iCoinCount )
			return;
		
		if( m_bDead == false )
		m_fCoinDropTimeCount += Time.deltaTime;
		else
		m_fCoinDropTimeCount += m_fCoinDropTime/2f;
		
		// Alive, real time accumulates; dead, half the interval is added per frame, so with 0.1 s
		// a coin falls every third frame (0.05, 0.1, 0.15 > 0.1).
		if( m_fCoinDropTimeCount > m_fCoinDropTime )
		{
			// Integer Random.Range excludes the upper bound, so any remaining entry can be picked.
			int iIdx = Random.Range( 0 , m_CoinType_List.Count );

			COIN_TYPE coinType = m_CoinType_List[iIdx];
			m_CoinType_List.RemoveAt(iIdx);
			
			DDOBJECT_TYPE__ eObjectType = DDOBJECT_TYPE__.COIN_;
			switch( coinType )
			{
			case COIN_TYPE.Bronze:
				eObjectType = DDOBJECT_TYPE__.COIN_;
				break;
			case COIN_TYPE.Silver:
				eObjectType = DDOBJECT_TYPE__.COIN_SILVER_;
				break;
			case COIN_TYPE.Gold:
				eObjectType = DDOBJECT_TYPE__.COIN_GOLD_;
				break;
			case COIN_TYPE.Pouch:
				eObjectType = DDOBJECT_TYPE__.COIN_POUCH_;
				break;
			}
			m_iCoinCount++;
			m_fCoinDropTimeCount = 0;
			
			// Parented to the last helical transform so the coin moves with that level piece.
			Coin coin = DDObjectSpawner.PlaceObject( eObjectType , m_CoinGenPoint, Vector3.zero , VIEWMODE__.HELICAL_ ) as Coin;
			coin.transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();

			if( m_bDead == true)
				coin.ForceMagnetEff();
		}
	}
	
	/// <summary>
	/// Eases the weight back to 1 and re-enables hits on arrival. Above 1 it falls by
	/// (m_fSpeedUpScale - 1) * 1.5 per second: 1.5 drops at 0.75/s, back in about 0.67 s. Below 1
	/// it rises 0.075/s: 0.75 takes about 3.3 s.
	/// </summary>
	void UpdateSpeed()
	{
		if( m_fBurglarSpeedWeight > 1 )
		{
			m_fBurglarSpeedWeight -= Time.deltaTime * (m_fSpeedUpScale-1f) * 1.5f;
			if(  m_fBurglarSpeedWeight <= 1 )
			{
				m_fBurglarSpeedWeight = 1;
				m_bHitAvailable = true;
			}
		}
		else if ( m_fBurglarSpeedWeight < 1 )
		{
			m_fBurglarSpeedWeight += Time.deltaTime * 0.075f;
			if( m_fBurglarSpeedWeight >= 1 )
			{
				m_fBurglarSpeedWeight = 1;
				m_bHitAvailable = true;
			}
		}
		else
		{
			m_bHitAvailable = true;
		}
	}

	/// <summary>
	/// fScale sets climb and turn speed together. Rotating, normal 1, helical 1 and weight 1.5 give
	/// 0.5; at weight 1 with equal speeds it is 0 and the burglar holds still. m_bHelicalEnd forces
	/// 2.
	/// </summary>
	void _UpdateRotateHelical()
	{
		float fScale = 0;
		float fNormalHelicalSpeed = ViewModeManager.GetManager().m_State_Helical.fNormalSpeedScale;

		if( bRotateHelical )
		{
			float fHelicalSpeed = ViewModeManager.fHelicalRotateSpeedScale;
			
			fScale = fNormalHelicalSpeed - fHelicalSpeed + m_fBurglarSpeedWeight - 1;

			if( m_bHelicalEnd )
			fScale = 2;

		}

		// Jumping while not rotating moves at the normal helical speed; otherwise the active
		// character's death stops rotation and its return restarts it.
		if( FSM.GetCurrentState() != null && !bRotateHelical && fScale == 0 && FSM.currentStateFlag == BURGLARSTATE.JUMP_ )
		{
			fScale = fNormalHelicalSpeed;
		}
		else if( DDPartySystem.system.activeCharacter.isDead == true )
		{
			m_bRotateStop_CharDead = true;
			bRotateHelical = false;
		}
		else if( m_bRotateStop_CharDead && !DDPartySystem.system.activeCharacter.isDead  )
		{
			m_bRotateStop_CharDead = false;
			bRotateHelical = true;
		}
		
		if( fScale == 0 )
			return;

		// At scale 1 it climbs st_fDistanceY/4 and turns 90 degrees per second, so one full turn
		// takes 4 s and rises one st_fDistanceY.
		float fHeight = LevelData.st_fDistanceY * 0.25f *  Time.smoothDeltaTime * fScale;
		transform.position = m_vOriginPos;
		transform.Translate( Vector3.up * fHeight );
		
		m_vRotatePoint = m_vRotateAxis;
		// Pivot at the burglar's own height, so RotateAround moves it only horizontally.
		m_vRotatePoint.y = transform.position.y;
		transform.RotateAround( m_vRotatePoint , Vector3.up , -90 * Time.smoothDeltaTime * fScale );
		
		m_vOriginPos = transform.position;

	}

	public bool bHitAvailable
	{
		get
		{
			return m_bHitAvailable;
		}
	}

	void SpeedUp()
	{
		m_fBurglarSpeedWeight = m_fSpeedUpScale;
		m_bHitAvailable = false;
	}

	/// <summary>
	/// Ignored during a boost, so a jump never cancels the speed-up.
	/// </summary>
	public void SpeedDownAtJump()
	{
		if( m_bHitAvailable == false )
			return;
		m_fBurglarSpeedWeight = 0.75f;
	}

	/// <summary>
	/// Damage and the HUD update come before any checks, so melee hits blocked during a boost still
	/// cost HP. HP at 0 or below, or any hit after the helical end, kills it and starts the coin
	/// drop.
	/// </summary>
	protected override void _ProcessHit()
	{		
		if( m_bDead == true )
		return;
		
		m_iCurrentHp -= GetHitDamage();
		
		HUD_BossStatePanel.instance.OnHitTarget_BossMode( this );
		
		// 패배.
		if( m_iCurrentHp <= 0 || m_bHelicalEnd )
		{
			m_SlashEffCaller.Play();
			FSM.ChangeState( BURGLARSTATE.DEAD_ , CHANGESTATEMODE_.NOW_ );
			animation.Play( "Hit" );
			StartCoinDrop();
			return;
		}
		
		// Melee makes it jump and speed up; other hits drop coins and play a hit reaction,
		// cross-fading instead of leaving JUMP_ when already jumping.
		if( m_attData.bMeleeAttack )
		{
			if( m_bHitAvailable == false )
				return;

			m_SlashEffCaller.Play();
			FSM.ChangeState( BURGLARSTATE.JUMP_ , CHANGESTATEMODE_.NOW_ );
			m_State_Jump.StartCoinDrop();
			animation.Play( "Hit" );
			animation.PlayQueued( "Hit" );
			
			SpeedUp();
		}
		else
		{
			StartCoinDrop();
			if( FSM.currentStateFlag == BURGLARSTATE.JUMP_ )
			{
				animation.CrossFade( "Hit" , 0.1f );
				m_State_Jump.m_bHit = true;
			}
			else
			{
				FSM.ChangeState( BURGLARSTATE.HIT_ );
			}
			
			m_SlashSmallEffectCaller.Play();
		}
	}

	public override UnityEngine.Transform GetHitEffectPoint()
	{
		return m_EffectPoint;
	}

	public override Vector3 floatingTextOffset{ get{ return m_vFloatingTextOffset; } }
}
