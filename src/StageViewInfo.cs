/*
 * Holds one stage's view mode, boss, target, mission and collect-drop settings as a plain value
 * type, with static helpers that turn mission and allocation names into enum values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public struct StageViewInfo
{
    public VIEWMODE__ viewMode;

    public string prefabFolderPath;
   
   public int bossID;

    public int[]  bossProperty;
    
    public int targetID;
    public string targetName;
    public string targetIcon;

    public int monsterAttackRate;
    
    /// <summary>
    /// ObscuredInt keeps this count encrypted in memory, so the anti-cheat detector can notice
    /// tampering with it.
    /// </summary>
    public ObscuredInt goalQuantity;
    
    public string missionDescription;
    public DD_Stage_Mission_Type_ missionType;

    public int maxBossGoldDrop;
    
    public DD_Collect_Allocate_Type_ collectAllocateType;
    public int collectDropRate;

    /// <summary>
    /// Matching is exact and case-sensitive. Any unlisted name, including null, maps to TYPE_MAX_.
    /// </summary>
    static public DD_Stage_Mission_Type_ GetMissionType(string strMissionTypeName)
    {
        switch (strMissionTypeName)
        {
            case "Wanted":
                {
                    return DD_Stage_Mission_Type_.Wanted_;
                }

            case "Boss":
                {
                    return DD_Stage_Mission_Type_.Boss_;
                }

            case "Hunt":
                {
                    return DD_Stage_Mission_Type_.Hunt_;
                }

            case "Collect":
                {
                    return DD_Stage_Mission_Type_.Collect_;
                }

            case "Resque":
                {
                    return DD_Stage_Mission_Type_.Resque_;
                }
        }
        return DD_Stage_Mission_Type_.TYPE_MAX_;
    }

    /// <summary>
    /// Same rule: LvDesign, Prop and Monster map to their values, and anything else maps to
    /// TYPE_MAX_.
    /// </summary>
    static public DD_Collect_Allocate_Type_ GetAllocateType(string strAllocateTypeName)
    {
        switch (strAllocateTypeName)
        {
            case "LvDesign":
                {
                    return DD_Collect_Allocate_Type_.LvDesign_;                    
                }

            case "Prop":
                {
                    return DD_Collect_Allocate_Type_.Prop_;                    
                }

            case "Monster":
                {
                    return DD_Collect_Allocate_Type_.Monster_;                    
                }
        }

        return DD_Collect_Allocate_Type_.TYPE_MAX_;
    }

    /// <summary>
    /// Boss missions count double: 2 for Boss_, and 1 for every other mission type, including
    /// TYPE_MAX_.
    /// </summary>
    public int stageRate
    {
        get
        {
            if (missionType == DD_Stage_Mission_Type_.Boss_)
            {
                return 2;         
            }

            return 1;
        }
    }
}
