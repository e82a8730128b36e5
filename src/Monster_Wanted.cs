/*
 * Runs a wanted or boss monster with its own state machine of eight states, which InitObject
 * creates and registers. Update advances that machine unless the game is over, then steps a timed
 * model rotation and a hand-integrated jump. PlaceObj resets the monster to Idle and applies the
 * boss property array that tunes the run, attack and aim states and the damage rates. _ProcessHit
 * lowers HP and chooses death, the Hit state or a brief flinch that slows the run. Shooting takes
 * two steps: ReadyShoot schedules Delay_Shoot with Invoke, and Delay_Shoot fires a spear bullet
 * only if the monster is still attacking.
 */
using UnityEngine;
using System.Collections;

public class Monster_Wanted : Monster, IJumpAble
{
	public Transform m_HitEffectPoint;

	public ParticleSystem m_DragParticle;
	public ParticleSystem m_DragParticle2;

	
	/// <summary>
	/// Created in _InitStates, so InitObject must run before Update, PlaceObj or OnDestroy use it.
	/// </summary>
	protected FSM<Monster_Wanted, MONSTERWTDSTATE_> m_FSM;
	
	#region State
	
	public StateMonWtd_Idle 			m_State_Idle 		= new StateMonWtd_Idle();
	public StateMonWtd_Hit 				m_State_Hit 		= new StateMonWtd_Hit();
	public StateMonWtd_Dead 			m_State_Dead 		= new StateMonWtd_Dead();
	public StateMonWtd_Run 				m_State_Run 		= new StateMonWtd_Run();
	public StateMonWtd_Attack 			m_State_Attack		= new StateMonWtd_Attack();
	public StateMonWtd_AimAttack 		m_State_AimAttack 	= new StateMonWtd_AimAttack();
	public StateMonWtd_Grueling 		m_State_Grueling 	= new StateMonWtd_Grueling();
	public StateMonWtd_Fall				m_State_Fall 		= new StateMonWtd_Fall();

	#endregion
	
	
	#region Growing
	
	/// <summary>
	/// Growth scales the model from 1 to 1.5 over this many seconds.
	/// </summary>
	private float m_fGrowingMaxTime = 1.0f;
	private float m_fGrowingTime;
	private float t_fScale;
	private Vector3 t_vGrowingScale = Vector3.zero;

	#endregion


	#region Rotate
	
	private bool m_bRotating;
	private bool m_bRotateDirForward;
	private float m_fRotateTime;
	private float m_fRotateMaxTime = 0.7f;
	private float m_fRotateSpeed = 1.0f;
	private Quaternion m_qtStartRotation;
	private Quaternion m_qtForwardRotation;
	private Quaternion m_qtBackwardRotation;
	/// <summary>
	/// Fields starting with t_ are scratch values that are overwritten on every use.
	/// </summary>
	private float t_fRotateT;
	
	public Transform m_RotatePivot;
	
	#endregion


	#region Jump
	
	private float m_fGravityForce = 35.0f;
	private bool t_bCheckDirLeft;
	/// <summary>
	/// Recorded at placement and again at each jump start. A jump lands back at this y.
	/// </summary>
	private float m_fGroundHeight;
	private bool m_bJumping;
	private float m_fJumpForce;
	private Vector3 t_vPos;

	/// <summary>
	/// Set from property[6]. When false, Jump is refused during the Attack state.
	/// </summary>
	private bool m_bJumpAble_AttackState = true;
	#endregion


	#region Dead
	
	[HideInInspector] public bool m_bHeavyHit;

	#endregion
	
	
	
	#region Shoot
	
	public Transform m_WeaponPoint;
	public AudioClip m_ShootSnd;

	private bool m_bAim;

	public AttackData m_BulletAttackData;

	#endregion
	
	
	#region WantedIcon
	
	public GameObject m_WantedIcon;
	
	#endregion


	#region Effect

	private Vector3 m_vCoinOffset 			= new Vector3(0, 1, 0);

	public string m_strSmallHitEffName 		= "Ef_SlashHitSmall";
	public string m_strShootEffName 		= "Ef_ShotArow";
	public string m_strTiredEffName 		= "Ef_Tired";
	
	private DDEffectCaller m_SmallHitEffCaller = new DDEffectCaller();
	private DDEffectCaller m_ShootEffCaller = new DDEffectCaller();
	/// <summary>
	/// Turns the shot effect 180 degrees about Y after it is played.
	/// </summary>
	private Quaternion m_qtShootEffRotation = Quaternion.Euler(0, 180, 0);
	private DDEffectCaller m_TiredEffCaller = new DDEffectCaller();
	
	#endregion

	/// <summary>
	/// Delay in seconds between ReadyShoot and the bullet leaving.
	/// </summary>
	private float m_fAniShootTime = 0.2f;


	/// <summary>
	/// The damage multipliers here are defaults that SetBossProperty replaces with property[7] and
	/// property[8].
	/// </summary>
	private float m_fAttackDamageRate = 1.0f;
	private float m_fAimAttackDamageRate = 1.5f;
	
	public bool isMoveDirLeft
	{
		get
		{
			return m_State_Run.m_bXMoveDirLeft;
		}
	}
	
	public Vector3 position
	{
		get
		{
			return this.transform.position;
		}
	}
	
	public override Transform GetHitEffectPoint()
	{
		return m_HitEffectPoint;
	}

	/// <summary>
	/// Order matters here. The monster is placed first, so the ground height is read at its new
	/// position. Then it resets to Idle, the scale set by growing is undone, the model turns
	/// forward, and the icon and boss tuning are applied.
	/// </summary>
	public override void PlaceObj( Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode )
	{
		base.PlaceObj( refTransform, vOffset, deactiveMode );

		m_FSM.ChangeState(MONSTERWTDSTATE_.Idle);

		transform.localScale = Vector3.one;

		RotateModel(false);

		m_fGroundHeight = this.transform.position.y;


		_ControlWantedIcon();
		
		this.SetBossProperty(MonoSingleton<DDGameManager>.instance.bossProperty);
	}

	/// <summary>
	/// Needs at least nine entries. Indices 0, 1, 3, 5, 7 and 8 are hundredths (150 becomes 1.5),
	/// indices 2 and 4 are used as given, and index 6 equal to 1 allows jumping while attacking.
	/// </summary>
	public override void SetBossProperty(int[] property)
	{
		m_State_Run.m_fShootMaxTime = property[0] * 0.01f;
		
		m_State_Attack.m_fShootTerm = property[1] * 0.01f;
		m_State_Attack.m_iNumberOfShoot = property[2];
		m_State_Attack.m_fTiredTime = property[3] * 0.01f;
		
		m_State_Run.m_iAimAttackRate = property[4];
		m_State_AimAttack.m_fTiredTime = property[5] * 0.01f;
		
		m_bJumpAble_AttackState = (property[6] == 1);

		m_fAttackDamageRate = property[7] * 0.01f;
		m_fAimAttackDamageRate = property[8] * 0.01f;
	}
	
	
	public void CallTiredEffCaller()
	{
		m_TiredEffCaller.Play(m_HitEffectPoint);
	}
	
	public override void InitObject()
	{
		base.InitObject();

		_InitStates();

		m_qtForwardRotation = Quaternion.Euler(0, 0, 0);
		m_qtBackwardRotation = Quaternion.Euler(0, 180, 0);


		m_SmallHitEffCaller.InitEffectCaller(m_strSmallHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
		m_ShootEffCaller.InitEffectCaller(m_strShootEffName, EFFECTCALLTYPE_.ROOT_, null);
		
		// These flags mark every bullet as a non-critical ranged monster attack.
		m_BulletAttackData.bCharacterAttack = false;
		m_BulletAttackData.bCritical = false;
		m_BulletAttackData.bMeleeAttack = false;
		m_BulletAttackData.fAddKnockbackForce = -1;


		m_TiredEffCaller.InitEffectCaller(m_strTiredEffName, EFFECTCALLTYPE_.ATTACH_, null);

		// Preloads both spear types that Shoot places.
		DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.SPEAR_MONSTER_);
		DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.SPEAR_MONSTER_2_);
	}
	
	void OnDestroy()
	{
		// Lets the state machine pass the destroy call on to its states.
		m_FSM.OnDestroyEntity();
		
		if( m_SmallHitEffCaller != null )
		{
			m_SmallHitEffCaller.UnloadEffect();
		}
		
		if( m_ShootEffCaller != null )
		{
			m_ShootEffCaller.UnloadEffect();
		}
		
		if( m_TiredEffCaller != null )
		{
			m_TiredEffCaller.UnloadEffect();
		}
	}
	
	public FSM<Monster_Wanted, MONSTERWTDSTATE_> FSM
	{
		get
		{
			return m_FSM; 
		}
	}
	
	/// <summary>
	/// Virtual, so a derived class can register a different set of states.
	/// </summary>
	protected virtual void _InitStates()
	{
		m_FSM = new FSM<Monster_Wanted, MONSTERWTDSTATE_>(this);
		m_FSM.RegisterState(m_State_Idle);
		m_FSM.RegisterState(m_State_Hit);
		m_FSM.RegisterState(m_State_Dead);
		m_FSM.RegisterState(m_State_Run);
		m_FSM.RegisterState(m_State_Attack);
		m_FSM.RegisterState(m_State_AimAttack);
		m_FSM.RegisterState(m_State_Grueling);
		m_FSM.RegisterState(m_State_Fall);
	}
	
	public void StartGrowing()
	{
		this.StartCoroutine(_Growing());
	}

	/// <summary>
	/// Scale = elapsed/1.0 × 0.5 + 1, so it is 1.25 at 0.5 s. The last frame can overshoot
	/// slightly, so the scale is snapped to exactly 1.5 before switching to Run. GameOver's
	/// StopAllCoroutines cancels the growth.
	/// </summary>
	IEnumerator _Growing()
	{
		m_fGrowingTime = 0.0f;
		
		while( m_fGrowingTime <= m_fGrowingMaxTime )
		{
			m_fGrowingTime += Time.deltaTime;
			
			t_fScale = (m_fGrowingTime / m_fGrowingMaxTime) * 0.5f + 1.0f;

			t_vGrowingScale.x = t_fScale;
			t_vGrowingScale.y = t_fScale;
			t_vGrowingScale.z = t_fScale;

			transform.localScale = t_vGrowingScale;
			
			yield return null;
		}

		t_vGrowingScale.x = 1.5f;
		t_vGrowingScale.y = 1.5f;
		t_vGrowingScale.z = 1.5f;
		
		transform.localScale = t_vGrowingScale;
		
		this.FSM.ChangeState(MONSTERWTDSTATE_.Run);
	}
	
	/// <summary>
	/// The one-argument overload resets the speed to 1, so the speed is set after calling it. The
	/// speed still takes effect when that call returns early.
	/// </summary>
	public void RotateModel(bool bForward, float fSpeed)
	{
		RotateModel(bForward);
		
		m_fRotateSpeed = fSpeed;
	}
	
	/// <summary>
	/// A request for the direction already being turned to is ignored, so the turn does not restart
	/// from its current pose.
	/// </summary>
	public void RotateModel(bool bForward)
	{
		if( m_bRotateDirForward == bForward && m_bRotating == true )
		{
			return;
		}
		
		m_bRotating = true;
		
		m_bRotateDirForward = bForward;
		
		m_fRotateTime = 0.0f;
		
		m_qtStartRotation = transform.rotation;
		
		m_fRotateSpeed = 1.0f;
	}

	/// <summary>
	/// Routes every animation call on this monster to the rotate pivot's Animation component.
	/// </summary>
	public Animation animation
	{
		get { return m_RotatePivot.animation; }
	}
	
	void _UpdateRotateModel()
	{
		if( m_bRotating == false )
		{
			return;
		}
		
		// The speed scales the clock, so at speed 2 the 0.7 s turn takes 0.35 s.
		m_fRotateTime += (Time.deltaTime * m_fRotateSpeed);
		
		t_fRotateT = m_fRotateTime / m_fRotateMaxTime;
		
		if( m_fRotateTime >= m_fRotateMaxTime )
		{
			m_fRotateTime = m_fRotateMaxTime;
			t_fRotateT = 1.0f;
			m_bRotating = false;
		}
		
		m_RotatePivot.transform.rotation = Quaternion.Lerp( m_qtStartRotation, m_bRotateDirForward ? m_qtForwardRotation : m_qtBackwardRotation, t_fRotateT );
	}
	
	void OnTriggerEnter( Collider refColl )
	{
		if( refColl.CompareTag("MONSTER_FORWARD") == true )
		{
			// Sets the run state's left flag to whether the touched forward monster lies at
			// greater x, flipping the flag only when it differs.
			t_bCheckDirLeft = (refColl.gameObject.transform.position.x > this.transform.position.x);
			if( t_bCheckDirLeft != m_State_Run.m_bXMoveDirLeft ) 
			{
				m_State_Run.m_bXMoveDirLeft ^= true;
			}
		}
	}

	public void OnDeactive()
	{
		m_DragParticle.Stop();
		m_DragParticle2.Stop();

		_OnDeactive();
	}

	/// <summary>
	/// Dead monsters stay as they are. Otherwise the monster replays its animation, runs again and
	/// clears the game-over flag so that Update resumes the state machine.
	/// </summary>
	public override void Regame()
	{
		if( m_bDead == true ) 
		{
			return;
		}

		this.animation.Play();

		m_FSM.ChangeState(MONSTERWTDSTATE_.Run);
		
		m_bGameOver = false;
	}
	
	public override void GameOver( bool bGameClear )
	{
		if( m_bDead == true )
		{
			return;
		}
		
		// A cleared game plays "Common_discouraged" and a lost game plays "Happy", each only if
		// the clip exists.
		string	strName = bGameClear ? "Common_discouraged" : "Happy";
		
		AnimationClip	refClip = this.animation.GetClip( strName );

		if( refClip != null )
		{
			this.animation.Stop();
			
			this.animation.CrossFade( strName, 0.5f );
		}
		
		this.StopAllCoroutines();
		
		// Halts the state machine in Update, while the rotation and the jump keep stepping.
		m_bGameOver = true;
	}

	protected override void Update()
	{
		if( m_bGameOver == false )
		{
			m_FSM.Update();
		}
		
		_UpdateRotateModel();
		
		this._UpdateJump();

		// Forces the run clip back to normal speed on every frame.
		animation["Run"].speed = 1.0f;
	}
	
	#region IJumpAble

	public bool	bJumping
	{
		get
		{
			return m_bJumping;
		}
	}
	
	// 점프는 호출 될 수 있는 조건이 몇가지 있다.
	// Run, Attack( 공격 중에는 점프 가능 OR 불가능이 몬스타 마다 다를 수 있다.)
	public void Jump( float fJumpPower )
	{
		// Jumps are only accepted in Run, in Attack when m_bJumpAble_AttackState is set, and in
		// AimAttack while that state's m_bRunning is true.
		if( this.FSM.currentStateFlag != MONSTERWTDSTATE_.Run && this.FSM.currentStateFlag != MONSTERWTDSTATE_.Attack &&
		    this.FSM.currentStateFlag != MONSTERWTDSTATE_.AimAttack )
        {
            return;
        }

		if (this.FSM.currentStateFlag == MONSTERWTDSTATE_.Attack && !m_bJumpAble_AttackState)
		{
			return;
		}

		if (this.FSM.currentStateFlag == MONSTERWTDSTATE_.AimAttack && !m_State_AimAttack.m_bRunning)
		{
			return;
		}
		
		
		if( m_bJumping == true ) 
		{
			return;
		}
		
		m_fGroundHeight = this.transform.position.y;
		
		m_bJumping = true;
		
		// Starting speed is 9.7 × power. With power 1 and gravity 35, the rise lasts about 0.28 s,
		// peaks about 1.34 units up, and the monster lands after about 0.55 s.
		m_fJumpForce = 9.7f * fJumpPower;
	}
	
	void _UpdateJump()
	{
		if( m_bJumping == false )
		{
			return;
		}
		
		t_vPos = transform.position;
		// Moves with the speed from before this frame's gravity step, then lowers the speed by
		// gravity.
		t_vPos.y += m_fJumpForce * Time.deltaTime;
		
		m_fJumpForce -= (m_fGravityForce * Time.deltaTime);
		
		
		// Landing snaps the monster to the ground height, ends the jump and halves the run speed.
		if( t_vPos.y < m_fGroundHeight )
		{
			t_vPos.y = m_fGroundHeight;
			
			m_bJumping = false;
			
			_RunSpeedDown( 0.5f );
		}
		
		transform.position = t_vPos;
	}
	
	void _RunSpeedDown( float fRunSpeedScale )
	{
		if( this.FSM.currentStateFlag == MONSTERWTDSTATE_.Run &&
			m_State_Run.m_fZModifiedZMoveSpeed > fRunSpeedScale		)
		{
			// Sets the modified speed to the factor times the base speed. For example, with a base
			// of 10 and a factor of 0.5 it becomes 5. This only happens during Run.
			m_State_Run.m_fZModifiedZMoveSpeed = fRunSpeedScale * m_State_Run.m_fZMoveSpeed;
		}
	}

	/// <summary>
	/// Called by name through Invoke from _ProcessHit. It only restores the run clip if the monster
	/// is still running.
	/// </summary>
	void _ReturnRunAni()
	{
		if( this.FSM.currentStateFlag == MONSTERWTDSTATE_.Run )
		{
			animation.Stop();
			
			animation.CrossFade( "Run", 0.2f );
		}
	}
	
	#endregion
	
	protected override void _ProcessHit()
	{
		if( m_bDead == true )
		{
			return;
		}

		// A monster in Idle, such as one that has been placed but has not started, takes no
		// damage.
		if( this.FSM.currentStateFlag == MONSTERWTDSTATE_.Idle )
		{
			return;
		}
		
		m_iCurrentHp -= GetHitDamage();
		
		if( m_iCurrentHp <= 0 )
		{
			m_FSM.ChangeState(MONSTERWTDSTATE_.Dead);
		}
		else
		{
			if( IsHitMeleeAttack() == true )
			{
				// A melee hit that leaves HP above zero interrupts at once into the Hit state.
				m_FSM.ChangeState(MONSTERWTDSTATE_.Hit, CHANGESTATEMODE_.NOW_);
			}
			else if( this.FSM.currentStateFlag == MONSTERWTDSTATE_.Run )
			{
				animation.Play("Hit");
				animation["Hit"].speed = 1;
				
				// A ranged hit while running flinches without leaving Run. The clip goes back to
				// running after a third of its length, and the run slows to 0.7.
				Invoke("_ReturnRunAni", animation["Hit"].length / 3);
				m_SmallHitEffCaller.Play(m_HitEffectPoint);

				_RunSpeedDown( 0.7f );
			}
		}

		if (m_bBossGoldDrop)
		{
			// Drops coins on every hit when gold drop is enabled. The last argument tells the drop
			// whether this hit killed the monster.
			ItemDropper.instance.DropCoin_FlyToMagnet (transform.position + m_vCoinOffset, 0.8f, GetDropCoinType (), DDPartySystem.system.transform.position.y,  m_iCurrentHp <= 0);
		}


		if( IsHitMeleeAttack() == true )
		{
			// Every melee hit reverses the run direction, including a killing blow.
			m_State_Run.m_bXMoveDirLeft ^= true;
		}

		HUD_BossStatePanel.instance.OnHitTarget_BossMode (this);
	}

	public void ReadyShoot()
	{
		m_bAim = false;
		
		Invoke( "Delay_Shoot", m_fAniShootTime ); /*	총알 나가는 타이밍과 맞춘다. */
	}
	
	/// <summary>
	/// Always turns aiming on after the base overload clears it, whatever argument is passed.
	/// </summary>
	public void ReadyShoot( bool bAim )
	{
		ReadyShoot();
		m_bAim = true;
    }

	public void Delay_Shoot() /* invoke를 위해 public으로 사용 */
	{
		// Fires only if the monster is still in Attack or AimAttack when the delay ends, so a hit
		// or death during the 0.2 s cancels the shot.
		if( this.FSM.currentStateFlag == MONSTERWTDSTATE_.Attack || this.FSM.currentStateFlag == MONSTERWTDSTATE_.AimAttack )	
		{
			Shoot(m_bAim);
			m_State_Attack.ReboundShoot();
		}
	}

	public void HideWantedIcon()
	{
		if (m_WantedIcon != null)
		{
			m_WantedIcon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the icon on Wanted and Boss missions and hides it otherwise. A missing icon is
	/// skipped.
	/// </summary>
	void _ControlWantedIcon()
	{
		switch( MonoSingleton<DDGameManager>.instance.currentStageMissionType )
        {
        case	DD_Stage_Mission_Type_.Wanted_:
        case	DD_Stage_Mission_Type_.Boss_:
			if (m_WantedIcon != null)
			{
				m_WantedIcon.gameObject.SetActive(true);
			}
			break;
        
		default:
			if (m_WantedIcon != null)
			{
				m_WantedIcon.gameObject.SetActive(false);
			}
            break;
        }
	}

	public void Shoot(bool bAim)
	{
		if (m_ShootSnd != null)
		{
			SoundListener.Play2D(m_ShootSnd);
		}

		m_BulletAttackData.iDamage = m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack);

		float fTempDamage = (float)m_BulletAttackData.iDamage;

		// The int cast truncates, so attack 33 with the 1.5 aim rate deals 49.
		fTempDamage *= bAim ? m_fAimAttackDamageRate : m_fAttackDamageRate; 

		m_BulletAttackData.iDamage = (int)fTempDamage;
		
		DDOBJECT_TYPE__ eObjectType = (DDOBJECT_TYPE__)(bAim ? (int)DDOBJECT_TYPE__.SPEAR_MONSTER_2_ : (int)DDOBJECT_TYPE__.SPEAR_MONSTER_);
		MonsterBullet refBullet = DDObjectSpawner.PlaceObject( eObjectType, m_WeaponPoint, m_DeactiveMode ) as MonsterBullet;
		refBullet.m_AttData = m_BulletAttackData;
		
		// Starts the bullet 0.35 down and 0.25 back in world z from the weapon point.
		Vector3 vStartPos = m_WeaponPoint.position + new Vector3(0, -0.35f, -0.25f);

		if (!bAim)
		{
			refBullet.Shoot( 7.5f, vStartPos, this );
		}
		else
		{
			float fSpeed = 15.0f;

			float fPlayerRunSpeed = DDPartySystem.system.m_State_Foward.m_fRunSpeed; 

			Vector3 vTargetPos = (DDPartySystem.system.activeCharacter.transform.position);
			vTargetPos.y += 0.5f;

			Vector3 vPos1 = vTargetPos;
			// Leads the target by the distance the player runs in 0.2 s. For example, a run speed
			// of 10 aims 2 units ahead in z.
			vPos1.z += (0.2f * fPlayerRunSpeed);
			
			Vector3 vDirection = -vStartPos + vPos1;
			vDirection.Normalize();

			refBullet.Shoot( vDirection * fSpeed, vStartPos, this );
		}
		
		m_ShootEffCaller.Play( m_WeaponPoint.position );
		m_ShootEffCaller.GetEffect().transform.rotation = m_qtShootEffRotation;
	}

	/// <summary>
	/// Floating text appears one unit above the monster.
	/// </summary>
	private Vector3 m_vFloatingTextOffset = new Vector3(0, 1, 0);
	public override Vector3 floatingTextOffset{
		get {
			return m_vFloatingTextOffset;
		}
	}

	
}
