// CommonString: the object tags that collision code compares.
public static class CommonString
{
	public const string Tag_PC_Trigger = "PC_TRIGGER";
	public const string Tag_Monster_Forward = "MONSTER_FORWARD";
	public const string Tag_Boss = "BOSS";
	public const string Tag_Baricate = "BARICATE";
}
