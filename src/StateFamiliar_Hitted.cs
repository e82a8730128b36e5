/*
 * Hit reaction. On entry it plays the Hit animation and sound and sets knockback speed to base
 * force times the entity's knockback rate. Each frame drag lowers that speed while the minion is
 * pushed. In side view it moves along z at hero speed plus knockback; in helical view it climbs
 * and circles a pivot. Once the speed drops below zero it returns to idle. The state also owns the
 * hit effect that Familiar.CallHitEffect plays.
 */
using UnityEngine;

[System.Serializable]
public class StateFamiliar_Hitted : IState<Familiar, FAMILIARSTATE_>
{
    public AudioClip m_HitSnd;

    float m_fKnockBackSpeed;
    Vector3 m_vRotatePivot;

    DDEffectCaller m_HitEffCaller = new DDEffectCaller();
    public string m_strHitEffName = "Ef_SlashHit";

    public float m_fKnockBackForce = 10.0f;
    public float m_fSmallKnockBackForce = 5.0f;
    public float m_fDrag = 20.0f;

    #region state
    public override FAMILIARSTATE_ StateID { get { return FAMILIARSTATE_.HITTED_; } }

    protected override void OnRegisterEntity()
    {
        base.OnRegisterEntity();

        m_HitEffCaller.InitEffectCaller(m_strHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_HitEffCaller != null)
        {
            m_HitEffCaller.UnloadEffect();
        }
    }

    public override void State()
    {
        // Linear decay. Example: force 10 and drag 20 turn negative just after 0.5 s; the small
        // force of 5 lasts about 0.25 s.
        m_fKnockBackSpeed -= m_fDrag * Time.smoothDeltaTime;

        if (ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)
        {
            // Adding hero speed makes the knockback relative to the moving party.
            m_Entity.transform.position += new Vector3(0, 0, (m_Entity.GetHeroSideSpeed() + m_fKnockBackSpeed) * Time.smoothDeltaTime);
        }
        else
        {
            //y이동
            float fDistY = LevelData.st_fDistanceY * 0.25f * Time.smoothDeltaTime * m_fKnockBackSpeed * 0.3f;
            // The vertical step scales with a quarter of LevelData.st_fDistanceY and 0.3 of the
            // current knockback speed.
            m_Entity.transform.Translate(Vector3.up * fDistY);

            // The pivot's y follows the entity, so the rotation stays level around the helix axis.
            m_vRotatePivot.y = m_Entity.transform.position.y;

            //원이동
            m_Entity.transform.RotateAround(m_vRotatePivot, Vector3.up, -90 * Time.smoothDeltaTime * m_fKnockBackSpeed * 0.3f);

        }

        if (m_fKnockBackSpeed < 0)
        {
            m_Entity.GetFSM().ChangeState(FAMILIARSTATE_.IDLE_);
        }
    }

    public void SetSmallKnockBack() { m_fKnockBackSpeed = m_fSmallKnockBackForce; }

    public void CallHitEffect(Vector3 vPos)
    {
        m_HitEffCaller.Play(vPos);
    }

    public void CallHitEffect(Transform refTransform)
    {
        m_HitEffCaller.Play(refTransform);
    }

    public override void BeginState()
    {
        m_Entity.animation.Play("Hit");
        m_fKnockBackSpeed = m_fKnockBackForce * m_Entity.GetHitKnockbackForceRate();
        SoundListener.Play2D(m_HitSnd);

        if (m_Entity.m_DeactiveMode == VIEWMODE__.HELICAL_)
        {
            // The pivot and parent come from the last helical transform, chosen by deactivation
            // mode, while State branches on the current view mode.
            m_vRotatePivot = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform().position;
            m_Entity.transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();
        }
    }
    #endregion
}
