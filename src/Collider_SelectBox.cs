/*
 * Passes a click on this box to the game result screen, along with the box's number.
 */
using UnityEngine;

public class Collider_SelectBox : MonoBehaviour
{
    public int m_iBoxNumber;

    void OnClick()
    {
        MonoSingleton<UI_GameResult>.instance.OnBoxClick(m_iBoxNumber);
    }
}
