/*
 * Performs the tag attack used when characters swap. TagAttack fills the shared AttackData, plays
 * the sound and starts a coroutine on the active character. The coroutine plays the effect for the
 * current view mode, moves this object to the character, and hits every monster and breaks every
 * barricade within 3 units. After 0.1 seconds it returns the object to its local origin.
 * InitEffect prepares the two effect callers the coroutine plays, and OnDestroy unloads them.
 */
using UnityEngine;
using System.Collections;

public class TagAttackCollider : MonoBehaviour
{
    AttackData m_AttData;
    DDEffectCaller m_TagAttackEffCaller = new DDEffectCaller();
    DDEffectCaller m_SideTagAttackEffCaller = new DDEffectCaller();

    public AudioClip m_TagAttackSnd = null;

    public string m_strTagAttackEff = "Ef_ChangeAttack";
    public string m_strSideTagAttackEff = "Ef_ChangeAttack1";

    public void InitEffect()
    {
        m_TagAttackEffCaller.InitEffectCaller(m_strTagAttackEff, EFFECTCALLTYPE_.ATTACH_);
        m_SideTagAttackEffCaller.InitEffectCaller(m_strSideTagAttackEff, EFFECTCALLTYPE_.ATTACH_);
    }

    void SetAttData()
    {
        // Only the flags are set here; iDamage is filled in the coroutine from the character's
        // final MeleeAttack stat.
        m_AttData.bCharacterAttack = false;
        m_AttData.bCritical = false;
        m_AttData.bMeleeAttack = true;
        m_AttData.fAddKnockbackForce = 0.0f;
        m_AttData.bAddSkillGage = false;
    }

    public void TagAttack(DDPlayerCharacter character)
    {
        SetAttData();
        SoundListener.Play2D(m_TagAttackSnd);

        // The coroutine belongs to the active character, not this object, so it can outlive this
        // component; the null check after the wait handles that.
        DDPartySystem.system.activeCharacter.StartCoroutine(_TagAttack(character));
    }

    IEnumerator _TagAttack(DDPlayerCharacter character)
    {
        // View modes other than these four play no effect but still deal the attack.
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                m_TagAttackEffCaller.Play(DDPartySystem.system.transform);
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_: 
				m_SideTagAttackEffCaller.Play(DDPartySystem.system.transform);
                break;
        }
        m_AttData.iDamage = character.GetFinalStat(DDSTAT_.MeleeAttack);

        // The hit area is centred on the character, not on this object's resting position.
        transform.position = character.transform.position;
        OnTagAttackEnable();
        yield return new WaitForSeconds(0.1f);

        // Unity's overloaded equality reports a destroyed component as null, so the reset is
        // skipped once this object is gone.
        if (this == null)
            yield break;
        transform.localPosition = Vector3.zero;
    }

    void OnTagAttackEnable()
    {
        // Every monster within a radius of 3 receives the same AttackData.
        Monster[] out_Array = Monster.GetRangeMonster(3.0f, transform.position);
        for (int i = 0; i < out_Array.Length; ++i)
        {
            out_Array[i].Hit(m_AttData);
        }
        Baricate[] out_Bar_Array = Baricate.GetRangeBaricate(3.0f, transform.position);
        for (int i = 0; i < out_Bar_Array.Length; ++i)
        {
            out_Bar_Array[i].Break();
        }
    }

    void OnDestroy()
    {
        if (m_TagAttackEffCaller != null)
        {
            m_TagAttackEffCaller.UnloadEffect();
        }
        if (m_SideTagAttackEffCaller != null)
        {
            m_SideTagAttackEffCaller.UnloadEffect();
        }
    }
}
