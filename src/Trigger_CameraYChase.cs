/*
 * Sets the camera's Y-axis chase flag from m_bYChaseOption. When chasing is turned off, it also
 * clears the active character's local X rotation and keeps Y and Z.
 */
using UnityEngine;
public class Trigger_CameraYChase : MonoBehaviour 
{
	public bool m_bYChaseOption = true;
	void OnTriggerEnter(Collider refColl)
	{
		CameraControll.GetCamControl().m_bYAxisChase = m_bYChaseOption;

		if(m_bYChaseOption == false)
		{
			if(DDPartySystem.system.activeCharacter.transform.localEulerAngles.x != 0)
			{
				DDPartySystem.system.activeCharacter.transform.localEulerAngles = new Vector3(0,DDPartySystem.system.activeCharacter.transform.localEulerAngles.y,DDPartySystem.system.activeCharacter.transform.localEulerAngles.z);
			}
		}
	}
}
