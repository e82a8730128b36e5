/*
 * After each frame's updates, turns this object to face the same way as the camera control's
 * target camera, doing nothing while either is missing.
 */
using UnityEngine;

public class BillboardScript : MonoBehaviour 
{
	void LateUpdate () 
	{
		if (CameraControll.GetCamControl() == null ||
		    CameraControll.GetCamControl().TargetCamera == null)
		{
			return;
		}

		transform.forward = CameraControll.GetCamControl().TargetCamera.forward;
	}
}
