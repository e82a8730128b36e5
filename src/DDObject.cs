/*
 * Base behaviour for pooled scene objects. A pool parents each instance under a holder transform,
 * and PlaceObj positions and activates it. Every frame, Update deactivates it and reparents it
 * back once the party has moved far enough past it along the axis that its deactivation mode
 * selects. Component lookups are cached on first use, and a static list gathers barricade fall
 * triggers across all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class DDObject : MonoBehaviour
{
	
	private const float m_BackDeactiveRange		= 10.0f;
	private const float m_HeightDeactiveRange	= 5.0f;
	
	protected Transform 	m_PoolGameObject		= null;
	[HideInInspector]public VIEWMODE__ m_DeactiveMode;
	
	private Transform		_transform;
	private Rigidbody		_rigidbody;
	private Animation		_animation;
	private AudioSource	_audio;

	[HideInInspector]public DDOBJECT_TYPE__ m_ObjType = DDOBJECT_TYPE__.OBJECT_MAX_;
	public DDMONSTER_TYPE_ m_MonsterType = DDMONSTER_TYPE_.MONSTER_MAX_;

	/// <summary>
	/// Shared by every instance; Add keeps duplicates, and removing an object that is not in the
	/// list does nothing.
	/// </summary>
	private static List<GameObject> st_Baricate_FallTriggerList = new List<GameObject>();
	public static List<GameObject> baricateFallTriggerList{ get{ return st_Baricate_FallTriggerList; } }
	
	public static void AddBaricate_FallTrigger( GameObject obj )
	{
		st_Baricate_FallTriggerList.Add(obj);
	}
	
	public static void RemoveBaricate_FallTrigger( GameObject obj )
	{
		if( ! st_Baricate_FallTriggerList.Contains(obj) )
			return;
		st_Baricate_FallTriggerList.Remove(obj);
	}
		
	public void  SetPool( Transform Pool )
	{
		this.transform.parent = Pool;
		m_PoolGameObject = Pool;
	}
	
	/// <summary>
	/// Reparenting to the stored holder is what hands the object back; if SetPool was never called
	/// the holder is null and the object moves to the scene root.
	/// </summary>
	protected virtual void _OnDeactive()
	{
		this.gameObject.SetActive( false );
		this.transform.parent = m_PoolGameObject;
	}
	
	public  void  ForceDeactive()
	{
		_OnDeactive();
	}
	
    /// <summary>
    /// Position is the reference's position, or the origin when it is null, plus the offset in
    /// world space. Rotation is copied only from a non-null reference. The mode passed here later
    /// selects the deactivation test.
    /// </summary>
    public virtual void PlaceObj( Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode )
	{
		if( refTransform != null )
		{
			transform.position = refTransform.position;
		}
		else
		{
			transform.position = Vector3.zero;
		}
		
		transform.position += vOffset;
		
		if( refTransform != null )
		{
			transform.rotation = refTransform.rotation;
		}
		
		this.gameObject.SetActive( true );
		
		m_DeactiveMode = DeactiveMode;
	}

	/// <summary>
	/// Caches the Transform on first access so later reads skip the engine lookup; the rigidbody,
	/// animation and audio properties below follow the same pattern.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if ( _transform == null )
			{
				_transform = base.gameObject.transform;
			}
			return _transform;
		}
	}
	
	public new Rigidbody rigidbody
	{
		get
		{
			if ( _rigidbody == null )
			{
				_rigidbody = base.gameObject.rigidbody;
			}
			return _rigidbody;
		}
	}
	
	public new Animation animation
	{
		get
		{
			if ( _animation == null )
			{
				_animation = base.gameObject.animation;
			}
			return _animation;
		}
	}
	
	public new AudioSource audio
	{
		get
		{
			if ( _audio == null )
			{
				_audio = base.gameObject.audio;
			}
			return _audio;
		}
	}
	
	public virtual void InitObject(){}
	
	protected bool m_bUpdate = true;
	
	public bool bUpdateAble
	{
		get{ return m_bUpdate; }
		set{ m_bUpdate = value; }	
	}
	
	protected virtual void Update()
    {
        if (!m_bUpdate)
            return;
		
		_CheckDeactiveRange();
	}
	
	/// <summary>
	/// Returns true after deactivating. Example: with the party at z 25 in forward mode, an object
	/// at z 14 is 11 behind, past the 10 limit, so it is pooled; at z 16 it stays. Helical and
	/// bridge-up modes test 5 below the party, bridge-down 5 above, and any other mode leaves it
	/// active.
	/// </summary>
	private bool _CheckDeactiveRange()
	{

		// Without a party there is nothing to measure against, so the object is pooled at once.
		if( DDPartySystem.system == null ) 
		{
			_OnDeactive();
			return true;
		}
		bool bIsRange = false;
		
		Vector3 vPartyPos = DDPartySystem.system.transform.position;
		switch( m_DeactiveMode )
		{
		case VIEWMODE__.FOWARD_:
		case VIEWMODE__.BOSS_:
		case VIEWMODE__.SIDE_:
			if(  vPartyPos.z - m_BackDeactiveRange 
				> this.transform.position.z )
			{
				bIsRange = true;
			}
			break;
			
		case VIEWMODE__.HELICAL_:
		case VIEWMODE__.BRIDGE_UP_:
			if( vPartyPos.y - m_HeightDeactiveRange 
				> this.transform.position.y )
			{
				bIsRange = true;
			}
			break;
			
		case VIEWMODE__.BRIDGE_DOWN_:
			if( vPartyPos.y + m_HeightDeactiveRange
				< this.transform.position.y )
			{
				bIsRange = true;
			}
			break;
		}
		
		if( bIsRange ) { _OnDeactive(); }
		
		return bIsRange;
	}	
}
