// The game's own UI_Gacha (missing from the first commit), written from its callers: the lucky
// draw screen. gachapaydata holds the price of each draw (Button_Gacha.m_iGachaNumber indexes it),
// read from Resources/Data/GachaPay.txt, one "payment,pay" a line (payment is the CurrencyType
// number; "#" starts a comment). Button_Gacha asks the player to confirm and pay; StartGacha then
// takes the price, puts one piece of Item_Equipment drawn at random into the inventory as a new
// item, and plays the draw scene (Acting_Gacha), fading back in when it ends.
using System.Collections.Generic;
using UnityEngine;

public class UI_Gacha : MonoSingleton<UI_Gacha>
{
	public GachaPayData[] gachapaydata = new GachaPayData[0];

	protected override void Awake()
	{
		base.Awake();

		gachapaydata = _LoadPayData();
	}

	static GachaPayData[] _LoadPayData()
	{
		List<GachaPayData> list = new List<GachaPayData>();

		TextAsset file = Resources.Load<TextAsset>("Data/GachaPay");
		if( file == null )
		{
			CLogger.LogError("UI_Gacha] No Data/GachaPay");
			return list.ToArray();
		}

		string[] lines = file.text.Split('\n');
		for( int i = 0; i < lines.Length; i++ )
		{
			string line = lines[i].Trim();
			if( line.Length == 0 || line.StartsWith("#") )
				continue;

			string[] values = line.Split(',');
			GachaPayData data = new GachaPayData();
			data.payment = int.Parse(values[0].Trim());
			data.pay = int.Parse(values[1].Trim());
			list.Add(data);
		}
		return list.ToArray();
	}

	public void StartGacha(int iGachaNumber)
	{
		GachaPayData payData = gachapaydata[iGachaNumber];
		MonoSingleton<DDPlayer>.instance.SubtractResources((CurrencyType)(int)payData.payment, payData.pay);

		IEquip equip = MonoSingleton<DDInventory>.instance.CreateEquipment(_DrawItemID(), 1, 0, 0, _NewInventoryIndex());
		equip.m_bNewItem = true;

		MonoSingleton<Acting_Gacha>.instance.StartAct(equip, _EndGacha);
	}

	/// <summary>
	/// Every piece of Item_Equipment is as likely as any other.
	/// </summary>
	static int _DrawItemID()
	{
		List<int> itemIDs = new List<int>();

		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT item_id FROM Item_Equipment ORDER BY item_id");
		while( query.Step() )
		{
			itemIDs.Add(query.GetInt32(0));
		}
		query.Close();

		return itemIDs[Random.Range(0, itemIDs.Count)];
	}

	/// <summary>
	/// One past the highest inventory key, so the new piece never takes another's.
	/// </summary>
	static int _NewInventoryIndex()
	{
		int iIndex = 0;
		foreach( int iKey in MonoSingleton<DDInventory>.instance.indexInven.Keys )
		{
			if( iKey >= iIndex )
				iIndex = iKey + 1;
		}
		return iIndex;
	}

	void _EndGacha()
	{
		MonoSingleton<FadeShadow>.instance.FadeIn(null, 0.7f);
	}
}
