/*
 * Force-deactivates monsters tagged MONSTER_FORWARD that enter this trigger.
 */
using UnityEngine;

public class Trigger_BridgeDown_MonsterDeactive : MonoBehaviour {

	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.tag != "MONSTER_FORWARD")
			return;

		Monster_Normal monster = refColl.GetComponent<Monster_Normal>();
		if(monster == null)
		{
			// Anything tagged MONSTER_FORWARD without Monster_Normal is handled as a
			// Monster_Wanted.
			Monster_Wanted wanted = refColl.GetComponent<Monster_Wanted>();
			wanted.ForceDeactive();
			return;
		}

		monster.ForceDeactive();
	}
}
