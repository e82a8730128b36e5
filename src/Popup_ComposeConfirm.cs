// The game's own Popup_ComposeConfirm (missing from the first commit), written from its callers:
// the "compose now?" window that UI_Compose.PopupConfirm opens once the cost can be paid. OK
// starts the compose; Close (also its cancel) hides it, and UI_Compose closes it when done.
using UnityEngine;

public class Popup_ComposeConfirm : MonoSingleton<Popup_ComposeConfirm>
{
	public void ClickOK()
	{
		MonoSingleton<UI_Compose>.instance.StartCompose();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
