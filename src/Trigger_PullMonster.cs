/*
 * Pulls non-boss monsters that enter this trigger, using the bullet's turn-back direction when a
 * DDPlayerBullet sits on the same object.
 */
using UnityEngine;

public class Trigger_PullMonster : MonoBehaviour 
{
	public Vector3 m_vPullDir = Vector3.zero;

	private DDPlayerBullet m_Bullet;

	private void Awake()
	{
		m_Bullet = GetComponent<DDPlayerBullet>();
	}

	public void OnTriggerEnter(Collider refColl)
	{
		// Only colliders carrying one of these five monster tags are pulled; everything else is
		// ignored.
		if(refColl.CompareTag("MONSTER_FORWARD") == false 
		   && refColl.CompareTag("MONSTER_SIDE") == false
		   && refColl.CompareTag("BOSS") == false
		   && refColl.CompareTag("DARKMAGE") == false
		   && refColl.CompareTag("BURGLAR") == false)
		{
			return;
		}

		Monster mon = refColl.gameObject.GetComponent<Monster>();
		
		if(mon == null)
			return;

		if(m_Bullet != null)
		{
			m_vPullDir = m_Bullet.turnbackDir;
		}

		Pull(mon, m_vPullDir);
	}

    public void Pull(Monster mon, Vector3 vDir)
    {
        //보스는 뺴줘죠.
		if (mon.m_bBoss == false)
			mon.PullTarget(transform.position, vDir);
    }
}
