/*
 * Resolves a player attack volume's touch by the other collider's tag. It attacks a monster, boss
 * or burglar, takes contact damage from a boss, fires a placed weapon, or lets a waiting fellow
 * join. PvP mode bypasses all of this, and outside the control-animation state only burglars are
 * handled.
 */
using UnityEngine;

public class DDPlayerAttackCollider : MonoBehaviour
{
    public float                        m_fDamageRate = 1;
    public bool                         m_bAddSkillGage = true;

    private DDPlayerCharacter           m_TargetCharater = null;
    public  DDPlayerCharacter           targetCharacter
    {
        get
        {
            // An explicitly set owner wins; otherwise the collider acts for whichever character is
            // active at that moment.
            if (m_TargetCharater != null)
            {
                return this.m_TargetCharater;
            }

            return DDPartySystem.system.activeCharacter;
        }

        set
        {
            this.m_TargetCharater = value;
        }
    }

    private void OnTriggerEnter( Collider refColl )
    {
        if (this.targetCharacter.pvpMode) {
            this.targetCharacter.OnTriggerEnterPVP( refColl );
            return;
        }

        if (DDPartySystem.system == null) {
            return;
        }

        // While waiting to join, only player triggers count, and the join starts when that
        // trigger's owner is the active character. A join does not return, so the touch still goes
        // on to the checks below.
        if ( this.targetCharacter.joinFellowCharacter )
        {
            if (!refColl.CompareTag("PC_TRIGGER"))
            {
                return;
            }

            if (refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter == DDPartySystem.system.activeCharacter)
            {
                this.targetCharacter.JoinFellowCharacter();
            }
        }

        if (this.targetCharacter.isDead)
        {
            return;
        }

        if (!DDPartySystem.system.bIsStateControlAnimation
            && !refColl.CompareTag("BURGLAR"))
        {
            return;
        }

        DDPlayerCharacter pFromPC = this.targetCharacter;

        if (refColl.CompareTag("MONSTER_FORWARD") ||
            refColl.CompareTag("MONSTER_SIDE") ||
            refColl.CompareTag("DARKMAGE"))
        {
            pFromPC.Attack(refColl.gameObject.GetComponent<Monster>(), this.m_fDamageRate, this.m_bAddSkillGage);
        }
        else if (refColl.CompareTag("BOSS"))
        {
            Boss pBoss = refColl.gameObject.GetComponent<Boss>();
            // No Boss component means the collider is one of the boss's attack parts: the player
            // takes the special or normal body damage and no attack is made.
            if( pBoss == null )
            {
                BossAttackCollider pT = refColl.gameObject.GetComponent<BossAttackCollider>();
                if( pT != null )
                {
                    pBoss = pT.m_Boss;

                    if (pT.bSpecial)
                        pFromPC.Hitted(pBoss.specialBodyAttackDamage); // Boss Value Changer. 해당 패턴 중에 맞을시 사용되는 공격력
                    else
                        pFromPC.Hitted(pBoss.bodyAttackDamage);
                }
                return;
            }

            // Touching a boss that can't be hit right now damages the player instead.
            if (pBoss.IsHitEnable())
            {
                pFromPC.Attack(pBoss, this.m_fDamageRate, this.m_bAddSkillGage);
            }
            else
            {
                pFromPC.Hitted(pBoss.bodyAttackDamage);
            }
        }
        else if (refColl.CompareTag("INSTALLWEAPON"))
        {
            Balista burglarInstallWeapon = refColl.gameObject.GetComponent<Balista>();

            // Fires only while m_bShot is false, and the player also plays a melee attack.
            if (!burglarInstallWeapon.m_bShot)
            {
                pFromPC.CallMeleeAttack();
                burglarInstallWeapon.Shoot();
            }
        }
        else if (refColl.CompareTag("BURGLAR"))
        {
            Burglar pBurglar = refColl.gameObject.GetComponent<Burglar>();
            if (pBurglar.bHitAvailable)
            {
                pFromPC.Attack(pBurglar, this.m_fDamageRate, this.m_bAddSkillGage);
            }

            // Separate from the hit check: when the burglar's helical end flag is set, the
            // weapon's melee attack is triggered even if no damage was dealt.
            if (pBurglar.m_bHelicalEnd)
            {
                pFromPC.m_EquipSystem.m_Weapon.OnMeleeAttack(true);
            }
        }
    }
}
