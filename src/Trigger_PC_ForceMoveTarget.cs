/*
 * Ends the active character's item effects, then forces the party's move node toward m_MoveTarget
 * at m_fSpeed.
 */
using UnityEngine;

public class Trigger_PC_ForceMoveTarget : MonoBehaviour {

	public Transform m_MoveTarget;
	public float m_fSpeed;
	public bool m_bSideMoveAvailable;

	void OnTriggerEnter(Collider refColl)
	{
		DDPartySystem.system.activeCharacter.EndItemEffect();

		DDPartySystem.system.moveNode.ForceMove( m_MoveTarget.position, m_fSpeed, m_bSideMoveAvailable );
	}
}
