/*
 * A boulder the boss throws, driven by its own state machine. Shoot picks the opening flight state
 * and starts Update ticking that machine. Trigger hits then decide what happens next. If a player
 * attack collider touches a monster-side rock, the hero swings and the rock switches to
 * ReturnBoss, which lets it damage the boss on contact. A boss-side rock that reaches the hero
 * deals m_iDamage and stops its state machine. From then on Update moves it along a simple falling
 * arc until PlaceObj reuses it.
 */
using System;
using UnityEngine;

public class BossRock : DDObject
{
    /// <summary>
    /// Built in _InitState from the state objects below, which are registered once per InitObject.
    /// </summary>
    private FSM<BossRock, BOSSROCKSTATE_> m_FSM;
    public StateBossRock_ToGround m_State_ToGround = new StateBossRock_ToGround();
    private StateBossRock_GroundReady m_State_GroundReady = new StateBossRock_GroundReady();
    private StateBossRock_Slider m_State_Slider = new StateBossRock_Slider();
    private StateBossRock_SpeedBall m_State_SpeedBall = new StateBossRock_SpeedBall();
    private StateBossRock_Curve m_State_Curve = new StateBossRock_Curve();
    private StateBossRock_HitBat m_State_HitBat = new StateBossRock_HitBat();
    private StateBossRock_ReturnBoss m_State_ReturnBoss = new StateBossRock_ReturnBoss();
    private StateBossRock_Fly m_State_Fly = new StateBossRock_Fly();
    [HideInInspector]
    public AttackData m_attData;
    public Transform m_HitEffPoint;

    public bool m_bMonsterBullet = false;

    //Hit 용
    [NonSerialized]
    private float m_fSpeedRate = 1f;
    [HideInInspector]
    public BOSSROCKSTATE_ m_BallType;
    public string m_strHitEffName = "Ef_BasicHit";
    private DDEffectCaller m_HitEffCaller = new DDEffectCaller();
    [HideInInspector]
    public Transform m_HitTarget;
    [HideInInspector]
    public bool m_bStartReturnBoss = false;
    public AudioClip m_HitSnd;
    [HideInInspector]
    public int m_iDamage;
    public ParticleSystem m_RollEff;
    public ParticleSystem m_BoostEff;
    [HideInInspector]
    public Boss m_Boss;

    public bool m_bShoot = false;

    /// <summary>
    /// Velocity used only after m_bHeroAttackEnd is set: Update adds it to the position each frame
    /// and lowers its y to make an arc.
    /// </summary>
    private Vector3 m_vHitFlyDir = new Vector3(0f, 5f, 0f);

    /// <summary>
    /// Once true, Update stops ticking the state machine and OnTriggerEnter ignores every contact;
    /// PlaceObj clears it.
    /// </summary>
    private bool m_bHeroAttackEnd = false;


    public FSM<BossRock, BOSSROCKSTATE_> FSM { get { return m_FSM; } }

    public float speedRate
    {
        get { return m_fSpeedRate; }
    }

    public override void InitObject()
    {
        base.InitObject();
        _InitState();
        gameObject.SetActive(true);
        // Switching the object on and then off leaves it inactive until it is placed.
        gameObject.SetActive(false);

        m_attData.bCritical = false;
        m_attData.bMeleeAttack = true;
        m_attData.fAddKnockbackForce = 0.0f;

        m_HitEffCaller.InitEffectCaller(m_strHitEffName, EFFECTCALLTYPE_.ROOT_, null);
    }

    void OnDestroy()
    {
        m_FSM.OnDestroyEntity();
        if (m_HitEffCaller != null)
        {
            m_HitEffCaller.UnloadEffect();
        }
    }
    
    private void _InitState()
    {
        m_FSM = new FSM<BossRock, BOSSROCKSTATE_>(this);
        m_FSM.RegisterState(m_State_ToGround);
        m_FSM.RegisterState(m_State_GroundReady);
        m_FSM.RegisterState(m_State_Slider);
        m_FSM.RegisterState(m_State_SpeedBall);
        m_FSM.RegisterState(m_State_Curve);
        m_FSM.RegisterState(m_State_HitBat);
        m_FSM.RegisterState(m_State_ReturnBoss);
        m_FSM.RegisterState(m_State_Fly);
    }

    void Awake()
    {
    }

	private void OnTriggerEnter(Collider refColl)
	{
        if (m_bHeroAttackEnd)
        {
            return;
        }

        // Damage on the return trip uses the active character's melee stat rather than m_iDamage.
        // This branch does not return, so the tag checks below still run for the same collider.
        if (m_bMonsterBullet && m_bStartReturnBoss && refColl.CompareTag("BOSS"))
        {
            m_attData.iDamage = DDPartySystem.system.activeCharacter.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
            refColl.gameObject.GetComponent<Boss>().Hit(m_attData);
            m_HitEffCaller.Play(m_HitEffPoint.position);
            SoundListener.Play2D(m_HitSnd);
            _OnDeactive();
            if (m_BoostEff)
            {
                m_BoostEff.Stop();
            }
        }

        if (refColl.CompareTag("PC_TRIGGER"))
        {
            DDPlayerCharacter hitTarget = refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter;
            if (hitTarget.isDead)
            {
                return;
            }

            // A monster-side rock is batted back: the hero plays a melee swing and the ReturnBoss
            // state takes over the movement.
            if (m_bMonsterBullet)
            {
                hitTarget.CallMeleeAttack();
                m_FSM.ChangeState(BOSSROCKSTATE_.ReturnBoss);                
                m_HitEffCaller.Play(m_HitEffPoint.position);
            }
            else
            {
                hitTarget.Hitted(m_iDamage);
                m_bHeroAttackEnd = true;
                // Pushes the rock away from the hero's side: a hero at x=2 and a rock at x=0 give
                // x=-5, so the rock starts flying left and 5 up.
                m_vHitFlyDir.x = (hitTarget.transform.position.x > transform.position.x) ? -5 : 5;
                m_vHitFlyDir.y = 5f;
                m_HitEffCaller.Play(transform);

                if (m_BoostEff)
                {
                    m_BoostEff.Stop();
                }
            }

            SoundListener.Play2D(m_HitSnd);
        }
        else if (refColl.CompareTag("BARICATE"))
        {
            refColl.gameObject.GetComponent<Baricate>().Break();
        }
        else if (refColl.CompareTag("MONSTER_FORWARD"))
        {
            refColl.gameObject.GetComponent<Monster_Normal>().FlyMonsterSide(transform.position);
            SoundListener.Play2D(m_HitSnd);
        }
	}

    void OnCollisionEnter(Collision refColl)
    {    
        if(refColl.gameObject.CompareTag("MONSTER_FORWARD"))
        {
            Monster_Normal monster = refColl.gameObject.GetComponent<Monster_Normal>();
            if (monster != null)
            {
                monster.FlyMonsterSide(transform.position);
            }
        }
    }

    /// <summary>
    /// Records the type, owner and speed factor before changing state, since the states read
    /// m_BallType and speedRate. Types not listed in the switch change no state but still turn on
    /// Update.
    /// </summary>
    public void Shoot(BOSSROCKSTATE_ shootType, Boss boss, Vector3 vToGroundTarget, float fSpeedRate)
    {
        m_bShoot = true;
        m_BallType = shootType;
        m_Boss = boss;
        m_fSpeedRate = fSpeedRate;

        switch (shootType)
        {
            case BOSSROCKSTATE_.Curve:
                FSM.ChangeState(BOSSROCKSTATE_.Curve);
                break;
            case BOSSROCKSTATE_.Slider:
                FSM.ChangeState(BOSSROCKSTATE_.Slider);
                break;
            case BOSSROCKSTATE_.SpeedBall:
                // A SpeedBall first drops to the ground; GroundReady later switches to m_BallType,
                // here SpeedBall.
                FSM.ChangeState(BOSSROCKSTATE_.ToGround);
                m_State_ToGround.SetTarget(vToGroundTarget);
                break;
            case BOSSROCKSTATE_.HitBat:
                // Detached so the boss's movement no longer carries the rock.
                transform.parent = null;
                FSM.ChangeState(BOSSROCKSTATE_.HitBat);
                break;
        }
    }

    protected override void _OnDeactive()
    {
        // Clearing this keeps a pooled rock from hurting the boss on its next use before it is
        // batted again.
        m_bStartReturnBoss = false;
        base._OnDeactive();
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
        m_bHeroAttackEnd = false;
        m_bShoot = false;
    }

    /// <summary>
    /// Ends the attack without a hit, so Update moves the rock along the arc using whatever
    /// m_vHitFlyDir holds.
    /// </summary>
    public void ForceAttackEnd()
    {
        m_bHeroAttackEnd = true;
    }

    protected override void Update()
    {
        base.Update();

        if (!m_bShoot)
        {
            return;
        }

        if (!m_bHeroAttackEnd)
        {
            m_FSM.Update();
        }
        else
        {
            transform.position += Time.deltaTime * m_vHitFlyDir * m_fSpeedRate;
            // Vertical speed falls by 2 per second: starting at y=5, the rock reaches the top of
            // its arc after 2.5 s, before speedRate scales the motion.
            m_vHitFlyDir.y -= Time.deltaTime * 2f;
            // Pointing the right axis along the velocity turns the rock to follow its arc.
            transform.right = m_vHitFlyDir;
        }
    }
}
