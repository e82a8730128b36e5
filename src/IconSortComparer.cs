/*
 * Orders abilities by ascending priority by subtracting their priority values.
 */
using UnityEngine;
using System.Collections;

public class IconSortComparer : System.Collections.Generic.IComparer<DDAbility>
{
    public int Compare(DDAbility abil1, DDAbility abil2)
    {
        return abil1.m_AbilityInfo.priority - abil2.m_AbilityInfo.priority;
    }
}
