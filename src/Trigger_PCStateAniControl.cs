/*
 * Any collider entering sets the party's state-controlled animation flag to
 * m_bStateAniControlFlag.
 */
using UnityEngine;

public class Trigger_PCStateAniControl : MonoBehaviour
{
	public bool m_bStateAniControlFlag = false;

	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.bIsStateControlAnimation = m_bStateAniControlFlag;
	}

}
