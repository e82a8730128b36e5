// The game's own DDPetUpgradeInfo (missing from the first commit), written from its callers: the
// price of raising a pet of one grade from one level to the next (a Pet_Upgrade row).
public class DDPetUpgradeInfo
{
	public int grade;
	public int level;
	public int upgradeCost;
	public CurrencyType currency = CurrencyType.Gold;
}
