// The game's own UI_UnlockAct (missing from the first commit), written from its callers: the
// lobby's "something new is unlocked" window. The menu tutorial waits until it exists and is
// hidden before it starts, so it never overlaps it.
using UnityEngine;

public class UI_UnlockAct : MonoSingleton<UI_UnlockAct>
{
}
