/*
 * Plays a named camera animation clip when any collider enters. The first instance to start builds
 * a static table mapping each CAM_ANI__ value to a clip name and caches the main camera, so every
 * instance shares both. Values from FOWARD_IDLE upward are queued after the current clip, and
 * lower values cross-fade at once.
 */
using UnityEngine;

public class Trigger_CameraAnimation : MonoBehaviour {

	public CAM_ANI__ m_CameraAnimation;
	public static Camera st_TargetCamera;
	
	public static string[] st_strCamAniArray = null;

	void Start()
	{
		if(st_strCamAniArray == null)
		{
			_InitCamAniString();
		}
		
		// The camera is cached once, so later changes to MainCamera.st_MainCam are not picked up.
		if(st_TargetCamera == null)
		{
			st_TargetCamera = MainCamera.st_MainCam;
		}
	}

	private void _InitCamAniString()
	{
		// The table is sized by CAM_ANI_MAX_ (24). The unnamed separators 4, 9, 14 and 19, and the
		// SIDE_IDLE, HELICAL_IDLE and BOSS_IDLE_ entries, stay null.
		st_strCamAniArray = new string[(int)CAM_ANI__.CAM_ANI_MAX_];

		st_strCamAniArray[(int)CAM_ANI__.FOWARD_BRIDGEDOWN] = "FowardToBridgeDown";
		st_strCamAniArray[(int)CAM_ANI__.FOWARD_IDLE] = "Foward_Idle";

		st_strCamAniArray[(int)CAM_ANI__.BRIDGEDOWN_FOWARD] = "BridgeDownToFoward";

		st_strCamAniArray[(int)CAM_ANI__.BRIDGEDOWN_SIDE] = "BridgeDownToSide";
		st_strCamAniArray[(int)CAM_ANI__.BRIDGEDOWN_HELICAL] = "BridgeDownToHelical";
		st_strCamAniArray[(int)CAM_ANI__.BRIDGEDOWN_BOSS] = "BridgeDownToBoss";


		st_strCamAniArray[(int)CAM_ANI__.BRIDGEUP_HELICAL] = "BridgeUpToHelical";


		st_strCamAniArray[(int)CAM_ANI__.SIDE_BRIDGEUP] = "SideToBridgeUp";
		st_strCamAniArray[(int)CAM_ANI__.FOWARD_BRIDGEUP] = "FowardToBridgeUp";
		

		st_strCamAniArray[(int)CAM_ANI__.BRIDGEUP_FOWARD] = "BridgeUpToFoward";
		st_strCamAniArray[(int)CAM_ANI__.BRIDGEUP_SIDE] = "BridgeUpToSide";
		st_strCamAniArray[(int)CAM_ANI__.BRIDGEUP_BOSS] = "BridgeUpToBoss";
		
		st_strCamAniArray[(int)CAM_ANI__.BOSS_BRIDGEUP] = "BossToBridgeUp";
		st_strCamAniArray[(int)CAM_ANI__.BOSS_BRIDGEDOWN] = "BossToBridgeDown";

		
		st_strCamAniArray[(int)CAM_ANI__.HELICAL_BRIDGEUP] = "HelicalToBridgeUp";
		st_strCamAniArray[(int)CAM_ANI__.HELICAL_BRIDGEDOWN] = "HelicalToBridgeDown";

		st_strCamAniArray[(int)CAM_ANI__.SIDE_BRIDGEDOWN] = "SideToBridgeDown";
	}

	void OnTriggerEnter(Collider refColl)
	{
		// This comparison relies on the enum numbering: BRIDGEUP_BOSS (12) cross-fades, while
		// FOWARD_IDLE (20) is queued.
		if( m_CameraAnimation >= CAM_ANI__.FOWARD_IDLE )
		{
			st_TargetCamera.animation.PlayQueued(st_strCamAniArray[(int)m_CameraAnimation]);
		}	
		else			
			st_TargetCamera.animation.CrossFade(st_strCamAniArray[(int)m_CameraAnimation]);
		
	}

	/// <summary>
	/// The values serve both as table indices and in the queue test in OnTriggerEnter, so
	/// renumbering changes both.
	/// </summary>
	public enum CAM_ANI__{

		FOWARD_BRIDGEUP = 0,
		SIDE_BRIDGEUP = 1,
		BOSS_BRIDGEUP = 2,
		HELICAL_BRIDGEUP = 3,
		/// <summary>
		/// Each unnamed member takes the next implicit value (4 here) and pads its group so the
		/// next group starts at a multiple of five.
		/// </summary>
		______________,

		FOWARD_BRIDGEDOWN = 5,
		SIDE_BRIDGEDOWN = 6,
		BOSS_BRIDGEDOWN = 7,
		HELICAL_BRIDGEDOWN = 8,
		_______________,



		BRIDGEUP_FOWARD = 10,
		BRIDGEUP_SIDE = 11,
		BRIDGEUP_BOSS = 12,
		BRIDGEUP_HELICAL = 13,
		_________________,


		BRIDGEDOWN_FOWARD = 15,
		BRIDGEDOWN_SIDE = 16,
		BRIDGEDOWN_BOSS = 17,
		BRIDGEDOWN_HELICAL = 18,
		____________________,

		FOWARD_IDLE = 20,
		SIDE_IDLE = 21,
		HELICAL_IDLE = 22,
		BOSS_IDLE_ = 23,
		CAM_ANI_MAX_ = 24,


	}
}
