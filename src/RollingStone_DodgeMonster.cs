/*
 * When a rolling stone touches a side-view familiar or a forward-view monster, it switches that
 * creature into its stone-dodging state.
 */
using UnityEngine;

public class RollingStone_DodgeMonster : MonoBehaviour {

	void OnTriggerEnter( Collider refColl )
	{

		if( refColl.CompareTag( "MONSTER_SIDE" ) )
		{
			Vector3 vTargetPos = transform.position;
			// Familiars dodge toward a point one unit above the stone.
			vTargetPos.y++;

			Familiar familiar = refColl.GetComponent<Familiar>();

			FAMILIARSTATE_ status = familiar.GetFSM().GetCurrentStateFlag();

			// A familiar already dodging is skipped, so repeated contacts do not restart its
			// state.
			if( status == FAMILIARSTATE_.DODGESTONE_ )
			{
				return;
			}

			familiar.m_State_DodgeStone.SetTargetPos( vTargetPos );
			familiar.GetFSM().ChangeState(FAMILIARSTATE_.DODGESTONE_);
		}
		
		if( refColl.CompareTag( "MONSTER_FORWARD" ) )
		{
			Monster_Normal monster = refColl.GetComponent<Monster_Normal>();

			// Forward monsters ignore the stone in helical view mode.
			if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ ) return;

			if( monster == null ) return;

			MONSTERFWDSTATE_ status = monster.GetFSM().GetCurrentStateFlag();

			// Only moving, fleeing or shooting monsters dodge. A shooter whose fire is off is
			// stored with RUNAWAY_ as its last state instead of SHOOT_.
			if( status == MONSTERFWDSTATE_.MOVE_ || status == MONSTERFWDSTATE_.RUNAWAY_ || status == MONSTERFWDSTATE_.SHOOT_ )
			{
				if( status == MONSTERFWDSTATE_.SHOOT_ )
				{
					Monster_Shoot shooter = monster as Monster_Shoot;
					if( shooter.IsFireBulletOff() )
					{
						status = MONSTERFWDSTATE_.RUNAWAY_;
					}
				}

				monster.m_State_DodgeStone.SetRollingStoneXPos( transform.position.x );
				monster.m_State_DodgeStone.SetLastState( status );

				// NOW_ is passed so the switch into the dodge state happens at once.
				monster.GetFSM().ChangeState(MONSTERFWDSTATE_.DODGESTONE_, CHANGESTATEMODE_.NOW_);
			}
		}
	}
}
