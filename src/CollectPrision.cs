/*
 * Cage collectible that holds either a fellow player character or a spawned Prisoner. PlaceObj
 * starts _AniControl, which after one second picks the occupant and parents it under
 * m_PrisonerPivot. Breaking the cage in _OnGetItem lets that occupant escape, while deactivation
 * without a break deactivates the occupant too. m_PrisonTarget refers to whichever of m_Prisoner
 * or m_PrisonCharacter is set, and the three are cleared together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectPrision : DDCollectObject
{
	public	Transform	m_PrisonerPivot	= null ;
	public	Transform	m_EffPivot		= null ;
	public  string 		m_strPrisonBrokenEffName = "Ef_CageHit" ;
	
	DDEffectCaller	m_PrisonBrokenEffCaller = new DDEffectCaller() ;
	
	Prisoner 		m_Prisoner = null ;
	DDPlayerCharacter	m_PrisonCharacter = null ;
	
	IPrisonable		m_PrisonTarget = null ;
	
	public	Collider	m_HelicalCollider = null ;	
	public	Transform	m_DummyPivot = null ;
	
	/// <summary>
	/// Shared by every cage: a draw-without-replacement bag of the values 0 to 19 used by
	/// GetFellowCharacterProbability.
	/// </summary>
	static List<int>	st_FellowCharacterProbabilityList = new List<int>() ;
	
	public override void InitObject ()
	{
		DDObjectSpawner.GetSpawner().LoadObject(DDOBJECT_TYPE__.PRISONER_) ;
		m_PrisonBrokenEffCaller.InitEffectCaller(m_strPrisonBrokenEffName, EFFECTCALLTYPE_.ATTACH_ , null ) ;		
	}
	
	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, DeactiveMode) ;
		base.gameObject.SetActive(true) ;
		
		// The helical collider is enabled only when the cage is placed in helical view.
		if( m_DeactiveMode == VIEWMODE__.HELICAL_ )
		{
			m_HelicalCollider.enabled = true ;
		}
		else
		{
			m_HelicalCollider.enabled = false ;
		}
		
		animation["Idle"].time = 0 ;
		animation.Play("Idle") ;
		
		StartCoroutine(_AniControl()) ;
	}
	
	IEnumerator _AniControl()
	{
			
		yield return new WaitForSeconds(1.0f) ;
		
		animation.Stop() ;
		
		m_PrisonerPivot.transform.localRotation = Quaternion.Euler(90.0f, 0, 0) ;
		
		if( GetFellowCharacterProbability() == true )
		{
			_InitPrisonPlayerCharacter() ;
			
		}
		else
		{
			_InitPrisoner() ;
		}
		
		yield return null ;

		animation["Idle"].time =  Random.Range(0, animation["Idle"].length) ;
		animation.Play("Idle") ;
	}	
	
	/// <summary>
	/// Draws one value from the bag and removes it, refilling with 0 to 19 once the bag is empty.
	/// Each run of 20 draws therefore returns true exactly 9 times, for the values 0 to 8. The
	/// first draw of a run is true with chance 9/20.
	/// </summary>
	static bool	GetFellowCharacterProbability()
	{
		if( st_FellowCharacterProbabilityList.Count == 0 )
		{
			for(int i=0; i<20; i++)
			{
				st_FellowCharacterProbabilityList.Add(i) ;
			}
		}
		
		int	iRnd = Random.Range(0, st_FellowCharacterProbabilityList.Count) ;
		int	iRndValue = st_FellowCharacterProbabilityList[iRnd] ;
		st_FellowCharacterProbabilityList.RemoveAt(iRnd) ;
		
		return iRndValue <= 8 ? true : false ;
	}
	
	void _InitPrisonPlayerCharacter ()
	{	
		DDPlayerCharacter	refCharacter = MonoSingleton<DDGameManager>.instance.GetFellowCharacter() ;
		
		// No fellow character is available, so the cage falls back to an ordinary prisoner.
		if( refCharacter == null )
		{
			_InitPrisoner() ;
			return ;
		}
		
		m_PrisonCharacter = refCharacter ;
		m_PrisonTarget = refCharacter as IPrisonable ;
		
		_SetPrisonTransform(m_PrisonCharacter.transform) ;
		
		refCharacter.gameObject.SetActive(true) ;
	}
	
	void _InitPrisoner ()
	{	
		Prisoner refPrisoner = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.PRISONER_, m_PrisonerPivot, m_DeactiveMode) as Prisoner ;
		
	
		// If the spawner returns nothing, the cage stays empty and m_PrisonTarget stays null.
		if( refPrisoner == null )
		{
			return ;
		}
		
		
		m_Prisoner = refPrisoner ;
		m_PrisonTarget = refPrisoner as IPrisonable ;
		
		_SetPrisonTransform(m_Prisoner.transform) ;
	}
	
	void _SetPrisonTransform(Transform trPrison) 
	{
		// Position is set before parenting so the occupant lands on the pivot's world position.
		// The switch then sets world yaw 180 for forward and boss views and 90 for side view.
		// Helical view and any other mode keep pivot-local identity.
		trPrison.transform.position = m_PrisonerPivot.transform.position ;
		trPrison.transform.parent	= m_PrisonerPivot ;
		trPrison.transform.localRotation = Quaternion.identity ;
		
		switch( m_DeactiveMode )
		{
		case VIEWMODE__.FOWARD_ :
		case VIEWMODE__.BOSS_	:
			trPrison.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			break ;

		case VIEWMODE__.HELICAL_:
			trPrison.transform.localRotation = Quaternion.identity ;
			break ;
			
		case VIEWMODE__.SIDE_:
			trPrison.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f) ;
			break ;
		}	
	}
	
	/// <summary>
	/// Only occupants that are still referenced get deactivated.
	/// </summary>
	protected override void _OnDeactive()
	{
		if( m_Prisoner != null )
		{
			m_Prisoner.ForceDeactive() ;
		}
		
		if( m_PrisonCharacter != null )
		{
			m_PrisonCharacter.DeactiveFellowCharacter() ;
		}	
		
		m_PrisonCharacter = null ;
		m_Prisoner = null ;
		m_PrisonTarget = null ;
	
		base._OnDeactive() ;
	}
	
	protected override void _OnGetItem ()
	{
		base._OnGetItem () ;
		
		if( m_PrisonTarget != null )
		{
			m_PrisonTarget.Escape() ;
		}
		
		animation.Play("Broken") ;
		
		// Cleared after Escape so any later _OnDeactive leaves the escaped occupant alone.
		m_PrisonCharacter	= null ;
		m_PrisonTarget		= null ;
		m_Prisoner			= null ;

		
		m_PrisonBrokenEffCaller.Play(m_EffPivot) ;
		
		// Plays the active character's melee attack as the cage breaks.
		DDPartySystem.system.activeCharacter.m_EquipSystem.m_Weapon.OnMeleeAttack() ;
	}
	
	void OnDestroy()
	{
		if( m_PrisonBrokenEffCaller != null )
		{
			m_PrisonBrokenEffCaller.UnloadEffect() ;
		}
	}
}
