/*
 * Runs the two-item compose panel. Equips can be added up to two, and each change recomputes the
 * cost from the first item and redraws the icon slots and start button. PopupConfirm shows the
 * confirm dialog only if the player can pay. StartCompose fades the screen out, and the fade
 * callback pays and turns the pair into a random piece of the next grade. It then closes the panel
 * and popup and plays the blacksmith acting, whose end fades the screen back in.
 */
using System.Collections.Generic ;
using UnityEngine ;
using CodeStage.AntiCheat.ObscuredTypes ;

public class UI_Compose : MonoSingleton<UI_Compose>
{
	public Button_ItemIcon[]				m_EquipIconList ;
	public UILabel							m_GoldLabel ;
	public UISprite							m_CurrencyIcon ;
	public UISprite							m_StartComposeSpr ;
	public UISprite							m_DisableStartComposeSpr ;
	public GameObject						m_ConfirmPopup ;

	/// <summary>
	/// Order matters: the item at index 0 sets the cost, the currency and the grade of the result.
	/// </summary>
	List<IEquip>							m_ComposeEquipList = new List<IEquip>() ;
	public List<IEquip> composeEquipList			{ get{ return m_ComposeEquipList ; } }
	
	ObscuredInt								m_iGold				= 0 ;
	CurrencyType                            m_Currency ;

	public void PopupConfirm()
	{
		// Uses the cost and currency last computed by UpdateComposeUI.
		bool avaliablePurchase = MonoSingleton<DDPlayer>.instance.CheckAvailablePurchase((uint)m_Currency, m_iGold) ;
		if( !avaliablePurchase )		return ;

		m_ConfirmPopup.SetActive(true) ;
	}

	public bool AddComposeUI(IEquip target)
	{
		// A third item is refused with false and the UI is left as it was.
		if( m_ComposeEquipList.Count >= 2 )			return false ;

		m_ComposeEquipList.Add(target) ;

		UpdateComposeUI() ;

		return true ;
	}

	public void RemoveComposeUI(IEquip target)
	{
		// Removing an item not in the list changes nothing but still redraws.
		m_ComposeEquipList.Remove(target) ;
		UpdateComposeUI() ;
	}
		
	public void Clear()
	{
		for( int i = 0 ; i < m_EquipIconList.Length ; i++ )
		{
			m_EquipIconList[i].gameObject.SetActive(false) ;
		}

		m_ComposeEquipList.Clear() ;
	}

	public void EnableComposeUI(IEquip target)
	{
		// Starts a fresh pair with target first, so its cost, currency and grade drive the
		// compose, and switches the inventory to compose mode around it.
		Clear() ;
		AddComposeUI(target) ;
		MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Compose_, target, false) ;
	}

	public void UpdateComposeUI()
	{
		// Start is enabled only with exactly two items.
		if( m_ComposeEquipList.Count == 2 )
		{
			m_DisableStartComposeSpr.gameObject.SetActive(false) ;
			m_StartComposeSpr.gameObject.SetActive(true) ;
		}
		else
		{
			m_DisableStartComposeSpr.gameObject.SetActive(true) ;
			m_StartComposeSpr.gameObject.SetActive(false) ;
		}

		// The cost is the first item's m_iUseCoin alone, not a sum: items costing 300 and 500, in
		// that order, charge 300; an empty list costs 0 in Ton.
		int expectedUseGold	= (m_ComposeEquipList.Count == 0) ? 0 : (int)m_ComposeEquipList[0].m_iUseCoin ;
		int iUseGold = (m_ComposeEquipList.Count == 0) ? 0 : expectedUseGold ;
		m_Currency			= (m_ComposeEquipList.Count == 0 ? CurrencyType.Ton : m_ComposeEquipList[0].m_UpgradeCurrency) ;
		m_iGold = iUseGold ;
		m_GoldLabel.text			= iUseGold.ToString() ;
		m_CurrencyIcon.spriteName	= Singleton<DDGameDataParser>.instance.GetCurrencyIconName(m_Currency) ;

		
		// All slots are hidden, then slot i shows list item i for each item held.
		for( int i = 0 ; i < m_EquipIconList.Length ; i++ )
		{
			m_EquipIconList[i].gameObject.SetActive(false) ;
		}
		for( int i = 0 ; i < m_ComposeEquipList.Count ; i++ )
		{
			m_EquipIconList[i].gameObject.SetActive(true) ;
			m_EquipIconList[i].UpdateEquip(m_ComposeEquipList[i]) ;
		}
	}

	public void Close()
	{
		gameObject.SetActive(false) ;
		MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, false) ;
	}

	public void StartCompose()
	{
		MonoSingleton<FadeShadow>.instance.FadeOut(_StartCompose, 0.7f) ;
	}

	void _StartCompose()
	{
		_BeginCompose() ;
	}

	/// <summary>
	/// Behind the faded screen: pays, and the two pieces become one piece of the next grade, drawn
	/// from Item_Equipment with every piece of that grade as likely, at level 1.
	/// </summary>
	void _BeginCompose()
	{
		IEquip target	= m_ComposeEquipList[0] ;

		// With a grade 3 target the query lists every grade 4 item id; Random.Range on ints
		// excludes its upper bound, so each of n ids has chance 1/n.
		List<int> itemIDs	= new List<int>() ;
		SQLiteQuery query	= Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT item_id FROM Item_Equipment WHERE grade=?1") ;
		query.Bind(target.m_EquipInfo.grade + 1) ;
		while( query.Step() )
		{
			itemIDs.Add(query.GetInt32(0)) ;
		}
		query.Close() ;

		// Payment comes before UpgradeEquip; the new item starts at level 1 with 0 exp.
		MonoSingleton<DDPlayer>.instance.SubtractResources(m_Currency, m_iGold) ;
		MonoSingleton<DDInventory>.instance.UpgradeEquip(target, m_ComposeEquipList, itemIDs[Random.Range(0, itemIDs.Count)], 1, 0) ;

		_EndCompose() ;
	}
	
	void _EndCompose()
	{
		CLogger.SpeakShort("UI_Compose::_EndCompose] Success.") ;

		Close() ;
		MonoSingleton<Popup_ComposeConfirm>.instance.Close() ;
		MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, false) ;
				
		// The acting reads the result and materials that UpgradeEquip left in DDInventory; the
		// screen stays faded until EndActingCompose fades it in.
		MonoSingleton<Acting_BlackSmith>.instance.StartActing(MonoSingleton<DDInventory>.instance.m_UpgradeEquip, MonoSingleton<DDInventory>.instance.m_MaterialEquipList, false, EndActingCompose, 0, 0, 0.0f) ;
	}

	void EndActingCompose()
	{
		MonoSingleton<FadeShadow>.instance.FadeIn(null, 0.7f) ;
	}

	public void OnEnable()
	{
		// Resets the inventory sort each time the panel opens.
		MonoSingleton<UI_Inventory_Main>.instance.SortDefault() ;
	}
}
