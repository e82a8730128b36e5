// The game's own StateVMM_Foward (missing from the first commit), written from its callers: the
// forward view state of ViewModeManager's FSM. The camera follows the party's height in the
// forward view, which the boss, side and helical views turn off while they run.
using UnityEngine;

[System.Serializable]
public class StateVMM_Foward : IState<ViewModeManager, VIEWMODE__>
{
	public override VIEWMODE__ StateID
	{
		get{ return VIEWMODE__.FOWARD_; }
	}

	public override void BeginState()
	{
		CameraControll.GetCamControl().m_bYAxisChase = true;
		ChaseXZNode.GetChaseNode().RevisionNodePosition();
	}
}
