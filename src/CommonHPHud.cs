/*
 * Shows a health bar as a slider whose fill is the current value divided by the maximum. On stores
 * the maximum, so call it before UpdateValue.
 */
using UnityEngine;

public class CommonHPHud : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        m_Panel = GetComponent<UIPanel>();
        m_Slider = GetComponentInChildren<UISlider>();
	}
    
    public void On(int iValue, int iMaxValue)
    {
        this.gameObject.SetActive(true);
        m_iMaxValue = iMaxValue;
        UpdateValue(iValue);
    }

    public void Off()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateValue(int iValue)
    {
        float fValue = (float)iValue;
        float fMaxValue = (float)m_iMaxValue;
        // Example: 30 of 120 gives 0.25. The values are converted to float first, so the fraction
        // is not truncated to 0.
        float fResult = fValue / fMaxValue;
        m_Slider.value = fResult;
    }

    UIPanel m_Panel;
    UISlider m_Slider;
    int m_iMaxValue = 0;
}
