using UnityEngine;

public class ChasePosition : MonoBehaviour {

	public Transform m_Target;
	public Vector3 m_vOffset=  Vector3.zero;
	
	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// LateUpdate follows the target after this frame's Update has moved it.
		this.transform.position = m_Target.transform.position + m_vOffset;
	}
}
