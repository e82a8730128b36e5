/// <summary>
/// Pet grades as stored in the pet data (Button_Pet shows grade 1 as normal, 2 as rare).
/// </summary>
public enum PETGRADE_ : int
{
	Normal_ = 1,
	Rare_ = 2,
}
