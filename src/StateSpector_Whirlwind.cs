/*
 * Spinning attack for the Spector boss. On entry it turns on the attack collider and the
 * monster-knockback flag, stops the boss from being hit and starts a coroutine. After 1 s the
 * coroutine starts the looping sound and animation, resets the speed and reads the side limit.
 * From then on State sweeps the boss forward and sideways, bouncing between the side limits. The
 * attack ends when the boss comes within m_fEndOffset of the party along z, and EndState undoes
 * each change BeginState made.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class StateSpector_Whirlwind : IState<Boss_Spector, BOSSSPECTORSTATE_>
{
    public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Whirlwind; } }

    public BossAttackCollider m_BossAttackCollider;

    public AudioClip m_CastSnd;
    public AudioClip m_WhirlWindSnd;

    /// <summary>
    /// Stays false for the first second, so State does not move the boss while it winds up.
    /// </summary>
    private bool m_bStartRotate;
    private float m_fMaxSide;
    private float m_fSpeed;
    private bool m_bDirLeft;

    /// <summary>
    /// Margin kept inside the side limit when the boss bounces.
    /// </summary>
    private float m_fSideOffset = 0.25f;

    private Vector3 t_vMoveAmount = Vector3.zero;

    public float m_fXSpeed = 1.5f;
    public float m_fEndOffset = 0.5f;
    public float m_fZSpeed = 1f;

    public override void BeginState()
    {
        m_Entity.animation.CrossFade("Run");
        m_bStartRotate = false;
        m_BossAttackCollider.gameObject.SetActive(true);
        m_Entity.m_bAttackMonster = true;

        m_Entity.StartCoroutine(StartWhirl());
     

        m_Entity.SetHitEnable(false);

        SoundListener.Play2D(m_CastSnd);
    }

    private IEnumerator StartWhirl()
    {
        yield return new WaitForSeconds(1f);

        MonoSingleton<SoundListener>.instance.PlayLoop(m_Entity.audio, m_WhirlWindSnd);
        m_Entity.animation.Play("Whirlwind");

        m_fSpeed = 0f;
        m_bStartRotate = true;
        m_fMaxSide = DDPartySystem.system.m_fBossSideMaxDistance;
    }

	public override void State()
    {
	    if (m_bStartRotate)
        {
            _WhirlWind();
        }
	}

    private float t_fXPos;
    private Vector3 t_vPos;
    private void _WhirlWind()
    {
        if (m_Entity.transform.position.z < DDPartySystem.system.transform.position.z + m_fEndOffset)
        {
            m_Entity.FSM.ChangeState(BOSSSPECTORSTATE_.Return);
        }

        // Speed grows by 2 per second, so after 1 s of spinning it is 2 and the boss moves 3
        // sideways and 2 back per second with the default speeds.
        m_fSpeed += Time.deltaTime * 2f;

        t_vMoveAmount.x = (m_bDirLeft) ? -m_fXSpeed : m_fXSpeed;
        t_vMoveAmount.z = -m_fZSpeed;

        t_vMoveAmount *= m_fSpeed;
        m_Entity.transform.localPosition += t_vMoveAmount * Time.deltaTime;

        _CheckDir();
    }

    /// <summary>
    /// Mirrors the side check by the sign of local x. Crossing a limit flips the direction and
    /// clamps x inside it: with a limit of 3, x is set to 2.75 or -2.75.
    /// </summary>
    private void _CheckDir()
    {
        bool bChange = true;

        t_fXPos = m_Entity.transform.localPosition.x;

        if (t_fXPos > 0f)
        {
            if (t_fXPos + m_fSideOffset > m_fMaxSide)
            {
                m_bDirLeft ^= bChange;
                t_vPos = m_Entity.transform.localPosition;
                t_vPos.x = m_fMaxSide - m_fSideOffset;
                m_Entity.transform.localPosition = t_vPos;
            }
        }
        else
        {
            if (t_fXPos - m_fSideOffset < -m_fMaxSide)
            {
                m_bDirLeft ^= bChange;
                t_vPos = m_Entity.transform.localPosition;
                t_vPos.x = -(m_fMaxSide - m_fSideOffset);
                m_Entity.transform.localPosition = t_vPos;
            }
        }
    }

    public override void EndState()
    {
        m_Entity.m_bAttackMonster = false;
        m_BossAttackCollider.gameObject.SetActive(false);
        m_Entity.animation.CrossFade("Run");
        m_Entity.SetHitEnable(true);
        MonoSingleton<SoundListener>.instance.StopLoop(m_Entity.audio);
    }
}
