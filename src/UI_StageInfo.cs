// The game's own UI_StageInfo (missing from the first commit), written from its callers: the stage
// map's popup for the stage the lead character stands on, with its name, theme and goal. It raises
// the map's shadow under itself so a tap outside closes it; its start button is the map's
// UI_ScrollStage.GameStart.
using UnityEngine;

public class UI_StageInfo : MonoBehaviour
{
	public UIPanel m_Panel;
	public UILabel m_StageNameLabel;
	public UILabel m_ThemeNameLabel;
	public UILabel m_TargetDescLabel;

	public void UpdateStageInfo(StageData data, string strThemeName)
	{
		m_StageNameLabel.text = data.name;
		m_ThemeNameLabel.text = strThemeName;
		m_TargetDescLabel.text = data.targetDesc;

		gameObject.SetActive(true);

		MonoSingleton<UI_ScrollStage>.instance.UpdateShadow(Close, m_Panel.depth - 1);
	}

	public void Close()
	{
		gameObject.SetActive(false);

		MonoSingleton<UI_ScrollStage>.instance.ReturnShadow();
	}
}
