/*
 * Flies a projectile from a start point onto a monster, then damages every monster within m_fRange
 * of where it lands. Shoot places the object and records the target, speed and damage, then arms
 * it. Each frame, Update advances the fraction travelled and pulls the ball toward the target's
 * current position, or its last known position once the target is inactive. When the travelled
 * amount passes the initial distance, Fire hides the object, plays the explosion effect and hits
 * the monsters found in range. OnEnable disarms the ball, so Shoot must come after the object is
 * enabled.
 */
using UnityEngine;
using DG.Tweening;

public class PetFireball : MonoBehaviour
{
    private AttackData m_AttackData;
    private Vector3 m_vTargetOffset = new Vector3(0, 0.5f, 0);
    public float m_fRange = 2f;

    private Transform m_trTarget;
    private int m_iExplosionDamage;
    private bool m_bFire;
    private float m_fMoveAmount;
    private float m_fDistance;
    private float m_fSpeed;
    private DDEffectCaller m_ExplosionEffCaller;
    // for effect
    private float m_fLastT;
    private Vector3 m_vTargetPos;

    public void Shoot(Monster target, float fSpeed, DDEffectCaller explosionEffCaller, int iDamage, Vector3 vStartPos)
    {
        transform.position = vStartPos;
        transform.parent = null;

        m_trTarget = target.transform;
        // Speed is divided by the target's X world scale, so fSpeed 4 on a target scaled 2 gives 2
        // units of progress per second.
        m_fSpeed = fSpeed / target.transform.lossyScale.x;
        // The distance is fixed at shot time, so a moving target changes only the aim, not the
        // travel length.
        m_fDistance = (target.transform.position - transform.position).magnitude;
        m_bFire = true;
        m_fMoveAmount = 0;

        m_ExplosionEffCaller = explosionEffCaller;
        m_iExplosionDamage = iDamage;

        m_AttackData.iDamage = m_iExplosionDamage;
        m_AttackData.bCharacterAttack = false;
        m_AttackData.bAddSkillGage = false;
        m_AttackData.bCritical = false;
        m_AttackData.bMeleeAttack = false;

        m_fLastT = 0;
    }

    void OnEnable()
    {
        m_bFire = false;
    }

    void Update()
    {
        if (!m_bFire)
		{
			return;
		}
		
        float fAmount = Time.deltaTime * m_fSpeed;

        // This is checked before the frame's step is added, so the hit lands one frame after the
        // distance is passed.
        if (m_fMoveAmount > m_fDistance)
        {
            fAmount = 0;
            m_fMoveAmount = m_fDistance;
            transform.position = (m_trTarget.gameObject.activeSelf? m_trTarget.transform.position : m_vTargetPos) + m_vTargetOffset;
            Fire();
            return;
        }

        m_fMoveAmount += fAmount;
        var t = m_fMoveAmount / m_fDistance;

        // for effect
        var dt = t - m_fLastT;
        // With m_fLastT at 0 and t at 0.25, ct is 1 - 0.25/0.75 ≈ 0.667, so the gap to the target
        // shrinks by a third this frame.
        var ct = 1 - dt / (1 - t);
        var currPos = (m_trTarget.gameObject.activeSelf? m_trTarget.transform.position : m_vTargetPos) + m_vTargetOffset;
        // The position is cached so the ball still has a destination if the target becomes
        // inactive.
        m_vTargetPos = currPos;
        var diff = -(currPos - transform.position);
        transform.position = currPos + diff * ct;
        m_fLastT = t;
    }

    void Fire()
    {
        m_bFire = false;
        // The object is deactivated before dealing damage; the effect and the range query use the
        // position reached in Update.
        gameObject.SetActive(false);

        m_ExplosionEffCaller.Play(transform.position);
        var monsters = Monster.GetRangeMonster(m_fRange, transform.position);
        foreach( Monster monster in monsters )
        {
            monster.Hit(m_AttackData);
        }
    }
}
