/*
 * Holds the abilities for one game object. Init binds every listed ability to that object's
 * DDPlayerCharacter and initialises it, and does nothing if the component is missing. SetPlayer
 * rebinds the player without initialising. AddAbility and RemoveAbility only change the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DDAbilityContainer
{
	GameObject m_Root;
	List<DDAbility> m_AbilityList = new List<DDAbility>();

	public void Init(GameObject target)
	{
		m_Root = target;
		DDPlayerCharacter player = m_Root.GetComponent<DDPlayerCharacter>();
		if( player == null )
		{
			return;
		}
		for( int i = 0; i < m_AbilityList.Count; ++i )
		{
			m_AbilityList[i].m_Player = player;
			m_AbilityList[i].InitAbility();
		}
	}
	public void AddAbility(DDAbility ability)
	{
		m_AbilityList.Add(ability);
	}
	public void RemoveAbility(DDAbility ability)
	{
		m_AbilityList.Remove(ability);
	}
	public void SetPlayer(DDPlayerCharacter player)
	{
		for( int i = 0; i < m_AbilityList.Count; ++i )
		{
			m_AbilityList[i].m_Player = player;
		}
	}
	/// <summary>
	/// Returns the live list itself, so changes made through it affect the container.
	/// </summary>
	public List<DDAbility> container { get{ return m_AbilityList; } }
}
