/*
 * Runs the enchant panel for one target equip. UpdateEnchantUI shows the target's grade, level and
 * exp within its level and puts the inventory into enchant mode. Up to four materials can then be
 * added, and each change recomputes the cost and the exp bar preview. PopupConfirm opens the
 * confirm window only with materials and enough currency. StartEnchant fades out, EndTweenScreen
 * pays and applies the exp, and _EndEnchant reloads the upgraded item, refreshes the character
 * list and starts the blacksmith acting, whose end fades back in.
 */
using System.Collections.Generic ;
using UnityEngine ;
using CodeStage.AntiCheat.ObscuredTypes ;

public class UI_Enchant : MonoSingleton<UI_Enchant>
{
	IEquip	m_Target ;
	
	public UILabel							m_NameLabel ;
	public UISprite[]						m_GradeStarSprList ;
	public UILabel							m_LevelLabel ;
	public UILabel							m_ExpLabel ;
	public UILabel							m_MaxExpLabel ;
	public UISlider							m_ExpSlider ;
	public UISprite							m_ItemFrameSpr ;
	public UISprite							m_ItemIconSpr ;
	public UISprite							m_ClassSprite ;
	public UISlider							m_ExpectedExpSlider ;
	public UILabel							m_ExpectedExpLabel ;
	public Button_ItemIcon[]				m_MaterialIconList ;
	public UILabel							m_GoldLabel ;
	public UISprite							m_CurrencyIcon ;
	public UISprite							m_EnchantStartLabel ;
	public UISprite							m_EnchantDisableLabel ;
	public GameObject						m_PopupConfirmWindow ;
	
	/// <summary>
	/// The target's exp, level and exp fraction from before the enchant, saved for the acting.
	/// </summary>
	int										m_EquipEnchantLastExp ;
	int										m_EquipEnchantLastLev ;
	float									m_EquipEncahntLastExpRate ;
	
	List<IEquip>							m_MaterialEquipList	= new List<IEquip>() ;
	public List<IEquip> enchantMaterials			{ get{ return m_MaterialEquipList ; } }

	ObscuredInt								m_iGold				= 0 ;
	/// <summary>
	/// Replaced by the target's upgrade currency whenever the materials change.
	/// </summary>
	CurrencyType							m_Currency			= CurrencyType.Gold ;

	protected override void Awake()
	{
		base.Awake();
	}

	public void OnEnable()
	{
		MonoSingleton<UI_Inventory_Main>.instance.SortDefault() ;
	}

	public void UpdateEnchantUI(IEquip target)
	{
		// A target already at its grade's max level closes the panel instead of being shown.
		if( Singleton<DDGameDataParser>.instance.GetItemMaxLevel(target.m_EquipInfo.grade) == target.m_iLevel )
		{
			Clear() ;
			gameObject.SetActive(false) ;
			return ;
		}

		// Clear drops the old target and materials, so m_Target has to be set after it.
		Clear() ;

		m_Target	= target ;

		m_NameLabel.text	= target.m_EquipInfo.name ;
		for( int i = 0 ; i < m_GradeStarSprList.Length ; i++ )
		{
			m_GradeStarSprList[i].gameObject.SetActive((target.m_EquipInfo.grade > i)) ;
		}
		// Level shows as a bonus: level 1 shows nothing, level 3 shows "+2".
		m_LevelLabel.text	= (target.m_iLevel == 1) ? string.Empty : GString.Append("+{0}", target.m_iLevel-1) ;

		// Exp is shown within the current level: exp 250, last 200 and next 400 give "50" and
		// "/200".
		m_ExpLabel.text		= (target.m_iExp - target.m_iLastReqExp).ToString() ;
		m_MaxExpLabel.text	= GString.Append("/{0}", target.m_iReqExp - target.m_iLastReqExp) ;

		m_ExpSlider.value	= target.GetExpValue() ;

		m_ExpectedExpSlider.value	= 0 ;
		m_ExpectedExpLabel.text		= string.Empty ;

		m_GoldLabel.text			= "0" ;

		m_ItemIconSpr.spriteName	= target.m_EquipInfo.iconName ;

		string strItemFrameSprName	= string.Empty ;
		// Grades 1 to 6 map to frames; any other grade leaves the frame sprite name empty.
		switch( target.m_EquipInfo.grade )
		{
			case 1	: strItemFrameSprName = "Itemicon_Border_Normal" ;		break ;
			case 2	: strItemFrameSprName = "Itemicon_Border_Rare" ;		break ;
			case 3	: strItemFrameSprName = "Itemicon_Border_SuperRare" ;	break ;
			case 4	: strItemFrameSprName = "Itemicon_Border_Unique" ;		break ;
			case 5	: strItemFrameSprName = "Itemicon_Border_SuperUnique" ;	break ;
			case 6	: strItemFrameSprName = "Itemicon_Border_UltraUnique" ;	break ;
		}
		m_ItemFrameSpr.spriteName	= strItemFrameSprName ;

		string strClassSprite	= string.Empty ;
		switch( target.m_EquipInfo.equipClass )
		{
			case DDCHARACTERCLASS_.FIGHTER_	: strClassSprite = "UI_Icon_Iteminfo_Knight" ;		break ;
			case DDCHARACTERCLASS_.ELF_		: strClassSprite = "UI_Icon_Iteminfo_Archer" ;		break ;
			case DDCHARACTERCLASS_.DWARF_	: strClassSprite = "UI_Icon_Iteminfo_Dwarf" ;		break ;
			case DDCHARACTERCLASS_.MAGE_	: strClassSprite = "UI_Icon_Iteminfo_Magician" ;	break ;
			case DDCHARACTERCLASS_.THIEF_	: strClassSprite = "UI_Icon_Iteminfo_Thief" ;		break ;
		}
		m_ClassSprite.spriteName	= strClassSprite ;

		MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Enchant_, target, false) ;
	}

	public void Close()
	{
		gameObject.SetActive(false) ;
		MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, false) ;
	}

	void Clear()
	{
		m_Target	= null ;

		for( int i = 0 ; i < m_MaterialIconList.Length ; i++ )
		{
			m_MaterialIconList[i].gameObject.SetActive(false) ;
		}

		m_EnchantDisableLabel.gameObject.SetActive(true) ;
		m_EnchantStartLabel.gameObject.SetActive(false) ;

		m_MaterialEquipList.Clear() ;
	}

	public bool AddMaterial(IEquip equip)
	{
		// At most four materials; a fifth is refused with false.
		if( m_MaterialEquipList.Count >= 4 )
		{
			return false ;
		}

		m_MaterialEquipList.Add(equip) ;

		UpdateMaterialUI() ;

		return true ;
	}

	public void RemoveMaterial(IEquip equip)
	{
		m_MaterialEquipList.Remove(equip) ;
		UpdateMaterialUI() ;
	}

	/// <summary>
	/// Needs m_Target set, since the cost, currency and exp figures all come from it.
	/// </summary>
	public void UpdateMaterialUI()
	{
		if( m_MaterialEquipList.Count == 0 )
		{
			m_EnchantDisableLabel.gameObject.SetActive(true) ;
			m_EnchantStartLabel.gameObject.SetActive(false) ;
		}
		else
		{
			m_EnchantDisableLabel.gameObject.SetActive(false) ;
			m_EnchantStartLabel.gameObject.SetActive(true) ;
		}

		for( int i = 0 ; i < m_MaterialIconList.Length ; i++ )
		{
			m_MaterialIconList[i].gameObject.SetActive(false) ;
		}
		for( int i = 0 ; i < m_MaterialEquipList.Count ; i++ )
		{
			m_MaterialIconList[i].gameObject.SetActive(true) ;
			m_MaterialIconList[i].UpdateEquip(m_MaterialEquipList[i]) ;
		}

		// The cost is the count times the target's coin: three materials at 100 each cost 300.
		m_iGold				= m_MaterialEquipList.Count * m_Target.m_iUseCoin ;
		m_GoldLabel.text	= m_iGold.ToString() ;
		m_Currency				= m_Target.m_UpgradeCurrency ;
		m_CurrencyIcon.spriteName	= Singleton<DDGameDataParser>.instance.GetCurrencyIconName(m_Currency) ;
		
		int iNeqExpForLevEq		= m_Target.m_iReqExp - m_Target.m_iLastReqExp ;
		int iEquipExp			= m_Target.m_iExp - m_Target.m_iLastReqExp ;
		
		int iGetEquipExp	= 0 ;
		for( int i = 0 ; i < m_MaterialEquipList.Count ; i++ )
		{
			// Each material's exp depends only on its grade.
			iGetEquipExp	+= Singleton<DDGameDataParser>.instance.GetExpectedExp(m_MaterialEquipList[i].m_EquipInfo.grade) ;
		}

		float fNeedExp	= (float)iNeqExpForLevEq ;
		float fEquipExp = (float)(iGetEquipExp + iEquipExp) ;
		
		// The preview is current progress plus gain over the level's need: progress 50, gain 300
		// and need 200 give 1.75; the label shows only the gain.
		m_ExpectedExpSlider.value	= fEquipExp / fNeedExp ;
		m_ExpectedExpLabel.text		= GString.Append("{0} 点", iGetEquipExp) ;
	}

	public void PopupConfirm()
	{
		if( m_MaterialEquipList.Count == 0 )														return ;

		bool avaliablePurchase = MonoSingleton<DDPlayer>.instance.CheckAvailablePurchase((uint)m_Currency, m_iGold) ;
		if( !avaliablePurchase )
		{
			return ;
		}

		m_PopupConfirmWindow.SetActive(true) ;
	}

	public void StartEnchant()
	{
		//	Screen Tweening.
		MonoSingleton<FadeShadow>.instance.FadeOut(EndTweenScreen, 0.7f) ;
	}

	/// <summary>
	/// Behind the faded screen: pays for the materials and feeds their exp to the target, whose
	/// level is the first whose next-level exp lies above the new exp (the max level past the
	/// table), then goes on to the result.
	/// </summary>
	public void EndTweenScreen()
	{
		// Saved before UpgradeEquip changes the target, so the acting can show before and after.
		m_EquipEnchantLastExp		= m_Target.m_iExp ;
		m_EquipEnchantLastLev		= m_Target.m_iLevel ;
		m_EquipEncahntLastExpRate	= m_Target.GetExpValue() ;

		int iExp	= m_Target.m_iExp ;
		for( int i = 0 ; i < m_MaterialEquipList.Count ; i++ )
		{
			iExp	+= Singleton<DDGameDataParser>.instance.GetExpectedExp(m_MaterialEquipList[i].m_EquipInfo.grade) ;
		}

		SQLiteQuery query	= Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT level FROM Item_Level WHERE grade=?1 AND req_exp>?2 ORDER BY level") ;
		query.Bind(m_Target.m_EquipInfo.grade) ;
		query.Bind(iExp) ;
		// If req_exp is 100, 250 and 500 for levels 1, 2 and 3 and iExp is 300, the first row
		// above 300 is level 3; above 500 no row matches and the max level is used.
		int iLevel	= query.Step() ? query.GetInt32(0) : Singleton<DDGameDataParser>.instance.GetItemMaxLevel(m_Target.m_EquipInfo.grade) ;
		query.Close() ;

		// Payment comes first; the item keeps its own id and takes the new level and exp.
		MonoSingleton<DDPlayer>.instance.SubtractResources(m_Currency, m_iGold) ;
		MonoSingleton<DDInventory>.instance.UpgradeEquip(m_Target, m_MaterialEquipList, m_Target.m_EquipInfo.id, iLevel, iExp) ;

		_EndEnchant() ;
	}

	void _EndEnchant()
	{
		// The enchanted item comes back from DDInventory as m_UpgradeEquip and becomes the target.
		m_Target	= MonoSingleton<DDInventory>.instance.m_UpgradeEquip ;

		// Rebuilding also drops the materials; if the item reached max level, UpdateEnchantUI
		// clears m_Target and hides the panel, and the null check below then returns the inventory
		// to normal mode.
		UpdateEnchantUI(m_Target) ;
		MonoSingleton<Popup_EnchantConfirm>.instance.Close() ;

		if( m_Target == null )
		{
			MonoSingleton<UI_Inventory_Main>.instance.UpdateInventory(INVENTORYMODE_.Normal_, null, false) ;
		}

		// The equip screen is rebuilt with the upgraded item, then the acting gets the exp gained
		// (new exp minus the saved exp) along with the saved level and exp fraction.
		MonoSingleton<UI_CharacterEquip>.instance.UpdateCharacterList() ;

		// 연출 시퀸스 계속 진행한다.
		MonoSingleton<Acting_BlackSmith>.instance.StartActing(MonoSingleton<DDInventory>.instance.m_UpgradeEquip, MonoSingleton<DDInventory>.instance.m_MaterialEquipList, true, EndActingEnchant, MonoSingleton<DDInventory>.instance.m_UpgradeEquip.m_iExp - m_EquipEnchantLastExp, m_EquipEnchantLastLev, m_EquipEncahntLastExpRate) ;
	}

	public void EndActingEnchant()
	{
		// Fading in ends the sequence StartEnchant began with its fade out.
		MonoSingleton<FadeShadow>.instance.FadeIn(null, 0.7f) ;
	}
}
