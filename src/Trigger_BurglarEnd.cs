/*
 * Any collider entering this trigger stops the burglar's helical rotation.
 */
using UnityEngine;

public class Trigger_BurglarEnd : MonoBehaviour {

	void OnTriggerEnter(Collider refColl)
	{
		Burglar.burglar.bRotateHelical = false;
	}
}
