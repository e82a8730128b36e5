/*
 * The player's trigger collider calls NextLevel_PVPMode and places the boss level design, once
 * until ResetSpawnFlag re-arms it.
 */
using UnityEngine;
public class Trigger_NextLevel : MonoBehaviour 
{
	private bool m_bUse;

	public void ResetSpawnFlag()
	{
		m_bUse = false;
	}

	void OnTriggerEnter(Collider CollObj)
	{
		if(CollObj.CompareTag("PC_TRIGGER") == false)
			return;
		
		if(m_bUse == true)
			return;

		LevelSpawner.GetLevelSpawner().NextLevel_PVPMode();
		LevelSpawner.GetLevelSpawner().PlaceBossLevelDesign();

		m_bUse = true;
	}
}
