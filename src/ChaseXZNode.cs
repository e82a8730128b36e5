/*
 * Places a follow node that keeps the target's z but takes its height and x from the party. It
 * also positions a dash warning effect, and its one static instance is reached through
 * GetChaseNode.
 */
using UnityEngine;

public class ChaseXZNode : MonoBehaviour {

	public Transform m_Target;
	float m_fHeight;
	float m_fSide;

    public ParticleSystem m_DashWarningEffect;
    public Transform m_DarkMageSpawnPoint;
    public Transform m_BossSpawnPoint;
    public Transform[] m_SideFireballTarget;
    public Transform[] m_ImpSpawnPoint;
    public Transform m_MageDeadEffPoint;

    float m_fT;
	static ChaseXZNode st_Node = null;
	
	public void DashWarning(bool bPlay, Vector3 vPos)
    {
        // Raised 0.5 in world space, then local z is pinned to -4 under the effect's parent.
        vPos.y += 0.5f;
        this.m_DashWarningEffect.transform.position = vPos;

        if (bPlay) {
            this.m_DashWarningEffect.Play();
        } else {
            this.m_DashWarningEffect.Stop();
        }

        vPos = this.m_DashWarningEffect.transform.localPosition;
        vPos.z = -4f;
        this.m_DashWarningEffect.transform.localPosition = vPos;
    }
	/// <summary>
	/// X comes from the mode's center point, or from the party in side mode; other modes keep the
	/// last level's x. Calling LateUpdate applies the result at once.
	/// </summary>
	public void RevisionNodePosition(){
		Vector3 vTemp = LevelSpawner.GetLevelSpawner().GetLastActiveLevel().transform.position;
		switch( ViewModeManager.GetManager().GetCurrentViewMode() ){
			case VIEWMODE__.BOSS_ :
				vTemp.x = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
				break;
			case VIEWMODE__.FOWARD_ :
				vTemp.x = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;
				break;
			case VIEWMODE__.SIDE_ :
				m_fT = 0;
				vTemp.x = DDPartySystem.system.transform.position.x;
				break;
		}
		m_fSide = vTemp.x;

        m_fHeight = DDPartySystem.system.transform.position.y;
		LateUpdate();
	}
	
	void Awake(){
		st_Node = this;
	}
	public static ChaseXZNode GetChaseNode(){
		return st_Node;
	}
	void LateUpdate () {
		if( DDPartySystem.FSM.currentStateFlag == VIEWMODE__.SIDE_ ){
			// In side mode x eases toward the party over about a second. m_fT grows by frame time
			// and clamps at 1, and each frame lerps from the last x, so at 1 the node matches the
			// party.
			if( m_fT != 1f ){
				float fTemp = m_fSide;
				float fTemp2 = DDPartySystem.system.transform.position.x;
				m_fT += Time.deltaTime;
				if( m_fT > 1f )
					m_fT = 1f;
				m_fSide = Mathf.Lerp(fTemp, fTemp2, m_fT);
			}
		}
		Vector3	vPos = m_Target.transform.position;
		vPos.y = m_fHeight;
		vPos.x = m_fSide;
		transform.position = vPos;
	}
}
