// The game's own ButtonClickCheck (missing from the first commit), written from its callers: the
// menu tutorial puts one on the button it lifts above the shadow and waits until the player
// clicks that button.
using UnityEngine;

public class ButtonClickCheck : MonoBehaviour
{
	public bool IsButtonClick = false;

	// NGUI sends OnClick to the clicked object.
	void OnClick()
	{
		IsButtonClick = true;
	}
}
