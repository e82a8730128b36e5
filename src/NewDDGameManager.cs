using UnityEngine;

// NewDDGameManager: the battle scene's handles on the widgets that
// the new-player task hints (Lua "NewTask_*" balloons) point at, and the score label.
public class NewDDGameManager : MonoSingleton<NewDDGameManager>
{
	public GameObject NewTaskUI_BRightButton;
	public GameObject NewTaskUI_BossHead;
	public GameObject NewTaskUI_CharImage;
	public GameObject NewTaskUI_RoleHead;
	public GameObject NewTaskUI_SkillButton;
	public GameObject Collect_Ore;
	public UILabel IntegrationLabel;

	// Set while the change-role task hint holds the tag button.
	public bool isNewTask_ChangeRole_LockButton = false;
}
