// The game's own StateVMM_Foward (missing from the first commit), written from its callers: the
// forward view state of ViewModeManager's FSM. The camera follows the party's height in the
// forward view, which the boss, side and helical views turn off while they run. Like the side and
// boss views, it starts the view's battle (a first view's hunt opens its count on the HUD).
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
		MonoSingleton<DDGameManager>.instance.OnBattleViewStart();
	}
}
