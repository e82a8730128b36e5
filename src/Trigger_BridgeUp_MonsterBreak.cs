/*
 * Stops monsters tagged MONSTER_FORWARD that enter this trigger. A Monster_Wanted switches to
 * Grueling, and a Monster_Normal stops attacking and moving.
 */
using UnityEngine;

public class Trigger_BridgeUp_MonsterBreak : MonoBehaviour {
	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.CompareTag("MONSTER_FORWARD") == false)
			return;

		Monster_Normal monster = refColl.GetComponent<Monster_Normal>();
		if(monster == null)
		{
			Monster_Wanted wanted = refColl.GetComponent<Monster_Wanted>();
			wanted.FSM.ChangeState(MONSTERWTDSTATE_.Grueling);
			return;
		}

		monster.m_bAttackMode = false;
		monster.m_bAttackEnable = false;
		monster.rigidbody.velocity = Vector3.zero;
		// Only a monster about to attack is sent back to IDLE_; other states are left as they are.
		if( monster.GetFSM().currentStateFlag == MONSTERFWDSTATE_.READY_ATTACK_ )
			monster.GetFSM().ChangeState(MONSTERFWDSTATE_.IDLE_);

		if( monster.m_bShootDead == true )
			monster.EndShootDead();
	}
}
