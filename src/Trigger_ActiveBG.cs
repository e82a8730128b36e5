/*
 * Any collider entering this trigger places the level piece m_BGType.
 */
using UnityEngine;
public class Trigger_ActiveBG : MonoBehaviour 
{
	public LEVEL__ m_BGType;
	
	void OnTriggerEnter(Collider refColl)
	{
		LevelSpawner.GetLevelSpawner().PlaceLevel(m_BGType);
	}
}
