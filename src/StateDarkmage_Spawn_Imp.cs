/*
 * Summon state for the mage. On entry it plays the summon animation and effect, then runs a
 * repeating cycle of about 0.93 seconds. Each cycle places one minion at a random chase-node spawn
 * point, with the minion kind chosen by the level theme. Every minion gets SPAWN_ act type with
 * the mage as master. After the cycle in which the count reaches m_iNumberOfSpawnImp, the mage
 * returns to idle.
 */
using UnityEngine;

[System.Serializable]
public class StateDarkmage_Spawn_Imp : IState<DarkMage, DARKMAGESTATE_>
{
    /// <summary>
    /// Counts minions placed since this state began; reset in BeginState.
    /// </summary>
    int m_iSpawnCount;
    /// <summary>
    /// Filled from the chase node on the first spawn and kept afterwards.
    /// </summary>
    Transform[] m_SpawnPoint;
    public Transform m_SummonEffPoint;

    bool m_bSpawn;
    float m_fDTime;

    [System.NonSerialized]
    public int m_iNumberOfSpawnImp = 3;

    public AudioClip m_SummonSnd;

    public string m_strSummonMagicEff = "Ef_MagicSummon";
    DDEffectCaller m_SummonEffCaller = new DDEffectCaller();

    #region state

    public override DARKMAGESTATE_ StateID { get { return DARKMAGESTATE_.SPAWN_IMP_; } }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

        m_SummonEffCaller.InitEffectCaller(m_strSummonMagicEff, EFFECTCALLTYPE_.ATTACH_, m_SummonEffPoint, false);


        //소환물 오브젝트 로딩 (임프)
        DDOBJECT_TYPE__ summonType = DDOBJECT_TYPE__.OBJECT_MAX_;
        // Preloads the themed minion type at registration. A theme other than these three leaves
        // OBJECT_MAX_.
        switch (MonoSingleton<ThemeInfo>.instance.m_Theme)
        {
            case LEVELTHEME__.Town: summonType = DDOBJECT_TYPE__.IMP_; break;
            case LEVELTHEME__.Forest: summonType = DDOBJECT_TYPE__.BOXERBEE_; break;
            case LEVELTHEME__.Catacomb: summonType = DDOBJECT_TYPE__.BAT_; break;
        }
        DDObjectSpawner.GetSpawner().LoadObject(summonType);
    }


    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
        if (m_SummonEffCaller != null)
        {
            m_SummonEffCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        m_iSpawnCount = 0;
        m_Entity.animation.CrossFade("Summon");
        m_SummonEffCaller.Play();

        m_bSpawn = false;
        m_fDTime = 0.0f;
    }

    public override void State()
    {
        // Uses smoothDeltaTime, matching the minions' movement.
        m_fDTime += Time.smoothDeltaTime;

        // Spawns at 0.433 s and checks for the end at 0.933 s. The flag allows one spawn per
        // cycle, so three minions take three cycles, about 2.8 seconds.
        if (m_fDTime > 0.43333334f && m_bSpawn == false)
        {
            m_bSpawn = true;
            Spawn();
        }

        if (m_fDTime > 0.93333334f)
        {
            EndSpawn();

            // Restarts the cycle; if the target count is not reached, the next cycle spawns again.
            m_fDTime = 0.0f;
            m_bSpawn = false;
        }
    }

    public override void EndState()
    {
        m_SummonEffCaller.Stop();
        // Stops every coroutine on the mage, not just ones this state started.
        m_Entity.StopAllCoroutines();
    }
    #endregion

    public void Spawn()
    {
        //소환중 게임이 종료된 경우 (승리/패배)
        if (m_Entity.bGameOver)
        {
            // On game over nothing is placed and the count does not grow, so EndSpawn does not
            // move the mage to idle.
            m_SummonEffCaller.Stop();
            return;
        }

        SoundListener.Play2D(m_SummonSnd);
        if (m_SpawnPoint == null)
        {
            m_SpawnPoint = ChaseXZNode.GetChaseNode().m_ImpSpawnPoint;
        }
        int id = Random.Range(0, m_SpawnPoint.Length);

        // Falls back to IMP_ when the theme matches none of the cases.
        DDOBJECT_TYPE__ summonType = DDOBJECT_TYPE__.IMP_;
        switch (MonoSingleton<ThemeInfo>.instance.m_Theme)
        {
            case LEVELTHEME__.Town: summonType = DDOBJECT_TYPE__.IMP_; break;
            case LEVELTHEME__.Forest: summonType = DDOBJECT_TYPE__.BOXERBEE_; break;
            case LEVELTHEME__.Catacomb: summonType = DDOBJECT_TYPE__.BAT_; break;
        }
        DDObject obj = DDObjectSpawner.PlaceObject(summonType, m_SpawnPoint[id], VIEWMODE__.SIDE_);
        (obj as Familiar).SetActType(FAMILIAR_ACT_TYPE_.SPAWN_, m_Entity);
        m_iSpawnCount++;
    }

    public void EndSpawn()
    {
        // Exact equality: the mage leaves only on the cycle where the count equals the target.
        if (m_iSpawnCount == m_iNumberOfSpawnImp)
        {
            m_Entity.GetFSM().ChangeState(DARKMAGESTATE_.IDLE_);
        }
    }

}
