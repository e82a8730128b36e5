/*
 * Prop that can be hit repeatedly. Each hit plays the Hit animation and the optional effect,
 * triggers the active character's melee attack and, when the stage allocates collect items to
 * props, drops several of them.
 */
using UnityEngine;
using System.Collections;

public class DDCollectGenerator : DDItem
{
	public  Animation	m_AniPivot	= null ;
	
	public  string	m_strEffName ;
		
	public	Transform	m_HitEffPoint = null ;
	DDEffectCaller	m_HitEffCaller = new DDEffectCaller() ;
	
	public override void InitObject ()
	{
		base.InitObject() ;
		
		// The hit effect is loaded only when an effect name is set.
		if( m_strEffName != string.Empty )
		{
			m_HitEffCaller.InitEffectCaller(m_strEffName, EFFECTCALLTYPE_.ATTACH_ , null ) ;
		}
	}

	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj (refTransform, vOffset, DeactiveMode) ;
	}	
	
	
	protected override void _OnGetItem ()
	{
		StartCoroutine(_DropCollectMissionItem()) ;
		
		// Undoes the m_bUsed that DDItem._ProcessGetItem set, so later triggers still count as
		// hits.
		m_bUsed = false ;
		
		DDPartySystem.system.activeCharacter.m_EquipSystem.m_Weapon.OnMeleeAttack() ;
		
		if( m_AniPivot != null )
		{
			m_AniPivot.Play("Hit") ;
		}
		
		if( m_HitEffCaller != null )
		{
			m_HitEffCaller.Play(m_HitEffPoint) ;
		}
	}
	
	IEnumerator _DropCollectMissionItem()
	{
		if( MonoSingleton<DDGameManager>.instance.currentStageViewInfo.collectAllocateType != DD_Collect_Allocate_Type_.Prop_ )
			yield break ;
		
		DDOBJECT_TYPE__	objType = MonoSingleton<DDGameManager>.instance.currentCollectObjType ;
		// Integer Random.Range excludes its maximum, so 2, 3 or 4 items drop, one per frame.
		int	iRnd = Random.Range(2, 5) ;
				
		for(int i=0; i<iRnd; i++)
		{
			Monster.DropItem(objType, transform.position, true) ;
			
			yield return null ;
		}
	}
	
	void OnDestroy()
	{
		if( m_HitEffCaller != null )
		{
			m_HitEffCaller.UnloadEffect() ;
		}
	}
}
