/*
 * Hit reaction for the wanted monster. Entry plays the slash effect, one of two dead clips, a
 * random facing and the drag particles, and picks a z push force. State decays that force by
 * friction each frame, moves the monster along z by it, and returns to Run once the force drops
 * below zero. EndState stops the drag particles.
 */
using UnityEngine;

[System.Serializable]
public class StateMonWtd_Hit : IState<Monster_Wanted, MONSTERWTDSTATE_>
{
    public override MONSTERWTDSTATE_ StateID
    {
        get { return MONSTERWTDSTATE_.Hit; }
    }


    private string t_strDeadAni;
    private float m_fZForce;
    private float m_fFrictionForce = 15f;

    private string m_strHitAniName = "Ef_SlashHit";

    private DDEffectCaller m_HitEffCaller = new DDEffectCaller();

    protected override void OnRegisterEntity()
    {
        m_HitEffCaller.InitEffectCaller(m_strHitAniName, EFFECTCALLTYPE_.ATTACH_);
    }

    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();

        if (m_HitEffCaller != null)
            m_HitEffCaller.UnloadEffect();
    }

    public override void BeginState()
    {
        m_HitEffCaller.Play(m_Entity.m_HitEffectPoint);

        // The integer overload excludes the max, so 0 and 1 each pick one of the two clips.
        t_strDeadAni = Random.Range(0, 2) == 1 ? "Dead" : "Dead2";
        m_Entity.animation.CrossFade(t_strDeadAni, 0.2f);

        // Heavy hit는 그냥 밀리기만 한다.
        if (m_Entity.m_bHeavyHit == false)  // 처음 때림
        {
            // A force of 32 during a speed-up also sets m_bHeavyHit, so any later hit uses 10
            // until Run's BeginState clears the flag.
            if (DDPartySystem.system.m_State_Foward.IsSpeedUp)  // 스피드업 중인 상태라면 개쎄게 때린다
            {
                m_Entity.m_bHeavyHit = true;
                m_fZForce = 32f;
            }
            else
            {
                m_fZForce = 20f;    // 멀리 밀림
            }
        }
        else
        {
            m_fZForce = 10f;        // 맞은 몬스터를 때릴 때 조금만 밀림
        }

        // 1/2확률로 모델 방향을 정한다
        if (Random.Range(0, 2) == 1)
        {
            m_Entity.RotateModel(false);
        }
        else
        {
            m_Entity.RotateModel(true);
        }

        // 끌리는 이펙트 on
        m_Entity.m_DragParticle.Play();
        m_Entity.m_DragParticle2.Play();
    }

    Vector3 t_vMoveAmount = Vector3.zero;

    public override void State()
    {
        // With a friction of 15, a force of 20 lasts about 1.33 s and a force of 32 about 2.13 s
        // before the switch to Run.
        m_fZForce -= m_fFrictionForce * Time.deltaTime;

        // The move below still runs this frame, using the slightly negative force.
        if (m_fZForce < 0f)
            m_Entity.FSM.ChangeState(MONSTERWTDSTATE_.Run);

        t_vMoveAmount.z = m_fZForce;
        m_Entity.transform.position += t_vMoveAmount * Time.deltaTime;
    }

    public override void EndState()
    {
        m_Entity.m_DragParticle.Stop();
        m_Entity.m_DragParticle2.Stop();
    }
}
