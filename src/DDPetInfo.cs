// The game's own DDPetInfo (missing from the first commit), written from its callers: one pet of
// the Pet_PetList table. DDGameDataParser keeps one per pet, so the pet screen, its buttons and the
// pet the player wears share the same object (they compare it by reference). globalID is the id
// CreatePet and MountPet take; petID is the pet's number in the collection (1, 2, ...).
public class DDPetInfo
{
	public int globalID;
	public int petID;
	public string name = string.Empty;
	public int grade;
	public PETCLASS_ petClass = PETCLASS_.Class_Max_;
	public string iconSpriteName = string.Empty;
	public string prefabPath = string.Empty;
	public bool isGroundType;

	public int level = 1;
	// Copies of the pet gathered toward its next upgrade.
	public int upgradeStack;
	public bool checkNew;

	public PETUPGRADETYPE_ upgradeType = PETUPGRADETYPE_.Type_Max_;
	public int stat;
	// Seconds between two of the pet's actions.
	public float actCycle;
	// Percent gained per level above 1: the stat grows by statUpRate, the cycle shortens by
	// actCycleUpRate, each only when upgradeType says so.
	public int statUpRate;
	public int actCycleUpRate;

	public string catchDescription = string.Empty;
	// Format texts: {0} is finalStat, {1} finalActCycle.
	public string attackDescription = string.Empty;
	public string comboAttackDescription = string.Empty;

	public int finalStat;
	public float finalActCycle;

	/// <summary>
	/// Recomputes finalStat and finalActCycle for the current level. Level 3 with stat 100 and
	/// statUpRate 10 gives 100 * 1.2 = 120.
	/// </summary>
	public void UpdateStatRate()
	{
		int iSteps = level - 1;

		finalStat = stat;
		finalActCycle = actCycle;

		if (upgradeType == PETUPGRADETYPE_.Stat_ || upgradeType == PETUPGRADETYPE_.Any)
		{
			finalStat = (int)(stat * (1.0f + statUpRate * iSteps * 0.01f));
		}

		if (upgradeType == PETUPGRADETYPE_.ActCycle_ || upgradeType == PETUPGRADETYPE_.Any)
		{
			finalActCycle = actCycle * (1.0f - actCycleUpRate * iSteps * 0.01f);
		}
	}
}
