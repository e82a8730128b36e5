/*
 * Owns the view-mode state machine and publishes itself through a static accessor so other code
 * can read and queue view changes. After InitVMM registers the six states and enters the first
 * stage's mode, Update and LateUpdate drive the machine each frame. A view change takes two steps.
 * ChangeView or the debug button queue a next mode and set the pending flag that bridge code
 * reads, and ChangeViewMode later applies a mode at once and clears the flag.
 */
using UnityEngine;

public class ViewModeManager : MonoBehaviour {

	public Camera			m_Camera;
	public DDPartySystem 	m_Party;
	public LevelSpawner		m_LevelSpawner;
	
	public StateVMM_Foward 		m_State_Foward 		= new StateVMM_Foward();
	public StateVMM_Boss 		m_State_Boss 		= new StateVMM_Boss();
	public StateVMM_Side 		m_State_Side 		= new StateVMM_Side();
	public StateVMM_Helical 	m_State_Helical 	= new StateVMM_Helical();
	public StateVMM_Bridge_Up	m_State_Bridge_Up	= new StateVMM_Bridge_Up();
	public StateVMM_Bridge_Down	m_State_Bridge_Down	= new StateVMM_Bridge_Down();
	private FSM<ViewModeManager, VIEWMODE__> m_FSM;
	
	
	private VIEWMODE__ m_CurrentViewMode;
	private VIEWMODE__ m_NextViewMode;
	private bool 	m_bNextViewChange = false;
	
	public float m_fChangeStartDelay;
	public float m_fChangeCycle;
	
	public int m_iModeChange_KillCount;
	
	public bool m_bAutoChangeDisable_Debug = false;
	
	public DebugMessageOutput m_DebugOutput;

	private static ViewModeManager st_ViewModeManager = null;
	
	public static ViewModeManager GetManager() { return st_ViewModeManager; }

    /// <summary>
    /// Reads through the static instance, so it is only valid after Awake has run; LevelData uses
    /// it as its spin scale.
    /// </summary>
    public static float fHelicalRotateSpeedScale
    {
        get { return st_ViewModeManager.m_State_Helical.fRotateSpeed; }
    }

	void Awake() { st_ViewModeManager = this; }
	void OnDestory() { st_ViewModeManager = null; }
	
	/// <summary>
	/// Must run before the first Update, since m_FSM is only created here.
	/// </summary>
	public void InitVMM()
	{
		_InitState();
	}
	
	// Update is called once per frame
	void Update () {

		_CheckDebugViewChangeKey();

		m_FSM.Update();
	}
	
	void LateUpdate()
	{
		m_FSM.LateUpdate();
	}
	
	void _InitState()
	{
		m_FSM = new FSM<ViewModeManager, VIEWMODE__>(this);
	
		m_FSM.RegisterState(m_State_Foward);
		m_FSM.RegisterState(m_State_Boss);
		m_FSM.RegisterState(m_State_Side);
		m_FSM.RegisterState(m_State_Helical);
		m_FSM.RegisterState(m_State_Bridge_Up);
		m_FSM.RegisterState(m_State_Bridge_Down);
		
		this.ChangeViewMode(MonoSingleton<DDGameManager>.instance.m_stageInfoList[0].viewMode);
	}
	
	public VIEWMODE__ GetNextViewMode()
	{
		return m_NextViewMode;	
	}
	
	public VIEWMODE__ GetCurrentViewMode()
	{
		return m_CurrentViewMode;	
	}
	
	public bool IsNextViewChange()
	{
		return m_bNextViewChange;
	}
	
	/// <summary>
	/// Applies the mode immediately; a queued change stops being pending, though its value stays in
	/// m_NextViewMode.
	/// </summary>
	public void ChangeViewMode( VIEWMODE__ ViewMode )
	{
		if( m_DebugOutput != null && m_DebugOutput.enabled )
		{
			m_DebugOutput.ChangeViewModeText( ViewMode );
		}
		
		m_CurrentViewMode	= ViewMode;
		m_bNextViewChange 	= false;
			
		m_FSM.ChangeState( ViewMode );
		
	}
	
	/// <summary>
	/// Picks a random next mode. Random.Range with an int maximum excludes that maximum, giving 0
	/// or 1, or 0 to 2 from boss. From forward, 1 gives side and 0 helical, while boss can reach
	/// all three. The bridge modes leave the next mode unchanged.
	/// </summary>
	void _SelectViewMode()
	{
		int iCaseCount = 2;
		
		if( m_CurrentViewMode == VIEWMODE__.BOSS_ )
			++iCaseCount;
		
		int iViewModeRandomNum = Random.Range( 0, iCaseCount );
		
		
		switch( m_CurrentViewMode )
		{
		case VIEWMODE__.BOSS_:
			switch( iViewModeRandomNum )
			{
			case 0:
				m_NextViewMode = VIEWMODE__.FOWARD_;
				break;
			case 1:
				m_NextViewMode = VIEWMODE__.SIDE_;
				break;
			case 2:
				m_NextViewMode = VIEWMODE__.HELICAL_;
				break;
			}
			break;
			
		case VIEWMODE__.FOWARD_:
			if( iViewModeRandomNum == 1 ) { m_NextViewMode = VIEWMODE__.SIDE_; }
			else { m_NextViewMode = VIEWMODE__.HELICAL_; }
			break;
			
		case VIEWMODE__.SIDE_:
			if( iViewModeRandomNum == 1 ) { m_NextViewMode = VIEWMODE__.FOWARD_; }
			else { m_NextViewMode = VIEWMODE__.HELICAL_; }
			break;
			
		case VIEWMODE__.HELICAL_:
			if( iViewModeRandomNum == 1 ) { m_NextViewMode = VIEWMODE__.FOWARD_; }
			else { m_NextViewMode = VIEWMODE__.SIDE_; }
			break;
		}
	}
	
	void _CheckDebugViewChangeKey()
	{

	}

	/// <summary>
	/// Only queues the change; the bridge direction is randomised at the same time.
	/// </summary>
	public void ChangeView(VIEWMODE__ view)
	{
		m_bNextViewChange = true;
		m_NextViewMode = view;
		
		LevelSpawner.GetLevelSpawner().RandomBridgeDirection();
	}
	

	private int m_iChangeViewModeNumber = 0;
	
	/// <summary>
	/// The counter advances before the switch, so presses cycle side, helical, boss, then forward,
	/// and repeat.
	/// </summary>
	public void ChangeViewMode_DebugButton()
	{
		m_bNextViewChange = true;
		
		m_iChangeViewModeNumber++;
		
		if( m_iChangeViewModeNumber == 4 ) m_iChangeViewModeNumber = 0;
		
		switch( m_iChangeViewModeNumber )
		{
		case 0:
			m_NextViewMode = VIEWMODE__.FOWARD_;
			break;
		case 1:
			m_NextViewMode = VIEWMODE__.SIDE_;
			break;
		case 2:
			m_NextViewMode = VIEWMODE__.HELICAL_;
			break;
		case 3:
			m_NextViewMode = VIEWMODE__.BOSS_;
			break;
		}
	
		LevelSpawner.GetLevelSpawner().RandomBridgeDirection();
    }
}
