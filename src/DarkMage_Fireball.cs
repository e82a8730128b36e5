/*
 * A fireball projectile. After Fire, it is reparented to the chase node and lerps its local
 * position from where it started to the target's local position over m_fMoveTime seconds. When the
 * time runs out, it plays the fire-wall and explosion effects at its position, gives the caster to
 * the new fire wall, and disables itself and its DDEffect. _OnEffectInit prepares both callers and
 * hooks the DDEffect play event so that playing the effect clears m_bFire.
 */
using UnityEngine;

public class DarkMage_Fireball : MonoBehaviour
{
    DarkMage                    m_Caster;

    public Vector3              m_vStartLocalPos;
    Transform                   m_targetTransform;
    bool                        m_bFire;

    float                       m_fMoveDTime = 0f;
    public float                m_fMoveTime = 0.7f;

    public string               m_FireWallEffName = "Ef_FireWall";
    DDEffectCaller              m_FireWallEffCaller = new DDEffectCaller();

    public string               m_ExplosionEffName = "Ef_Explosion";
    DDEffectCaller              m_ExplosionEffCaller = new DDEffectCaller();
    
    public void		Fire(Transform target, DarkMage caster)
    {
        m_Caster = caster;
        m_targetTransform = target;
        transform.parent = ChaseXZNode.GetChaseNode().transform;
        m_bFire = true;
        // The start is captured after reparenting, so both lerp ends are in chase-node local
        // space.
        m_vStartLocalPos = transform.localPosition;
        m_fMoveDTime = 0f;
    }

    void	Update()
    {
        if (!m_bFire)
            return;

        m_fMoveDTime += Time.smoothDeltaTime;
        // A ratio of 0.5 at 0.35 s of the default 0.7 s puts the fireball halfway to the target.
        float fMoveRatio = m_fMoveDTime / m_fMoveTime;

        if (m_fMoveDTime > m_fMoveTime)
        {
            m_FireWallEffCaller.Play(transform.position);
            m_ExplosionEffCaller.Play(transform.position);

            // The fire wall only gets its caster here; without it, its trigger handler deals no
            // damage.
            DarkMage_FireWall fireWall = m_FireWallEffCaller.GetEffect().GetComponent<DarkMage_FireWall>();
            fireWall.SetCaster(m_Caster);

            _OnDisable();
            return;
        }

        Vector3 vPos = Vector3.Lerp(m_vStartLocalPos, m_targetTransform.localPosition, fMoveRatio);
        transform.localPosition = vPos;
    }

    private void _OnEffectInit()
    {
        m_FireWallEffCaller.InitEffectCaller(m_FireWallEffName, EFFECTCALLTYPE_.ROOT_, null);
        DDEffect refDDEffect = gameObject.GetComponent<DDEffect>();
        if (refDDEffect != null)
        {
            refDDEffect.m_PlayEvent = _OnEffCallerPlay;
        }

        m_ExplosionEffCaller.InitEffectCaller(m_ExplosionEffName, EFFECTCALLTYPE_.ROOT_, null);
    }

    void OnDestroy()
    {
        if (m_FireWallEffCaller != null)
        {
            m_FireWallEffCaller.UnloadEffect();
        }
        if (m_ExplosionEffCaller != null)
        {
            m_ExplosionEffCaller.UnloadEffect();
        }
    }

    private void _OnEffCallerPlay()
    {
        m_bFire = false;
    }
    /// <summary>
    /// Deactivates the object first, then force-disables its DDEffect when one is attached.
    /// </summary>
    public void	_OnDisable()
    {
        gameObject.SetActive(false);
        DDEffect refDDEffect = gameObject.GetComponent<DDEffect>();
        if (refDDEffect != null)
        {
            refDDEffect.ForceDisable();
        }
    }
}
