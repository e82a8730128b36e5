// NPCDialogControl: one line of a tutorial NPC's talk, as set on a
// sequence in the scene. A manual line waits for a tap, an auto line for m_fTextUpdateTime.
[System.Serializable]
public class NPCDialogControl
{
	public string m_strText = string.Empty;
	public int m_iFontSize = NPCDialog.DefaultFontSize;
	public NPCEmotionType emotionType = NPCEmotionType.Request;
	public bool m_bAutoDialog = false;
	public float m_fTextUpdateTime = 2.0f;
}
