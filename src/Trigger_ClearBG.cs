using UnityEngine;

/////////////////////////////////////////////
/// Summery///
/// ClearBG는 씬에서 다 지우고
/// DeactiveBG는 Active 된 맨 앞에 BG를 닫음
/////////////////////////////////////////////
public class Trigger_ClearBG : MonoBehaviour 
{
	/// <summary>
	/// Clears every background from the scene on any entry.
	/// </summary>
	void OnTriggerEnter(Collider refColl)
	{
		LevelSpawner.GetLevelSpawner().ClearBG();
	}
}
