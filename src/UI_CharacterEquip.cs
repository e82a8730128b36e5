/*
 * Drives the character equipment screen. It fills a scroll grid with one pooled icon per purchased
 * character and keeps one character selected. It mirrors that character's grade, level, exp,
 * equipment, stats, weapon skill and class skills into the panel's widgets. UpdateCharacterList
 * rebuilds the icons and picks a selection; both SelectCharacter overloads move the highlight and
 * call UpdateCharacterInfo. That method refocuses the 3D camera on the character, then runs the
 * per-section update methods in turn. The selection lives in a static field and survives the panel
 * being disabled, while the focused target is dropped on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_CharacterEquip : MonoSingleton<UI_CharacterEquip>
{
	public AudioClip                           m_EquipSnd;
	public UIScrollView                        m_ScrollView;
	public UIGrid                              m_CharacterScrollBar;
    IObjectPool                                    m_EquipIconObjectPool;
    /// <summary>
    /// Static, so the last selection outlives OnDisable and is reused by the next
    /// UpdateCharacterList; icons are matched to it by reference, not by ID.
    /// </summary>
    static DDPlayerCharacter                         m_TargetSelectCharacter;
	/// <summary>
	/// Character currently shown and focused; null after ClearCharacterInfo, which is how that
	/// method tells whether the focus camera is in use.
	/// </summary>
	public DDPlayerCharacter							m_TargetCharacter;
	public UISprite[]									m_StarSprList;
	public UILabel										m_AliasLabel;
	public UILabel										m_NameLabel;
	public UILabel										m_LevelLabel;
	public UILabel										m_MaxLevelLabel;
	public GameObject									m_SetItemPivot;
	public	UISprite									m_SetEffIconSpr;
	public	UILabel										m_SetNameLabel;
	public Lobby_DragCharacter							m_DragCharacter;
	public UISlider										m_ExpSlider;
	public Button_ItemIcon								m_HeadEquipIcon;
	public Button_ItemIcon								m_BodyEquipIcon;
	public Button_ItemIcon								m_WeaponEquipIcon;
	public UILabel										m_HpLabel;
	public UILabel										m_AddHpLabel;
	public UILabel										m_AttLabel;
	public UILabel										m_AddAttLabel;
	public UILabel										m_RecoveryLabel;
	public UILabel										m_AddRecoveryLabel;
	public UILabel										m_SWSTitleLabel;
	public UISprite										m_SWSSkillIcon;
	public UILabel										m_SWSSkillNameLabel;
	public UILabel										m_SWSNeedsWeaponNameLabel;
	public GameObject									m_SWSPivot;
	Ability_WeaponSkill m_SWSAbility;

	readonly List<UIIcon_Character_Inven>	m_CharacterIconList	= new List<UIIcon_Character_Inven>() ;

	/// <summary>
	/// Orders characters for display: the character in slot 0 first, then the slot 1 and slot 2
	/// characters in that order, then other held characters, then the rest, with ties broken by
	/// ascending ID. Example with slots 5, 3, 9: IDs 5, 3, 9 come first in that order, then held
	/// ones such as 2 and 7, then unheld ones by ID.
	/// </summary>
	public class characterSortComparer : IComparer<DDPlayerCharacter>
	{
		public int Compare (DDPlayerCharacter char1, DDPlayerCharacter char2)
		{
			if( char1.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0] )     return -1 ;
			if( char2.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0] )     return 1 ;

			bool char1Bool	= false ;
			if( char1.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1] )      char1Bool	= true ;
			else if( char1.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2] ) char1Bool	= true ;

			bool char2Bool	= false ;
			if( char2.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1] )      char2Bool	= true ;
			else if( char2.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[2] ) char2Bool	= true ;

			if( char1Bool && !char2Bool )										{	return -1 ;	}
			if( char2Bool && !char1Bool )										{	return 1 ;	}
			if( char1Bool && char2Bool )
			{
				if( char1.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[1] )     return -1 ;
				else                                                                return 1 ;
			}

			// The held check is reached only when neither character sits in any of the three
			// slots.
			bool bChar1TeamExist	= MonoSingleton<DDPlayer>.instance.IsCharacterHold(char1.m_iCharID) ;
			bool bChar2TeamExist	= MonoSingleton<DDPlayer>.instance.IsCharacterHold(char2.m_iCharID) ;
			if( bChar1TeamExist && !bChar2TeamExist )							{	return -1 ;	}
			if( bChar2TeamExist && !bChar1TeamExist )							{	return 1 ;	}

			if( char1.m_iCharID < char2.m_iCharID )    return -1 ;
			if( char1.m_iCharID > char2.m_iCharID )    return 1 ;

			return 0 ;
		}
	}

	readonly Color	m_ActiveColor	= new Color(1.0f, 1.0f, 1.0f,		1.0f) ;
	readonly Color	m_DisableColor	= new Color(0.7f, 0.7f, 0.7f,		1.0f) ;

	public UISprite[]									m_ClassSkillIconList		= new UISprite [4] ;
	/// <summary>
	/// Camera offset and rotation relative to the focused character's transform, passed to
	/// FocusTarget on every selection.
	/// </summary>
	Vector3		m_vFocusCamLocalPos		= new Vector3(-0.768454f, -0.05999301f, 3.968369f) ;
	Quaternion m_qtFocusLocalRotate		= Quaternion.Euler(7.854172f, 180f, 0.0f) ;

	public void PlayEquipSnd()
	{
		SoundListener.Play2D(m_EquipSnd) ;
	}

	protected override void Awake()
	{
        // The pool is fetched before base.Awake; the scroll view is taken from the grid's parent
        // and replaces any value set in the inspector.
        m_EquipIconObjectPool   = ObjectSpawner.GetObjectPool("UIIcon_Character_Inven");
		m_ScrollView			= m_CharacterScrollBar.transform.parent.GetComponent<UIScrollView>() ;
		base.Awake() ;
	}

	void OnDisable()
	{
		// Releases the focus camera when the panel closes; the static selection is left untouched.
		ClearCharacterInfo() ;
	}

	void Clear()
	{
		// Each icon's OnDeactive is called before the list is emptied, so a rebuild starts from no
		// icons.
		for( int i = 0 ; i < m_CharacterIconList.Count ; i++ )
		{
            m_CharacterIconList[i].OnDeactive();
		}

		m_CharacterIconList.Clear() ;
	}

	public void UpdateCharacterList()
	{
		Clear() ;

		foreach( var _char in MonoSingleton<DDPlayer>.instance.characterList )
		{
			// Unpurchased characters get no icon and so can never be selected through the grid.
			if( !_char.Value.isPurchased )
			{
				continue ;
			}

            UIIcon_Character_Inven icon = m_EquipIconObjectPool.SpawnObject2D<UIIcon_Character_Inven>(m_CharacterScrollBar.transform, Vector3.zero);

			icon.SetCharacter(_char.Value) ;

			m_CharacterIconList.Add(icon) ;
		}

		// Selection falls back in order: the kept static selection, then the slot 0 character if
		// it has an icon, then the first icon.
		if( m_TargetSelectCharacter == null )
		{
			for( int i = 0 ; i < m_CharacterIconList.Count ; i++ )
			{
				if( m_CharacterIconList[i].m_Character.m_iCharID == MonoSingleton<DDPlayer>.instance.m_charSlotNumber[0] )
				{
					m_TargetSelectCharacter	= m_CharacterIconList[i].m_Character ;
					break ;
				}
			}
		}
		if( m_TargetSelectCharacter == null )
		{
			m_TargetSelectCharacter	= m_CharacterIconList[0].m_Character ;
		}
		SelectCharacter(m_TargetSelectCharacter) ;
        // Repositions once after all icons are spawned so the grid lays them out together.
        m_CharacterScrollBar.Reposition();
	}

	/// <summary>
	/// Used for a tapped icon: hides every highlight, then shows only the tapped icon's one.
	/// </summary>
	public void SelectCharacter(UIIcon_Character_Inven icon)
	{
		m_TargetSelectCharacter	= icon.m_Character ;

		for( int i = 0 ; i < m_CharacterIconList.Count ; i++ )
		{
			m_CharacterIconList[i].m_SelectSpr.gameObject.SetActive(false) ;
		}

		icon.m_SelectSpr.gameObject.SetActive(true) ;

		UpdateCharacterInfo(icon.m_Character) ;
	}

	/// <summary>
	/// Highlights by reference equality; a character object with no icon leaves every icon
	/// unhighlighted but still fills the panel.
	/// </summary>
	public void SelectCharacter(DDPlayerCharacter character)
	{
		m_TargetSelectCharacter	= character ;

		for( int i = 0 ; i < m_CharacterIconList.Count ; i++ )
		{
			m_CharacterIconList[i].m_SelectSpr.gameObject.SetActive(m_CharacterIconList[i].m_Character == character) ;
		}

		UpdateCharacterInfo(character) ;
	}

	void ClearCharacterInfo()
	{
		// Only a previously shown target means the camera was focused, so the camera is disabled
		// only in that case.
		if( m_TargetCharacter != null )	Focus3DCamera.instance.DisableCamera(false) ;
		
		m_TargetCharacter	= null ;
	}

	void SetCameraFocus()
	{
		Focus3DCamera.instance.FocusTarget(m_TargetCharacter.transform, m_vFocusCamLocalPos, m_qtFocusLocalRotate) ;
	}

	public void UpdateCharacterInfo(DDPlayerCharacter Character)
	{
		// Clearing first disables the old focus before SetCameraFocus focuses the new one;
		// m_TargetCharacter must be set before any section update below, since they all read it.
		ClearCharacterInfo() ;

		m_TargetCharacter		= Character ;
		m_TargetSelectCharacter	= Character ;

		// A star is shown for each index below the grade: grade 3 lights stars 0, 1 and 2.
		for( int i = 0 ; i < m_StarSprList.Length ; i++ )
		{
			m_StarSprList[i].gameObject.SetActive((int)m_TargetCharacter.m_CharacterInfo.grade > i) ;
		}

		m_AliasLabel.text	= m_TargetCharacter.m_CharacterInfo.alias ;
		m_NameLabel.text	= m_TargetCharacter.m_CharacterInfo.name ;
		m_LevelLabel.text	= m_TargetCharacter.m_iLevel.ToString() ;
		m_MaxLevelLabel.text = GString.Append("/{0}", Singleton<DDGameDataParser>.instance.GetCharacterMaxLevel((int)m_TargetCharacter.m_CharacterInfo.grade)) ;
		m_ExpSlider.SmoothUp(m_TargetCharacter.GetExpValue(), 0.3f, 0.5f, 0.0f) ;
		
		SetCameraFocus() ;

		UpdateEquip() ;

		m_DragCharacter.SetCharacter(Character) ;

		UpdateSetEquipInfo() ;

		UpdateStats() ;

		UpdateSpecifyWeaponSkillInfo() ;

		// Refreshes the class skill icons on this panel, then pushes the character to the class
		// skill window.
		UpdateClassSkill() ;

		_UpdateClassSkill() ;
	}
	void _UpdateClassSkill()
	{
		UI_ClassSkill_Main.instance.UpdateSkillWindow(m_TargetCharacter) ;
	}

	void UpdateEquip()
	{
		m_HeadEquipIcon.UpdateEquip(m_TargetCharacter.m_EquipSystem.m_Head) ;
		m_BodyEquipIcon.UpdateEquip(m_TargetCharacter.m_EquipSystem.m_Body) ;
		m_WeaponEquipIcon.UpdateEquip(m_TargetCharacter.m_EquipSystem.m_Weapon) ;
	}
	/// <summary>
	/// Picks the slot whose item has the most mounted set pieces, checking head, body, then weapon;
	/// a later slot wins only with a strictly higher count, so ties keep the earlier slot and items
	/// with no set are passed over.
	/// </summary>
	public void UpdateSetEquipInfo()
	{
		int	iActivateSetEquipCount	= 0 ;
		IEquip	equip	= null ;

		IEquip showEquip = m_TargetCharacter.m_EquipSystem.m_Head ;
		if( !(showEquip == null  ||  showEquip.GetMaxSetEquipCount() == 0  ||  showEquip.GetCharacter_Mount_SetEquipCount() <= iActivateSetEquipCount) )
		{
			iActivateSetEquipCount	= showEquip.GetCharacter_Mount_SetEquipCount() ;
			equip					= showEquip ;
		}

		showEquip = m_TargetCharacter.m_EquipSystem.m_Body ;
		if( !(showEquip == null  ||  showEquip.GetMaxSetEquipCount() == 0  ||  showEquip.GetCharacter_Mount_SetEquipCount() <= iActivateSetEquipCount) )
		{
			iActivateSetEquipCount	= showEquip.GetCharacter_Mount_SetEquipCount() ;
			equip					= showEquip ;
		}

		showEquip = m_TargetCharacter.m_EquipSystem.m_Weapon ;
		if( !(showEquip == null  ||  showEquip.GetMaxSetEquipCount() == 0  ||  showEquip.GetCharacter_Mount_SetEquipCount() <= iActivateSetEquipCount) )
		{
			iActivateSetEquipCount	= showEquip.GetCharacter_Mount_SetEquipCount() ;
			equip					= showEquip ;
		}

		bool bSetEquipDisable	= true ;		// Set effect 를 일단 비활성화한다.
		if( bSetEquipDisable )
		{
			return ;
		}

		if( equip == null )
		{
			m_SetItemPivot.gameObject.SetActive(false) ;
			return ;
		}

		m_SetItemPivot.gameObject.SetActive(true) ;

		m_SetEffIconSpr.spriteName	= equip.m_SetEquipInfo.skillIcon ;
		m_SetNameLabel.text			= equip.m_SetEquipInfo.name ;

		int iMaxSetEquipCount		= equip.GetMaxSetEquipCount() ;

		if( iMaxSetEquipCount == iActivateSetEquipCount )
		{
			m_SetEffIconSpr.color	= m_ActiveColor ;
			m_SetNameLabel.color	= m_ActiveColor ;
		}
		else
		{
			m_SetItemPivot.gameObject.SetActive(false) ;
			m_SetEffIconSpr.color	= m_DisableColor ;
			m_SetNameLabel.color	= m_DisableColor ;
		}
	}

	/// <summary>
	/// Recomputes the character's stats from the character alone, then shows the base level stats
	/// and the bonus on top of them.
	/// </summary>
	public void UpdateStats()
	{
		m_TargetCharacter.UpdateStats_OnlyCharacter() ;

		_SetTextToLabel(m_HpLabel, m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp).ToString()) ;
		// The bonus is final minus base: base Hp 120 and final 150 give "120" and "+30"; a zero
		// bonus leaves the label empty.
		int iAddHp	= m_TargetCharacter.GetFinalStat(DDSTAT_.Hp) - m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Hp) ;
		_SetTextToLabel(m_AddHpLabel, (iAddHp == 0) ? string.Empty : GString.Append("+{0}", iAddHp)) ;

		_SetTextToLabel(m_AttLabel, m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack).ToString()) ;
		int iAddAttack	= m_TargetCharacter.GetFinalStat(DDSTAT_.MeleeAttack) - m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.MeleeAttack) ;
		_SetTextToLabel(m_AddAttLabel, (iAddAttack == 0) ? string.Empty : GString.Append("+{0}", iAddAttack)) ;

		_SetTextToLabel(m_RecoveryLabel, m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery).ToString()) ;
		int iAddRecov	= m_TargetCharacter.GetFinalStat(DDSTAT_.Recovery) - m_TargetCharacter.m_CharacterInfo.originalLevelStats.GetStat(DDSTAT_.Recovery) ;
		_SetTextToLabel(m_AddRecoveryLabel, (iAddRecov == 0) ? string.Empty : GString.Append("+{0}", iAddRecov)) ;
	}

	/// <summary>
	/// Plays the change animation and sets the text only when the text differs, so refreshing the
	/// same character plays nothing.
	/// </summary>
	void _SetTextToLabel(UILabel label, string strText)
	{
		if( label.text == strText )			return ;
		
		label.animation.Play("ItemIcon_EquipItem") ;
		label.text			= strText ;
	}

	/// <summary>
	/// Each class skill slot shows its chosen skill's icon; an empty slot shows "EmptySprite" once
	/// unlocked and no sprite before that.
	/// </summary>
	public void UpdateClassSkill()
	{
		int ClassSkillStep	= m_TargetCharacter.m_iClassSkillStep ;

		for( int i = 0 ; i < m_ClassSkillIconList.Length ; i++ )
		{
			int iClassSkillNumber	= m_TargetCharacter.m_iActiveClassSkillNumber[i] ;
			if( iClassSkillNumber == 0 )
			{
				// Slot i unlocks at step 4i+1: slot 0 at step 1, slot 1 at 5, slot 2 at 9, slot 3
				// at 13.
				if( ClassSkillStep >= i * 4 + 1 )
				{
					m_ClassSkillIconList[i].spriteName	= "EmptySprite" ;
				}
				else
				{
					m_ClassSkillIconList[i].spriteName	= string.Empty ;
				}
			}
			else
			{
				m_ClassSkillIconList[i].spriteName	= m_TargetCharacter.GetClassSkill(iClassSkillNumber).m_AbilityInfo.iconSpriteName ;
			}
		}
	}

	public void UpdateSpecifyWeaponSkillInfo()
	{
		// Without a weapon-bound ability the icon, name and needs-weapon label are hidden and
		// m_SWSAbility is cleared.
		if( m_TargetCharacter.m_EquipSystem.m_SpecifyWeaponAbility == null )
		{
			m_SWSNeedsWeaponNameLabel.gameObject.SetActive(false) ;
			m_SWSSkillIcon.gameObject.SetActive(false) ;
			m_SWSSkillNameLabel.gameObject.SetActive(false) ;
			m_SWSAbility	= null ;
		}
		else
		{
			m_SWSSkillIcon.gameObject.SetActive(true) ;
			m_SWSSkillNameLabel.gameObject.SetActive(true) ;
			m_SWSSkillNameLabel.color	= Color.white ;
			// The needs-weapon label shows when the character's own weapon skill number differs
			// from the id of the weapon skill in use.
			m_SWSNeedsWeaponNameLabel.gameObject.SetActive(m_TargetCharacter.m_CharacterInfo.weaponSkillNumber != m_TargetCharacter.m_SpecifyWeaponSkill.m_AbilityInfo.id ) ;
			m_SWSSkillIcon.spriteName			= m_TargetCharacter.m_SpecifyWeaponSkill.m_AbilityInfo.iconSpriteName ;
			m_SWSSkillNameLabel.text	= m_TargetCharacter.m_SpecifyWeaponSkill.m_AbilityInfo.charName ;
			// The as cast yields null when the ability is not an Ability_WeaponSkill.
			m_SWSAbility	= m_TargetCharacter.m_EquipSystem.m_SpecifyWeaponAbility as Ability_WeaponSkill ;

			// The info popup is refreshed only if it already exists and is open, so this never
			// creates it.
			if( UI_SpecifySkillInfo.isCreated &&  UI_SpecifySkillInfo.instance.gameObject.activeSelf )
			{
				UI_SpecifySkillInfo.instance.UpdateSpecifySkillInfo(m_SWSAbility, m_TargetCharacter) ;
			}
		}
	}

	public void OpenSelectClassSkill()
	{
		// The window is activated before UpdateInfo and OpenSelectSkill run on it.
		UI_CharacterInfo.instance.gameObject.SetActive(true) ;
		UI_CharacterInfo.instance.UpdateInfo(m_TargetCharacter) ;
		UI_CharacterInfo.instance.OpenSelectSkill() ;
	}

	public void OpenInventoryMain()
	{
		// A second call while open does nothing; otherwise the inventory replaces the class skill
		// window.
		if( UI_Inventory_Main.instance.gameObject.activeSelf )	return ;
		UI_Inventory_Main.instance.gameObject.SetActive(true) ;
		UI_ClassSkill_Main.instance.gameObject.SetActive(false) ;
	}

	public void OpenSWSInfo()
	{
		if( m_SWSAbility == null ) return ;
	}


	public void PrevPage()
	{
		// Scrolls the character grid one step back, then redraws the scrollbars to match.
		m_ScrollView.Scroll(-1.0f) ;
		m_ScrollView.UpdateScrollbars(true) ;
	}

	public void NextPage()
	{
		// Scrolls the character grid one step forward, then redraws the scrollbars to match.
		m_ScrollView.Scroll(1.0f) ;
		m_ScrollView.UpdateScrollbars(true) ;
	}
}
