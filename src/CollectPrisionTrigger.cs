/*
 * Forwards trigger hits from this collider to the cage's pickup handling.
 */
using UnityEngine;

public class CollectPrisionTrigger : MonoBehaviour 
{
	public	CollectPrision m_Prison	= null ;
	
	public void OnTriggerEnter(Collider refColl)
	{
		m_Prison.OnTriggerEnter(refColl) ;
	}
}
