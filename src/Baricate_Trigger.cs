/*
 * Relays physics events from this collider to the barricade on m_Target: triggers go to its
 * Baricate component and collisions to its Baricate_Boss component.
 */
using UnityEngine;


public class Baricate_Trigger : MonoBehaviour 
{
	public GameObject m_Target;
	
	[HideInInspector]
	public Baricate	m_Baricate;
	Baricate_Boss m_BaricateBoss;
	
	public Baricate baricate  {
		get {
			return m_Baricate; 
		}
	}
	
	void Awake()
	{
		m_Baricate = m_Target.GetComponent<Baricate>();
		m_BaricateBoss = m_Target.GetComponent<Baricate_Boss>();
	}
	
	void OnTriggerEnter(Collider refColl)
	{
		m_Baricate.OnTriggerEnter(refColl);
	}
	
	void OnCollisionEnter(Collision refColl)
	{
		m_BaricateBoss.OnCollisionEnter(refColl);
	}
	
	
}
