/*
 * Flight for a slider-type rock. The direction starts as a normalised vector pointing back, left
 * and slightly down. For the first 0.75 s it turns around Y by an amount that grows with elapsed
 * time each frame. The speed grows with m_fAddSpeed to the 1.25 power: after 1 s that is 2^1.25,
 * about 2.38, so about 35.7 units per second along the direction. A z drift at the party's run
 * speed is added, and speedRate scales the total.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class StateBossRock_Slider : IState<BossRock, BOSSROCKSTATE_>
{
    public override BOSSROCKSTATE_ StateID { get { return BOSSROCKSTATE_.Slider; } }

    private Vector3 m_vShootDir;
    private float m_fShootSpeed = 15f;

    public override void BeginState()
    {
        if (m_Entity.m_BoostEff != null)
        {
            m_Entity.m_BoostEff.Play();
        }
        if (!m_Entity.m_bMonsterBullet)
        {
            m_Entity.animation.Play("Fast");
        }
        m_vShootDir = new Vector3(-0.5f, -0.2f, -1f);
        m_vShootDir.Normalize();
        m_fRotateTime = 0f;
        // Both timers restart on each entry, so a pooled rock always begins at base speed.
        m_fAddSpeed = 1f;

        m_vDefaultMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
    }

    private float m_fRotateTime;
    private float m_fAddSpeed;
    private Vector3 m_vDefaultMoveSpeed;
    public override void State()
    {
        m_fRotateTime += Time.deltaTime;
        m_fAddSpeed += Time.deltaTime;
        if (m_fRotateTime < 0.75f)
        {
            m_vShootDir = Quaternion.Euler(0f, -m_fRotateTime * Time.deltaTime * 220f, 0f) * m_vShootDir;
        }
        m_Entity.transform.forward = m_vShootDir;
        m_Entity.transform.position += (m_vShootDir * m_fShootSpeed * Time.deltaTime * Mathf.Pow(m_fAddSpeed, 1.25f) + m_vDefaultMoveSpeed * Time.deltaTime) * m_Entity.speedRate;
    }

    public override void EndState()
    {
        if (m_Entity.m_BoostEff != null)
        {
            m_Entity.m_BoostEff.Stop();
        }
    }
}
