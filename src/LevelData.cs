/*
 * Holds a level's anchor transforms and, while bRotate is set and a level batch is assigned, spins
 * the level about its up axis and lowers it each frame at the helical view's speed scale.
 * Disabling it stops the spin and resets the main object's local pose.
 */
using UnityEngine;


public class LevelData : MonoBehaviour
{

    public Transform m_RoadEnd;
	public Transform	m_BG1Point;
	public Transform	m_BG2Point;
	
	public static float st_fDistanceY = 0.0f;
	
	public Transform m_MainObject;
	
	public int flag = 0;

	public DDLevelBatch m_LevelBatch;
	
	[System.NonSerialized]
	public bool	pvpModeSpawnFlag = false;

	void Awake()
	{
		if( m_LevelBatch != null )
		{
			st_fDistanceY = m_RoadEnd.transform.localPosition.y / 2;
		}
	}
	
	void Update()
	{
		
		if(flag==1)
			transform.localPosition = 
				new Vector3(transform.localPosition.x/1000000, transform.localPosition.y, transform.localPosition.z);
		
		if( m_LevelBatch == null )
			return;
		
		if( ! m_bRotate)
			return;
		
		float RotateSpeedScale = ViewModeManager.fHelicalRotateSpeedScale;

		// Turning and sinking share the same scale, so each full turn lowers the level by
		// st_fDistanceY, half the road end's local height, at any speed.
		transform.Rotate( Vector3.up, 90 * Time.smoothDeltaTime * RotateSpeedScale );
			
		float DY = LevelData.st_fDistanceY * 0.25f
			* Time.smoothDeltaTime * RotateSpeedScale;
		
		transform.Translate( Vector3.down * DY );
	}
	
	private bool m_bRotate = false;
		
	public bool bRotate
	{
		get{ return m_bRotate; }
		set{ m_bRotate = value; }
	}
	
	void OnDisable()
	{
		m_bRotate = false;
		if( m_MainObject != null )
		{
			m_MainObject.localRotation = Quaternion.identity;
			m_MainObject.localPosition = Vector3.zero;
		}
	}
    public Trigger_NextLevel nextLevelTrigger;
}
