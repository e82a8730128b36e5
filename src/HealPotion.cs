/*
 * Healing pickup: collecting it calls Recovery on the active character and adds 10 points and a
 * heal-potion count to GameManager. The effect caller is loaded in InitObject and unloaded when
 * the object is destroyed.
 */
using UnityEngine;

public class HealPotion : DDItem 
{	

	public	string	m_strEffectName = "Ef_SpeedUp" ;
	
	DDEffectCaller	m_EffectCaller = new DDEffectCaller() ;
	
	protected	override	void	_OnGetItem()
	{
		DDPartySystem.system.activeCharacter.Recovery() ;
		
		GameManager.getInstance().AddIntegration(10);
		GameManager.getInstance().AddItemNum( GameManager.ItemType.HEALPOTION_ );
	}

	public override void InitObject ()
	{

		base.InitObject () ;

		m_EffectCaller.InitEffectCaller(m_strEffectName, EFFECTCALLTYPE_.ROOT_ , null ) ;
	}	
	
	void OnDestroy()
	{
		if( m_EffectCaller != null )
		{
			m_EffectCaller.UnloadEffect() ;
		}
	}
}
