/*
 * Any collider entering this trigger first calls OnBattleViewStart, then CallSpawnBoss at
 * m_SpawnPoint.
 */
using UnityEngine;

public class BurglarSpawn : MonoBehaviour 
{
	public Transform m_SpawnPoint;

	void OnTriggerEnter(Collider refColl)
	{
		MonoSingleton<DDGameManager>.instance.OnBattleViewStart(false);
		MonoSingleton<DDGameManager>.instance.CallSpawnBoss(true, m_SpawnPoint, false);
	}
}
