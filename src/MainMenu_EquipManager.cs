/*
 * Cycles preview outfits on the three main-menu characters. Each ChangeParts method advances its
 * own counter and strips the character's current body, head and weapon. It then instantiates and
 * mounts the parts of the selected EquipSet. Counter 0 stands for no set, so each cycle passes
 * through a bare state. Slots are fixed: index 0 for the knight, 1 for the archer and 2 for the
 * thief, read from the CharacterRoot at call time.
 */
using UnityEngine;

[System.Serializable]
public class EquipSet
{
    public GameObject m_Head;
    public GameObject m_Body;
    public GameObject m_Weapon;
}
public class MainMenu_EquipManager : MonoBehaviour
{
    CharacterRoot m_CharRoot;

    int m_iKnightPartsNumber = 0;
    public EquipSet[] m_KnightSetList;
    int m_iThiefSetNumber = 0;
    public EquipSet[] m_ArcherSetList;
    public EquipSet[] m_ThiefSetList;
    int m_iArcherSetNumber = 0;
    void Awake()
    {
        // Only the root is cached; the characters are read from its slot list on every change, so
        // they follow later SetCharacter calls.
        m_CharRoot = FindObjectOfType<CharacterRoot>();
    }

    public void ChangePartsKnight()
    {
        DDPlayerCharacter character = m_CharRoot.m_CharacterList[0];
        m_iKnightPartsNumber++;
        // The counter runs from 0 to Length. With two sets it goes 1, 2, 0, 1, where index
        // counter-1 picks the set and 0 leaves the character unequipped.
        if (m_iKnightPartsNumber >= (m_KnightSetList.Length + 1))
        {
            m_iKnightPartsNumber = 0;
        }

        // Equipment is always removed first, so even the bare step clears the previous set.
        _UnMountCharEquip(character);
        if (m_iKnightPartsNumber == 0)
            return;
        EquipSet es = m_KnightSetList[m_iKnightPartsNumber - 1];
        _ChangeSetEquip(es, character);
    }

    public void ChangePartsThief()
    {
        DDPlayerCharacter character = m_CharRoot.m_CharacterList[2];
        m_iThiefSetNumber++;
        if (m_iThiefSetNumber >= (m_ThiefSetList.Length + 1))
        {
            m_iThiefSetNumber = 0;
        }
        _UnMountCharEquip(character);
        if (m_iThiefSetNumber == 0)
            return;
        EquipSet es = m_ThiefSetList[m_iThiefSetNumber - 1];
        _ChangeSetEquip(es, character);

    }

    public void ChangePartsArcher()
    {
        DDPlayerCharacter character = m_CharRoot.m_CharacterList[1];
        m_iArcherSetNumber++;
        if (m_iArcherSetNumber >= (m_ArcherSetList.Length + 1))
        {
            m_iArcherSetNumber = 0;
        }
        _UnMountCharEquip(character);
        if (m_iArcherSetNumber == 0)
            return;
        EquipSet es = m_ArcherSetList[m_iArcherSetNumber - 1];
        _ChangeSetEquip(es, character);


    }

    void _UnMountCharEquip(DDPlayerCharacter character)
    {
        DDCharEquipSystem es = character.m_EquipSystem;
        if (es.m_Body != null)
        {
            // The reference is held in a local before UnMount, so the object can still be
            // destroyed whatever UnMount does to the slot field.
            IEquip body = es.m_Body;
            es.m_Body.UnMount();
            Destroy(body.gameObject);
        }
        if (es.m_Head != null)
        {
            IEquip head = es.m_Head;
            es.m_Head.UnMount();
            Destroy(head.gameObject);
        }
        if (es.m_Weapon != null)
        {
            IEquip weapon = es.m_Weapon;
            es.m_Weapon.UnMount();
            Destroy(weapon.gameObject);
        }
    }

    void _ChangeSetEquip(EquipSet setEquip, DDPlayerCharacter character)
    {
        if (setEquip.m_Body != null)
        {
            GameObject obj = Instantiate(setEquip.m_Body) as GameObject;
            // Body and head prefabs must carry a DDEquip component; the weapon prefab must carry a
            // DDWeapon component.
            obj.GetComponent<DDEquip>().Mount(character);
        }
        if (setEquip.m_Head != null)
        {
            GameObject obj = Instantiate(setEquip.m_Head) as GameObject;
            obj.GetComponent<DDEquip>().Mount(character);
        }
        if (setEquip.m_Weapon != null)
        {
            GameObject obj = Instantiate(setEquip.m_Weapon) as GameObject;
            obj.GetComponent<DDWeapon>().Mount(character);
        }
    }
}
