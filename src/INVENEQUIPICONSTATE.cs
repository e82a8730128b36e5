/// <summary>
/// Look of one equipment icon in the inventory, per inventory mode.
/// </summary>
public enum INVENEQUIPICONSTATE : int
{
	Normal_ = 0,
	Normal_Enchant_,
	Normal_Compose_,
	Selected_Enchant_,
	Selected_Compose_,
	Lock_,
	Target_,
}
