/// <summary>
/// A party slot holds a character ID; NONE_ (0) is the empty slot.
/// </summary>
public enum CHARACTERSLOT_NUMBER_ : int
{
	NONE_ = 0,
}
