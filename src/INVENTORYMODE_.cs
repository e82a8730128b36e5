/// <summary>
/// Inventory modes. Normal_ is 0, the inventory's starting mode; ModeRetain_ asks to keep the
/// current mode.
/// </summary>
public enum INVENTORYMODE_ : int
{
	Normal_ = 0,
	Enchant_,
	Compose_,
	ModeRetain_,
}
