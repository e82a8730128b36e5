/*
 * Jump pad that launches the party's helical state with a jump value of 20.5 when a player
 * character touches it, unless characters are being swapped, the active character is dead or the
 * state-control animation flag is off. It plays "Idle" when placed and "Shot" on launch.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class StoneSpring : DDObject
{
	bool 		m_bBaseObjectHas;
	Animation 	m_animationComponent;
	
	public 	AudioClip m_JumpBoardSnd;
	
	void Awake()
	{
		// Without an Animation on this object, the first one found in its children is driven
		// instead.
		if(animation == null)
		{
			m_bBaseObjectHas = true;
			m_animationComponent = GetComponentInChildren<Animation>();
		}
	}
	
	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.CompareTag(CommonString.Tag_PC_Trigger) == true)
		{
			bool change_state = DDPartySystem.system.bChangingCharacter;
			
			if(change_state == true)
				return;
			
			if(DDPartySystem.system.activeCharacter.isDead == true)
				return;
			
			if(DDPartySystem.system.bIsStateControlAnimation == false)
				return;
			
			_OnJumping();
		}
	}
	
	void _OnJumping()
	{
		SoundListener.Play2D(m_JumpBoardSnd);
		
		DDPartySystem.system.m_State_Helical.OnJump(20.5f);
		
		if(m_bBaseObjectHas)
		{
			m_animationComponent.Play("Shot");
		}
		else
		{
			animation.Play("Shot");	
		}
	}
	
	
	public override void PlaceObj(Transform refTransform,Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj(refTransform,vOffset,DeactiveMode);
		
		if(m_bBaseObjectHas)
		{
			m_animationComponent.Play("Idle");
		}
		else
		{
			animation.Play ("Idle");
		}
	}
	
	
}
