/*
 * A spear bullet whose attack data is marked as melee while the view mode is side view.
 */
using UnityEngine;

public class BalistaSpear : DDPlayerBullet {

	public BalistaSpear()
	{

	}

	protected override void _ModifyAttackData()
	{
		if( ViewModeManager.GetManager().GetCurrentViewMode()==VIEWMODE__.SIDE_ )
		{
			m_attData.bMeleeAttack = true;
		}
	}
}
