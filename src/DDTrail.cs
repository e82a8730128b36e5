/*
 * A trail that follows a target transform in LateUpdate, shifted along z by an offset. On
 * deactivation the trail time is cut so the trail fades, and the base deactivation is put off by
 * one second.
 */
using UnityEngine;

public class DDTrail : DDObject {

	public Transform	m_TargetTransform;
	TrailRenderer		m_Renderer;
	float				m_fTime;
	float				m_fOffset;
	
	Vector3				t_vPos;

	bool m_bLive;

	public DDTrail()
	{

	}


	public void SetOffset( float fOffset )
	{
		m_fOffset = fOffset;
	}

	void LateUpdate()
	{
		if( m_TargetTransform==null ) return;
			
		// A target that has been switched off is dropped, so the trail stops following it.
		if( !m_TargetTransform.gameObject.activeSelf || !m_TargetTransform.gameObject.activeInHierarchy )
		{
			m_TargetTransform = null;

			return;
		}

		t_vPos = m_TargetTransform.position;
		// Only z is offset. PlaceObj resets the offset to zero, so SetOffset must be called after
		// placement.
		t_vPos.z += m_fOffset;

		transform.position = t_vPos;
		transform.rotation = m_TargetTransform.rotation;
	}

	void Awake()
	{
		m_Renderer = gameObject.GetComponent<TrailRenderer>();
		// The renderer's set trail time is saved so PlaceObj can restore it after _OnDeactive
		// shrinks it.
		m_fTime = m_Renderer.time;
	}

	protected override void Update ()
	{
		if( m_TargetTransform==null ) return;
			
		if( !m_TargetTransform.gameObject.activeSelf || !m_TargetTransform.gameObject.activeInHierarchy )
		{
			m_TargetTransform = null;
			return;
		}

		// base.Update runs only while the trail is live, that is between PlaceObj and _OnDeactive,
		// and only while a target is set.
		if( m_bLive )
		{
			base.Update();
		}
	}

	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		m_TargetTransform = null;

		base.PlaceObj (refTransform, vOffset, DeactiveMode);

		m_Renderer.time = m_fTime;
		m_bLive = true;

		m_fOffset = 0.0f;

	}

	protected override void _OnDeactive ()
	{
		m_TargetTransform = null;

		// A near-zero trail time makes the drawn trail shrink away. The real deactivation waits
		// one second through Invoke.
		m_Renderer.time = 0.001f;

		Invoke("_OnDeactive_Delay", 1.0f);

		m_bLive = false;
	}

	void _OnDeactive_Delay()
	{
		base._OnDeactive ();
		
		m_TargetTransform = null;
	}
}
