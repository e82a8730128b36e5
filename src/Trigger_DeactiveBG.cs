using UnityEngine;

/////////////////////////////////////////////
/// Summery///
/// ClearBG는 씬에서 다 지우고
/// DeactiveBG는 Active 된 맨 앞에 BG를 닫음
/////////////////////////////////////////////
public class Trigger_DeactiveBG : MonoBehaviour 
{
	public LEVEL__ m_DeactiveBGType;
	
	/// <summary>
	/// Only the two side background types act; other values do nothing.
	/// </summary>
	void OnTriggerEnter(Collider CollObj)
	{
		if(m_DeactiveBGType == LEVEL__.SIDE_BG1_)
			LevelSpawner.GetLevelSpawner().DeactiveFirstBG1();
		else if(m_DeactiveBGType == LEVEL__.SIDE_BG2_)
			LevelSpawner.GetLevelSpawner().DeactiveFirstBG2();
	}
}
