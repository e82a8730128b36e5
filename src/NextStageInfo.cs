/*
 * Fills a stage-info panel for the next stage by reading three reference-database tables in turn:
 * the stage row, its region's name, and the stage's view list of target icons. OpenNextStageInfo
 * shows the panel and then runs Init; Close only hides the panel. Init first hides every target
 * and boss sprite, so icons from an earlier opening do not linger. It then turns on only the ones
 * the mission type calls for.
 */
using UnityEngine;
using System;

using System.Text;

public class NextStageInfo : MonoBehaviour
{
    public GameObject ui_StageInfo;
    public UILabel StageNumber;
    public UILabel Title;
    public UISprite MissionTypeSpr;
    public UILabel Reward;
    public UILabel TimeLabel;
    public UILabel ActLabel;
    public UILabel TargetLabel;
    public UISprite[] TargetSpr;
    public UISprite BossSpr;

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Start()
    {

    }

    public void OpenNextStageInfo()
    {
        ui_StageInfo.SetActive(true);
        Init();
    }

    public void Close()
    {
        ui_StageInfo.SetActive(false);
    }

    void Init()
    {
        for (int i = 0; i < TargetSpr.Length; i++)
            TargetSpr[i].gameObject.SetActive(false);

        BossSpr.gameObject.SetActive(false);
        int iStageID = 0;

        // Example: m_iStageID 4 reads the row with stage_id 5.
        iStageID = MonoSingleton<DDGame>.instance.m_iStageID + 1;

        SQLiteQuery pkQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Stage_StageList WHERE stage_id={0}", iStageID));

        // Only the first matching row is read, and each field is looked up by column name.
        pkQuery.Step();

        Title.text = pkQuery.GetString(pkQuery.GetOrdinal("name"));
        string missionType = pkQuery.GetString(pkQuery.GetOrdinal("mission_type"));
        TargetLabel.text = pkQuery.GetString(pkQuery.GetOrdinal("target_desc"));
        Reward.text = pkQuery.GetInt32(pkQuery.GetOrdinal("reward_gold")).ToString();

        int iTime = pkQuery.GetInt32(pkQuery.GetOrdinal("clear_time"));
        // clear_time is in seconds. For example, 125 gives 2 minutes and 5 seconds, which the
        // {1:00} format shows as 2:05.
        int iMinute = iTime / 60;
        int iSec = iTime % 60;

        TimeLabel.text = GString.Append("{0}:{1:00}", iMinute, iSec);

        // This test uses m_iStageID itself, not the incremented iStageID.
        if (MonoSingleton<DDGame>.instance.m_iStageID >= 136)
        {
            TimeLabel.gameObject.SetActive(false);
        }
        else
        {
            TimeLabel.gameObject.SetActive(true);
        }


        // The region ID is read before the query closes; the same variable later holds the
        // region's name.
        string regionID = pkQuery.GetInt32(pkQuery.GetOrdinal("region_id")).ToString();
        pkQuery.Close();

        pkQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Stage_Region WHERE region_id={0}", regionID));
        pkQuery.Step();

        regionID = pkQuery.GetString(pkQuery.GetOrdinal("name"));
        int iDifStartStage = (int)MonoSingleton<DDGame>.instance.m_Difficulty * 45;

        // Example: iStageID 50 with difficulty value 1 gives an offset of 45. The chapter is
        // (49/15)%3+1 = 1 and the stage is (50-1-45)%15+1 = 5, shown as "name 1-5".
        int chapter = (iStageID - 1) / 15 % 3 + 1;

        StageNumber.text = GString.Append("{0} {1}-{2}", regionID, chapter, (iStageID - 1 - iDifStartStage) % 15 + 1);

        pkQuery.Close();

        // How this query is stepped depends on the mission type, and each branch below closes it.
        pkQuery = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary(GString.Append("SELECT * FROM Stage_ViewList WHERE stage_id={0}", iStageID));


        // Boss and Wanted missions show one icon per view-list row, up to three, filling the slots
        // in order.
        if (missionType.Equals("Boss") || missionType.Equals("Wanted"))
        {
            int i = 0;
            while (pkQuery.Step())
            {
                TargetSpr[i].gameObject.SetActive(true);
                TargetSpr[i].spriteName = pkQuery.GetString(pkQuery.GetOrdinal("target_icon"));
                // When the loop ends, i is the number of icons shown.
                if (++i >= 3)
                    break;
            }
            pkQuery.Close();

            if (missionType.Equals("Boss"))
            {
                BossSpr.gameObject.SetActive(true);
            }

            // The boss marker is moved onto the last target icon shown.
            BossSpr.transform.localPosition = TargetSpr[i - 1].transform.localPosition;
        }
        else
        {
            // Every other mission type shows only the first row's icon, in the first slot.
            pkQuery.Step();

            TargetSpr[0].gameObject.SetActive(true);
            TargetSpr[0].spriteName = pkQuery.GetString(pkQuery.GetOrdinal("target_icon"));

            pkQuery.Close();
        }

        // Each listed mission type sets its icon and the action word on ActLabel. Any other value
        // leaves both unchanged from before.
        switch (missionType)
        {
            case "Wanted":
                MissionTypeSpr.spriteName = "UI_Icon_Misson_Wanted";
                ActLabel.text = "杀死";
                break;
            case "Boss":
                MissionTypeSpr.spriteName = "UI_Icon_Misson_Boss";
                ActLabel.text = "杀死";
                break;
            case "Collect":
                MissionTypeSpr.spriteName = "UI_Icon_Misson_Collect";
                ActLabel.text = "收集";
                break;
            case "Hunt":
                MissionTypeSpr.spriteName = "UI_Icon_Misson_Hunting";
                ActLabel.text = "猎杀";
                break;
            case "Resque":
                MissionTypeSpr.spriteName = "UI_Icon_Misson_Resque";
                ActLabel.text = "解救";
                break;
        }
    }

}
