/*
 * Fires the burglar's hero-appear event, but only while its object is active.
 */
using UnityEngine;
public class Trigger_BurglarLookHero : MonoBehaviour 
{
	void OnTriggerEnter(Collider refColl)
	{
		if( Burglar.burglar.gameObject.activeSelf == true )
			Burglar.burglar.Event_AppearHero();
	}
}
