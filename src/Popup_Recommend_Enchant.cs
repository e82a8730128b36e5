// The game's own Popup_Recommend_Enchant (missing from the first commit), written from its callers:
// the game result's popup that recommends enchanting; UI_GameResult asks it whether either piece
// of gear won in the run can still be enchanted (is below its grade's max level).
using UnityEngine;

public class Popup_Recommend_Enchant : MonoBehaviour
{
	public bool CheckEnchantAble(IEquip firstEquip, IEquip secondEquip)
	{
		return (firstEquip != null && !firstEquip.isMaxLevel) || (secondEquip != null && !secondEquip.isMaxLevel);
	}
}
