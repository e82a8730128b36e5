/*
 * Appear state for a minion. It plays the summon effect and appear animation, keeps the mesh
 * hidden for 0.3 seconds, and registers the minion with its master as an orbit or spawn minion.
 * After the appear clip's length it changes to idle. Orbit minions are parented to the master
 * while appearing and unparented on exit. Others move along z at the hero's side speed to keep
 * pace.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateFamiliar_Appear : IState<Familiar, FAMILIARSTATE_>
{
    public Transform m_SpawnEffPoint;

    float m_fDTime;
    float m_fAppearTime;
    float m_fHeroSideSpeed;
    public string m_strSummonEffName = "Ef_summons";

    DDEffectCaller m_EffectCaller = new DDEffectCaller();
    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.APPEAR_; } }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();
        m_EffectCaller.InitEffectCaller(m_strSummonEffName, EFFECTCALLTYPE_.ATTACH_, m_SpawnEffPoint);
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
        if (m_EffectCaller != null)
        {
            m_EffectCaller.UnloadEffect();
        }
    }

    public override void BeginState()
    {
        m_fHeroSideSpeed = m_Entity.GetHeroSideSpeed();
        m_Entity.animation.CrossFade("Appear", 0.2f);
        m_EffectCaller.Play();
        // The coroutine shows the mesh after 0.3 s. EndState also enables it in case the state
        // ends sooner.
        m_Entity.StartCoroutine(MeshRendererOn());
        m_Entity.m_MeshRenderer.enabled = false;

        if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            // Parenting makes the minion follow the master while it appears.
            m_Entity.transform.parent = m_Entity.m_Master.transform;
            m_Entity.RegisterOrbitFam();
        }
        else
        {
            m_Entity.RegisterSpawnFam();
        }

        // The clip length is read on every entry, and State compares the timer against it.
        m_fAppearTime = m_Entity.animation["Appear"].length;
        m_fDTime = 0.0f;
    }

    IEnumerator MeshRendererOn()
    {
        yield return new WaitForSeconds(0.3f);
        m_Entity.m_MeshRenderer.enabled = true;
    }

    public override void State()
    {
        m_fDTime += Time.deltaTime;
        if (m_fDTime > m_fAppearTime)
        {
            m_Entity.GetFSM().ChangeState(FAMILIARSTATE_.IDLE_);
        }

        if (m_Entity.m_ActType != FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            // Example: speed 5 over a 0.02 s frame moves the minion 0.1 units forward.
            m_Entity.transform.position += new Vector3(0, 0, m_fHeroSideSpeed * Time.smoothDeltaTime);
        }
    }

    public override void EndState()
    {
        m_Entity.m_MeshRenderer.enabled = true;
        if (m_Entity.m_ActType == FAMILIAR_ACT_TYPE_.ORBIT_)
        {
            m_Entity.transform.parent = null;
        }
    }
    #endregion
}
