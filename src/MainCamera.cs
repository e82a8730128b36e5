using UnityEngine;

public class MainCamera : MonoBehaviour 
{
	//메인 카메라 정적 컴퍼넌트.
	public static Camera st_MainCam = null;

	void Awake()
	{
		if (st_MainCam == null)
		{
			// Only the first camera that wakes is kept. This relies on the legacy camera shortcut
			// property.
			st_MainCam = camera;
		}

	}
}
