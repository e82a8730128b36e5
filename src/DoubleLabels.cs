/*
 * Keeps a main label and its shadow label showing the same text. The colour, in contrast, is read
 * from and set on the main label only.
 */
using UnityEngine;

public class DoubleLabels : MonoBehaviour {
    public UILabel m_MainLabel;
    public UILabel m_ShadowLabel;

    public string text 
    {
        get { return m_MainLabel.text; }
        set {
            m_MainLabel.text = value;
            m_ShadowLabel.text = value;
        }
    }

    public Color color
    {
        get { return m_MainLabel.color; }
        set { m_MainLabel.color = value; }
    }

	void Awake () {
	
	}
}
