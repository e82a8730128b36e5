/*
 * Drives an enemy through a finite state machine that InitObject builds with _InitState, PlaceObj
 * resets to IDLE_, Update steps each frame and FixedUpdate steps each physics tick. _ProcessHit is
 * the single damage path: it lowers HP, spawns a floating damage label, plays a hit effect and
 * moves the FSM to HITTED_ or DEAD_. A critical melee kill in forward or boss view instead turns
 * the body into a "shoot dead" projectile. FixedUpdate pushes it along +z until it touches another
 * Monster or 2 seconds pass, and the first Monster it touches takes a hit. Idle clips are chosen
 * by a coroutine loop, and Monster_Shoot reuses everything with a smaller state set plus an arrow
 * fired from an animation event.
 */
using UnityEngine;
using System.Collections;

public class Monster_Normal : Monster
{
	/// <summary>
	/// Base launch speed for the knock-away helpers: FlyMonster scales it by 0.35 (20 × 0.35 = 7
	/// units/s) and FlyMonsterSide by 1.5 (20 × 1.5 = 30 units/s).
	/// </summary>
	private float m_fFlyPower = 20.0f;
	/// <summary>
	/// Bounce velocity after a shoot-dead contact; _BodyCheck only rewrites x to ±7, so y stays 0
	/// and z stays 8.
	/// </summary>
	private Vector3 m_vBodyCheckVelo = new Vector3(7.0f, 0.0f, 8.0f);
	/// <summary>
	/// Euler rotation that RestoreShootDeadPos puts back, undoing the tilt applied when shoot dead
	/// starts.
	/// </summary>
	private Vector3 m_vOriginRotateAngle = new Vector3(0.0f, -180.0f, 0.0f);

	public	Transform 	m_EffectPoint;
	public	Transform 	m_SideEffectPoint;
	public UI_Monster_HPBar m_HPBar;

	// 몬스터 행동 패턴 (공격 모드/도망 모드)
	[System.NonSerialized]	public bool m_bAttackMode;
	[System.NonSerialized]	public bool m_bAttackEnable;

	// 몬스터 경로정보
	public Transform	m_AniRootTransform;

    #region State
	/// <summary>
	/// These state objects exist on every instance, but only the ones registered in _InitState take
	/// part in the FSM.
	/// </summary>
	public StateMonFwd_Idle          m_State_Idle     = new StateMonFwd_Idle();
	public StateMonFwd_Hitted        m_State_Hitted   = new StateMonFwd_Hitted();
	public StateMonFwd_Dead          m_State_Dead     = new StateMonFwd_Dead();
	public StateMonFwd_DodgeStone    m_State_DodgeStone = new StateMonFwd_DodgeStone();
	public StateMonFwd_ReadyAttack   m_State_ReadyAttack = new StateMonFwd_ReadyAttack();
	public StateMonFwd_MeleeAttack   m_State_MeleeAttack = new StateMonFwd_MeleeAttack();
	public StateMonFwd_ReturnJump    m_State_ReturnJump = new StateMonFwd_ReturnJump();
	public StateMonFwd_Fall			 m_State_Fall		= new StateMonFwd_Fall();
	/// <summary>
	/// Null until _InitState runs from InitObject, so every FSM call here depends on InitObject
	/// having been called first.
	/// </summary>
	protected FSM<Monster_Normal, MONSTERFWDSTATE_> m_FSM;
    #endregion

	// 몬스터가 어디에 닿을 경우 날라가는 연출
	private	Vector3		m_vMonFlyPower;
	private Vector3		m_vMonFlyDir;
	private string t_strDeadAni;

	// 몹 피격 후, FireScene 초기화 될 때 까지까지 기존 몹이 살아있어서 생기는 문제를 방지하기 위한 변수
	[System.NonSerialized]
	public int	m_iReturnJumpCount;
	/// <summary>
	/// Cached clip lengths; 0 means not read yet, and CRPlayIdleMotion fills them on first use.
	/// </summary>
	private float m_fIdle1MotionLength;
	private float m_fIdle2MotionLength;

	#region Shoot Dead

	/// <summary>
	/// Scratch reference set by both collision handlers; _BodyCheck damages this field rather than
	/// its parameter, so it must hold the same monster before the call.
	/// </summary>
	private Monster t_Monster;
	/// <summary>
	/// Prepared in PlaceObj as a non-critical melee hit; its damage is filled in only at the moment
	/// of contact.
	/// </summary>
	private AttackData m_ShootDeadAttData;
	/// <summary>
	/// True while the corpse is flying: collisions go to _BodyCheck and FixedUpdate drives velocity
	/// instead of the FSM.
	/// </summary>
	[HideInInspector]	public bool m_bShootDead;
	private Vector3 t_vRestoreShootDeadPos;

	private string m_strShootDeadName = "Ef_CartoonSmoke";
	public DDEffectCaller m_ShootDeadEffCaller = new DDEffectCaller();

	public string m_strSlashEffCaller = "Ef_MonsterSlash";
	[System.NonSerialized]
	public DDEffectCaller m_SlashEffCaller = new DDEffectCaller();

	public string m_strAngryEffCaller = "Ef_Angry";
	private DDEffectCaller m_AngryEffCaller = new DDEffectCaller();
	private bool m_bAngryEffCall = false;
	public	AudioClip m_CriticalFinishSnd; 

	/// <summary>
	/// Reapplied on every physics tick during shoot dead, so drag and gravity cannot slow it: 17
	/// units/s for at most 2 s, roughly 34 units.
	/// </summary>
	private Vector3 m_vShootDeadVelo = new Vector3(0.0f, 0.0f, 17.0f);
	/// <summary>
	/// Seconds spent in shoot dead, reset in PlaceObj and compared against 2.0 in FixedUpdate.
	/// </summary>
	private float m_fShootDeadTime;

	// 필수로 지정해야함
	private Vector3 m_vFloatingTextOffset = new Vector3(0.0f, 0.7f, 0.0f);

    /// <summary>
    /// Remaining poison time in seconds, taken from a passive stat divided by 1000 (3000 gives 3
    /// s).
    /// </summary>
    private float poisoningtime = 0;
	#endregion
    /// <summary>
    /// Stops the smoke effect so a deactivated monster leaves nothing attached, and clears attack
    /// mode.
    /// </summary>
    protected override void _OnDeactive()
    {
        base._OnDeactive();

        m_ShootDeadEffCaller.Stop();

        m_bAttackMode = false;
    }

    // 이펙트를 맞는 곳에 표기할 위치를 결정하는 함수
    public override Transform GetHitEffectPoint()
    {
        // Side and helical views use the side point, forward and boss views the front point, and
        // any other mode falls back to the front point.
        switch (m_DeactiveMode)
        {
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                return m_SideEffectPoint;

            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                return m_EffectPoint;
        }

        return m_EffectPoint;
    }

	// 연습장에 있는 몹을 날리게 해주는 함수
	public void FlyMonster(Vector3 vPowerCenter)
	{
		// Random.Range(0, 2) on ints returns 0 or 1, so each death clip is picked with equal odds.
		t_strDeadAni = Random.Range(0, 2) == 1 ? "Dead" : "Dead2";
		// y is zeroed before normalizing so the push stays horizontal; if the center equals the
		// position, the direction and the resulting velocity are zero.
		m_vMonFlyDir = vPowerCenter - transform.position;
		m_vMonFlyDir.y = 0.0f;
		m_vMonFlyDir.Normalize();

		// Negated so the monster moves away from the power center.
		m_vMonFlyPower = -m_vMonFlyDir * m_fFlyPower * 0.35f;

		rigidbody.velocity = m_vMonFlyPower;
		animation.Play(t_strDeadAni);

		// While idle, the idle loop is restarted in queued mode so the next idle clip plays after
		// the death clip instead of cutting it off.
		if (m_FSM.currentStateFlag == MONSTERFWDSTATE_.IDLE_)
		{
			PlayIdleMotion(true);
		}
	}

	/// <summary>
	/// Only reacts during shoot dead; ordinary contacts are left to physics and the FSM.
	/// </summary>
	private	void OnCollisionEnter(Collision refColl)
	{
		#region body check
		if(m_bShootDead)
		{
			t_Monster = refColl.gameObject.GetComponent<Monster>();
			if(t_Monster != null)
			{			
				_BodyCheck(t_Monster);
			}
			return;
		}
		#endregion
	}

	#region body check

	/// <summary>
	/// Damage equals the active character's melee stat at contact time. Shoot dead is ended first
	/// because _EndShootDead zeroes velocity, and the bounce set afterwards would otherwise be
	/// lost. The sideways bounce points away from the struck monster: if it lies at larger x, x
	/// becomes -7.
	/// </summary>
	void _BodyCheck(Monster mon)
	{
		m_ShootDeadAttData.iDamage = DDPartySystem.system.activeCharacter.GetFinalStat(DDSTAT_.MeleeAttack);
		t_Monster.Hit(m_ShootDeadAttData);

		_EndShootDead();
		
		if(mon.transform.position.x > this.transform.position.x)
		{
			m_vBodyCheckVelo.x = -7.0f;
		}
		else
		{
			m_vBodyCheckVelo.x = 7.0f;
		}
		rigidbody.velocity = m_vBodyCheckVelo;
	}

	#endregion


	/// <summary>
	/// During shoot dead this behaves like OnCollisionEnter. Otherwise it acts only in IDLE_ and
	/// only for a boss: it stops the current clip, and when the boss is at or left of this monster
	/// it restarts the idle loop.
	/// </summary>
	private	void OnTriggerEnter(Collider refColl)
	{
		#region body check
		if(m_bShootDead)
		{
			t_Monster = refColl.GetComponent<Monster>();
			if(t_Monster != null)
			{			
				_BodyCheck(t_Monster);
			}
			return;
		}
		#endregion
		
		if (m_FSM.currentState == null)
			return;

		if (m_FSM.currentStateFlag != MONSTERFWDSTATE_.IDLE_)
			return;

		t_Monster = refColl.GetComponent<Monster>();
		if (t_Monster != null && t_Monster.m_bBoss)
		{
			animation.Stop();

			if (t_Monster.transform.position.x <= this.transform.position.x)
			{
				if (m_FSM.currentStateFlag == MONSTERFWDSTATE_.IDLE_)
				{
					PlayIdleMotion(true);
				}
			}
		}
	}

	// 몬스터를 옆으로 날아가게 해주는 함수
	public void FlyMonsterSide(Vector3 vPowerCenter)
	{
		// Only the sign of x matters: zero or positive gives right, negative gives left, so the
		// push is purely sideways.
		m_vMonFlyDir = vPowerCenter - transform.position;
		if (m_vMonFlyDir.x >= 0.0f)
			m_vMonFlyDir = Vector3.right;
		else
			m_vMonFlyDir = Vector3.left;

		m_vMonFlyDir.Normalize();

		// 30 units/s away from the center along x.
		m_vMonFlyPower = -m_vMonFlyDir * m_fFlyPower * 1.5f;

		rigidbody.velocity = m_vMonFlyPower;

		t_strDeadAni = m_vMonFlyDir.x > 0.0f ? "Right_Dodge" : "Left_Dodge";

		if (m_FSM.currentStateFlag == MONSTERFWDSTATE_.IDLE_)
		{
			PlayIdleMotion(true);
		}
	}

	#region Shoot Dead

	public void EndShootDead()
	{
		_EndShootDead();
	}

	/// <summary>
	/// Clears the flag before anything else so FixedUpdate resumes the FSM next tick, then plays a
	/// random death clip, stops motion and restores the upright pose.
	/// </summary>
	private	void _EndShootDead()
	{
		m_ShootDeadEffCaller.Stop();
		m_bShootDead = false;
		
		animation.Stop();
		animation.Play(Random.Range(0, 2) == 1 ? "Dead" : "Dead2");
		rigidbody.velocity = Vector3.zero;

		RestoreShootDeadPos();
	}

	/// <summary>
	/// Resets rotation to the origin angle and snaps y to the party system's height, keeping x and
	/// z where the flight ended; this undoes the 0.4 lift and the -90° tilt.
	/// </summary>
	public void RestoreShootDeadPos()
	{
		transform.rotation = Quaternion.Euler(m_vOriginRotateAngle);
		t_vRestoreShootDeadPos = transform.position;
		t_vRestoreShootDeadPos.y = DDPartySystem.system.transform.position.y;
		transform.position = t_vRestoreShootDeadPos;
	}

	#endregion

	protected override void _ProcessHit()
	{
        //处理任务道具是否掉落
        bool iCanDrop = _CheckDropMissionCollectItem();
		 // GetHitDamage is read again below for the label, so the label shows the same damage that
		 // was subtracted here.
		 m_iCurrentHp -= GetHitDamage();

		// When a tutorial manager exists the label goes under the tutorial UI. Any exception in
		// that branch, such as a missing object from Find, rebuilds the label under the main 3D UI
		// root instead.
		if (MonoSingleton<TutorialManager>.isCreated)
		{
            try
            {
				Transform UI_Root = GameObject.Find("MainBattleObject/TutorialUI").transform;
                GameObject copyLabel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/HitDamage"));
                copyLabel.SetActive(true);
                copyLabel.transform.parent = UI_Root;
                copyLabel.GetComponent<UILabel>().text = "-" + GetHitDamage().ToString();

                copyLabel.transform.parent = GameObject.Find("MainBattleObject/TutorialUI").transform;
                copyLabel.transform.position = this.transform.position;

                copyLabel.transform.localScale = Vector3.one;

                // The world position goes to screen space through the battle camera, moves 50
                // pixels up, and returns to world space through the UI camera. The tween then
                // rises 50 more local units from there.
                Vector3 screenPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(this.transform.position);

                Vector3 newPos = GameObject.Find("MainBattleObject/TutorialUI/Camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y + 50, 0));

                copyLabel.transform.position = newPos;
                copyLabel.GetComponent<TweenPosition>().from = copyLabel.transform.localPosition;
                copyLabel.GetComponent<TweenPosition>().to = new Vector3(copyLabel.transform.localPosition.x,copyLabel.transform.localPosition.y+50,0);
            }

            catch {
                GameObject copyLabel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/HitDamage"));
                copyLabel.SetActive(true);
                copyLabel.GetComponent<UILabel>().text = "-" + GetHitDamage().ToString();

                copyLabel.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
                copyLabel.transform.position = this.transform.position;

                copyLabel.transform.localScale = Vector3.one;

                Vector3 screenPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(this.transform.position);

                Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y + 50, 0));

                copyLabel.transform.position = newPos;
                copyLabel.GetComponent<TweenPosition>().from = copyLabel.transform.localPosition;
                copyLabel.GetComponent<TweenPosition>().to = new Vector3(copyLabel.transform.localPosition.x, copyLabel.transform.localPosition.y + 50, 0);
            }
		
		}else 
        {

            GameObject copyLabel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/HitDamage"));
            copyLabel.SetActive(true);
            copyLabel.GetComponent<UILabel>().text = "-" + GetHitDamage().ToString();

			copyLabel.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
            copyLabel.transform.position = this.transform.position;

            copyLabel.transform.localScale = Vector3.one;

            Vector3 screenPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(this.transform.position);

            Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y + 50, 0));

            copyLabel.transform.position = newPos;
            copyLabel.GetComponent<TweenPosition>().from = copyLabel.transform.localPosition;
            copyLabel.GetComponent<TweenPosition>().to = new Vector3(copyLabel.transform.localPosition.x,copyLabel.transform.localPosition.y+50,0);
        }

        // 옆으로 뷰 타입이면 한방 즉사. 캐릭터 등신 비율도 보이는 화면에 영향이 없게 되어있다.
        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
		{
			// In helical view any hit kills, and the death is flagged as not from the front.
			m_iCurrentHp = 0;
			m_State_Dead.SetHitDirFront(false);
		}

        // A critical hit drops an item whether or not it kills, and the pet is told about it only
        // when a pet exists and pets are allowed.
        if (this.Critical)
        {
        	DDItem temp=this.DropItem(MonoSingleton<DDGame>.instance.GetDropItemType());
        	if (MonoSingleton<DDPlayer>.instance.m_Pet !=null&& MonoSingleton<DDGame>.instance.canUsePet) {
        		MonoSingleton<DDPlayer>.instance.m_Pet.OnMonsterKill_DropItem(temp);
        	}
        }

		if (m_iCurrentHp <= 0)
		{
            poisoningtime = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.poisoning) / 1000f;
        	m_FSM.ChangeState(MONSTERFWDSTATE_.DEAD_, CHANGESTATEMODE_.NOW_ );

			#region Shoot Dead

			// Shoot dead starts only on a killing blow that is both critical and melee, in forward
			// or boss view.
			if(m_DeactiveMode == VIEWMODE__.FOWARD_ || m_DeactiveMode == VIEWMODE__.BOSS_)
			{			
				if(m_attData.bCritical && m_attData.bMeleeAttack)
				{
					SoundListener.Play2D(m_CriticalFinishSnd);

					m_bShootDead = true;
					m_ShootDeadEffCaller.Play(m_EffectPoint);
					// Lifts 0.4 and tilts -90° on x; RestoreShootDeadPos reverses both.
					// StopAllCoroutines also halts the idle loop so it cannot override the flying
					// pose.
					transform.Translate(0.0f, 0.4f, 0.0f);
					animation.Play("Idle");

					transform.Rotate(-90.0f, 0.0f, 0.0f);

					StopAllCoroutines();
				}
			}
			
			#endregion
		}
		else
		{
			m_FSM.ChangeState(MONSTERFWDSTATE_.HITTED_, CHANGESTATEMODE_.NOW_);
		}

		// Chosen after the state change, so the effect plays for both non-lethal and lethal hits.
		if (IsHitMeleeAttack())
		{
			m_State_Hitted.CallHitEffect(GetHitEffectPoint());
		}
		else
		{
			m_State_Hitted.CallWeakHitEffect(GetHitEffectPoint());
		}
        if (m_HPBar != null)
        {
            m_HPBar.UpdateHPBar((int)m_iCurrentHp, m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp));
        }
	}

	public	FSM<Monster_Normal, MONSTERFWDSTATE_> GetFSM()
	{
		return m_FSM;
	}

	// 맞았을 때 모션이 끝나면 호출되는 이벤트 함수
	protected virtual void AniEvent_EndHitted()
	{
		m_FSM.ChangeState(MONSTERFWDSTATE_.IDLE_);
	}

	/// <summary>
	/// Virtual so a subclass can register a different state set; it must create m_FSM itself, as
	/// Monster_Shoot does.
	/// </summary>
	protected virtual void _InitState()
	{
		m_FSM = new FSM<Monster_Normal, MONSTERFWDSTATE_>(this);
		m_FSM.RegisterState(m_State_Idle);
		m_FSM.RegisterState(m_State_Hitted);
		m_FSM.RegisterState(m_State_Dead);
		m_FSM.RegisterState(m_State_DodgeStone);
		m_FSM.RegisterState(m_State_ReadyAttack);
		m_FSM.RegisterState(m_State_MeleeAttack);
		m_FSM.RegisterState(m_State_ReturnJump);
		m_FSM.RegisterState(m_State_Fall);
	}

	#region Activation
	/// <summary>
	/// Shoot-dead and angry flags are cleared before the base placement so a reused monster never
	/// starts mid-flight.
	/// </summary>
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		m_fShootDeadTime = 0.0f;
		m_bShootDead = false;
		m_bAngryEffCall = false;

		base.PlaceObj(refTransform, vOffset, deactiveMode);

		m_FSM.ChangeState(MONSTERFWDSTATE_.IDLE_);
		
		if (m_HPBar != null)
        {
            m_HPBar.UpdateHPBar((int)m_iCurrentHp, m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp));
        }

		// Shoot-dead hits are non-critical, so a corpse that hits another monster cannot start a
		// new shoot dead through the critical-melee check.
		m_ShootDeadAttData.bCritical = false;
		m_ShootDeadAttData.bMeleeAttack = true;
		m_ShootDeadAttData.fAddKnockbackForce = 0.0f;
		
		
		// Random.Range(0, 100) returns 0 to 99, so a rate of 30 sets attack mode for 30 of the 100
		// values.
		m_bAttackMode = MonoSingleton<DDGameManager>.instance.monsterAttackRate > Random.Range(0, 100);
		m_bAttackEnable = false;
		m_iReturnJumpCount = 0;
	}
	#endregion


	#region Move
	/// <summary>
	/// Unity cannot start coroutines on an inactive object, so the call is skipped there.
	/// </summary>
	public	void PlayIdleMotion(bool bQueued = false)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		// Only stops a loop started by name; IdleMotionDelay starts it that way so this call and
		// StopIdleMotion can find it.
		StopCoroutine("CRPlayIdleMotion");
		StartCoroutine(IdleMotionDelay(bQueued));
	}

	private IEnumerator IdleMotionDelay(bool bQueued = false)
	{
	    // The loop starts one frame later. The bool goes through as 1 or 0 because the string form
	    // of StartCoroutine takes a single object argument.
	    yield return null;

		StartCoroutine("CRPlayIdleMotion", (bQueued == true) ? 1 : 0);
	}

	public	void StopIdleMotion()
	{
		StopCoroutine("CRPlayIdleMotion");
	}

	/// <summary>
	/// The FSM state is read once before the loop, so the loop runs until m_bDead is set or the
	/// coroutine is stopped by name.
	/// </summary>
	IEnumerator CRPlayIdleMotion(int iQueuedFlag)
	{
        if (m_bDead)
        {
            yield break;
        }

		if (m_fIdle1MotionLength == 0.0f)
		{
			m_fIdle1MotionLength = animation["Idle"].length;
		}
		if (m_fIdle2MotionLength == 0.0f)
		{
			m_fIdle2MotionLength = animation["Idle2"].length;
		}

		MONSTERFWDSTATE_ state = MONSTERFWDSTATE_.IDLE_;
		if (m_FSM.currentState != null)
			state = m_FSM.currentStateFlag;
		
		int iIdleMotionNumber = 0;
		while (!m_bDead && state == MONSTERFWDSTATE_.IDLE_)
		{
			// Weighted pick over [0, L2 + 4·L1): values below 4·L1 choose Idle. With L1 = 1 s and
			// L2 = 2 s, Idle wins 4 times in 6.
			float fRandom = Random.Range(0.0f, m_fIdle2MotionLength + (m_fIdle1MotionLength * 4.0f));
			float fWaitMotionTime = 0.0f;
			string strMotionName = string.Empty;
			
			int iNowIdleMotion;
			if (fRandom < (m_fIdle1MotionLength * 4.0f))
			{
				fWaitMotionTime = m_fIdle1MotionLength;
				strMotionName = "Idle";
				iNowIdleMotion = 1;
			}
			else
			{
				fWaitMotionTime = m_fIdle2MotionLength;
				strMotionName = "Idle2";
				iNowIdleMotion = 2;
			}

			// A repeat of the same clip is not restarted; only the first change after a queued
			// request is queued, and later changes play at once.
			if (iNowIdleMotion != iIdleMotionNumber)
			{
				if (iQueuedFlag == 1)
				{
					animation.PlayQueued(strMotionName);
					iQueuedFlag = 0;
				}
				else
				{
					animation.Play(strMotionName);
				}
			}
				
			iIdleMotionNumber = iNowIdleMotion;
			yield return new WaitForSeconds(fWaitMotionTime);
		}
	}
	#endregion



	#region EffectCaller
	/// <summary>
	/// An angry effect that is still active is stopped first so it restarts at the current hit
	/// point.
	/// </summary>
	public	void CallAngryEff()
	{
		m_bAngryEffCall = true;

		if(m_AngryEffCaller.GetEffect() != null && m_AngryEffCaller.GetEffect().gameObject.activeSelf)
		{
			m_AngryEffCaller.Stop();
		}
		m_AngryEffCaller.Play(GetHitEffectPoint());
	}
	#endregion


	#region Init & Test code
	/// <summary>
	/// Order matters: the base init runs first, then the FSM is built, then the three effect
	/// callers are set up attached to the monster.
	/// </summary>
	public override void InitObject()
	{
		base.InitObject();

		_InitState();

		// 이펙트 콜러 세팅
		m_ShootDeadEffCaller.InitEffectCaller(m_strShootDeadName, EFFECTCALLTYPE_.ATTACH_, null);
		m_SlashEffCaller.InitEffectCaller(m_strSlashEffCaller, EFFECTCALLTYPE_.ATTACH_, null);
		m_AngryEffCaller.InitEffectCaller(m_strAngryEffCaller, EFFECTCALLTYPE_.ATTACH_, null);
	}

	protected virtual void OnDestroy()
	{
		m_FSM.OnDestroyEntity();
		if (m_ShootDeadEffCaller != null)
			m_ShootDeadEffCaller.UnloadEffect();
		if (m_SlashEffCaller != null)
			m_SlashEffCaller.UnloadEffect();
		if (m_AngryEffCaller != null)
			m_AngryEffCaller.UnloadEffect();
	}

	protected override void Update()
	{
		base.Update();

        // Tutorial trigger for stage 1 orcs: once the orc's viewport y drops below 0.70 and the
        // PlayerPrefs key for step 11 is still unset (-1), it closes the task hint, shows the
        // story prompt at the orc's position and freezes time.
        if (MonoSingleton<DDGame>.instance.m_iStageID == 1)
        {

            if (this.m_MonsterType == DDMONSTER_TYPE_.Orc)
            {
                Vector3 ScreenPoint = MainCamera.st_MainCam.WorldToViewportPoint(transform.position);

                int index = 11;
                int NewTaskStep_Pass = PlayerPrefs.GetInt("NewTaskStep_" + index, -1);
                if (ScreenPoint.y < 0.70&&NewTaskStep_Pass==-1)
                {
                    {	//任务一节
                        // 关掉新手接任务文字
                        UI.ResourceManager.MainUIState.PushArg(index);
                        UI.ResourceManager.MainUIState.PushArg(-1);
                        UI.ResourceManager.MainUIState.PushArg(false);
                        UI.ResourceManager.MainUIState.CallFunc("NewTask_CloseNewTaskEffectNoLmt", 0);

                        // 收集
                        UI.ResourceManager.MainUIState.PushArg(index);
                        UI.ResourceManager.MainUIState.PushArg(0);
                        UI.ResourceManager.MainUIState.PushArg(MonoSingleton<NewDDGameManager>.instance.NewTaskUI_RoleHead, MonoSingleton<NewDDGameManager>.instance.NewTaskUI_RoleHead.name);
                        UI.ResourceManager.MainUIState.PushArg("");

                        UICamera uiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));

                        Camera MyCamera = uiCamera.camera;

                        Vector3 _screenPos = MainCamera.st_MainCam.WorldToScreenPoint(this.transform.position);

                        Vector3 NewPos = MyCamera.ScreenToWorldPoint(_screenPos);
                        // The UI camera's world coordinates are scaled by half the screen size
                        // before being passed to the UI function.
                        UI.ResourceManager.MainUIState.PushArg(NewPos.x * Game.UIManager.ScreenWidth / 2);
                        UI.ResourceManager.MainUIState.PushArg(NewPos.y * Game.UIManager.ScreenHeight / 2);
                        UI.ResourceManager.MainUIState.PushArg(LayerMask.NameToLayer("UI"));
                        UI.ResourceManager.MainUIState.CallFunc("NewTask_SetNewTaskStory1_1_tishi", 0);

                        TimeController.GetController().isStop = true;
                    }

                }
            }

        }

		// After game over the FSM keeps ticking only while it is in a non-idle state, so running
		// actions can still finish.
		if (m_bGameOver == false || (m_FSM.currentState != null && m_FSM.currentStateFlag != MONSTERFWDSTATE_.IDLE_))
		{
			m_FSM.Update();
		}

        MonsterPoisoning();
	}

    /// <summary>
    /// Each Update while time remains and HP is above zero, m_attData.iDamage is set to 1 and a
    /// full _ProcessHit runs, once per frame.
    /// </summary>
    private void MonsterPoisoning()
    {
        if (m_iCurrentHp <= 0)
            poisoningtime = 0;
        if (poisoningtime > 0)
        {
            poisoningtime -= Time.deltaTime;
            m_attData.iDamage = 1;
            _ProcessHit();
        }
    }

	/// <summary>
	/// Shoot dead replaces the FSM's physics step and ends after 2 seconds; the scale is forced
	/// back to 1.5 on every tick.
	/// </summary>
	private void FixedUpdate()
	{
		#region Shoot Dead
		if(m_bShootDead)
		{
			m_fShootDeadTime += Time.fixedDeltaTime;
			if(m_fShootDeadTime > 2.0f)
			{
				_EndShootDead();
			}
			else
			{
				rigidbody.velocity = m_vShootDeadVelo;
			}
		}
		else
		{
			m_FSM.FixedUpdate();
		}
		#endregion
		
		// 스케일을 1.5로 고정
		transform.localScale = Vector3.one * 1.5f;
	}

	/// <summary>
	/// Offset above the monster used for floating text.
	/// </summary>
	public override Vector3 floatingTextOffset
	{
		get { return m_vFloatingTextOffset; }
	}
	#endregion
}

/*=================================
 *
 * 원거리 몬스터 (활 쏘는 몬스터)
 * 
 *================================*/
public class Monster_Shoot : Monster_Normal
{
	/// <summary>
	/// Fired from AniEvent_FireBullet; this is a single bullet reference, so each shot reuses the
	/// same object.
	/// </summary>
	public MonsterBullet m_Bullet;
	public Transform m_WeaponPoint;

	/// <summary>
	/// Shared by all Monster_Shoot instances: 0.8 × the party's forward run speed, so a run speed
	/// of 10 gives 8.
	/// </summary>
	private static float st_fMonsterRunAwaySpeed;

	private bool m_bFireBulletOff;

	public	AudioClip m_ShootSnd; 
	#region Init & Test code

	/// <summary>
	/// Set by the first InitObject of any Monster_Shoot; later changes to the party run speed are
	/// not picked up.
	/// </summary>
	private static bool st_bInitStaticVariable = false;

	private	Quaternion qtShootEffRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
	#region [State]
	public	StateMonFwd_Idle_ShootType	m_State_Idle_ShootType	= new StateMonFwd_Idle_ShootType();
	public	StateMonFwd_Shoot			m_State_Shoot			= new StateMonFwd_Shoot();
	public	StateMonFwd_RunAway			m_State_RunAway			= new StateMonFwd_RunAway();

	private	AttackData m_BulletAttackData;
	
	#endregion

	#region [Effect]
	public string m_strShootEffName = "Ef_ShotArow";
	private DDEffectCaller m_ShootEffCaller = new DDEffectCaller();
	#endregion

	public float GetRunAwaySpeed()
	{
		return st_fMonsterRunAwaySpeed;
	}

	public bool IsFireBulletOff()
	{
		return m_bFireBulletOff;
	}

	// 이벤트 함수
	// 화살을 쏘는 동작
	void AniEvent_FireBullet()
	{
		// The muzzle effect is rotated 180° on y. The bullet starts 0.2 below and 0.25 behind the
		// weapon point at speed 7.5, with its damage taken from the monster's Attack stat, and the
		// fired flag is then exposed through IsFireBulletOff.
		m_ShootEffCaller.Play(m_WeaponPoint.position);
		m_ShootEffCaller.GetEffect().transform.rotation = qtShootEffRotation;
		m_Bullet.Shoot(7.5f, m_WeaponPoint.position + new Vector3(0.0f, -0.2f, -0.25f), this);
		m_BulletAttackData.iDamage = m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack);
		m_Bullet.m_AttData = m_BulletAttackData;
		
		SoundListener.Play2D(m_ShootSnd);
		m_bFireBulletOff = true;
	}

	// 이벤트 함수
	// 도망가기 모션으로 변경하는 동작
	void AniEvent_ChangeRunAway()
	{
		// Animation event that switches to RUNAWAY_ at once, without waiting for a queued change.
		m_FSM.ChangeState(MONSTERFWDSTATE_.RUNAWAY_, CHANGESTATEMODE_.NOW_);
	}

	private void _InitStaticVariable()
	{
		st_fMonsterRunAwaySpeed = DDPartySystem.system.m_State_Foward.m_fRunSpeed * 0.8f;
	
		st_bInitStaticVariable = true;
	}
	
	public override void InitObject()
	{
		base.InitObject();

		if (!st_bInitStaticVariable)
		{
			_InitStaticVariable();
		}

		// Bullet hits count as non-character, non-critical and non-melee, with a knockback value
		// of -1.
		m_BulletAttackData.bCharacterAttack = false;
		m_BulletAttackData.bCritical = false;
		m_BulletAttackData.bMeleeAttack = false;
		m_BulletAttackData.fAddKnockbackForce = -1.0f;

		// 이펙트 콜러 세팅
		m_ShootEffCaller.InitEffectCaller(m_strShootEffName, EFFECTCALLTYPE_.ROOT_, null);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_ShootEffCaller != null)
			m_ShootEffCaller.UnloadEffect();
	}
	#endregion
	

	#region State
	/// <summary>
	/// Registers only six states; the ranged idle replaces the normal idle, and ready attack, melee
	/// attack, return jump and fall are absent.
	/// </summary>
	protected override void _InitState()
	{
		m_FSM = new FSM<Monster_Normal, MONSTERFWDSTATE_>(this);
		m_FSM.RegisterState(m_State_Idle_ShootType);
		m_FSM.RegisterState(m_State_Hitted);
		m_FSM.RegisterState(m_State_Dead);
		m_FSM.RegisterState(m_State_DodgeStone);
		m_FSM.RegisterState(m_State_Shoot);
		m_FSM.RegisterState(m_State_RunAway);
	}
	#endregion

	#region Activation
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, deactiveMode);

		// Runs after the base placement so it overrides the random attack-mode roll: ranged
		// monsters always start with attack mode off.
		m_bFireBulletOff = false;
		m_bAttackMode = false;
	}
	#endregion
}
