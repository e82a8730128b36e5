/*
 * A minion monster driven by a state machine whose seven registered states read and write the
 * fields held here. A summoning owner calls SetActType to give it a master and an act type, and
 * the act type picks the first state. Spawned minions drift forward with the hero, while orbit
 * minions circle their master and later dive at the hero. Each placement resets the object to an
 * idle, hidden state with no master. Death or deactivation then unregisters it from the master's
 * orbit or spawn lists according to its act type. The hero's side-mode move speed is cached in a
 * static value that all instances share.
 */
using UnityEngine;

public class Familiar : Monster
{
    protected FSM<Familiar, FAMILIARSTATE_> m_FSM;

    public StateFamiliar_Appear m_State_Appear = new StateFamiliar_Appear();
    public StateFamiliar_Idle m_State_Idle = new StateFamiliar_Idle();
    public StateFamiliar_Hitted m_State_Hitted = new StateFamiliar_Hitted();
    public StateFamiliar_Dead m_State_Dead = new StateFamiliar_Dead();

    public StateFamiliar_DodgeStone m_State_DodgeStone = new StateFamiliar_DodgeStone();
    public StateFamiliar_Ready_Attack m_State_Ready_Attack = new StateFamiliar_Ready_Attack();
    public StateFamiliar_Attack_Orbit m_State_Attack_Orbit = new StateFamiliar_Attack_Orbit();

    public UI_Monster_HPBar m_HPBar;   //엘리트(광폭화) 임프들만 HPBar가 붙어있음

    /// <summary>
    /// Set only by RegisterOrbitFam, so RemoveOrbitFam notifies the master once even though both
    /// the dead state and deactivation may call it.
    /// </summary>
    bool m_bOrbitFamRegistered = false;

    FAMILIAR_ACT_TYPE_ _ActType;

    [System.NonSerialized]
    public DarkMage m_Master;

    public SkinnedMeshRenderer m_MeshRenderer;

    public Transform m_ShootPivot;
    public MonsterBullet m_Bullet;

    protected bool m_bOrbitAttacked = false;

    [System.NonSerialized]
    public Vector3 m_vOrbitLocalPos = Vector3.zero;

    /// <summary>
    /// Raises floating text 0.2 units above the object; returned by floatingTextOffset.
    /// </summary>
    Vector3 m_vFloatingTextOffset = new Vector3(0, 0.2f, 0);

    /// <summary>
    /// Static, so the first InitObject that finds it zero fills it for every instance; a speed read
    /// as zero would be read again on the next init.
    /// </summary>
    protected static float st_fHeroSpeed = 0;

    public FSM<Familiar, FAMILIARSTATE_> GetFSM() { return m_FSM; }

    /// <summary>
    /// Virtual so a subclass can register another state set. It must run before any ChangeState,
    /// since PlaceObj, SetActType and Update all use m_FSM.
    /// </summary>
    protected virtual void _InitState()
    {
        m_FSM = new FSM<Familiar, FAMILIARSTATE_>(this);

        m_FSM.RegisterState(m_State_Appear);
        m_FSM.RegisterState(m_State_Idle);
        m_FSM.RegisterState(m_State_Hitted);
        m_FSM.RegisterState(m_State_Dead);

        m_FSM.RegisterState(m_State_DodgeStone);
        m_FSM.RegisterState(m_State_Ready_Attack);
        m_FSM.RegisterState(m_State_Attack_Orbit);
    }

    public float GetHeroSideSpeed() { return st_fHeroSpeed; }

    public override void InitObject()
    {
        base.InitObject();
        // Runs before any placement, because PlaceObj's _Reset changes the FSM state.
        _InitState();
        if (st_fHeroSpeed == 0)
        {
            st_fHeroSpeed = DDPartySystem.system.m_State_Side.m_fMoveSpeed;
        }
    }

    void OnDestroy()
    {
        m_FSM.OnDestroyEntity();
    }

    public override Transform GetHitEffectPoint()
    {
        return transform;
    }

    public void CallHitEffect()
    {
        m_State_Hitted.CallHitEffect(transform.position + new Vector3(0, 0, 1f));
    }

    protected override void Update()
    {
        base.Update();

        // Once the game is over the FSM stops ticking, which freezes the minion in its current
        // state.
        if (m_bGameOver == false)
        {
            m_FSM.Update();
        }
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
        // Resets after base placement so an object placed again drops its previous master, act
        // type, HP bar view and scale.
        _Reset();
    }

    public FAMILIAR_ACT_TYPE_ m_ActType
    {
        get { return _ActType; }
        set { _ActType = value; }
    }

    public void RegisterOrbitFam()
    {
        // Needs m_Master already set, as SetActType does; the appear state calls this from its
        // BeginState.
        m_Master.OnOrbitFamSpawn(this);
        m_bOrbitFamRegistered = true;
    }

    public void RemoveOrbitFam()
    {
        if (m_bOrbitFamRegistered == false) return;

        m_bOrbitFamRegistered = false;
        m_Master.OnOrbitFamDead(this);
    }

    public void RegisterSpawnFam()
    {
        m_Master.OnSpawnFam(this);
    }

    public void RemoveSpawnFam()
    {
        m_Master.OnSpawnFamRemove(this);
    }

    /// <summary>
    /// The master and act type are stored before the state change because the appear state's
    /// BeginState reads both to parent and register the minion.
    /// </summary>
    public void SetActType(FAMILIAR_ACT_TYPE_ type, DarkMage master)
    {
        m_Master = master;
        m_ActType = type;

        switch (type)
        {
            case FAMILIAR_ACT_TYPE_.SPAWN_:
                m_FSM.ChangeState(FAMILIARSTATE_.APPEAR_, CHANGESTATEMODE_.NOW_);
                break;

            case FAMILIAR_ACT_TYPE_.IDLE_:
                m_FSM.ChangeState(FAMILIARSTATE_.IDLE_, CHANGESTATEMODE_.NOW_);
                break;

            // Orbit minions enter through the same appear state but are scaled by 1.4; _Reset
            // restores scale 1 on the next placement.
            case FAMILIAR_ACT_TYPE_.ORBIT_:
                m_FSM.ChangeState(FAMILIARSTATE_.APPEAR_, CHANGESTATEMODE_.NOW_);
                transform.localScale = Vector3.one * 1.4f;
                break;

        }
    }

    void _Reset()
    {
        m_Master = null;
        m_ActType = FAMILIAR_ACT_TYPE_.IDLE_;
        m_FSM.ChangeState(FAMILIARSTATE_.IDLE_, CHANGESTATEMODE_.NEXTFRAME_);
        // The mesh stays hidden until the appear or idle state enables it again.
        m_MeshRenderer.enabled = false;

        if (m_HPBar != null)
        {
            m_HPBar.UpdateHPBar(m_iCurrentHp, m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp));
        }

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Leads the target. The hero's z is pushed ahead by side speed times arrival time, and bullet
    /// velocity is (predicted point - pivot) / time. Example: hero z 10, speed 5, time 0.4 gives
    /// target z 12; with the pivot at z 16 the velocity along z is -10 per second.
    /// </summary>
    public void FireToHero(float fArrivalTime)
    {
        animation.CrossFade("Attack", 0.1f);

        float fSpeed = GetHeroSideSpeed();
        Vector3 vHeroPos = DDPartySystem.system.transform.position;
        vHeroPos.z += fSpeed * fArrivalTime;
        // The height comes from the chase node plus 0.5, not from the hero's own y.
        vHeroPos.y = ChaseXZNode.GetChaseNode().transform.position.y + 0.5f;//캐릭터 가슴 정도?

        Vector3 vSource = m_ShootPivot.position;

        Vector3 vSpeed = (vHeroPos - vSource) / fArrivalTime;

        m_Bullet.m_AttData.iDamage = m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack);

        //timeOut mode에서 데미지 조정
        if (MonoSingleton<DDGameManager>.instance.timeOutMode)
        {
            // In time-out mode damage is scaled by (1 + enchant rate) and truncated. Example: 10
            // damage with rate 0.25 gives 12.5, stored as 12.
            float fDamage = m_Bullet.m_AttData.iDamage;
            fDamage = fDamage * (MonoSingleton<DDGameManager>.instance.timeOutMonsterEnchantRate + 1f);

            m_Bullet.m_AttData.iDamage = (int)fDamage;
        }

        m_Bullet.Shoot(vSpeed, vSource, this);
    }

    /// <summary>
    /// Unregisters on deactivation as well, so a minion removed without dying still leaves the
    /// master's lists. Orbit slot and attack flag are then cleared for reuse.
    /// </summary>
    protected override void _OnDeactive()
    {
        base._OnDeactive();
        if (m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            RemoveOrbitFam();
        }
        else if (m_ActType == FAMILIAR_ACT_TYPE_.SPAWN_)
        {
            RemoveSpawnFam();
        }

        m_vOrbitLocalPos = Vector3.zero;
        m_bOrbitAttacked = false;
    }

    public bool isOrbitAttacked
    {
        get { return m_bOrbitAttacked; }
        set { m_bOrbitAttacked = value; }
    }
    public bool isOrbitReturned
    {
        get { return m_State_Idle.m_bReturn; }
    }

    protected override void _ProcessHit()
    {
        // Checked before HP drops. When it returns true, a kill skips the normal item drop and the
        // pet's drop callback.
        bool bMissionItem = _CheckDropMissionCollectItem();

        m_iCurrentHp -= GetHitDamage();

        if (m_iCurrentHp <= 0)
        {
            if (bMissionItem == false)
            {
                DDItem droppedItem = DropItem(MonoSingleton<DDGame>.instance.GetDropItemType());
                if (MonoSingleton<DDPlayer>.instance.m_Pet != null &&
                MonoSingleton<DDGame>.instance.canUsePet == true)
                {
                    MonoSingleton<DDPlayer>.instance.m_Pet.OnMonsterKill_DropItem(droppedItem);
                }
            }

            m_FSM.ChangeState(FAMILIARSTATE_.DEAD_, CHANGESTATEMODE_.NOW_);
        }
        else
        {
            m_FSM.ChangeState(FAMILIARSTATE_.HITTED_, CHANGESTATEMODE_.NOW_);

            // Set after the change to the hit state, so non-melee hits use the smaller knockback
            // force.
            if (IsHitMeleeAttack() == false)
            {
                m_State_Hitted.SetSmallKnockBack();
            }
        }

        if (m_HPBar != null)
        {
            m_HPBar.UpdateHPBar(m_iCurrentHp, m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp));
        }
    }


    public override Vector3 floatingTextOffset
    { get { return m_vFloatingTextOffset; } }

    /// <summary>
    /// Starts the orbit dive: the ready-attack state bobs in place first and then hands over to
    /// attack-orbit.
    /// </summary>
    public void Attack_OrbitMode()
    {
        m_FSM.ChangeState(FAMILIARSTATE_.READY_ATTACK_);
    }


    /// <summary>
    /// The guard keeps a second death from replaying the dead state's sound, effect and unregister
    /// calls, and skips an FSM that has no state yet.
    /// </summary>
    public void DeadFam()
    {
        if (m_FSM.currentState != null && m_FSM.currentStateFlag != FAMILIARSTATE_.DEAD_)
        {
            m_FSM.ChangeState(FAMILIARSTATE_.DEAD_);
        }
    }
}
