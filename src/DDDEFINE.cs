// DDDEFINE: fixed sizes. A party has three character slots.
public static class DDDEFINE
{
	public const int SELECT_CHARACTER_MAX = 3;
}
