/*
 * Writes debug status text into a single GUIText label.
 */
using UnityEngine;

public class DebugMessageOutput : MonoBehaviour
{
	public GUIText m_ViewModeText;

	/// <summary>
	/// The view-mode text is also sent to CLogger.Log; the bridge direction text is only displayed.
	/// </summary>
	public void ChangeViewModeText(VIEWMODE__ viewMode) {
		m_ViewModeText.text = "View: " + viewMode.ToString();
        CLogger.Log(m_ViewModeText.text, null);
	}

    public void ChangeNextUpDownLevel(bool bUp)
    {
        m_ViewModeText.text = "NextBridge(Debug): " + (bUp ? "Up" : "Down");
    }
}
