/*
 * Death state for the wanted monster. Entry marks it dead, plays the dead clip and the finish
 * effect, hides its icon and records its offset from the party's centre line. State then blends
 * the position from that offset toward a fixed point relative to the party while spinning the
 * model. A coroutine deactivates the entity after 10 seconds. The finish effect is set up on
 * registration and unloaded when the entity is destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateMonWtd_Dead : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Dead; }
    }

    private float m_fDTime = 0.0f;
    private Vector3 m_vStartHeroOffset;

    public string m_FinishEff = "Ef_FiniSh";
    private DDEffectCaller m_FinishEffCaller = new DDEffectCaller();

    /// <summary>
    /// Its x sign is set on each entry from the side of the centre point the monster is on.
    /// </summary>
    public Vector3 m_vDeadDir = new Vector3(0.23f, 0.3f, 1f);
    private Vector3 m_vRotDir = new Vector3(-1, 1, -1);

    private Vector3 m_vHeroDeadPointOffset = new Vector3(0f, 1.1396f, 2.724594f);

    public override void BeginState()
    {
        m_Entity.SetDead(true);

        m_Entity.animation.Play("Dead");
        m_Entity.StartCoroutine(Event_Dead());

        // Right of centre gives a negative x and left of or on centre gives a positive x, so x
        // points back toward the middle.
        if (m_Entity.transform.position.x > DDPartySystem.system.m_State_Foward.m_fXCenterPoint)
        {
            m_vDeadDir.x = -Mathf.Abs(m_vDeadDir.x);
        }
        else
        {
            m_vDeadDir.x = Mathf.Abs(m_vDeadDir.x);
        }

        m_FinishEffCaller.Play(m_Entity.m_HitEffectPoint.position);

        m_Entity.HideWantedIcon();

        m_fDTime = 0;

        // The reference is the party position with x snapped to the centre line, so the recorded
        // offset ignores the party's sideways position.
        Vector3 t_vHeroPos = DDPartySystem.system.transform.position;
        t_vHeroPos.x = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;

        m_vStartHeroOffset = m_Entity.transform.position - t_vHeroPos;
    }

    protected override void OnRegisterEntity()
    {
        // Both vectors are normalized once here, so only their directions matter.
        m_FinishEffCaller.InitEffectCaller(m_FinishEff, EFFECTCALLTYPE_.ROOT_);

        m_vDeadDir.Normalize();
        m_vRotDir.Normalize();
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_FinishEffCaller != null)
            m_FinishEffCaller.UnloadEffect();
    }

    public override void State()
    {
        m_fDTime += Time.deltaTime;

        Vector3 t_vHeroPos = DDPartySystem.system.transform.position;
        t_vHeroPos.x = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;
        Vector3 pos = t_vHeroPos + m_vStartHeroOffset;
        Vector3 pos2 = t_vHeroPos + m_vHeroDeadPointOffset;

        // t reaches 1 at 0.5 s; at 0.25 s the monster sits halfway between its start offset and
        // the dead point. Past 0.5 s t exceeds 1 and the blend extrapolates beyond the dead point.
        float t_fXPos = m_fDTime / 0.5f;
        m_Entity.transform.position = (1.0f - t_fXPos) * pos + t_fXPos * pos2;
        // The model spins at 540 degrees per second, one and a half turns a second, around the
        // normalized (-1, 1, -1) axis.
        m_Entity.transform.Rotate(m_vRotDir, Time.deltaTime * 540.0f);
    }

    private IEnumerator Event_Dead()
    {
        yield return new WaitForSeconds(10f);
        m_Entity.OnDeactive();
    }
    
    public override void EndState()
    {
    }
}
