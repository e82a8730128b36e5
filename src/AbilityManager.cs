/*
 * Routes character ability events. Each ability's info entries are registered per event kind and
 * per character state, and firing an event calls each registered ability with the index of the
 * entry that asked for that event. Non-unique abilities all stay registered. Of the unique attack
 * skills, only the highest-priority one is registered at a time, and the choice is made again on
 * every add or remove of a unique skill. Mounting registers the entries, hands over the player and
 * pet, then calls OnMount; removal reverses this and calls OnRemove before clearing the
 * references. InitAbilityManager must run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the abilities registered for one event and state as two parallel lists: entry i of the
/// number list is the info index within ability i that this registration stands for. An ability
/// with two matching info entries appears twice, once per index.
/// </summary>
public class AbilityContainer
{
	List<DDAbility> m_AbilList = new List<DDAbility>();
	List<int> m_AbilEventNumberList = new List<int>();
	
	public void LaunchEvent()
	{
		for (int i = 0 ; i < m_AbilList.Count ; i++)
		{
			m_AbilList[i].LaunchEvent(m_AbilEventNumberList[i]);
		}
	}

	/// <summary>
	/// ActiveAbility 를 띄운다. 단 제일 처음 것만 띄운다.
	/// </summary>
	public void LaunchEvent_FirstAbility()
	{
		// Both lists always grow and shrink together, so checking one count covers both.
		if (m_AbilList.Count == 0)
		{
			return;
		}
		
		// The first ability is told which of its own info entries this event stands for.
		m_AbilList[0].LaunchEvent(m_AbilEventNumberList[0]);
	}

	public void AddAbility(DDAbility ability, int iEventIndex)
	{
		m_AbilList.Add(ability);
		m_AbilEventNumberList.Add(iEventIndex);
	}

	public void RemoveAbility(DDAbility ability)
	{
		// Only the first occurrence is removed; _ProcessRemove calls this once per matching info
		// entry, so an ability registered twice is taken out twice.
		int iAbilIndex = m_AbilList.IndexOf(ability);
		
		m_AbilList.RemoveAt(iAbilIndex);
		m_AbilEventNumberList.RemoveAt(iAbilIndex);
	}
}

public class AbilityManager
{
	DDPlayerCharacter m_Player;
	DDPet			  m_Pet;
	
	DDAbility m_UniqueSkill;		// 유일한 스킬.
	
	AbilityContainer[] m_AbilContainer_List = new AbilityContainer[(int)ABILITY_EVENT_.EVENT_MAX_];	 // 액티브 비유니크 스킬 등록 리스트.
	AbilityContainer[] m_ReadyState_AbilContainer_List = new AbilityContainer[(int)ABILITY_EVENT_.EVENT_MAX_];	 // 레디 상태 어빌리티 리스트.
	
	List<DDAbility> m_NonUniqueSkillList = new List<DDAbility>();
	List<DDAbility> m_UniqueAttackSkillList = new List<DDAbility>();
	
	public void InitAbilityManager(DDPlayerCharacter player, DDPet pet)
	{
		m_Player = player;
		m_Pet = pet;

		// Every slot needs its own container; until this runs the arrays hold nulls and any launch
		// or mount dereferences null.
		for (int i = 0 ; i < m_AbilContainer_List.Length ; i++)
		{
			m_AbilContainer_List[i] = new AbilityContainer();
			m_ReadyState_AbilContainer_List[i] = new AbilityContainer();
		}
	}

	public void LaunchEvent(ABILITY_EVENT_ EventFlag, ABIL_EVENT_CHAR_STATE_ State)
	{
		switch (State)
		{
		case ABIL_EVENT_CHAR_STATE_.ACTIVE_:
			m_AbilContainer_List[(int)EventFlag].LaunchEvent();
			break;
		case ABIL_EVENT_CHAR_STATE_.READY_:
			m_ReadyState_AbilContainer_List[(int)EventFlag].LaunchEvent();
			break;
		}
	}
	
	public void UpdateLaunchEvent_ForFellowRangeAttack()
	{
		m_AbilContainer_List[(int)ABILITY_EVENT_.EVENT_MOVE_ENEMY].LaunchEvent_FirstAbility();
	}
	
	// Non Unique Attack Skill List
	public List<DDAbility> nonUniqueSkillList
	{
		get
		{
			return m_NonUniqueSkillList;
		}
	}
	
	// Mount
	public void AddAbility(DDAbilityContainer abilityContainer)
	{
		if (abilityContainer == null)
		{
			return;
		}
		
		List<DDAbility> abilList = abilityContainer.container;
		if (abilList == null)
		{
			return;
		}
		
		for (int i = 0 ; i < abilList.Count ; i ++)
		{
			if (abilList[i] == null)
			{
				continue;
			}
			
			AddAbility(abilList[i]);
		}
	}
	
	public void AddAbility(DDAbility ability)
	{
		if (ability == null)
		{
			return;
		}
		
		// Non-unique abilities are registered at once. Unique ones join the candidate pool once,
		// and the whole pool is ranked again, so a new unique skill is registered only if it wins.
		if (!ability.m_bIsUniqueAttackSkill)
		{
			_ProcessMount(ability);
			m_NonUniqueSkillList.Add(ability);
		}
		else
		{
			if (!m_UniqueAttackSkillList.Contains(ability))
			{
				m_UniqueAttackSkillList.Add(ability);
			}
			_SelectUniqueAttackSkill();
		}
		
		// Set for both kinds, including a unique skill that lost the ranking and is not
		// registered.
		ability.mounted = true;
	}
	
	void _ProcessMount(DDAbility ability)
	{
		for (int i = 0 ; i < ability.m_AbilInfoList.Length ; i++)
		{
			ABILITY_EVENT_ event_ = ability.m_AbilInfoList[i].m_Event;
			// NONE and EVENT_MAX_ entries are skipped; EVENT_MAX_ used as an index would be one
			// past the arrays' end.
			if (event_ == ABILITY_EVENT_.NONE || event_ == ABILITY_EVENT_.EVENT_MAX_)
			{
				continue;
			}
			
			ABIL_EVENT_CHAR_STATE_ Type = ability.m_AbilInfoList[i].m_EventType;
			switch (Type)
			{
			case ABIL_EVENT_CHAR_STATE_.ACTIVE_:
				m_AbilContainer_List[(int)event_].AddAbility(ability, i);
				break;
			case ABIL_EVENT_CHAR_STATE_.READY_:
				m_ReadyState_AbilContainer_List[(int)event_].AddAbility(ability, i);
				break;
			}
		}
		
		// Player and pet are set after registration and before OnMount, so OnMount can use them.
		ability.m_Player = m_Player;
		ability.m_Pet = m_Pet;
		ability.OnMount();
	}
	
	// UnMount
	public void RemoveAbility(DDAbilityContainer abilityContainer)
	{
		if (abilityContainer == null)
		{
			return;
		}
		
		List<DDAbility> abilList = abilityContainer.container;
		if (abilList == null)
		{
			return;
		}
		
		for (int i = 0 ; i < abilList.Count ; i ++)
		{
			if (abilList[i] == null)
			{
				continue;
			}
			
			RemoveAbility(abilList[i]);
		}
	}
	
	// Unique Skill
	public DDAbility uniqueSkill
	{
		get
		{
			return m_UniqueSkill;
		}
	}
	
	void _SelectUniqueAttackSkill()
	{
		// The current winner is unregistered first, so at most one unique skill is registered at a
		// time; it stays in the pool and may win again.
		if (m_UniqueSkill != null)
		{
			_ProcessRemove(m_UniqueSkill);
		}
		m_UniqueSkill = null;
		
		int maxPriority = 0;
		
		DDAbility selectedAbility = null;
		
		for (int i = 0; i < m_UniqueAttackSkillList.Count; ++i)
		{
			
			// With >=, the later of equal priorities wins, and a skill whose priority is below 0
			// is never chosen. Example: priorities 2, 5, 5 pick the third skill.
			if (m_UniqueAttackSkillList[i].m_AbilityInfo.priority >= maxPriority)
			{
				maxPriority = m_UniqueAttackSkillList[i].m_AbilityInfo.priority;
				selectedAbility = m_UniqueAttackSkillList[i];
			}
		}
		
		if (selectedAbility != null)
		{
			_ProcessMount(selectedAbility);
			m_UniqueSkill = selectedAbility;
		}
	}
	
	public void RemoveAbility(DDAbility ability)
	{
		if (ability == null)
		{
			return;
		}
		
		if (ability.m_bIsUniqueAttackSkill)
		{
			// Ranking again first unregisters the current winner even when it is not the removed
			// skill, so that winner gets OnRemove and then OnMount again.
			m_UniqueAttackSkillList.Remove(ability);
			_SelectUniqueAttackSkill();
		}
		else
		{
			_ProcessRemove(ability);
			m_NonUniqueSkillList.Remove(ability);
		}
		
		ability.mounted = false;
	}
	
	void _ProcessRemove(DDAbility ability)
	{
		for (int i = 0 ; i < ability.m_AbilInfoList.Length ; i++)
		{
			ABILITY_EVENT_ event_ = ability.m_AbilInfoList[i].m_Event;
			if (event_ == ABILITY_EVENT_.NONE || event_ == ABILITY_EVENT_.EVENT_MAX_)
			{
				continue;
			}
			
			ABIL_EVENT_CHAR_STATE_ Type = ability.m_AbilInfoList[i].m_EventType;
			switch (Type)
			{
			case ABIL_EVENT_CHAR_STATE_.ACTIVE_:
				m_AbilContainer_List[(int)event_].RemoveAbility(ability);
				break;
			case ABIL_EVENT_CHAR_STATE_.READY_:
				m_ReadyState_AbilContainer_List[(int)event_].RemoveAbility(ability);
				break;
			}
		}
		
		// OnRemove runs before the player and pet references are cleared, the reverse of the mount
		// order.
		ability.OnRemove();
		ability.m_Player = null;
		ability.m_Pet = null;
	}
}
