using UnityEngine;

// NPCDialog: the tutorial NPC's talk balloon. It shows a line of
// text with the NPC's face and an emotion mark, can show the picture of an item the tutorial is
// about, and switches between the tutorial NPCs.
public class NPCDialog : MonoSingleton<NPCDialog>
{
	public const int DefaultFontSize = 24;

	public GameObject m_DialogPivot;
	public UILabel m_BalloonLabel;
	public UISprite m_TalkSprite;
	// One mark per NPCEmotionType, in the enum's order.
	public GameObject[] m_Emotion_Arr;
	// One picture per Tutorial_Item_List value, in the enum's order; None's slot is never shown.
	public GameObject[] m_TutorialItem_Arr;
	// The face sprite of each NPC_NAME, in the enum's order.
	public string[] m_NpcSpriteName = { "banshen2", "banshen3" };

	[System.NonSerialized]
	public int m_iFontSize = DefaultFontSize;

	public void DialogOn()
	{
		m_DialogPivot.SetActive(true);
	}

	public void DialogOff()
	{
		m_DialogPivot.SetActive(false);
	}

	public void BalloonText(string strText)
	{
		BalloonText(strText, DefaultFontSize);
	}

	public void BalloonText(string strText, int iFontSize)
	{
		DialogOn();
		m_BalloonLabel.text = strText;
		m_iFontSize = iFontSize;
	}

	public void EmotionOn(NPCEmotionType type)
	{
		for (int i = 0; i < m_Emotion_Arr.Length; i++)
		{
			m_Emotion_Arr[i].SetActive(i == (int)type);
		}
	}

	public void ShowTutorialItem(Tutorial_Item_List item)
	{
		for (int i = 0; i < m_TutorialItem_Arr.Length; i++)
		{
			m_TutorialItem_Arr[i].SetActive(item != Tutorial_Item_List.None && i == (int)item);
		}
	}

	public void ChangeNpc(NPC_NAME npc)
	{
		m_TalkSprite.spriteName = m_NpcSpriteName[(int)npc];
	}
}
