// The game's own UIUnlockPet (missing from the first commit), written from its callers: the game
// result's "pet unlocked" window. UI_GameResult only holds it (m_UnlockPetUI); no code calls into
// it.
using UnityEngine;

public class UIUnlockPet : MonoBehaviour
{
}
