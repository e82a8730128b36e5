/*
 * Places an object of the configured type at this point's transform through the spawner. For the
 * rolling stone and orc spear trigger types, it also copies the point's respawn type onto the
 * placed trigger.
 */
using UnityEngine;

public class PlacePoint : MonoBehaviour {

	public DDOBJECT_TYPE__ m_PlaceObjectType;
	public RESPAWNTYPE_ m_OptinalRespawnType;
	
	public DDObject PlaceObject( VIEWMODE__ deactiveMode )
	{
		if( m_PlaceObjectType == DDOBJECT_TYPE__.TRIGGER_SPAWN_ROLLINGSTONE_ ||
		   m_PlaceObjectType == DDOBJECT_TYPE__.TRIGGER_SPAWN_RSTONE_HELICAL_ )
		{
			DDObject TempObj = DDObjectSpawner.PlaceObject(  m_PlaceObjectType, this.transform, deactiveMode );
			Trigger_RollingStone TempRStone = TempObj as Trigger_RollingStone;
			TempRStone.m_SpawnType = m_OptinalRespawnType;
			return TempObj;
		}
		else if( m_PlaceObjectType == DDOBJECT_TYPE__.TRIGGER_SPAWN_ORC_SPEAR_ )
		{
			DDObject TempObj = DDObjectSpawner.PlaceObject(  m_PlaceObjectType, this.transform, deactiveMode );
			Trigger_MonsterShoot TempSpear = TempObj as Trigger_MonsterShoot;
			// An exception here is caught and ignored, and the placed object is still returned.
			try{
				TempSpear.m_SpawnType = m_OptinalRespawnType;
			}catch{
				
			}
			
			return TempObj;
		}
		return DDObjectSpawner.PlaceObject(  m_PlaceObjectType, this.transform, deactiveMode );
	}
}
