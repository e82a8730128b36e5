/// <summary>
/// Something held in a CollectPrision (Prisoner, DDPlayerCharacter); Escape frees it.
/// </summary>
public interface IPrisonable
{
	void Escape();
}
