using UnityEngine;

/// <summary>
/// The test side of the lobby tests: the player's data as the login leaves it (the party, the
/// inventory, the sound setting), and the taps. The lobby's screens are built by player/'s
/// LobbyScene.
/// </summary>
public static class LobbyHost
{
	/// <summary>GameInit as the boot scene holds it, without booting (its Awake does not run).</summary>
	public static GameInit MakeGameInitSettings(bool bSaveSoundState)
	{
		GameObject go = new GameObject("GameInit");
		go.SetActive(false);
		GameInit init = go.AddComponent<GameInit>();
		init.isSaveSoundState = bSaveSoundState;
		GameInit.Self = init;
		return init;
	}

	/// <summary>The player's characters as the lobby holds them: owned, and the first ones in the
	/// party slots (slot 3 is the pet's).</summary>
	public static DDPlayerCharacter[] MakeParty(params uint[] ids)
	{
		DDGameDataParser parser = Singleton<DDGameDataParser>.instance;
		DDPlayer player = MonoSingleton<DDPlayer>.instance;
		DDPlayerCharacter[] list = new DDPlayerCharacter[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			list[i] = parser.CreatePlayerCharacter(ids[i], 10);
			list[i].Purchase();
			player.m_HoldsCharacterList.Add(ids[i], list[i]);
			player.m_charSlotNumber.Add(ids[i]);
		}
		while (player.m_charSlotNumber.Count < 4) player.m_charSlotNumber.Add(0);
		return list;
	}

	/// <summary>A piece of the Reference database's equipment, put in the player's inventory.</summary>
	public static IEquip AddToInventory(int iItemID, int iLevel, int iIndex, bool bNew = false)
	{
		IEquip equip = MonoSingleton<DDInventory>.instance.CreateEquipment(iItemID, iLevel, 0, 0, iIndex);
		equip.m_bNewItem = bNew;
		return equip;
	}

	/// <summary>The inventory screen of a player with iCapacity slots.</summary>
	public static UI_Inventory_Main MakeInventoryMain(int iCapacity)
	{
		MonoSingleton<DDInventory>.instance.UpdateCapacity(iCapacity);
		return LobbyScene.BuildInventoryMain();
	}

	/// <summary>The icons the inventory shows, in grid order.</summary>
	public static Button_InventoryEquip[] InventoryIcons(UI_Inventory_Main inven)
	{
		return inven.m_IconCreatePivot.GetComponentsInChildren<Button_InventoryEquip>();
	}

	public static void Click(Component c) { c.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
	public static void Click(GameObject go) { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
}
