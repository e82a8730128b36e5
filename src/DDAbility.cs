/*
 * Base for abilities attached to a player. Each AbilityInfo in m_AbilInfoList pairs a configured
 * event with a callback. InitAbility binds entries 0 to 4 to OnEvent0 through OnEvent4, which
 * forward to the overridable _OnEvent0 through _OnEvent4. Other code triggers an entry by index
 * with LaunchEvent. Subclasses override the mount, removal, stat and cooldown hooks. OnAbilityUse
 * refreshes the cooldown only when an in-game icon is set.
 */
using System;
using UnityEngine;


[System.Serializable]
public class AbilityInfo
{
	public delegate void EventFunction();
	public ABILITY_EVENT_ m_Event;
	public ABIL_EVENT_CHAR_STATE_ m_EventType;
	/// <summary>
	/// Null until DDAbility.InitAbility assigns it.
	/// </summary>
	public EventFunction m_EventFunction = null;
}
[System.Serializable]
public abstract class DDAbility : MonoBehaviour
{
	[NonSerialized]
	public Button_IngameSkill m_IngameIcon = null;
	public AbilityInfo[] m_AbilInfoList = null;

	private DDPlayerCharacter _Player = null;
	[NonSerialized]
	public DDPet							m_Pet = null;	// 펫 스킬 관련하여 사용. 인게임 또는 프리뷰때 설정 해 놓음.
	public DDPlayerCharacter m_Player
	{
		set{ _Player = value; }
		get { return _Player; }
	}

	private bool m_bMount = false;
	public bool mounted
	{
		set{ m_bMount = value; }
		get{ return m_bMount; }
	}

	// 어빌리티 기본정보. 
	public DDAbilityInfo m_AbilityInfo = new DDAbilityInfo(true);	// 초기화를 진행함.
	public DDClassAbilityInfo m_ClassSkillInfo = new DDClassAbilityInfo();

	/// <summary>
	/// Reports whether the ability info is marked as a rage skill.
	/// </summary>
	public bool m_bIsUniqueAttackSkill { get{ return m_AbilityInfo.isRageSkill; } }


	public virtual void InitAbility()
	{
		AbilityInfo.EventFunction [] aInput = new AbilityInfo.EventFunction[]
		{
			new AbilityInfo.EventFunction(OnEvent0), new AbilityInfo.EventFunction(OnEvent1), new AbilityInfo.EventFunction(OnEvent2),
			new AbilityInfo.EventFunction(OnEvent3), new AbilityInfo.EventFunction(OnEvent4),
		};
		// Only the first five entries are bound; any later entries keep a null callback.
		for( int i = 0; i < m_AbilInfoList.Length; ++i )
		{
			if( i >= 5 )
				break;
			m_AbilInfoList[i].m_EventFunction = aInput[i]; 
		}
	}

	public virtual void ApplyAbilityStat() // 이벤트호출이 아니라 스탯 호출에 따라 불러짐. 
	{
		
	}
	public virtual void OnMount()
	{ 
		//장착됌. 장착해서 동작하는 내용. 이벤트 발생일 수도 있고 발생이 아닐 수도 있다.
	}
	public virtual void OnRemove()
	{
		//장착제거. 툭별히 사용하질 않을 수도 있다.
	}

	public void LaunchEvent(int iNumber)
	{
		// iNumber must index an entry that InitAbility has bound.
		m_AbilInfoList[iNumber].m_EventFunction();
	}

	protected virtual void _OnEvent0()
	{

	}
	protected virtual void _OnEvent1()
	{
		
	}
	protected virtual void _OnEvent2()
	{

	}
	protected virtual void _OnEvent3()
	{

	}
	protected virtual void _OnEvent4()
	{

	}
	
	void OnEvent0()
	{
		_OnEvent0();
	}
	void OnEvent1()
	{
		_OnEvent1();
	}
	void OnEvent2()
	{
		_OnEvent2();
	}
	void OnEvent3()
	{
		_OnEvent3();
	}
	void OnEvent4()
	{
		_OnEvent4();
	}
	public void OnAbilityUse()
	{
		if( m_IngameIcon != null )
		{
			SetCoolDown(m_IngameIcon);
		}
	}

	public virtual void SetCoolDown ( Button_IngameSkill button )
	{
	}
	public virtual void OnInGameEnd()
	{
	}
	public virtual void OnMonsterKill_DropItem( DDItem item )
	{
		return;
	}

	public virtual void UseWeaponSkill()
	{
	}
}
