/*
 * Orders equipment for inventory lists by the chosen sort method. For each pair, Compare first
 * works out every key: class, part weight, grade, exp, new flag and mounted state. The switch on
 * m_SortMethod then picks which keys to check and in what order, and returns the first one that is
 * not zero. Ties fall back to the master item index in ascending order. A class other than COMMON_
 * puts items of that class first; for Enchant and Compose, a chosen part does the same.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryComparer : IComparer<IEquip>
{
    private EQUIPSORT_ m_SortMethod;
    private DDCHARACTERCLASS_ m_SortClass;
    private DDEQUIPPART_ m_SortPart;


    /// <summary>
    /// With the default EQUIP_MAX_, the part preference only affects items whose part equals
    /// EQUIP_MAX_.
    /// </summary>
    public InventoryComparer(EQUIPSORT_ sortMethod, DDCHARACTERCLASS_ sortClass, DDEQUIPPART_ sortPart = DDEQUIPPART_.EQUIP_MAX_)
    {
        m_SortMethod = sortMethod;
        m_SortClass = sortClass;
        m_SortPart = sortPart;
    }


    public int Compare(IEquip one, IEquip two)
    {
        // 이미 IEquip 인터페이스에 DDEquipMasterItemInfo m_EquipInfo가 구현되어 있음.
        // 장비 클래스로 비교하고 차이가 나면 리턴.
        int cNumber = (int)one.m_EquipInfo.equipClass - (int)two.m_EquipInfo.equipClass;

        // If the classes differ and one item has m_SortClass, that item goes first (-1 or 1); if
        // neither has it, the plain enum difference is kept.
        if (m_SortClass != DDCHARACTERCLASS_.COMMON_ && cNumber != 0)
        {
            if (one.m_EquipInfo.equipClass == m_SortClass)
                cNumber = -1;
            else if (two.m_EquipInfo.equipClass == m_SortClass)
                cNumber = 1;
        }

        int oneWeight = 0;
        // Weights are head 1, body 2, weapon 3 and 0 for any other part; a lower weight sorts
        // first, so other parts come before heads.
        if (one.m_EquipInfo.part == DDEQUIPPART_.WEAPON_) oneWeight = 3;
        else if(one.m_EquipInfo.part == DDEQUIPPART_.HEAD_) oneWeight = 1;
        else if(one.m_EquipInfo.part == DDEQUIPPART_.BODY_) oneWeight = 2;

        int twoWeight = 0;
        if (two.m_EquipInfo.part == DDEQUIPPART_.WEAPON_) twoWeight = 3;
        else if (two.m_EquipInfo.part == DDEQUIPPART_.HEAD_) twoWeight = 1;
        else if (two.m_EquipInfo.part == DDEQUIPPART_.BODY_) twoWeight = 2;

        int pNumber = oneWeight - twoWeight;

        // If exactly one item has the chosen part, it goes first; if both or neither do,
        // sortPartNumber ends at 0 and the weight order stays.
        if(m_SortMethod == EQUIPSORT_.Enchant || m_SortMethod == EQUIPSORT_.Compose)
        {
            int sortPartNumber = 0;

            if (m_SortPart == one.m_EquipInfo.part)
                sortPartNumber -= 1;

            if (m_SortPart == two.m_EquipInfo.part)
                sortPartNumber += 1;

            if (sortPartNumber != 0)
                pNumber = sortPartNumber;
        }

        // 그레이드로 비교하고 차이가 나면 리턴.
        int gNumber = two.m_EquipInfo.grade - one.m_EquipInfo.grade;

        // 강화레벨로 비교하고 차이가 나면 리턴.
        int lNumber = (two.m_iExp - one.m_iExp);

        // Grade, exp and the new flag subtract one's value from two's, so higher grade, higher exp
        // and new items sort first.
        int oneNewBit = one.m_bNewItem ? 1 : 0;
        int twoNewBit = two.m_bNewItem ? 1 : 0;
        int nNumber = twoNewBit - oneNewBit;

        // The value is +1 when only one is mounted and -1 when only two is, so mounted items sort
        // after unmounted ones; it is 0 when both or neither are mounted.
        int mountNumber = 0;
        if(one.mountCharacter != null)
            ++mountNumber;

        if(two.mountCharacter != null)
            --mountNumber;

        switch(m_SortMethod)
        {
            case EQUIPSORT_.Class:
            {
                if (nNumber != 0) return nNumber;
                if (cNumber != 0) return cNumber;
                    
                if (pNumber != 0) return pNumber;
                    
                if (gNumber != 0) return gNumber;

                if (lNumber != 0) return lNumber;
            }
            break;

            case EQUIPSORT_.Part:
            {
                if (nNumber != 0) return nNumber;
                if (pNumber != 0) return pNumber;

                if (cNumber != 0) return cNumber;
                    
                if (gNumber != 0) return gNumber;

                if (lNumber != 0) return lNumber;
            }
            break;

            case EQUIPSORT_.Grade:
            {
                if (nNumber != 0) return nNumber;
                if (gNumber != 0) return gNumber;

                if (pNumber != 0) return pNumber;

                if (cNumber != 0) return cNumber;
                    
                if (lNumber != 0) return lNumber;
            }
            break;

            // These methods skip the part weight and use only the new flag, class, grade and exp.
            case EQUIPSORT_.Default:
            case EQUIPSORT_.Head:
            case EQUIPSORT_.Body:
            case EQUIPSORT_.Weapon:
            {
                if (nNumber != 0) return nNumber;
                    
                if (cNumber != 0) return cNumber;

                if (gNumber != 0) return gNumber;
					
                if (lNumber != 0) return lNumber;
            }
            break;

            // Unmounted items come first; grade and exp are negated here, so lower grade and lower
            // exp come first.
            case EQUIPSORT_.Enchant:
            {
                if(mountNumber != 0) return mountNumber;

                if (gNumber != 0) return -gNumber;
                    
                if (cNumber != 0) return cNumber;
                    
                if (pNumber != 0) return pNumber;

                if (lNumber != 0) return -lNumber;
            }
            break;

            // Compose compares only class and part before the index fallback.
            case EQUIPSORT_.Compose:
            {
                if (cNumber != 0) return cNumber;
                    
                if (pNumber != 0) return pNumber;
            }
            break;

            default:
                break;
        }

        // This is reached on a full tie or a method with no case, and orders by index ascending.
        return one.m_EquipInfo.index - two.m_EquipInfo.index;
    }
    
}
