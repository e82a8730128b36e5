/*
 * Any collider entering forces the burglar's move node toward m_MoveTarget at m_fSpeed.
 */
using UnityEngine;

public class Trigger_BurglarMove : MonoBehaviour {

	public Transform m_MoveTarget;
	public float m_fSpeed;
	public bool m_bSideMoveAvailable;

	void OnTriggerEnter(Collider refColl)
	{
		Burglar.burglar.moveNode.ForceMove( m_MoveTarget.position, m_fSpeed, m_bSideMoveAvailable );
	}
}
