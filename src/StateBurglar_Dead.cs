/*
 * Death state for a Burglar. On entry it marks the entity dead, plays the Dead animation and the
 * finish effect at the hit point, hides the wanted icon, and starts a coroutine that deactivates
 * the entity after three seconds. Each tick moves the body from its entry offset toward the
 * camera's burglar dead point. That point is read again every frame, so the motion follows the
 * camera.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StateBurglar_Dead : IState<Burglar, BURGLARSTATE>
{
    float						m_fDTime					= 0f;
    Vector3						m_vStartHeroOffset;

    public string				m_strFinishEff = "Ef_FiniSh";
    DDEffectCaller				m_FinishEffCaller = new DDEffectCaller();

    Vector3						m_vDeadDir					= new Vector3(-1f, 1f, 1f);
    Vector3						m_vRotDir					= new Vector3(-1f, 1f, -1f);
    
    public StateBurglar_Dead()
    {
    }

    public override BURGLARSTATE	StateID
    {
        get
        {
            return BURGLARSTATE.DEAD_;
        }
    }
    public override void BeginState()
    {
        // dead
        m_Entity.SetDead(true);
        m_Entity.animation.Play("Dead");
        m_Entity.StartCoroutine(Event_Dead());

        m_FinishEffCaller.Play(m_Entity.GetHitEffectPoint().position);

        // dead
        m_Entity.HideWantedIcon();


        // 도망가는 도적 데드 처리
        m_vStartHeroOffset	= m_Entity.transform.position - CameraControll.GetCamControl().m_BurglarDeadPoint.transform.position;
        
        // reset dtime
        m_fDTime = 0;
    }

    protected override void OnRegisterEntity()
    {
        // The finish effect is loaded once when the state is registered and unloaded in
        // OnDestroyEntity.
        m_FinishEffCaller.InitEffectCaller(m_strFinishEff, EFFECTCALLTYPE_.ROOT_, null);
        
        // normalize
        m_vDeadDir.Normalize();
        m_vRotDir.Normalize();
    }
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_FinishEffCaller != null)
        {
            m_FinishEffCaller.UnloadEffect();
        }
    }
    public override void State()                
    {
        Vector3		vTargetPos	= CameraControll.GetCamControl().m_BurglarDeadPoint.transform.position;
        Vector3		vPos		= vTargetPos + m_vStartHeroOffset;

        const float	DEAD_TIME	= 0.35f;
        m_fDTime				+= Time.deltaTime;
        float		fRatio		= m_fDTime / DEAD_TIME;

        // Ratio = elapsed / 0.35, so at 0.175 s the body sits halfway between its offset position
        // and the dead point.
        m_Entity.transform.position		= (1 - fRatio) * vPos + (fRatio) * vTargetPos;
    }

    private IEnumerator		Event_Dead()
    {
        yield return new WaitForSeconds(3f);
        m_Entity.OnDeactive();
    }
    
    public override void EndState()
    {
    }
}
