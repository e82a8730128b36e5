/*
 * Troll boss logic. A state machine holds its behaviours, and _CheckAttack picks the attacks on a
 * timer. A hit can switch on rage, which shortens the attack delay, and falling to zero HP moves
 * it into Clear and locks the state machine. PlaceObj calls _Reset, which restarts Appear, clears
 * the flags and reloads tuning from the game manager's boss property array through
 * SetBossProperty. Update moves a small jump, then runs the base update, the state machine and the
 * attack timer, in that order.
 */
using System;
using UnityEngine;

public class Boss_Troll : Boss, IJumpAble
{
    private FSM<Boss_Troll, BOSSTROLLSTATE_> m_FSM;

    public StateTroll_Appear    m_State_Appear      = new StateTroll_Appear();
    public StateTroll_Run       m_State_Run         = new StateTroll_Run();
    public StateTroll_Hit       m_State_Hit         = new StateTroll_Hit();
    public StateTroll_Return    m_State_Return      = new StateTroll_Return();
    public StateTroll_FrontRush m_State_FrontRush   = new StateTroll_FrontRush();
    public StateTroll_RearRush  m_State_RearRush    = new StateTroll_RearRush();
    public StateTroll_MeleeAttack   m_State_MeleeAttack = new StateTroll_MeleeAttack();
    public StateTroll_Throw     m_State_Throw       = new StateTroll_Throw();
    public StateTroll_HitBall   m_State_HitBall     = new StateTroll_HitBall();
    public StateTroll_Clear m_State_Clear = new StateTroll_Clear();

    /// <summary>
    /// Reports the Run state's horizontal direction flag, so it only means something while Run has
    /// set it.
    /// </summary>
    public bool isMoveDirLeft
    {
        get { return m_State_Run.m_bXMoveDirLeft; }
    }

    public Vector3 position
    {
        get { return transform.position; }
    }

    public FSM<Boss_Troll, BOSSTROLLSTATE_> FSM { get { return m_FSM; } }

    public Transform m_RockPoint;
    public Transform m_SkillReadyEffPoint;
    public Transform m_EyeShineEffPoint;
    public string m_strSkillReadyEffName = "Ef_SkillReady";
    private DDEffectCaller m_SkillReadyEffCaller = new DDEffectCaller();

    //분노 변환 비율에 따라서 지정함.
    [NonSerialized]
    public float m_fRagePercentage = 30f;
    private bool m_bRage;
    public ParticleSystem m_RageEffect;
    private bool m_bControlRageEff;

    private float m_fRockSpeedRate = 1f;

    //점프관련용 -_-
    private bool m_bJumping = false;
    private float m_fJumpForce;
    private float m_fGravityForce = 35f;
    private float m_fGroundHeight;
    private Vector3 t_vPos;

    //골린 던짐.
    [HideInInspector]
    public BossRock m_ThrowGoblinRock;

    //공격 쿨타임 체크.
    private float m_fAttackTime;

    public string m_StrMeleeHitEffName = "Ef_SlashHitLarge";
    private DDEffectCaller m_MeleeHitEffCaller = new DDEffectCaller();

    [NonSerialized]
    public float m_fAttackDelay = 10f;
    [NonSerialized]
    public float m_fRageAttackDelay = 7.5f;

    //공격 위상 변환
    public float m_fCheckPhase_ThrowDistance = 10f;
    public float m_fCheckPhase_HitBallDistance = 5f;
    public float m_fCheckPhase_MeleeDistance;
    

    //가까우면 돌 던짐
    public float m_fThrowDistance       = 15f;
    //가까우면 방망이
    public float m_fHitBallDistance     = 10f;
    //가까우면 근접공격
    public float m_fMeleeDistance       = 1.5f;

    private float t_vDistanceToHero;

    //true면 throw false면 hitball
    private bool m_bHitBallUse;

    public Transform m_HitEffectPoint;

    public float m_fMeleeAttackDamageRate = 1f;
    public float m_fThrowDamageRate = 1f;
    public float m_fHitBallDamageRate = 1f;
    public float m_fRageDamageRate = 1.2f;

    /// <summary>
    /// Points to the most recently initialised troll.
    /// </summary>
    public static Boss_Troll st_Boss = null;
    public override void InitObject()
    {
        base.InitObject();        
        _InitBossState();
        st_Boss = this;

        m_SkillReadyEffCaller.InitEffectCaller(m_strSkillReadyEffName, EFFECTCALLTYPE_.ATTACH_, null);

        m_MeleeHitEffCaller.InitEffectCaller(m_StrMeleeHitEffName, EFFECTCALLTYPE_.ATTACH_, null);

        // The rock types that the throwing and batting attacks spawn are loaded here, at init, so
        // they can be placed later.
        DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.TROLLROCK_);
        DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.GOBLINROCK_);
    }

    void OnDestroy()
    {
        m_FSM.OnDestroyEntity();
        if (m_SkillReadyEffCaller != null)
        {
            m_SkillReadyEffCaller.UnloadEffect();
        }

        if (m_MeleeHitEffCaller != null)
        {
            m_MeleeHitEffCaller.UnloadEffect();
        }
    }

    public void CallSkillReadyEff()
    {
        m_SkillReadyEffCaller.Stop();
        m_SkillReadyEffCaller.Play(m_SkillReadyEffPoint);
    }

    protected void _InitBossState()
    {
        m_FSM = new FSM<Boss_Troll, BOSSTROLLSTATE_>(this);

        m_FSM.RegisterState(m_State_Appear);
        m_FSM.RegisterState(m_State_Run);
        m_FSM.RegisterState(m_State_Hit);
        m_FSM.RegisterState(m_State_Return);
        m_FSM.RegisterState(m_State_FrontRush);
        m_FSM.RegisterState(m_State_RearRush);
        m_FSM.RegisterState(m_State_MeleeAttack);
        m_FSM.RegisterState(m_State_Throw);
        m_FSM.RegisterState(m_State_HitBall);
        m_FSM.RegisterState(m_State_Clear);
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
        _Reset();
    }

    private void _Reset()
    {
        // Unlocks the state machine locked when the boss died, so Appear can take over again.
        m_FSM.SetIgnoreChangeState(false);
        FSM.ChangeState(BOSSTROLLSTATE_.Appear);

        m_bAttackMonster = false;
        m_bRage = false;
        m_bJumping = false;

        SetBossProperty(MonoSingleton<DDGameManager>.instance.bossProperty);
    }

    public float rockSpeedRate { get { return m_fRockSpeedRate; } }

    /// <summary>
    /// Expects at least 12 entries. Delays and rates are stored as hundredths, so 1000 becomes a 10
    /// s delay and 150 becomes a 1.5 rate. Entry 2 is a whole percent, and entry 9 sets both the
    /// rock speed and the Throw state's speed.
    /// </summary>
    public override void SetBossProperty(int[] property)
    {
        m_fAttackDelay                      = property[0] * 0.01f;
        m_fRageAttackDelay                  = property[1] * 0.01f;
        m_fRagePercentage                   = property[2];

        m_State_Throw.m_iNormalShootCount   = property[3];
        m_State_Throw.m_iRageShootCount     = property[4];
        
        m_State_HitBall.m_iNormalShootCount = property[5];
        m_State_HitBall.m_iRageShootCount   = property[6];

        m_State_MeleeAttack.m_iNormalShootCount = property[7];
        m_State_MeleeAttack.m_iRageShootCount   = property[8];

        m_fRockSpeedRate                    = property[9] * 0.01f;
        m_State_Throw.m_fShootSpeedRate     = property[9] * 0.01f;
        m_State_HitBall.m_fShootSpeedRate   = property[10] * 0.01f;
        m_State_MeleeAttack.m_fAttackSpeedRate = property[11] * 0.01f;
    }

    public override void OnSuperArmorMeleeHit()
    {
        CallMeleeEffect();
    }

	private void OnTriggerEnter(Collider refColl)
	{
        if (!m_bAttackMonster)
        {
            return;
        }

        if (refColl.CompareTag("MONSTER_FORWARD"))
        {
            Monster_Normal monster = refColl.GetComponent<Monster_Normal>();
            if (monster != null)
            {
                monster.FlyMonsterSide(transform.position);
            }
        }
	}

    public bool isRage
    {
        get { return m_bRage; }
    }

    /// <summary>
    /// The effect plays only when rage is on and ControlRageEff has not taken it over; every other
    /// case stops it.
    /// </summary>
    public void SetRage(bool bRage)
    {
        m_bRage = bRage;
        if (m_RageEffect == null)
        {
            return;
        }
        
        if (m_bRage && !m_bControlRageEff)
        {
            m_RageEffect.Play();
        }
        else
        {
            m_RageEffect.Stop();
        }
    }

    /// <summary>
    /// Outside rage this turns the effect on or off directly. During rage it only records the flag,
    /// which later SetRage calls read.
    /// </summary>
    public void ControlRageEff(bool bActive)
    {
        m_bControlRageEff = bActive;
        if (m_bRage)
        {
            return;
        }

        if (bActive)
        {
            m_RageEffect.Play();
        }
        else
        {
            m_RageEffect.Stop();
        }
    }

    public void CheckRageMode()
    {
        // Current HP over max HP as a fraction. With 250 of 1000 HP and the default 30 percent,
        // 0.25 < 0.30, so rage switches on.
        float t_fPercentage = (int)m_iCurrentHp / (float)m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);

        if (t_fPercentage < m_fRagePercentage * 0.01f)
        {
            SetRage(true);
        }
        else
        {
            SetRage(false);
        }
    }

    public bool IsJumping { get { return m_bJumping; } }

    /// <summary>
    /// A jump starts only while running, out of rage and not already in the air. The current height
    /// is saved as the ground to land on.
    /// </summary>
    public void Jump(float fJumpPower)
    {
        if (isRage)
        {
            return;
        }

        if (FSM.currentStateFlag != BOSSTROLLSTATE_.Run)
        {
            return;
        }

        if (m_bJumping) {
            return;
        }

        m_fGroundHeight = transform.position.y;
        m_bJumping = true;
        // With power 1 the speed starts at 11.2 and gravity 35 removes it in 0.32 s, giving a peak
        // of about 1.79 units and about 0.64 s in the air.
        m_fJumpForce = 11.2f * fJumpPower;
    }

    private void _UpdateJump()
    {
        if (!m_bJumping)
        {
            return;
        }

        t_vPos = transform.position;
        
        t_vPos.y += m_fJumpForce * Time.deltaTime;
        m_fJumpForce -= m_fGravityForce * Time.deltaTime;
        
        // Landing clamps the height to the saved ground and ends the jump.
        if (t_vPos.y < m_fGroundHeight)
        {
            t_vPos.y = m_fGroundHeight;
            m_bJumping = false;
        }

        transform.position = t_vPos;
    }

    public override void GameOver(bool bGameClear)
    {
        base.GameOver(bGameClear);
        m_FSM.ChangeState(BOSSTROLLSTATE_.Run);
    }

    protected override void Update()
    {
        // The jump moves the height before the base and state updates run, so those see this
        // frame's height.
        _UpdateJump();

        base.Update();
        m_FSM.Update();
        _CheckAttack();
    }

    public void CallMeleeEffect()
    {
        m_MeleeHitEffCaller.Play(GetHitEffectPoint());
    }

    /// <summary>
    /// Enters Hit immediately unless already in it, so repeated knockbacks do not restart the
    /// state. Rage is checked on each knockback hit.
    /// </summary>
    protected override void _ProcessKnockbackHit()
    {
        if (m_FSM.currentStateFlag != BOSSTROLLSTATE_.Hit)
        {
            m_FSM.ChangeState(BOSSTROLLSTATE_.Hit, CHANGESTATEMODE_.NOW_);
        }

        CheckRageMode();
        CallMeleeEffect();
    }

    public void CheckHaveThrowingGoblin()
    {
        if (m_ThrowGoblinRock == null)
        {
            return;
        }

        if (m_ThrowGoblinRock.gameObject.activeSelf)
        {
            m_ThrowGoblinRock.ForceDeactive();
        }
    }

    /// <summary>
    /// Ignored once dead, so a dying troll does not react to more hits.
    /// </summary>
    protected override void _ProcessHit()
    {
        if (m_bDead)
        {
            return;
        }

        base._ProcessHit();
        HUD_BossStatePanel.instance.OnHitTarget_BossMode(this);

        if ((int)m_iCurrentHp <= 0)
        {
            SetRage(false);
            // Clear starts immediately. The state machine is then locked, so later change requests
            // such as knockback Hit do not replace Clear until _Reset unlocks it.
            m_FSM.ChangeState(BOSSTROLLSTATE_.Clear, CHANGESTATEMODE_.NOW_);
            m_FSM.SetIgnoreChangeState(true);
            return;
        }
    }

    private void _CheckAttack()
    {
        // The timer only advances in Run or Return, but an attack is only chosen in Run, so time
        // spent returning counts towards the next attack.
        if (FSM.currentStateFlag != BOSSTROLLSTATE_.Run && this.FSM.currentStateFlag != BOSSTROLLSTATE_.Return)
        {
            return;
        }

        m_fAttackTime += Time.deltaTime;
        // With the default 10 s delay, or 7.5 s in rage, the first Run frame after more than that
        // much Run and Return time picks an act and resets the timer.
        if (m_fAttackTime > (isRage ? m_fRageAttackDelay : m_fAttackDelay) && this.FSM.currentStateFlag == BOSSTROLLSTATE_.Run)
        {
            m_fAttackTime = 0;
            _ChangeAct();
        }
    }

    private void _ChangeAct()
    {
        bool bChange = true;

        // Distance along z between the troll and the party, positive when the troll is ahead.
        t_vDistanceToHero = transform.position.z - DDPartySystem.system.transform.position.z;

        if (t_vDistanceToHero > m_fCheckPhase_HitBallDistance)
        {
            // Farther than the HitBall check distance, the troll takes turns between the two
            // ranged attacks. Each time the flag flips, true leads to Throw and false to HitBall,
            // both after a Return.
            m_bHitBallUse ^= bChange;

            if (m_bHitBallUse)
            {
                this.FSM.ChangeState(BOSSTROLLSTATE_.Return, CHANGESTATEMODE_.NOW_);
                m_State_Return.SetNextState(BOSSTROLLSTATE_.Throw);
            }
            else
            {
                this.FSM.ChangeState(BOSSTROLLSTATE_.Return, CHANGESTATEMODE_.NOW_);
                m_State_Return.SetNextState(BOSSTROLLSTATE_.HitBall);
            }
        }
        else if (t_vDistanceToHero > m_fCheckPhase_MeleeDistance)
        {
            this.FSM.ChangeState(BOSSTROLLSTATE_.Return, CHANGESTATEMODE_.NOW_);
            m_State_Return.SetNextState(BOSSTROLLSTATE_.MeleeAttack);
        }
    }

    public override Transform GetHitEffectPoint()
    {
        if (m_HitEffectPoint != null)
        {
            return m_HitEffectPoint;
        }

        return transform;
    }

    public void AttachPositionToHero(bool bAttach)
    {
        if (bAttach)
        {
            // Parenting to the chase node makes the troll follow the hero's movement.
            transform.parent = ChaseXZNode.GetChaseNode().transform;
        }
        else
        {
            transform.parent = null;
        }
    }

    public void OnDeactive()
    {
        _OnDeactive();
    }
}
