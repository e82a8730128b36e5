/*
 * Makes the linked Burglar jump when a rolling stone, fall trigger or unbroken barricade enters
 * this trigger, unless it is dead.
 */
using UnityEngine;

public class BurglarJumpTrigger : MonoBehaviour
{
	public Burglar m_Burglar = null;

	void OnTriggerEnter( Collider refColl )
	{
		if( m_Burglar.IsDead() == true )
			return;

		if( refColl.CompareTag("ROLLINGSTONE")
		    || refColl.CompareTag("TRIGGER_FALL") )
		{
			m_Burglar.Jump();
		}
		else if( refColl.CompareTag("BARICATE") )
		{
			Baricate baricate = refColl.GetComponent<Baricate>();
			if( baricate.m_bBaricateBreak == false )
				m_Burglar.Jump();
		}
	}
}
