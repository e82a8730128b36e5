/*
 * A fire wall hit zone. Once launched with Fire, it leaves its parent and slides down and toward
 * negative z, and it hides itself when it falls 7 units behind the party. On entering a PC_TRIGGER
 * collider, it deals its caster's fire-wall damage once to the character behind that collider. If
 * it had been launched, it then plays its explosion caller and hides.
 */
using UnityEngine;

public class DarkMage_FireWall : MonoBehaviour
{
    int                         m_iDamage;
    bool                        m_bHit;
    bool                        m_bFire;
    DarkMage                    m_Caster;
    Vector3                     m_vMoveSpeed = new Vector3(0f, -0.5f, -2f);

    DDEffectCaller              m_EffectCaller = new DDEffectCaller();

    void			OnEnable()
    {
        // Resetting the flags on each enable lets a reused object hit and move again.
        m_bHit          = false;
        m_bFire         = false;
    }

    void            Update ()
    {
        if (!m_bFire)
            return;

        transform.position += m_vMoveSpeed * Time.deltaTime;

        if (transform.position.z < DDPartySystem.system.transform.position.z - 7f)
        {
            gameObject.SetActive(false);
        }
	}
    public void	    Fire(DarkMage caster, DDEffectCaller expEff)
    {
        m_bFire = true;
        SetCaster(caster);

        // Unparenting lets it move in world space instead of with its former parent.
        transform.parent = null;

        m_EffectCaller = expEff;
    }

    private void _Explosive()
    {
        m_EffectCaller.Play(transform.position);
    }

    public void SetCaster(DarkMage caster)
    {
        m_Caster = caster;
    }

    void            OnTriggerEnter(Collider refColl)
    {
        if (m_bHit)
        {
            return;
        }

        if (m_Caster == null)
        {
            return;
        }

        if (refColl.CompareTag("PC_TRIGGER"))
        {
            // Damage is read from the caster at impact, so the current Attack stat and rate apply;
            // without a caster nothing is dealt.
            m_iDamage = m_Caster.GetFireWallDamage();
            DDPlayerCharacter refPC = refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter;
            refPC.Hitted(m_iDamage);
            m_bHit = true;
            if (m_bFire)
            {
                _Explosive();
                gameObject.SetActive(false);
            }
        }
    }
}
