/*
 * Switches which bridge entry and exit triggers are live each time this object is enabled, based
 * on the view manager's queued view change. When no manager exists or no change is pending, the
 * triggers keep whatever state they had. Otherwise all eight are switched off. Then at most one
 * entry trigger matching the current mode and one exit trigger matching the next mode are switched
 * back on.
 */
using UnityEngine;

public class BridgeOnEnable : MonoBehaviour {

	public GameObject m_Trigger_FowardToBridge;
	public GameObject m_Trigger_SideToBridge;
	public GameObject m_Trigger_HelicalToBridge;
	public GameObject m_Trigger_BossToBridge;
	
	public GameObject m_Trigger_BridgeToFoward;
	public GameObject m_Trigger_BridgeToSide;
	public GameObject m_Trigger_BridgeToHelical;
	public GameObject m_Trigger_BridgeToBoss;
	
	void OnEnable()
	{
		ViewModeManager Vmanager = ViewModeManager.GetManager();
		
		if( Vmanager == null ) return;
		
		if( ! Vmanager.IsNextViewChange() ) return;
		
		// Clearing all eight first keeps triggers left on from an earlier bridge from staying live
		// next to the new pair.
		m_Trigger_FowardToBridge.SetActive( false );
		m_Trigger_SideToBridge.SetActive( false );
		m_Trigger_BossToBridge.SetActive( false );
		m_Trigger_HelicalToBridge.SetActive( false );
		
		m_Trigger_BridgeToFoward.SetActive( false );
		m_Trigger_BridgeToBoss.SetActive( false );
		m_Trigger_BridgeToSide.SetActive( false );
		m_Trigger_BridgeToHelical.SetActive( false );
		
		VIEWMODE__ CurrentViewMode = Vmanager.GetCurrentViewMode();
		VIEWMODE__ NextViewMode = Vmanager.GetNextViewMode();
		
		// Bridge modes have no case here, so a current or next bridge mode leaves that side's
		// triggers all off.
		switch( CurrentViewMode )
		{
		case VIEWMODE__.FOWARD_:
			m_Trigger_FowardToBridge.SetActive( true );
			break;
		case VIEWMODE__.SIDE_:
			m_Trigger_SideToBridge.SetActive( true );
			break;
		case VIEWMODE__.HELICAL_:
			m_Trigger_HelicalToBridge.SetActive( true );
			break;
		case VIEWMODE__.BOSS_:
			m_Trigger_BossToBridge.SetActive( true );
			break;
		}
		
		switch( NextViewMode )
		{
		case VIEWMODE__.FOWARD_:
			m_Trigger_BridgeToFoward.SetActive( true );
			break;
		case VIEWMODE__.SIDE_:
			m_Trigger_BridgeToSide.SetActive( true );
			break;
		case VIEWMODE__.HELICAL_:
			m_Trigger_BridgeToHelical.SetActive( true );
			break;
		case VIEWMODE__.BOSS_:
			m_Trigger_BridgeToBoss.SetActive( true );
			break;
		}
	}
}
