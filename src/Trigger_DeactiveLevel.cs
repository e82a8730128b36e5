using UnityEngine;
/////////////////////////////////////////////////
/// Summery
/// Player가 들어가면 Active 된 맨 앞단을 Deactive 해준다(메모리 확보)
/////////////////////////////////////////////////
public class Trigger_DeactiveLevel : MonoBehaviour 
{
	private bool m_bUse;
	
	void OnEnable()
	{
		m_bUse = false;
	}
	
	void OnTriggerEnter(Collider CollObj)
	{
		// Player trigger only; fires once per enable to free the front section.
		if(CollObj.CompareTag("PC_TRIGGER") == false)
			return;
		
		if(m_bUse == true)
			return;

		m_bUse = true;

		LevelSpawner.GetLevelSpawner().DeactiveFirstLevel();
	}
}
