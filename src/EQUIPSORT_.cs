/// <summary>
/// Inventory sort methods. Default is 0, the inventory's starting sort.
/// </summary>
public enum EQUIPSORT_ : int
{
	Default = 0,
	Class,
	Part,
	Grade,
	Head,
	Body,
	Weapon,
	Enchant,
	Compose,
}
