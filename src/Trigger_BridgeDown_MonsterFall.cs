/*
 * Sends monsters tagged MONSTER_FORWARD that enter this trigger into their fall state, handling
 * Monster_Normal and Monster_Wanted separately.
 */
using UnityEngine;

public class Trigger_BridgeDown_MonsterFall : MonoBehaviour {

	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.CompareTag("MONSTER_FORWARD") == false)
			return;

		Monster_Normal monster = refColl.GetComponent<Monster_Normal>();
		if(monster == null)
		{
			Monster_Wanted wanted = refColl.GetComponent<Monster_Wanted>();
			wanted.FSM.ChangeState(MONSTERWTDSTATE_.Fall);
			return;
		}

		// A normal monster first stops attacking, loses its velocity and ends any shoot-dead
		// sequence before switching to FALL_.
		monster.m_bAttackMode = false;
		monster.m_bAttackEnable = false;
		monster.rigidbody.velocity = Vector3.zero;
		if( monster.m_bShootDead == true )
			monster.EndShootDead();
		monster.GetFSM().ChangeState(MONSTERFWDSTATE_.FALL_);
	}
}
