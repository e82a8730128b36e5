/// <summary>
/// Emotions the tutorial NPC can show.
/// </summary>
public enum NPCEmotionType : int
{
	Request = 0,
	Wet,
}
