using UnityEngine;

// UI_IngameItemShop: the shop opened before a stage, where the
// player checks consume items (more health, more attack, shorter cooldown) for the next run. Each
// item has a price in a currency; starting the game pays for the checked ones (an item the player
// cannot afford is unchecked) and the party reads the checks when the run starts.
public class UI_IngameItemShop : MonoSingleton<UI_IngameItemShop>
{
	public string[] m_strItemName = { "HealthUp", "AttackUp", "CoolDown" };
	public string[] m_strIconName = { "Item_HealthUp", "Item_AttackUp", "Item_CoolDown" };
	public int[] m_iCost = { 500, 500, 500 };
	public CurrencyType[] m_Currency = { CurrencyType.Gold, CurrencyType.Gold, CurrencyType.Gold };

	static bool[] st_bCheckItem = new bool[(int)DD_INGAME_CONSUME_ITEM.TOTAL];

	public static bool GetCheckConsumeItem(DD_INGAME_CONSUME_ITEM item)
	{
		return st_bCheckItem[(int)item];
	}

	public static string GetCheckConsumItemName(DD_INGAME_CONSUME_ITEM item)
	{
		return instance.m_strItemName[(int)item];
	}

	public static string GetCheckConsumeItemIcon(DD_INGAME_CONSUME_ITEM item)
	{
		return instance.m_strIconName[(int)item];
	}

	public int GetConsumeItemCost(DD_INGAME_CONSUME_ITEM item)
	{
		return m_iCost[(int)item];
	}

	public CurrencyType GetCunsumeCurrency(DD_INGAME_CONSUME_ITEM item)
	{
		return m_Currency[(int)item];
	}

	// The item buttons toggle their item.
	public void CheckConsumeItem(DD_INGAME_CONSUME_ITEM item)
	{
		st_bCheckItem[(int)item] = !st_bCheckItem[(int)item];
	}

	public void OpenIngameItemShop()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < st_bCheckItem.Length; i++)
		{
			st_bCheckItem[i] = false;
		}
	}

	public void GameStart()
	{
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		for (int i = 0; i < st_bCheckItem.Length; i++)
		{
			if (!st_bCheckItem[i])
			{
				continue;
			}
			if (player.IsResourcesEnough(m_Currency[i], m_iCost[i]))
			{
				player.SubtractResources(m_Currency[i], m_iCost[i]);
			}
			else
			{
				st_bCheckItem[i] = false;
			}
		}
		MonoSingleton<DDGame>.instance.EndProcessGameStart();
	}
}
