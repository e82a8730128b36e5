// The game's own Popup_Recommend_PetLevelUp (missing from the first commit), written from its
// callers: the game result's popup that recommends levelling up a pet. UI_GameResult only holds
// it (m_Recommend_PetLevelUp_Popup); no code calls into it.
using UnityEngine;

public class Popup_Recommend_PetLevelUp : MonoBehaviour
{
}
