/*
 * Runs a boss monster that hovers ahead of the party on the chase node and chooses between
 * fireball casts, horizontal casts, imp spawns and orbiting familiars. Update ticks the state
 * machine, then _CheckPhase starts a new attack once enough idle time has built up, and that time
 * gets shorter as HP drops. _CheckOrbitFam paces orbit-familiar attacks, and _MoveUpdate keeps the
 * z position near the spawn point. PlaceObj reparents the object and calls _Reset, which re-enters
 * the appear state and reloads tuning from the game manager's boss property array. Hits go through
 * _ProcessHit, which lowers HP, picks the hit or dead state and may drop coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DarkMage : Monster
{
    // data
    protected FSM<DarkMage, DARKMAGESTATE_>		m_FSM;
    public Collider								m_MainCollider;

    public bool									m_bNonAttack;
    public Transform							m_FinishEffPoint;

    // wanted icon
    public GameObject							m_WantedIcon;

    // attack target
    Transform									m_AttackTargetTransform;

    /// <summary>
    /// While true, _ProcessHit returns at once: no damage, no hit effect, no state change, no coin
    /// drop and no HUD update.
    /// </summary>
    bool										m_bSuperArmor = false;

    // get darkmage
    public static DarkMage						st_darkmage;

    /// <summary>
    /// Each state object below is registered with the machine in _InitState.
    /// </summary>
    public StateDarkMage_Appear					m_State_Appear				= new StateDarkMage_Appear();
    public StateDarkMage_Idle					m_State_Idle				= new StateDarkMage_Idle();
    public StateDarkMage_Casting				m_State_Casting				= new StateDarkMage_Casting();
    public StateDarkMage_Fire					m_State_Fire				= new StateDarkMage_Fire();
    public StateDarkMage_Hitted					m_State_Hitted				= new StateDarkMage_Hitted();
    public StateDarkMage_Dead					m_State_Dead				= new StateDarkMage_Dead();
    public StateDarkmage_Spawn_Imp				m_State_Spawn				= new StateDarkmage_Spawn_Imp();
    public StateDarkmage_Spawn_Imp_Orbit		m_State_SpawnOrbit			= new StateDarkmage_Spawn_Imp_Orbit();
    public StateDarkMage_Cast_Horizontal		m_State_Cast_Horizontal		= new StateDarkMage_Cast_Horizontal();
    public StateDarkMage_Escape					m_State_Escape				= new StateDarkMage_Escape();

    public string								m_WarningEffectName			= "Ef_Smoke";
    /// <summary>
    /// The effect callers are initialized from their name strings in InitObject and unloaded in
    /// OnDestroy.
    /// </summary>
    DDEffectCaller								m_WarningEffectCaller		= new DDEffectCaller();
    DDEffectCaller								m_FireBallEffCaller			= new DDEffectCaller();

    public string								m_FireBallEffName			= "Ef_Fireball";
    
    
    // hit effect        
    public string								m_strHitEffectSmall			= "Ef_SlashHitSmall";
    DDEffectCaller								m_SmallHitEffCaller			= new DDEffectCaller();

    public Transform							m_AttackEffPoint;

    [HideInInspector]
    List<DDObject>								m_ActiveFamiliar_List		= new List<DDObject>();
    /// <summary>
    /// Scratch index list used only inside SortDeadFam and cleared at its end, so it is empty
    /// between calls.
    /// </summary>
    List<int>									m_DeadFamIndex_List			= new List<int>();

    /// <summary>
    /// Multiplier applied to the Attack stat in GetFireWallDamage.
    /// </summary>
    public float								m_fFireWallDamageRate		= 1f;

    public FSM<DarkMage, DARKMAGESTATE_> GetFSM() { return m_FSM; }
    /// <summary>
    /// Builds the machine bound to this entity and registers all ten state objects; InitObject
    /// calls it before any state change can happen.
    /// </summary>
    protected virtual void _InitState()
    {
        // fsm
        m_FSM = new FSM<DarkMage, DARKMAGESTATE_>(this);

        // register state
        m_FSM.RegisterState(m_State_Appear);
        m_FSM.RegisterState(m_State_Idle);
        m_FSM.RegisterState(m_State_Casting);
        m_FSM.RegisterState(m_State_Fire);
        m_FSM.RegisterState(m_State_Spawn);
        m_FSM.RegisterState(m_State_Hitted);
        m_FSM.RegisterState(m_State_Dead);
        m_FSM.RegisterState(m_State_SpawnOrbit);
        m_FSM.RegisterState(m_State_Cast_Horizontal);
        m_FSM.RegisterState(m_State_Escape);
    }

    public void		HideWantedIcon()
    {
        if (m_WantedIcon != null)
        {
            m_WantedIcon.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the icon only on Wanted or Boss stage missions and hides it on every other mission
    /// type; a missing icon is skipped in both cases.
    /// </summary>
    private void	_ControlWantedIcon()
    {
        switch (DDGameManager.instance.currentStageMissionType)
        {
            case DD_Stage_Mission_Type_.Wanted_:
            case DD_Stage_Mission_Type_.Boss_:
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
    public void		SetAttackTargetTransform(Transform targetTransform)                     { m_AttackTargetTransform = targetTransform; }

    public void     StartWarningEffect()
    {
        // Plays at whatever transform SetAttackTargetTransform set last.
        m_WarningEffectCaller.Play(m_AttackTargetTransform);
    }
    public void     StopWarningEffect()
    {
        m_WarningEffectCaller.Stop();
    }

    public void        StartFireballEffect()
    {
        m_FireBallEffCaller.Play(m_AttackEffPoint);
    }
    public void        StopFireballEffect()
    {
        m_FireBallEffCaller.Stop();
    }

    public void        SetSuperArmor(bool bArmor)
    {
        m_bSuperArmor = bArmor;
    }

    public void        AddFamList(DDObject Fam)
    {
        m_ActiveFamiliar_List.Add(Fam);
    }

    /// <summary>
    /// Works in two passes. The first collects the indices of familiars that are inactive or whose
    /// z is behind the party's z. The second removes them from the highest index down, so earlier
    /// removals do not shift the indices still waiting. For example, with indices 1 and 3 in a
    /// five-item list, item 3 goes first and then item 1.
    /// </summary>
    public void SortDeadFam()
    {
        for (int i = 0; i < m_ActiveFamiliar_List.Count; ++i )
        {
            if (m_ActiveFamiliar_List[i].gameObject.activeSelf)
            {
                if (m_ActiveFamiliar_List[i].transform.position.z < DDPartySystem.system.transform.position.z)
                {
                    m_DeadFamIndex_List.Add(i);
                }
            }
            else
            {
                m_DeadFamIndex_List.Add(i);
            }           
        }

        for (int i = m_DeadFamIndex_List.Count - 1; i >= 0; --i )
        {
            m_ActiveFamiliar_List.RemoveAt(m_DeadFamIndex_List[i]);
        }
        
        m_DeadFamIndex_List.Clear();

    }

    /// <summary>
    /// Reading this property prunes m_ActiveFamiliar_List as a side effect. It gives true only
    /// while the mage is active and no tracked familiar survives the pruning.
    /// </summary>
    public bool bIsRangeAttackEnable
    {
        get
        {
            if (!gameObject.activeSelf)
            {
                return false;
            }

            SortDeadFam();
            if (m_ActiveFamiliar_List.Count > 0)
            {
                return false;
            }
            return true;
        }
    }

    protected override void _ProcessHit()
    {
        if (m_bSuperArmor)
        {		
            return;
        }
        
        // HP drops and the hit effect plays even when the mage is already dead; the m_bDead check
        // below only skips the state changes, knockback, coin drop and HUD update.
        m_iCurrentHp -= GetHitDamage();
        m_SmallHitEffCaller.Play(transform);

        if (m_bDead)
        {
            return;
        }

        // check dead
        if (m_iCurrentHp <= 0)
        {
            // HP at or below zero sends the mage straight to DEAD_; any other hit that got this
            // far goes to HITTED_.
            m_FSM.ChangeState(DARKMAGESTATE_.DEAD_, CHANGESTATEMODE_.NOW_);
        }
        else if (!m_bSuperArmor)
        {
            m_FSM.ChangeState(DARKMAGESTATE_.HITTED_, CHANGESTATEMODE_.NOW_);
        }

        if (m_attData.bMeleeAttack && m_attData.bCharacterAttack)
        {
            if (m_bSuperArmor)
            {
                m_FSM.ChangeState(DARKMAGESTATE_.HITTED_, CHANGESTATEMODE_.NOW_);
            }

            // Only melee hits by a character start knockback in the hitted state.
            m_State_Hitted.ActiveKnockBack();
        }

        // enemy gold drop
        if (m_bBossGoldDrop)
        {
            // Weight is 1.5 minus 0.5 times the mage's z lead over the party divided by the spawn
            // point's local z. A lead of 0 gives 1.5, and a lead equal to that z gives 1.0. A
            // melee character hit adds 0.5, and a killing hit uses the dead coin type.
            float fGoldPointWeight = 1.5f - 0.5f * ((transform.position.z - DDPartySystem.system.transform.position.z) / ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.localPosition.z);
            if (m_attData.bMeleeAttack && m_attData.bCharacterAttack)
            {
                fGoldPointWeight += 0.5f;
            }

            ItemDropper.instance.DropCoin_Side(transform.position, 0.9f, m_iCurrentHp <= 0 ? GetDropCoinTypeDead() : GetDropCoinType(),
                DDPartySystem.system.m_State_Side.m_fGroundHeight, fGoldPointWeight, m_iCurrentHp <= 0);
        }

        HUD_BossStatePanel.instance.OnHitTarget_BossMode(this);
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
        // Parenting to the chase node makes the mage travel with it; _MoveUpdate then only adjusts
        // its offset.
        transform.parent    = ChaseXZNode.GetChaseNode().transform;
        m_bMoveAvailable    = false;
        
        _ControlWantedIcon();
        _Reset();
    }

    public override void OnViewChange()
    {
        // Uses the machine's default change mode, unlike the NOW_ changes made by hits and
        // _CheckPhase.
        m_FSM.ChangeState(DARKMAGESTATE_.ESCAPE_);
    }

    /// <summary>
    /// Clears the ignore flag before asking for APPEAR_, disables the main collider and super
    /// armor, faces the party, and reloads tuning from the game manager's boss property.
    /// </summary>
    private void _Reset()
    {
        m_bNonAttack = false;
        m_OrbitFamList.Clear();
        m_SpawnFamList.Clear();
        m_FSM.SetIgnoreChangeState(false);
        m_FSM.ChangeState(DARKMAGESTATE_.APPEAR_);
        SetLookAtYAxis(DDPartySystem.system.transform);
        m_fIdleDTime = 0;
        m_MainCollider.enabled = false;
        m_bApproachHero = true;

        SetBossProperty(DDGameManager.instance.bossProperty);
        m_bSuperArmor = false;
    }

    /// <summary>
    /// Expects at least eight entries. Entries 0 to 2 are used as given, entry 3 is true only when
    /// it equals 1, and entries 4 to 7 are hundredths, so 250 becomes 2.5.
    /// </summary>
    public override void SetBossProperty(int[] property)
    {
        m_iSpawnRate                    = property[0];
        m_iHorizontalAttackRate         = property[1];
        m_State_Spawn.m_iNumberOfSpawnImp = property[2];
        m_bUseHorizontalAttack          = property[3] == 1 ? true : false;
        m_State_Casting.m_fCastTime  = (float)property[4] * 0.01f;
        m_State_Cast_Horizontal.m_fCastingTime  = (float)property[5] * 0.01f;
        m_fHpIdleTimeRate  = (float)property[6] * 0.01f;
        m_fIdleMaxTime				= (float)property[7] * 0.01f;
    }

    //********************************************************
    // rotation
    //********************************************************
    Transform                       m_LookTarget = null;
    public void SetLookAtYAxis(Transform target)
    {
        m_LookTarget = target;
    }
    /// <summary>
    /// Turns the mage about the world up axis toward the target's flattened direction. The sign of
    /// the cross product's y picks the side: a target along -x gives a y of -1, so the angle is
    /// -90.
    /// </summary>
    private void        _LookAtYAxis()
    {
        if (m_LookTarget == null)
        {
            return;
        }

        Vector3 vThisPos = transform.position;
        Vector3 vTargetPos = m_LookTarget.position;

        Vector3 vToTarget = vTargetPos - vThisPos;
        vToTarget.y = 0f;
        vToTarget.Normalize();

        float fAngle = Vector3.Angle(Vector3.forward, vToTarget);

        if (Vector3.Cross(Vector3.forward, vToTarget).y < 0f)
            fAngle = -fAngle;

        transform.rotation = Quaternion.AngleAxis(fAngle, Vector3.up);
    }

    /// <summary>
    /// Order matters: the FSM must exist before any state use, and the effect callers must be
    /// loaded before Start/Stop calls reach them.
    /// </summary>
    public override void InitObject()
    {
        base.InitObject();
        _InitState();
        m_WarningEffectCaller.InitEffectCaller(m_WarningEffectName, EFFECTCALLTYPE_.ATTACH_, null, false);
        m_FireBallEffCaller.InitEffectCaller(m_FireBallEffName, EFFECTCALLTYPE_.ATTACH_, null, false);
        m_SmallHitEffCaller.InitEffectCaller(m_strHitEffectSmall, EFFECTCALLTYPE_.ATTACH_, null, false);
        
        // get darkmage
        st_darkmage = this;
    }

    void	OnDestroy()
    {
        // Lets the machine pass the destruction on to its registered states before this object
        // unloads its own effect callers.
        m_FSM.OnDestroyEntity();
        
		if (m_WarningEffectCaller != null)
		{
			m_WarningEffectCaller.UnloadEffect();
		}

		if (m_FireBallEffCaller != null)
		{
			m_FireBallEffCaller.UnloadEffect();
		}

        if (m_SmallHitEffCaller != null)
        {
            m_SmallHitEffCaller.UnloadEffect();
        }
    }


    //********************************************************
    // utility
    //********************************************************
    public override Transform GetHitEffectPoint()
    {
        return m_AttackEffPoint;
    }

    public override void GameOver(bool bGameClear)
    {
        base.GameOver(bGameClear);

        // 게임 클리어 시 파이어볼 & 마법진 효과 정지
        if (bGameClear)
        {
            m_FireBallEffCaller.Stop();
            m_WarningEffectCaller.Stop();
        }
    }

    public void Event_Fire()
    {
        // Started and stopped by the string name so that Cancel_Fire_Coroutine can stop this exact
        // routine.
        StartCoroutine("_Event_Fire");
    }
    public void Cancel_Fire_Coroutine()
    {
        StopCoroutine("_Event_Fire");
    }

    /// <summary>
    /// Fires at fFireTiming, then waits out the rest of the "Attack1" clip, so the whole routine
    /// lasts one clip length. With a 1.0 s clip, the fireball fires at 0.433 s and the attack ends
    /// at 1.0 s; Wyvern monsters fire at 0.7 s.
    /// </summary>
    IEnumerator _Event_Fire()
    {
        float fFireTiming = 0.43333334f;

        // 몬스터 마다 다른 타이밍...
        if (m_MonsterType == DDMONSTER_TYPE_.Wyvern)
        {
            fFireTiming = 0.7f;
        }

        yield return new WaitForSeconds(fFireTiming);
        AniEvent_Fire();
        yield return new WaitForSeconds(animation["Attack1"].length - fFireTiming);
        AniEvent_EndAttack();
    }

    //********************************************************
    // event
    //********************************************************
    public void	AniEvent_Fire()
    {
        if (m_bGameOver)
            return;
        
        // Ignores the event when the mage has left FIRE_ or a state change is pending, so a late
        // timer from a cancelled attack launches nothing.
        if (m_FSM.GetCurrentStateFlag() != DARKMAGESTATE_.FIRE_ || m_FSM.GetNewState() != null)
        {
            return;
        }

        // The fireball is the effect object that StartFireballEffect attached at m_AttackEffPoint;
        // it is launched at the current attack target with this mage as caster.
        DDEffect                eff     = m_FireBallEffCaller.GetEffect();
        DarkMage_Fireball       firball = eff.GetComponent<DarkMage_Fireball>();
        firball.Fire(m_AttackTargetTransform, this);
    }

    public int  GetFireWallDamage()
    {
        // Cast to int truncates, so a rate of 1.5 on an Attack of 25 gives 37.
        float fDamage = m_fFireWallDamageRate * m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack);

        return (int)fDamage;
    }

    public void AniEvent_EndAttack()
    {
        // Returns to IDLE_ only when still in FIRE_ with no pending change, so it never overrides
        // a hit or death that came in during the attack.
        if (m_FSM.GetCurrentStateFlag() != DARKMAGESTATE_.FIRE_ || m_FSM.GetNewState() != null)
        {
            return;
        }

        m_FSM.ChangeState(DARKMAGESTATE_.IDLE_);
    }

    void        OnDisable()
    {
        StopFireballEffect();
        StopWarningEffect();
        // Forgets tracked familiars, so bIsRangeAttackEnable starts fresh after the next
        // activation.
        m_ActiveFamiliar_List.Clear();
    }
    

    public void Event_Dead()
    {
        StartCoroutine(_OnDead());
    }


    IEnumerator _OnDead()
    {
        // Waits the full "Death" clip before ending the dead state by hand and leaving the machine
        // with no state, then deactivates the object.
        yield return new WaitForSeconds(animation["Death"].length);

        m_State_Dead.EndState();
        m_FSM.ChangeState(null);
        _OnDeactive();
    }

    //********************************************************
    // update
    //********************************************************
    protected override void Update()
    {
        if (!m_bGameOver)
        {
            // Attack choice and orbit pacing run after the state update of the same frame.
            m_FSM.Update();
            _CheckPhase();

            _CheckOrbitFam();
        }

        if (!m_bGameOver)
        {
            _MoveUpdate();
        }
    }

    /// <summary>
    /// Adds up time, and once it reaches 9 s a returned orbit familiar behind the mage attacks and
    /// the timer wraps by modulo (9.2 becomes 0.2). With no orbit familiars it also wraps. If
    /// familiars exist but none is ready, it subtracts 0.7, so 9.1 becomes 8.4 and the check
    /// retries about 0.7 s later.
    /// </summary>
    void        _CheckOrbitFam()
    {
        m_fOrbitFamAttackDeltaTime += Time.deltaTime;
        if (m_fOrbitFamAttackDeltaTime >= m_fOrbitFamAttackTime)
        {
            Familiar currentFam = GetOrbitFam();

            if (currentFam != null)
            {
                currentFam.Attack_OrbitMode();
                m_fOrbitFamAttackDeltaTime %= m_fOrbitFamAttackTime;
            }
            else
            {
                if (m_OrbitFamList.Count == 0)
                {
                    m_fOrbitFamAttackDeltaTime %= m_fOrbitFamAttackTime;
                }
                else
                {
                    m_fOrbitFamAttackDeltaTime = m_fOrbitFamAttackDeltaTime - 0.7f;
                }
            }
        }
    }
    float m_fOrbitFamAttackDeltaTime = 0f;
    float m_fOrbitFamAttackTime     = 9f;

    float m_fIdleDTime              = 0f;

    public float m_fIdleMaxTime     = 3f;
    /// <summary>
    /// Scales how strongly lost HP shortens the idle time; set from boss property entry 6.
    /// </summary>
    float m_fHpIdleTimeRate         = 1f;


    int m_iHorizontalAttackRate     = 40;
    int m_iSpawnRate                = 40;
    bool m_bUseHorizontalAttack     = true;

    /// <summary>
    /// Runs only in IDLE_ or HITTED_, while the mage is near the spawn point and attacks are
    /// allowed. Idle time builds up in both states, but an attack starts only from IDLE_. The
    /// needed time is max × (1 − lostHpRate × hpRate): with max 3, rate 1 and half HP lost, that is
    /// 1.5 s.
    /// </summary>
    void        _CheckPhase()
    {
        if (m_FSM.currentStateFlag != DARKMAGESTATE_.IDLE_
            && m_FSM.currentStateFlag != DARKMAGESTATE_.HITTED_)
        {
            return;
        }

        if (!m_bApproachHero)
            return;

        if (m_bNonAttack)
            return;

        m_fIdleDTime += Time.deltaTime;
        float fCurrentHpRate = 1f - (float)m_iCurrentHp / m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);

        float fWeightRate   = fCurrentHpRate * m_fHpIdleTimeRate;
        float fNeedTime    = m_fIdleMaxTime - (m_fIdleMaxTime * fWeightRate);

        if (m_fIdleDTime > fNeedTime && m_FSM.currentStateFlag == DARKMAGESTATE_.IDLE_)
        {
            // 다크매이지의 z보가 파티장의 Z 포지션 보다 크면 발동해야 한다.
            if (DDPartySystem.system.transform.position.z + 3f < transform.position.z)
            {                
                // The timer resets only when an attack actually starts, which needs the mage to be
                // more than 3 units ahead of the party.
                m_fIdleDTime = .0f;

                // Rolls run from 0 to 99. A roll above m_iSpawnRate picks imp spawn (2).
                // Otherwise, if horizontal attacks are on and a second roll beats
                // m_iHorizontalAttackRate, it picks the horizontal cast (1); otherwise it picks
                // plain casting (0). With a spawn rate of 40, imp spawn wins on rolls 41 to 99.
                int iRand = 0;
                if(m_iSpawnRate < Random.Range(0, 100))
                {
                    iRand = 2;
                }
                else if (m_bUseHorizontalAttack
                    && m_iHorizontalAttackRate < Random.Range(0, 100))
                {
                    iRand = 1;
                }
                else
                {
                    iRand = 0;
                }

                // 오빗 패밀리 추가...
                if (needOrbitFamCount == m_iMaxOrbitFam
                    && Random.Range(0, 2) == 0)
                {
                    // When every orbit slot is empty, a coin flip overrides the choice with an
                    // orbit spawn. When imp spawn was chosen but the spawn list already holds the
                    // configured imp count, it rerolls between horizontal and plain casting.
                    iRand = 3;
                }
                else if (iRand == 2
                    &&  m_State_Spawn.m_iNumberOfSpawnImp == m_SpawnFamList.Count)
                {
                    if (m_bUseHorizontalAttack && m_iHorizontalAttackRate < UnityEngine.Random.Range(0, 100))
                    {
                        iRand = 1;
                    }
                    else 
                    {
                        iRand = 0;
                    }
                }

                switch (iRand)
                {
                    case 0:
                        m_FSM.ChangeState(DARKMAGESTATE_.CASTING_, CHANGESTATEMODE_.NOW_);
                        break;
                    case 1:
                        m_FSM.ChangeState(DARKMAGESTATE_.CAST_HORIZONTAL_, CHANGESTATEMODE_.NOW_);
                        break;
                    case 2:
                        m_FSM.ChangeState(DARKMAGESTATE_.SPAWN_IMP_, CHANGESTATEMODE_.NOW_);
                        break;
                    case 3: 
                        m_FSM.ChangeState(DARKMAGESTATE_.SPAWN_IMP_ORBIT_, CHANGESTATEMODE_.NOW_);
                        break;
                }
            }
        }
    }
    void		_ChangePhase()
    {
    }

    //********************************************************
    // moving
    //********************************************************
    [HideInInspector]
    public bool                      m_bMoveAvailable = false;
    /// <summary>
    /// Reused each frame; only its z component is ever written.
    /// </summary>
    Vector3                         t_vMoveAmount  = Vector3.zero;

    // Attack Dist...
    bool                            m_bApproachHero = true;

    /// <summary>
    /// Each frame the mage first moves forward at the party's speed, then corrects toward the spawn
    /// point's z. More than 0.5 ahead pulls it back at 0.3 × speed × clamp(lead/0.2, 0.5, 3); at
    /// speed 10 with a 0.3 lead, that is 4.5. More than 0.2 behind pushes it forward. Either
    /// correction clears m_bApproachHero, which pauses _CheckPhase.
    /// </summary>
    void        _MoveUpdate()
    {
        if (!m_bMoveAvailable)
            return;

        float fSpeed = DDPartySystem.system.m_State_Side.m_fMoveSpeed;
        m_bApproachHero     = true;
        t_vMoveAmount.z     = fSpeed;
        transform.position += t_vMoveAmount * Time.deltaTime;

        if (transform.position.z > ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.transform.position.z + 0.5f)
        {
            float fHeroCross    = transform.position.z - ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.transform.position.z;
            t_vMoveAmount.z     = -fSpeed * 0.3f * Mathf.Clamp(fHeroCross / 0.2f, 0.5f, 3f);

            if (t_vMoveAmount.z > fHeroCross)
            {
                transform.position += new Vector3(0, 0, fHeroCross) *  Time.deltaTime;
            }
            else
            {
                transform.position += t_vMoveAmount * Time.deltaTime;
            }
            
            m_bApproachHero     = false;
        }
        else if (transform.position.z < ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.transform.position.z - 0.2f)
        {
            float fHeroCross    =  transform.position.z - ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.transform.position.z;
            fHeroCross          = -fHeroCross;
            // The clamp input is (behind − 3)/0.2, so any gap under 3.1 uses the 0.5 floor: at
            // speed 10, the extra push is 1.5 per second.
            t_vMoveAmount.z     =  fSpeed * 0.3f * Mathf.Clamp((-3f + fHeroCross) / 0.2f, 0.5f, 3f);
            transform.position += t_vMoveAmount * Time.deltaTime;
            m_bApproachHero     = false;
        }
    }

    void        FixedUpdate()
    {
        // Unlike Update, this ticks the machine even after game over.
        m_FSM.FixedUpdate();

        
    }

    //********************************************************
    // fb text position
    //********************************************************
    Vector3     m_vFloatingTextOffset = new Vector3(0f, 1.0f, 0f);
    public override Vector3 floatingTextOffset
    {
        get { return m_vFloatingTextOffset; }
    }

    //********************************************************
    // orbit familiar
    //********************************************************
    int m_iMaxOrbitFam = 3;

    public List<Familiar>   m_OrbitFamList      = new List<Familiar>();
    public List<Familiar>   m_SpawnFamList      = new List<Familiar>();

    int m_iNumberOfSpawnImp = 12;

    /// <summary>
    /// Free orbit slots out of three; _CheckPhase treats a value of 3 (no orbit familiars) as the
    /// cue for an orbit spawn.
    /// </summary>
    public int needOrbitFamCount
    {
        get
        {
            return m_iMaxOrbitFam - m_OrbitFamList.Count;
        }
    }

    /// <summary>
    /// Returns the first familiar, in list order, that has returned to orbit and sits at a lower z
    /// than the mage, or null if there is none.
    /// </summary>
    public Familiar GetOrbitFam()
    {
        for (int i = 0; i < m_OrbitFamList.Count; ++i)
        {
            if (m_OrbitFamList[i].isOrbitReturned)
            {
                if (transform.position.z > m_OrbitFamList[i].transform.position.z)
                {
                    return m_OrbitFamList[i];
                }
            }
        }

        return null;
    }

    public void DeadOrbitFam()
    {
        for (int i = 0; i < m_OrbitFamList.Count; ++i)
        {
            m_OrbitFamList[i].DeadFam();
        }
    }

    public void OnOrbitFamDead(Familiar fam)
    {
        // A familiar that is not tracked leaves the list unchanged.
        if (m_OrbitFamList.Contains(fam))
        {
            m_OrbitFamList.Remove(fam);
        }
    }
    public void OnOrbitFamSpawn(Familiar fam)
    {
        m_OrbitFamList.Add(fam);
    }

    public void OnSpawnFamRemove(Familiar fam)
    {
        if (m_SpawnFamList.Contains(fam))
        {
            m_SpawnFamList.Remove(fam);
        }
    }
    public void OnSpawnFam(Familiar fam)
    {
        m_SpawnFamList.Add(fam);
    }
}
