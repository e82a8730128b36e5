// The game's own Button_ScrollStage (missing from the first commit), written from its callers: one
// stage button on the stage map. UI_ScrollStage gives it the stage of its slot for the current
// difficulty; a stage above the player's story level shows locked, and a tap sends the lead
// character jumping to it (UI_ScrollStage ignores a locked one).
using UnityEngine;

public class Button_ScrollStage : MonoBehaviour
{
	public StageData m_StageData;

	public UILabel m_StageNumberLabel;
	public GameObject m_LockSprite;

	public void UpdateStageButton(StageData data)
	{
		m_StageData = data;

		m_StageNumberLabel.text = data.stageID.ToString();
		m_LockSprite.SetActive(data.activeStory > MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel);
	}

	// NGUI sends OnClick to the tapped button.
	void OnClick()
	{
		MonoSingleton<UI_ScrollStage>.instance.JumpCharacter(this);
	}
}
