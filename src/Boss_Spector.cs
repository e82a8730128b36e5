/*
 * Runs the Spector boss fight through a state machine that holds nine registered states and is
 * updated each frame, while each hit maps the HP ratio to a phase from 1 to 4. Time spent in Idle
 * and Hit adds up in m_fPhaseIdleDTime. Once that time passes the current phase's limit,
 * CheckActionToPhase sends the boss to Return and records which attack Return should start next.
 * The state objects read and write this component's public fields, and the boss is parented to the
 * chase node or unparented to switch their localPosition moves between hero-relative and world
 * space. Each placement runs _Reset, which restores the phase, the timer and the events.
 */
using UnityEngine;

public class Boss_Spector : Boss {
	
	public static Boss_Spector st_Boss = null ;
	
	public FSM<Boss_Spector,BOSSSPECTORSTATE_> FSM				{get{return m_FSM;}}
	
	private FSM<Boss_Spector,BOSSSPECTORSTATE_>	m_FSM ;	
	
	//===== 이펙트 관련 ======
	public Transform m_MeleeWarningEffPoint ;
	
	public void OnDeactive() {
		_OnDeactive();
	}
	
	private float m_fPhaseIdleDTime ;		// 대기 시간 타이머 처리 간격
	
	/// <summary>
	/// Range 1–4. It is recomputed on every non-lethal hit and selects both the idle time limit and
	/// the next attack.
	/// </summary>
	protected int m_iPhase = 1 ;		// 현재 페이즈
	
	// 체력에 따라 페이즈 전환 시킴 1-3 페이즈는 같은 페이즈
	public int m_iPhase2HpPercentage = 80 ;
	public int m_iPhase3HpPercentage = 50 ;
	public int m_iPhase4HpPercentage = 20 ;
	public int m_iLowHpPercentage = 10 ;
	/// <summary>
	/// Together with m_iLowHpEvent: 0 means not triggered, 1 means pending (set by
	/// _CheckChangePhase), and 2 means consumed by CheckActionToPhase, which then picks Whirlwind
	/// exactly once.
	/// </summary>
	private int m_iPhase4BeginEvent;
	private int m_iLowHpEvent;
	
	public float m_fDistanceToHero = 10;
	public Transform m_BlockSpawnPoint;
	private bool m_bNextAction_IdleMeleeReady = false;
	
	public float m_fPhaseIdle1Time = 10;
	public float m_fPhaseIdle2Time = 10;
	public float m_fPhaseIdle3Time = 10;
	public float m_fPhaseIdle4Time = 10;
	
	//--- 각 상태의 객체 
	public StateSpector_Appear		m_State_Appear		= new StateSpector_Appear();
	public StateSpector_Idle		m_State_Idle		= new StateSpector_Idle();
	public StateSpector_Hit			m_State_Hit			= new StateSpector_Hit();
	
	public StateSpector_Return		m_State_Return		= new StateSpector_Return();
	public StateSpector_IceBurst	m_State_IceBurst	= new StateSpector_IceBurst();
	public StateSpector_IceMissile	m_State_IceMissile	= new StateSpector_IceMissile();
	public StateSpector_MeleeRush	m_State_MeleeRush	= new StateSpector_MeleeRush();
	public StateSpector_Whirlwind	m_State_Whirlwind	= new StateSpector_Whirlwind();
	public StateSpector_Clear		m_State_Clear		= new StateSpector_Clear();
	
	public string m_strMeleeHitEffName = "Ef_SlashHitLarge";
	private DDEffectCaller m_MeleeHitEffCaller = new DDEffectCaller();
	
	public float m_fIceBurstDamageRate = 1;
	public float m_fIceMissileDamageRate = 1;
	
	public override void InitObject() {
		base.InitObject();
		
		_InitBossState();
		
		m_MeleeHitEffCaller.InitEffectCaller( m_strMeleeHitEffName, EFFECTCALLTYPE_.ATTACH_ );
		DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.SPECTOR_BARICATE_CATACOMB_);
		st_Boss = this ;
	}
	
	void OnDestroy() {
	    m_FSM.OnDestroyEntity();
		if(m_MeleeHitEffCaller != null) {
			m_MeleeHitEffCaller.UnloadEffect();
		}
	}
	
	protected void _InitBossState() {
		m_FSM = new FSM<Boss_Spector, BOSSSPECTORSTATE_>( this ) ;
		
		m_FSM.RegisterState(m_State_Appear) ;
		m_FSM.RegisterState(m_State_Idle) ;
		m_FSM.RegisterState(m_State_Hit) ;
		m_FSM.RegisterState(m_State_Return) ;
		m_FSM.RegisterState(m_State_IceBurst) ;
		m_FSM.RegisterState(m_State_IceMissile) ;
		m_FSM.RegisterState(m_State_MeleeRush) ;
		m_FSM.RegisterState(m_State_Whirlwind) ;
		m_FSM.RegisterState(m_State_Clear);
	}
	
	public override void SetBossProperty(int[] property)
	{
	}
	
	public override void PlaceObj( Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode )
	{
		base.PlaceObj(refTransform, vOffset, deactiveMode);
		
		_Reset();
		SetBossProperty( DDGameManager.instance.bossProperty ) ;
	}
	
	private void _Reset() {
		m_iPhase = 1 ;
		
		m_fPhaseIdleDTime = 0 ;
		
		m_bAttackMonster = false;
		m_iLowHpEvent = 0;
		m_iPhase4BeginEvent = 0;
		
		FSM.ChangeState(BOSSSPECTORSTATE_.Appear);
		// The phase 3 rotation lives on the Return state object, so it must be cleared here or a
		// new fight would resume mid-cycle.
		m_State_Return.m_iPhase3Action = 0;
	}
	
	void OnTriggerEnter( Collider refColl ) {
		if(!m_bAttackMonster) {
			return;
		}
		if(refColl.CompareTag("MONSTER_FORWARD")) {
			Monster_Normal monNormal = refColl.GetComponent<Monster_Normal>();
			
			if(monNormal != null) {
				monNormal.FlyMonsterSide( transform.position ) ;
			}
		}
	}
	
	protected override void Update () {
		base.Update();
		// The state machine updates first, then idle time is added, and only a boss still in Idle
		// tests whether its phase time limit has run out.
		m_FSM.Update() ;
		
		_AccureIdleTime();
		
		if(m_FSM.currentStateFlag == BOSSSPECTORSTATE_.Idle) {
			CheckActionToPhase();
		}
	}
	
	/// <summary>
	/// Returns true and resets the timer once the accumulated time exceeds the current phase's
	/// limit. With the defaults, phase 1 fires after a little over 10 s.
	/// </summary>
	private bool _CheckNextPhaseTime() {
		float fTargetTime = 0;
		
		switch(m_iPhase) {
		case 1: fTargetTime = m_fPhaseIdle1Time;	break;
		case 2: fTargetTime = m_fPhaseIdle2Time;	break;
		case 3: fTargetTime = m_fPhaseIdle3Time;	break;
		case 4: fTargetTime = m_fPhaseIdle4Time;	break;
		}
		
		if(m_fPhaseIdleDTime > fTargetTime) {
			m_fPhaseIdleDTime = 0;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Return.BeginState resets m_NextState to State_Max, so the choice is written after the change
	/// call. Phase 3 writes nothing and leaves Return to use its own rotation. When the limit is
	/// not reached, a caller outside Idle, such as Hit once its push ends, is sent back to Idle.
	/// </summary>
	public void CheckActionToPhase() {
		if(_CheckNextPhaseTime()) {
			FSM.ChangeState(BOSSSPECTORSTATE_.Return, CHANGESTATEMODE_.NOW_);
			switch(m_iPhase) {
			case 1:
				m_State_Return.m_NextState = BOSSSPECTORSTATE_.IceBurst;
				break;
			case 2:
				m_State_Return.m_NextState = BOSSSPECTORSTATE_.IceMissile;
				break;
			case 3:
				break;
			case 4:
				// The phase 4 begin event and the low HP event each force one Whirlwind. If both
				// are pending, the begin event is served first and the low HP event on a later
				// cycle.
				if(m_iPhase4BeginEvent == 1) {
					m_iPhase4BeginEvent = 2;
					m_State_Return.m_NextState = BOSSSPECTORSTATE_.Whirlwind;
				} else if(m_iLowHpEvent == 1) {
					m_iLowHpEvent = 2;
					m_State_Return.m_NextState = BOSSSPECTORSTATE_.Whirlwind;
				} else {
					m_State_Return.m_NextState = BOSSSPECTORSTATE_.MeleeRush;
				}
				break;
			}
		} else {
			if(m_FSM.currentStateFlag != BOSSSPECTORSTATE_.Idle) {
				FSM.ChangeState(BOSSSPECTORSTATE_.Idle);
			}
		}
	}
	
	private void _AccureIdleTime() {
		if((this.FSM.currentStateFlag == BOSSSPECTORSTATE_.Idle) || (this.FSM.currentStateFlag == BOSSSPECTORSTATE_.Hit)) {
			m_fPhaseIdleDTime += Time.deltaTime;
		}
	}
	
	public int iPhase {
		get {
			return m_iPhase;
		}
	}
	
	public override Transform GetHitEffectPoint()
	{
		return transform;
	}
	
	/// <summary>
	/// Parenting makes localPosition relative to the chase node. Return and MeleeRush lerp
	/// localPosition, so they depend on the boss being attached while they run.
	/// </summary>
	public void AttachPositionToHero( bool bAttach ) {
		if(bAttach) {
			transform.parent = ChaseXZNode.GetChaseNode().transform;
		} else {
			transform.parent = null;
		}
	}
	
	/// <summary>
	/// A knockback during Hit does not restart the state, so its push force carries on. It only
	/// replays Dead followed by Run.
	/// </summary>
	protected override void _ProcessKnockbackHit() {
		if(m_FSM.currentStateFlag != BOSSSPECTORSTATE_.Hit) {
			m_FSM.ChangeState(BOSSSPECTORSTATE_.Hit, CHANGESTATEMODE_.NOW_ );
		} else {
			animation.Play("Dead");
			animation.PlayQueued("Run");
		}
		
		CallMeleeEffect();
	}
	
	public void CallMeleeEffect() {
		m_MeleeHitEffCaller.Play(m_MeleeWarningEffPoint);
	}
	
	protected override void _ProcessHit()
	{
		if(m_bDead) {
			return;
		}
		
		base._ProcessHit();
		
		HUD_BossStatePanel.instance.OnHitTarget_BossMode( this ) ;
		
		if(m_iCurrentHp <= 0) {
			m_FSM.ChangeState(BOSSSPECTORSTATE_.Clear);
			return;
		}
		
		_CheckChangePhase();
	}
	
	private void _CheckChangePhase() {
		// Example with max HP 1000: 700 left gives 70, which is not above 80 but is above 50, so
		// phase 2. 150 left gives phase 4 and raises the begin event. 50 left raises the low HP
		// event. The comparisons are strict, so exactly 80 is already phase 2.
		float fNowHpRate = ((float)m_iCurrentHp / (float)m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp)) * 100f;
		
		if(m_iPhase2HpPercentage < fNowHpRate) {
			m_iPhase = 1;
		} else if(m_iPhase3HpPercentage < fNowHpRate) {
			m_iPhase = 2;
		} else if(m_iPhase4HpPercentage < fNowHpRate) {
			m_iPhase = 3;
		} else if(m_iLowHpPercentage < fNowHpRate) {
			if(m_iPhase4BeginEvent == 0) {
				m_iPhase4BeginEvent = 1;
			}
			m_iPhase = 4;
		} else {
			if(m_iLowHpEvent == 0) {
				m_iLowHpEvent = 1;
			}
			m_iPhase = 4;
		}
	}
	
	void AniEvent_ReadyBlockSpawnEnd() {
		animation.CrossFade("Spawn",0.2f);
	}
	
	void AniEvent_BlockSpawn() {
		Baricate_Boss bari =
		DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.SPECTOR_BARICATE_CATACOMB_, m_BlockSpawnPoint, VIEWMODE__.BOSS_) as Baricate_Boss ;
		bari.SetDamage((int)(m_fIceBurstDamageRate * m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack)));
	}
	
	public void AniEvent_CheckSpawnMonsterPhase() {
		if(m_FSM.currentStateFlag != BOSSSPECTORSTATE_.Idle) {
			return;
		}
		
		_DelaySpawn();
	}
	
	private void _DelaySpawn() {
		// Within 6 units ahead of the party, the boss runs and queues one melee trigger 2 s later.
		// Invoke finds the method by name, so renaming the method breaks this. Farther away, the
		// boss plays the block spawn wind-up.
		if(transform.position.z < (DDPartySystem.system.transform.position.z + 6)) {
			m_State_Idle.ChangeSpawnMonsterPhase(false);
			
			if(!m_bNextAction_IdleMeleeReady) {
				Invoke("_NextAction_IdleMelee", 2f);
				m_bNextAction_IdleMeleeReady = true;
			}
		} else {
			m_State_Idle.ChangeSpawnMonsterPhase(true);
		}
	}
	
	/// <summary>
	/// Rechecks state and distance after the delay. Setting the timer to 9999 exceeds every phase
	/// limit, so Return starts at once.
	/// </summary>
	void _NextAction_IdleMelee() {
		m_bNextAction_IdleMeleeReady = false;
		
		if(m_FSM.currentStateFlag != BOSSSPECTORSTATE_.Idle) {
			return;
		}
		
		if(transform.position.z < (DDPartySystem.system.transform.position.z + 6)) {
			m_fPhaseIdleDTime = 9999;
			CheckActionToPhase();
		}
	}
}
