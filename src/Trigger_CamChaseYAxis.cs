/*
 * Any collider entering sets the camera's Y-axis chase flag to m_bYAxisChaseOption.
 */
using UnityEngine;

public class Trigger_CamChaseYAxis : MonoBehaviour 
{
	public bool m_bYAxisChaseOption = true;
	
	void OnTriggerEnter(Collider refColl)
	{
		CameraControll.GetCamControl().m_bYAxisChase = m_bYAxisChaseOption;
	}
}
