/*
 * Two handlers for the helical view. One changes the view mode, deactivates the first level twice
 * and starts the helical animation; the other sets the party system's state.
 */
using UnityEngine;

public class CameraEvent : MonoBehaviour 
{
	void HelicalStartEvent()
	{
		ViewModeManager.GetManager().ChangeViewMode(VIEWMODE__.HELICAL_);
		LevelSpawner.GetLevelSpawner().DeactiveFirstLevel();
		LevelSpawner.GetLevelSpawner().DeactiveFirstLevel();
		LevelSpawner.GetLevelSpawner().StartHelicalAni();
	}

    void HelicalReadyEvent()
    {
        //DDPartySystem 의 뷰모드 설정 (이벤트/공중)
        DDPartySystem.system.ChangeState(VIEWMODE__.HELICAL_);
    }
}
