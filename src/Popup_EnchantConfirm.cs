// The game's own Popup_EnchantConfirm (missing from the first commit), written from its callers:
// the "enchant now?" window that UI_Enchant.PopupConfirm opens once the materials are paid for.
// OK starts the enchant; Close (also its cancel) hides it, and UI_Enchant closes it when done.
using UnityEngine;

public class Popup_EnchantConfirm : MonoSingleton<Popup_EnchantConfirm>
{
	public void ClickOK()
	{
		MonoSingleton<UI_Enchant>.instance.StartEnchant();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
