/*
 * Sets the game's stage ID from a label's text; Convert.ToInt32 throws on non-numeric text.
 */
using UnityEngine;

public class TestStageIDLabel : MonoBehaviour {

    public UILabel m_target;

    public void ChangeID()
    {
        MonoSingleton<DDGame>.instance.m_iStageID = System.Convert.ToInt32(m_target.text);
    }
}
