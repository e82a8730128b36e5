/*
 * Drives an ogre boss through a state machine whose state objects are fields on the boss. Each
 * frame Update ticks the machine, and the current state moves the boss relative to the party and
 * picks the next state. The boss also runs coroutines for block spawning and melee swings, and
 * each of these ends by changing state again. On reset, integers from the game manager set the
 * pattern number, spawn timing, block counts, shot count and melee loop count. Thrown hammers are
 * pooled objects that fly an arc solved to land at a target after a fixed time, then deal area
 * damage.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss_Ogre : Boss
{
    /// <summary>
    /// Pattern 3 replaces Idle with SpawnBlock wherever the code picks a follow-up state. Any value
    /// above 1 lets a finished block spawn lead into a range attack.
    /// </summary>
    public int m_iPatternNumber;
    /// <summary>
    /// Chance in 0..1, compared against Random.Range(0, 1) when block spawning ends. For example,
    /// 0.3 sends about three in ten finished spawns to a range attack.
    /// </summary>
    public float m_fEndSpawnBlockToRangeAttackPercentage;
    /// <summary>
    /// Melee swings keep chaining while the swing counter is at most this value. Because the
    /// counter is raised before the test, a value of 2 gives three swings after the counter is
    /// reset to 0.
    /// </summary>
    public int m_iNumberOfMeleeAttackLoop;

    /// <summary>
    /// Set when health first drops below half and Front Hide is triggered. m_bFrontHide2 marks the
    /// second trigger, below 20%, and both are cleared only in _Reset.
    /// </summary>
    public bool m_bFrontHide;
    public bool m_bFrontHide2;

    /// <summary>
    /// Created in _InitBossState, so InitObject must run before Update, _Reset or OnDestroy touch
    /// it.
    /// </summary>
    public FSM<Boss_Ogre, BOSSOGRESTATE_> m_FSM;

    public Transform m_DeadEffPoint;
    public Transform m_DashEffPoint;
    public Transform m_RearDashEffPoint;
    public Transform m_HammerMeleeEffect;
    public Transform m_HitEffectPoint;

    //Range Attack
    public OgreHammer[] m_OgreHammerList;
    public Transform m_RightHandNode;

    public GameObject m_WeaponCollider;
    public GameObject m_RearRushColiider;

    //Spawn Block
    public Transform m_BlockSpawnPoint;
    /// <summary>
    /// Length of the BlockSpawn clip, cached when spawning starts and used to split each spawn
    /// cycle into run time and spawn-motion time.
    /// </summary>
    private float m_fSpawnBlockMotionPlayTime;
    private int m_iSpawnBlockCount;

    //Property
    public float m_fMeleeAttackDamageRate = 1.0f;
    public float m_fShootHammerDamageRate = 1.0f;
    public float m_fBlockDamageRate = 1.0f;
    public float m_fIdleTime = 3.0f;
    /// <summary>
    /// Each of these is registered in _InitBossState. The code switches state both by passing these
    /// objects and by enum ID.
    /// </summary>
    public StateOgre_Appear m_State_Appear = new StateOgre_Appear();
    public StateOgre_Idle m_State_Idle = new StateOgre_Idle();
    public StateOgre_SpawnBlock m_State_SpawnBlock = new StateOgre_SpawnBlock();
    public StateOgre_Hit m_State_Hit = new StateOgre_Hit();
    public StateOgre_Return m_State_Return = new StateOgre_Return();

    public StateOgre_Front_Hide m_State_Front_Hide = new StateOgre_Front_Hide();

    public StateOgre_RangeAttack m_State_RangeAttack = new StateOgre_RangeAttack();
    public StateOgre_MeleeAttack m_State_MeleeAttack = new StateOgre_MeleeAttack();
    public StateOgre_FrontRush m_State_FrontRush = new StateOgre_FrontRush();
    public StateOgre_RearRush m_State_RearRush = new StateOgre_RearRush();

    public StateOgre_Clear m_State_Clear = new StateOgre_Clear();
    public StateOgre_Escape m_State_Escape = new StateOgre_Escape();

    public string m_strHammerEffectName = "Ef_HammerImpact";
    private DDEffectCaller m_HammerEffCaller = new DDEffectCaller();

    /// <summary>
    /// Overwritten every time Idle or SpawnBlock begins, with a random count from that state's own
    /// min/max pair.
    /// </summary>
    [System.NonSerialized]
    public int m_iNumberOfSpawnBlock = 5;
    [System.NonSerialized]
    public float m_fSpawnTerm = 1.5f;
    /// <summary>
    /// Seconds into the BlockSpawn clip at which the block is placed: 40 frames at 60 fps, about
    /// 0.667 s.
    /// </summary>
    private float m_fBlockSpawnTiming = 40.0f / 60.0f;
    [System.NonSerialized]
    public float m_fDistanceToHero = 10.0f;             //Ogre가 영웅에게서 떨어져 서는 거리.

    static public Boss_Ogre st_boss = null;
    /// <summary>
    /// The FSM and its states are built first, because the hammers, effect and spawner setup that
    /// follow do not use it but later calls do.
    /// </summary>
    public override void InitObject()
    {
        base.InitObject();
        _InitBossState();

        st_boss = this;

       // Each hammer's InitObject leaves it inactive, and AniEvent_ShootHammer treats inactive
       // hammers as free to throw.
       for (int iCnt = 0; iCnt < m_OgreHammerList.Length; ++iCnt)
        {
            m_OgreHammerList[iCnt].InitObject();
        }

        m_HammerEffCaller.InitEffectCaller(
            m_strHammerEffectName, EFFECTCALLTYPE_.ATTACH_, m_HammerMeleeEffect);

        // Loads the barricade object type that SpawnBlock later places with PlaceObject.
        DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.OGRE_BARICATE_TOWN_);
    }

    public void OnDeactive()
    {
        _OnDeactive();
    }

    /// <summary>
    /// Expects at least eight entries, and throws on a shorter array. Percent values arrive as
    /// whole hundredths: property[1] = 150 gives a 1.5 s spawn term, and property[3] = 30 gives
    /// 0.3.
    /// </summary>
    public override void SetBossProperty(int[] property)
    {
        m_iPatternNumber = property[0];
        m_fSpawnTerm = (float)property[1] * 0.01f;
        m_State_SpawnBlock.m_fRunSpeedPercentage = (float)property[2] * 0.01f;
        m_fEndSpawnBlockToRangeAttackPercentage = (float)property[3] * 0.01f;
        // Only the SpawnBlock state's copy of min/max is set here. The Idle state keeps its
        // defaults of 4 and 7, and each state's BeginState rolls the block count from its own
        // pair.
        m_State_SpawnBlock.m_iMinSpawnBlock = property[4];
        m_State_SpawnBlock.m_iMaxSpawnBlock = property[5];
        m_State_RangeAttack.m_iMaxShootCount = property[6];
        m_iNumberOfMeleeAttackLoop = property[7];
    }

    /// <summary>
    /// Every placement runs _Reset, so a reused boss starts again from Appear with cleared flags
    /// and fresh properties.
    /// </summary>
    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
        _Reset();
    }

    /// <summary>
    /// Returns true once below 50% health and once more below 20%, setting the flag as it returns
    /// so later frames do not retrigger. Example with max HP 1000: current 450 gives true, later
    /// 150 gives true again, and any call after that gives false. A boss that drops straight to 150
    /// still gets the 50% trigger first and the 20% one on the next call.
    /// </summary>
    public bool CheckFrontHide()
    {
        float fHpPercent = (float)m_iCurrentHp / (float)m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
        if (m_bFrontHide)
        {
            //Front Hide를 두 번 하지 못하도록 체크. 한 번만 함.
            if (m_bFrontHide2)
                return false;

            //20 percent
            if (fHpPercent < 0.2f)
            {
                m_bFrontHide2 = true;
                return true;
            }
            return false;
        }
        //한 번도 안 했음. 검사.
        //50 percent
        if (fHpPercent < 0.5f)
        {
            m_bFrontHide = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears hit accumulation, the melee counter and the collision-knock flag so nothing carries
    /// over from an earlier fight. Properties are reloaded from the game manager on every reset.
    /// </summary>
    private void _Reset()
    {
        m_bFrontHide = false;
        m_bFrontHide2 = false;
        m_FSM.ChangeState(m_State_Appear);
        SetBossProperty(DDGameManager.instance.bossProperty);

        //Hit State Init
        m_State_Hit.m_iAccureHitDamage = 0;
        // While false, OnCollisionEnter ignores monsters. Only the melee swing turns it on.
        m_bAttackMonster = false;

        //Melee Init
        m_State_MeleeAttack.m_iMeleeAttackCount = 0;
    }

    public FSM<Boss_Ogre, BOSSOGRESTATE_> GetFSM()
    {
        return m_FSM;
    }

    /// <summary>
    /// Gives the FSM this boss as its owner and registers every state object, so ChangeState can
    /// reach each of them by enum ID.
    /// </summary>
    protected void _InitBossState()
    {
        m_FSM = new FSM<Boss_Ogre, BOSSOGRESTATE_>(this);

        m_FSM.RegisterState(m_State_Appear);
        m_FSM.RegisterState(m_State_Idle);
        m_FSM.RegisterState(m_State_SpawnBlock);
        m_FSM.RegisterState(m_State_Hit);
        m_FSM.RegisterState(m_State_Return);
        m_FSM.RegisterState(m_State_Front_Hide);

        m_FSM.RegisterState(m_State_RangeAttack);
        m_FSM.RegisterState(m_State_MeleeAttack);
        m_FSM.RegisterState(m_State_FrontRush);
        m_FSM.RegisterState(m_State_RearRush);
        m_FSM.RegisterState(m_State_Clear);

        //탈출하는 상태
        m_FSM.RegisterState(m_State_Escape);
    }

    public void CallMeleeEffect()
    {
        m_State_Hit.CallHitEffect(m_HitEffectPoint);
    }

    public override Transform GetHitEffectPoint()
    {
        return m_HitEffectPoint;
    }

    /// <summary>
    /// Takes the next preset landing offset and adds the party's current z plus the distance the
    /// party runs during the flight, so the hammer lands where the party will be. For example, run
    /// speed 8 and shoot time 1.2 put the target 9.6 units further ahead. The first inactive hammer
    /// is thrown. If every hammer is in flight, nothing is thrown but the shot count still
    /// advances.
    /// </summary>
    private void AniEvent_ShootHammer()
    {
        float fShootTime = m_State_RangeAttack.m_fShootTime;
        float fForwardDistance = DDPartySystem.system.m_State_Boss.m_fRunSpeed * fShootTime;

        // Indexed by the shot count, so the array needs an entry for every shot up to
        // m_iMaxShootCount.
        Vector3 vTargetPos = m_State_RangeAttack.m_ShootPos_Array[m_State_RangeAttack.m_iShootCount];
        vTargetPos.z += DDPartySystem.system.transform.position.z + fForwardDistance;
        
        for (int iCnt = 0; iCnt < m_OgreHammerList.Length; ++iCnt)
        {
            OgreHammer ogreHammer = m_OgreHammerList[iCnt];
            if (ogreHammer.gameObject.activeSelf)
                continue;
            
            // Damage is the Attack stat times the rate, truncated to an int: 57 × 1.5 = 85.5 gives
            // 85.
            ogreHammer.m_iDamage = (int)((float)m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack) * m_fShootHammerDamageRate);

            ogreHammer.Shoot(
                m_RightHandNode.position, vTargetPos, m_State_RangeAttack.m_fShootTime);
            break;
        }
        m_State_RangeAttack.m_iShootCount++;
    }

    /// <summary>
    /// Range attack is left only once the shot count reaches the maximum from property[6]. Pattern
    /// 3 then goes to SpawnBlock and every other pattern goes to Idle.
    /// </summary>
    private void AniEvent_EndShootHammer()
    {
        if (m_State_RangeAttack.m_iShootCount < m_State_RangeAttack.m_iMaxShootCount)
            return;

        if (m_iPatternNumber != 3)
            m_FSM.ChangeState(BOSSOGRESTATE_.IDLE_);
        else
            m_FSM.ChangeState(BOSSOGRESTATE_.SPAWNBLOCK_);
    }

    /// <summary>
    /// Hits are ignored while dead or while hits are disabled, which Appear does. The Hit state's
    /// BeginState adds damage only when the state is entered. Range hits that land while already in
    /// Hit are therefore added here, so they still count toward the knockback threshold. Any
    /// accepted hit updates the HUD panel, and HP at or below zero switches to Clear.
    /// </summary>
    protected override void _ProcessHit()
    {
        if (m_bDead)
            return;

        if (!m_bHitEnable)
            return;

        base._ProcessHit();
        
        if (m_attData.bMeleeAttack == false)    //Range Attack
        {
            if (m_FSM.currentState != null)
            {
                if (m_FSM.currentStateFlag == BOSSOGRESTATE_.HIT_)
                {
                    m_State_Hit.AccureRangeDamage();
                }
            }
        }

        HUD_BossStatePanel.instance.OnHitTarget_BossMode(this);

        if ((int)m_iCurrentHp <= 0)
        {
            m_FSM.ChangeState(BOSSOGRESTATE_.CLEAR_);
            return;
        }
    }

    /// <summary>
    /// During Return the boss only plays Hit and queues RearRush, without leaving Return. In every
    /// other state it enters Hit, whose BeginState weighs the damage and chooses the knockback. The
    /// melee hit effect plays in both cases.
    /// </summary>
    protected override void _ProcessKnockbackHit()
    {
        if (m_FSM.GetCurrentStateFlag() == BOSSOGRESTATE_.RETURN_)
        {
            animation.Play("Hit");
            animation.PlayQueued("RearRush");
        }
        else
        {
            m_FSM.ChangeState(m_State_Hit);
        }

        CallMeleeEffect();
    }

    /// <summary>
    /// Distance is measured from the hammer effect transform, with 0.1 of slack: an attack range of
    /// 2 hits anyone within 2.1 units.
    /// </summary>
    private void _CheckMeleeAttack(DDPlayerCharacter character)
    {
        Vector3 vChar = m_HammerMeleeEffect.transform.position;
        Vector3 vDist = vChar - character.transform.position;
        float fDist = vDist.magnitude;

        if (fDist < m_State_MeleeAttack.m_fAttackRange + 0.1f)
        {
            character.Hitted((int)(m_fMeleeAttackDamageRate * m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack)));
            Debug.Log("22222222222222222222222222222222222222222222222222222222222222" + m_fMeleeAttackDamageRate * m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack));
        }
        Debug.Log("22222222222222222222222222222222222222222222222222222222222222" + m_fMeleeAttackDamageRate * m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack));
    }

    /// <summary>
    /// The effect and sound play even when no character is in range. The active character and each
    /// fellow are tested separately, so several can be hit by one swing.
    /// </summary>
    public void MeleeAttack()
    {
        m_HammerEffCaller.Play(m_HammerMeleeEffect);

        DDPlayerCharacter activeChar = DDPartySystem.system.activeCharacter;
        _CheckMeleeAttack(activeChar);

        List<DDPlayerCharacter> fellowArray = DDPartySystem.system.fellowCharacterList;
        for (int iCnt = 0; iCnt < fellowArray.Count; ++iCnt)
        {
            _CheckMeleeAttack(fellowArray[iCnt]);
        }

        SoundListener.Play2D(m_State_MeleeAttack.m_MeleeAttackSnd);
    }

    /// <summary>
    /// The block's damage is the Attack stat times the block rate, truncated. The melee sound clip
    /// is reused for the spawn.
    /// </summary>
    public void SpawnBlock()
    {
        Baricate_Boss block =
            DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.OGRE_BARICATE_TOWN_, m_BlockSpawnPoint, VIEWMODE__.BOSS_) as Baricate_Boss;
        block.SetDamage((int)((float)m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack) * m_fBlockDamageRate));

        SoundListener.Play2D(m_State_MeleeAttack.m_MeleeAttackSnd);
    }

    #region Next Action
    private void _NextAction_IdleMelee()
    {
        if (m_FSM.currentStateFlag != BOSSOGRESTATE_.IDLE_)
            return;

        if (transform.position.z >= DDPartySystem.system.transform.position.z + 6.0f)
            return;
    }
    #endregion

    /// <summary>
    /// Started by name, which is the form StopCoroutine(string) needs to stop it later.
    /// </summary>
    public void ActiveMeleeAttackState()
    {
        StartCoroutine("_CRMeleeAttack");
    }

    /// <summary>
    /// Timeline of one swing: a Ready pose with sideways movement for m_fHammerSwishTime, then the
    /// attack clip, with damage applied 40 frames (0.667 s) in. It then waits out the rest of the
    /// clip plus the 0.2 s crossfade. With a 1.5 s clip, the last wait is 1.5 − 0.667 + 0.2 ≈ 1.03
    /// s. The swish loop plays only when sound effects are enabled.
    /// </summary>
    private IEnumerator _CRMeleeAttack()
    {
        m_State_MeleeAttack.m_iMeleeAttackCount++;
        if (MonoSingleton<SoundListener>.instance.isPlaySndEffect == true)
        {
            audio.clip = m_State_MeleeAttack.m_HammerSwishSnd;
            audio.loop = true;
            audio.Play();
        }

        //Ready State Play
        animation.CrossFade("MeleeAttackReady", 0.2f);
        m_State_MeleeAttack.m_bHorizontalMove = true;
        m_bAttackMonster = false;
        yield return new WaitForSeconds(m_State_MeleeAttack.m_fHammerSwishTime); //스윙.

        m_State_MeleeAttack.m_bHorizontalMove = false;
        animation.CrossFade("MeleeAttack", 0.2f);
        audio.loop = false;
        audio.Stop();

        // From here until the swing finishes, collisions knock forward monsters aside through
        // OnCollisionEnter.
        m_bAttackMonster = true;
        yield return new WaitForSeconds(40.0f / 60.0f); //40frame.
        MeleeAttack();
        yield return new WaitForSeconds(
            animation["MeleeAttack"].length - (40.0f / 60.0f) + 0.2f);
        m_bAttackMonster = false;

        // Return is entered first and its next state is set afterwards. When the counter has
        // passed the loop limit, m_NextOgreState keeps whatever value it already held.
        m_FSM.ChangeState(BOSSOGRESTATE_.RETURN_);
        if (m_State_MeleeAttack.m_iMeleeAttackCount <= m_iNumberOfMeleeAttackLoop)
        {
            m_State_Return.m_NextOgreState = BOSSOGRESTATE_.MELEEATT_;
        }
    }

    /// <summary>
    /// Uses the same test as the end of _CRMeleeAttack. The Hit state calls it to decide between
    /// another melee chain and going back to Idle or SpawnBlock.
    /// </summary>
    public bool CheckMeleeAttack()
    {
        if (m_State_MeleeAttack.m_iMeleeAttackCount <= m_iNumberOfMeleeAttackLoop)
        {
            return true;
        }

        return false;
    }

    private void AniEvent_HammerSwishSndPlay()
    {
        SoundListener.Play2D(m_State_MeleeAttack.m_HammerSwishSnd);
    }

    /// <summary>
    /// Called from SpawnBlock's BeginState. The count reset and the clip length must be set before
    /// the coroutine reads them.
    /// </summary>
    public void ActiveSpawnBlockState()
    {
        m_fSpawnBlockMotionPlayTime = animation["BlockSpawn"].length;
        m_iSpawnBlockCount = 0;
        StartCoroutine("_CRSpawnBlock");
    }

    /// <summary>
    /// Each cycle runs for (spawn term − clip length), plays BlockSpawn, places a block at 0.667 s,
    /// then waits out the clip. With a term of 1.5 and a 1.0 s clip, that is 0.5 s of running, a
    /// spawn at 0.667 s and a 0.333 s wait. If the term is shorter than the clip, the negative wait
    /// ends almost at once. The post-increment test places exactly m_iNumberOfSpawnBlock blocks,
    /// and none when that is zero.
    /// </summary>
    private IEnumerator _CRSpawnBlock()
    {
        while (m_iSpawnBlockCount++ < m_iNumberOfSpawnBlock)
        {
            animation.CrossFade("Run", 0.2f);
            yield return new WaitForSeconds(m_fSpawnTerm - m_fSpawnBlockMotionPlayTime);
            animation.CrossFade("BlockSpawn");
            yield return new WaitForSeconds(m_fBlockSpawnTiming);
            SpawnBlock();
            yield return new WaitForSeconds(m_fSpawnBlockMotionPlayTime - m_fBlockSpawnTiming);
        }

        // Resets the melee chain so that the swings following a block spawn start again from zero,
        // up to the loop limit.
        m_State_MeleeAttack.m_iMeleeAttackCount = 0;
        m_FSM.ChangeState(BOSSOGRESTATE_.RETURN_);

        // Only patterns above 1 can roll a range attack. Every other case queues a melee attack
        // after Return.
        if (m_iPatternNumber > 1 && m_fEndSpawnBlockToRangeAttackPercentage > Random.Range(0.0f, 1.0f))
            m_State_Return.m_NextOgreState = BOSSOGRESTATE_.RANGEATT_;
        else
            m_State_Return.m_NextOgreState = BOSSOGRESTATE_.MELEEATT_;
    }

    /// <summary>
    /// The base update runs before the FSM, so each state sees this frame's base changes.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        m_FSM.Update();
    }

    /// <summary>
    /// Only active during a melee swing. Objects tagged MONSTER_FORWARD must carry a Monster_Normal
    /// component, and they are given the boss position to move away from.
    /// </summary>
    private void OnCollisionEnter(Collision refColl)
    {
        if (!m_bAttackMonster)
            return;

        if(refColl.gameObject.CompareTag("MONSTER_FORWARD"))
        {
            refColl.gameObject.GetComponent<Monster_Normal>().FlyMonsterSide(transform.position);
        }
    }

    /// <summary>
    /// Releases the hammer effect and tells the FSM the owner is going away, which lets the Hit
    /// state unload its own effect.
    /// </summary>
    private void OnDestroy()
    {
        if (m_HammerEffCaller != null)
        {
            m_HammerEffCaller.UnloadEffect();
        }
        m_FSM.OnDestroyEntity();
    }
}

/// <summary>
/// A pooled projectile that waits inactive until thrown. Shoot detaches it and gives it a velocity,
/// and Update applies gravity each frame until it drops below ground height. _Explosion then
/// damages nearby characters, deactivates the hammer and reattaches it to its saved parent.
/// </summary>
public class OgreHammer : DDObject
{
    private Vector3 m_vForce;
    /// <summary>
    /// Used both to solve the launch speed in Shoot and to integrate flight in Update. The two must
    /// match for the arc to reach its target.
    /// </summary>
    private float m_fGravityForce = -12.0f;
    private Transform m_SaveParent;
    private float m_fAttackRangeRadius = 1.0f;
    private float m_fGroundOffsetHeight = 0.5f;
    /// <summary>
    /// The explosion is measured from half a unit below the hammer's position.
    /// </summary>
    private Vector3 m_vExpCenterOffset = new Vector3(0.0f, -0.5f, 0.0f);

    public AudioClip m_ExpSnd;
    public AudioClip m_FlySnd;
    public int m_iDamage;

    DDEffectCaller m_ExplosionEffect = new DDEffectCaller();
    public string m_strExplosionEffect = "Ef_HammerHit";

    public override void InitObject()
    {
        base.InitObject();
        m_ExplosionEffect.InitEffectCaller(
            m_strExplosionEffect, EFFECTCALLTYPE_.ROOT_, null);

        //Because, ComputeTransformHierarchy is called, Activate and DeActivate awhile.
        gameObject.SetActive(true);
        // Ends inactive, which is how the boss tells a hammer is free to throw.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Speeds are solved so the hammer reaches the raised target in fShootTime. Horizontal speed is
    /// distance / time, and vertical speed uses vy = h/t − g·t/2. Example: t = 1 and h = −2 with g
    /// = −12 gives vy = −2 + 6 = 4, and y(1) = 4 − 6 = −2 as required. Facing uses the target with
    /// the party's run distance removed again.
    /// </summary>
    public void Shoot(Vector3 vStartPos, Vector3 vTargetPos, float fShootTime)
    {
        SoundListener.Play2D(m_FlySnd);

        transform.position = vStartPos;
        gameObject.SetActive(true);

        Vector3 vAdjustTarget = vTargetPos;
        float fFowardDistance = DDPartySystem.system.m_State_Boss.m_fRunSpeed * fShootTime;
        vAdjustTarget.z -= fFowardDistance;
        transform.LookAt(vAdjustTarget);

        Vector3 tempTarget = vTargetPos;
        tempTarget.y += m_fGroundOffsetHeight;
        //Ground렌더가 따로 없음...
        tempTarget.z += 0.5f;

        Vector3 vTemp = tempTarget - vStartPos;
        vTemp.y = 0.0f;
        float fTargetDist = vTemp.magnitude;
        float fRunSpeed = fTargetDist / fShootTime;

        float fHeight = tempTarget.y - vStartPos.y;
        float fYSpeed = fHeight / fShootTime - (fShootTime * m_fGravityForce * 0.5f);
        m_vForce = vTemp.normalized * fRunSpeed;
        m_vForce.y = fYSpeed;

        // Detached so the parent's movement does not drag the hammer in flight. _Explosion
        // restores this parent.
        m_SaveParent = transform.parent;
        transform.parent = null;
    }

    /// <summary>
    /// Velocity is updated before position each frame, using smoothDeltaTime. The hammer spins 720
    /// degrees per second about its local x axis and explodes once it falls below the chase node's
    /// height plus the ground offset.
    /// </summary>
    protected override void Update()
    {
        m_vForce.y += m_fGravityForce * Time.smoothDeltaTime;
        transform.position += m_vForce * Time.smoothDeltaTime;

        if (transform.position.y < ChaseXZNode.GetChaseNode().transform.position.y + m_fGroundOffsetHeight)
        {
            _Explosion();
        }

        transform.Rotate(new Vector3(720.0f * Time.smoothDeltaTime, 0.0f, 0.0f));
    }

    private void _CheckHit_Explosion(DDPlayerCharacter character)
    {
        Vector3 vCenterPos = transform.position + m_vExpCenterOffset;
        Vector3 vDist = character.transform.position - vCenterPos;
        float fDist = vDist.magnitude;
        // The boundary counts: a character exactly 1.0 unit from the centre is hit.
        if (fDist <= m_fAttackRangeRadius)
        {
            character.Hitted(m_iDamage);
        }
        Debug.Log("_CheckHit_Explosion_CheckHit_Explosion_CheckHit_Explosion222222222222222222222222222222222222222222222222222222222 = " + m_iDamage);
    }

    /// <summary>
    /// The sound and effect play at the impact point. The hammer is then deactivated so it is free
    /// again, and put back under its saved parent.
    /// </summary>
    private void _Explosion()
    {
        DDPlayerCharacter activeChar = DDPartySystem.system.activeCharacter;
        _CheckHit_Explosion(activeChar);

        List<DDPlayerCharacter> fellowArray = new List<DDPlayerCharacter>();
        for (int iCnt = 0; iCnt < fellowArray.Count; ++iCnt)
        {
            _CheckHit_Explosion(fellowArray[iCnt]);
        }

        SoundListener.Play2D(m_ExpSnd);
        m_ExplosionEffect.Play(transform.position);

        _OnDeactive();
        transform.parent = m_SaveParent;
    }

    /// <summary>
    /// Releases the explosion effect loaded in InitObject.
    /// </summary>
    private void OnDestroy()
    {
        if (m_ExplosionEffect != null)
        {
            m_ExplosionEffect.UnloadEffect();
        }
    }
}

/// <summary>
/// The boss's entry state. It plays the Escape clip, opens the HUD bar and disables hits until the
/// boss is within 10 units ahead of the party. When it ends, hits are re-enabled and the boss is
/// parented to the chase node.
/// </summary>
[System.Serializable]
public class StateOgre_Appear : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    public float m_fSpeed = 2.5f;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.APPEAR_;
        }
    }

    public override void BeginState()
    {
        m_Entity.animation.CrossFade("Escape");
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
        HUD_BossStatePanel.instance.OpenHPBar_BossMode(
            m_Entity.m_MonsterInfo.name, m_Entity);

        //여기서  Hit를 Off시켜야 함.
        m_Entity.SetHitEnable(false);
    }

    public override void State()
    {
        // Example: boss z 115 and party z 104 gives a gap of 11, so the state stays. At party z
        // 106 the gap is 9 and the state leaves.
        if (m_Entity.transform.position.z - DDPartySystem.system.transform.position.z < 10.0f)
        {
            if (m_Entity.m_iPatternNumber != 3)
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.IDLE_);
            else
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.SPAWNBLOCK_);
        }
    }

    public override void EndState()
    {
        m_Entity.SetHitEnable(true);

        // From here on the boss moves with the chase node, and states move it in world space on
        // top of that.
        m_Entity.transform.parent = ChaseXZNode.GetChaseNode().transform;
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
    }
}

/// <summary>
/// Weaves the boss side to side while it runs at the party's speed, slowing its forward motion as
/// it pulls far ahead. After m_fIdleTime seconds it moves on to SpawnBlock. Falling more than one
/// unit behind the party leads to Front Hide or RearRush instead.
/// </summary>
[System.Serializable]
public class StateOgre_Idle : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    public AudioClip m_IdleClip;

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so BeginState adds 1 to make the max
    /// inclusive: 4..7 by default.
    /// </summary>
    [System.NonSerialized]
    public int m_iMinSpawnBlock = 4;
    [System.NonSerialized]
    public int m_iMaxSpawnBlock = 7;

    protected float m_fXCenter;
    protected bool m_bSideDirLeft;
    /// <summary>
    /// Counts direction flips 0..2 and wraps after the third. Each BeginState resets it, while the
    /// direction flag itself carries over.
    /// </summary>
    protected int m_iSideMoveDirCheck;

    protected float m_fSideMoveCheckPoint;
    protected float m_fSideDistance;

    protected Vector3 m_vMoveAmount = Vector3.zero;
    protected float m_fSideSpeed = 2.0f;
    protected float m_fStopForwardDistance = 10.0f;

    private float m_fDTime = 0.0f;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.IDLE_;
        }
    }

    public override void BeginState()
    {
        m_fDTime = 0.0f;
        // A missing key reads as an empty string and counts as enabled. A stored value other than
        // empty, True or False makes bool.Parse throw.
        string sEffect = PlayerPrefs.GetString("EFFECT");
        if (sEffect == string.Empty || bool.Parse(sEffect))
        {
            m_Entity.audio.clip = m_IdleClip;
            m_Entity.audio.loop = true;
            m_Entity.audio.Play();
        }

        m_fSideDistance = DDPartySystem.system.m_fBossSideMaxDistance;
        m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
        m_iSideMoveDirCheck = 0;

        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
        m_Entity.animation.CrossFade("Run", 0.2f);
        m_Entity.m_iNumberOfSpawnBlock = Random.Range(m_iMinSpawnBlock, m_iMaxSpawnBlock + 1);
    }

    public override void EndState()
    {
        m_Entity.audio.loop = false;
        m_Entity.audio.Stop();
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
    }

    //Boss의 Side Practice를 돌리는 곳.
    protected void _CheckSideDir()
    {
        // The boss flips direction when x passes the check point, which is normally center ± side
        // distance but the center itself when the count is exactly 2. Example with center 0 and
        // side 3, moving +x: it flips at x > 3 (count 1), then at x < −3 (count 2), then at x > 0
        // (count 3, which wraps to 0).
        bool bTrue = true;
        if (m_bSideDirLeft == true)
        {
            m_fSideMoveCheckPoint = m_fXCenter;

            //처음에 한 번은 Side Limit가 없어야 함
            if (m_iSideMoveDirCheck != 2)
                m_fSideMoveCheckPoint += m_fSideDistance;
            if (m_Entity.transform.position.x > m_fSideMoveCheckPoint)
            {
                m_bSideDirLeft ^= bTrue;

                //Side Move Count
                m_iSideMoveDirCheck++;
            }
        }
        else
        {
            m_fSideMoveCheckPoint = m_fXCenter;

            //처음에 한 번은 Side Limit가 없어야 함
            if (m_iSideMoveDirCheck != 2)
                m_fSideMoveCheckPoint -= m_fSideDistance;
            if (m_Entity.transform.position.x < m_fSideMoveCheckPoint)
            {
                m_bSideDirLeft ^= bTrue;

                //Side Move Count
                m_iSideMoveDirCheck++;
            }
        }

        if (m_iSideMoveDirCheck > 2)
        {
            m_iSideMoveDirCheck = 0;
        }
    }

    /// <summary>
    /// Time accumulates from BeginState. With the default of 3, SpawnBlock starts once more than 3
    /// s have passed.
    /// </summary>
    private void _CheckIdleTime()
    {
        m_fDTime += Time.deltaTime;
        if (m_fDTime > m_Entity.m_fIdleTime)
        {
            m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.SPAWNBLOCK_);
        }
    }

    public override void State()
    {
        //Boss의 Side 방향을 체크한다.  옆으로 달리는 것.
        _CheckSideDir();

        // A true flag moves the boss toward +x.
        m_vMoveAmount.x = m_bSideDirLeft ? m_fSideSpeed : -m_fSideSpeed;
        m_vMoveAmount.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
        m_vMoveAmount *= Time.deltaTime;

        // Forward speed is scaled by 1 − clamp01((gap − 10) / 30), where gap is the boss's z minus
        // the party's z. A gap of 10 or less gives full speed, 25 gives half, and 40 or more stops
        // forward movement.
        float fCrashPoint = m_Entity.transform.position.z - DDPartySystem.system.transform.position.z - m_fStopForwardDistance;
        fCrashPoint /= m_fStopForwardDistance * 3.0f; //이 값을 적당히 줄여서 변화시키는 방향으로
        fCrashPoint = Mathf.Clamp01(fCrashPoint);
        fCrashPoint = 1.0f - fCrashPoint;
        m_vMoveAmount.z *= fCrashPoint;
        //move.z 가 트릭하게 줄을 코딩.     지형지물과의 충돌 derive 는 불가능. - -;;
        m_Entity.transform.Translate(m_vMoveAmount, Space.World);

        _CheckIdleTime();
        // More than one unit behind the party counts as overtaken, and health decides between
        // Front Hide and RearRush.
        if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z - 1.0f)
        {
            //Fron Hide Check
            if (m_Entity.CheckFrontHide())
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.FRONT_HIDE_);
                return;
            }
            else
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.REARRUSH_);
        }
    }
}

/// <summary>
/// Moves like Idle but at a fraction of run speed, and it never times out. The block coroutine ends
/// it by changing to Return. Stopping the coroutine in EndState cancels any remaining spawns when
/// the boss leaves early, for example for Front Hide.
/// </summary>
[System.Serializable]
public class StateOgre_SpawnBlock : StateOgre_Idle
{
    [System.NonSerialized]
    public float m_fRunSpeedPercentage = 0.8f;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.SPAWNBLOCK_;
        }
    }

    public override void BeginState()
    {
        base.BeginState();
        m_Entity.ActiveSpawnBlockState();
    }

    /// <summary>
    /// Unlike Idle.State, this never calls _CheckIdleTime.
    /// </summary>
    public override void State()
    {
        //Boss의 Side 방향을 체크한다.  옆으로 달리는 것.
        _CheckSideDir();

        m_vMoveAmount.x = m_bSideDirLeft ? m_fSideSpeed : -m_fSideSpeed;
        m_vMoveAmount.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed * m_fRunSpeedPercentage;
        m_vMoveAmount *= Time.deltaTime;

        float fCrashPoint = m_Entity.transform.position.z - DDPartySystem.system.transform.position.z - m_fStopForwardDistance;
        fCrashPoint /= m_fStopForwardDistance * 3.0f; //이 값을 적당히 줄여서 변화시키는 방향으로
        fCrashPoint = Mathf.Clamp01(fCrashPoint);
        fCrashPoint = 1.0f - fCrashPoint;
        m_vMoveAmount.z *= fCrashPoint;
        //move.z 가 트릭하게 줄을 코딩.     지형지물과의 충돌 derive 는 불가능. - -;;
        m_Entity.transform.Translate(m_vMoveAmount, Space.World);

        if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z - 1.0f)
        {
            //Fron Hide Check
            if (m_Entity.CheckFrontHide())
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.FRONT_HIDE_);
                return;
            }
            else
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.REARRUSH_);
        }
    }

    public override void EndState()
    {
        base.EndState();
        m_Entity.StopCoroutine("_CRSpawnBlock");
    }
}

/// <summary>
/// Pushes the boss forward after a knockback hit and decides when to end. Damage is accumulated
/// across entries, and so is a separate count of hit-state entries. A heavy or repeated hit ends
/// the state with a strong push, and other hits use a weaker push that soon reverses.
/// </summary>
[System.Serializable]
public class StateOgre_Hit : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    //Define
    public AudioClip m_HitSnd;

    [System.NonSerialized]
    public Vector3 m_vForce = Vector3.zero;
    [System.NonSerialized]
    public int m_iAccureHitDamage = 0;

    /// <summary>
    /// Fraction of max HP. Accumulated damage above it ends the state with a strong knockback.
    /// </summary>
    public float m_fAccureDamagePercentage = 0.1f;
    /// <summary>
    /// The state ends once its entry count reaches this value minus one: the fourth consecutive
    /// entry with the default of 5.
    /// </summary>
    public int m_iAttackCount = 5;
    [System.NonSerialized]
    public bool m_bHitStateEnd = false;

    private bool m_bStrongKnockback = false;
    /// <summary>
    /// Counts entries into this state and is separate from the melee state's swing counter.
    /// </summary>
    private int m_iMeleeAttackCount = 0;

    private DDEffectCaller m_HitEffCaller = new DDEffectCaller();
    public string m_strHitEffName = "Ef_SlashHit";


    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.HIT_;
        }
    }

    /// <summary>
    /// The hit effect is loaded once, when the state is registered with its owner.
    /// </summary>
    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
        m_HitEffCaller.InitEffectCaller(m_strHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
        if (m_HitEffCaller != null)
            m_HitEffCaller.UnloadEffect();
    }

    public void CallHitEffect(Transform refTransform)
    {
        m_HitEffCaller.Play(refTransform);
    }

    /// <summary>
    /// The checks run in order, and later ones override earlier ones. Too much accumulated damage,
    /// or enough consecutive entries, ends the state with a strong push. A melee hit that is not a
    /// character attack, or a boss more than 3 units ahead of the active character, ends it with a
    /// weak one. Example with max HP 1000: 120 accumulated gives 0.12 &gt; 0.1, so the state ends
    /// with a strong push.
    /// </summary>
    public override void BeginState()
    {
        m_iMeleeAttackCount++;

        m_bHitStateEnd = false;
        //현재 데미지 누적
        m_iAccureHitDamage += m_Entity.actualDamage;

        float fCharacterHp = m_Entity.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
        // The int divided by a float gives a float ratio, so small damage is not truncated to
        // zero.
        float fDamgePercentage = m_iAccureHitDamage / fCharacterHp;
        if (fDamgePercentage > m_fAccureDamagePercentage)
        {
            m_bHitStateEnd = true;
            m_bStrongKnockback = true;
        }
        else
        {
            m_vForce.z = 20.0f;
            m_bStrongKnockback = false;
        }


        if (m_iMeleeAttackCount >= m_iAttackCount - 1)
        {
            m_bHitStateEnd = true;
            m_bStrongKnockback = true;
        }

        if (m_Entity.isHitCharacterAttack == false && m_Entity.IsHitMeleeAttack() == true)
        {
            m_bHitStateEnd = true;
            m_bStrongKnockback = false;
        }

        if (m_Entity.transform.position.z > DDPartySystem.system.activeCharacter.transform.position.z + 3.0f)
        {
            m_bHitStateEnd = true;
            m_bStrongKnockback = false;
        }

        // An ending hit starts at force 40 and resets the entry count. Any other hit starts at 20.
        if (m_bHitStateEnd)
        {
            m_iMeleeAttackCount = 0;
            m_vForce.z = 40.0f;
        }
        else
        {
            m_vForce.z = 20.0f;
        }

        m_Entity.animation.Stop();
        m_Entity.animation.Play("Hit");
        SoundListener.Play2D(m_HitSnd);

        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
    }

    public void AccureRangeDamage()
    {
        m_iAccureHitDamage += m_Entity.actualDamage;
    }

    /// <summary>
    /// The boss moves along +z by the force, which shrinks by 40/s for a strong push or 60/s
    /// otherwise. A strong end starts at 40, reaches zero after 1 s and covers about 20 units. A
    /// non-ending hit starts at 20, turns negative after 0.33 s and keeps growing backward, so the
    /// boss slides back until the overtaken check below fires.
    /// </summary>
    public override void State()
    {
        //움직임 X, Z를 조작하면 될 것. 공중(Y)은 신경쓸 게 없음.
        m_Entity.transform.position += m_vForce * Time.deltaTime;

        if (m_bStrongKnockback)
            m_vForce.z -= Time.deltaTime * 40.0f;
        else
            m_vForce.z -= Time.deltaTime * 60.0f;

        // Leaving resets both accumulators. Front Hide takes priority. Otherwise the boss returns
        // for another melee if the chain limit allows it, or goes to Idle or SpawnBlock according
        // to the pattern.
        if (m_vForce.z < 0.0f && m_bHitStateEnd)
        {
            m_iAccureHitDamage = 0;
            m_iMeleeAttackCount = 0;

            //Fron Hide Check
            if (m_Entity.CheckFrontHide())
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.FRONT_HIDE_);
                return;
            }

            if (m_Entity.CheckMeleeAttack() == false)
            {
                if (m_Entity.m_iPatternNumber != 3)
                    m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.IDLE_);
                else
                    m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.SPAWNBLOCK_);
            }
            else
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.RETURN_);
                m_Entity.m_State_Return.m_NextOgreState = BOSSOGRESTATE_.MELEEATT_;
            }

            return;
        }

        //플레이어의 뒤를 넘겼을 때.
        if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z - 1.0f)
        {
            m_iAccureHitDamage = 0;
            m_iMeleeAttackCount = 0;

            //Front Hide
            if (m_Entity.CheckFrontHide())
            {
                m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.FRONT_HIDE_);
                return;
            }

            m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.REARRUSH_);
        }
    }

    /// <summary>
    /// Accumulated damage is kept when the state is left without ending on its own, for example for
    /// Clear, so it still counts on the next entry. The collision-knock flag is always cleared.
    /// </summary>
    public override void EndState()
    {
        if (m_bHitStateEnd)
        {
            m_iAccureHitDamage = 0;
        }
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
        m_Entity.m_bAttackMonster = false;
    }
}
