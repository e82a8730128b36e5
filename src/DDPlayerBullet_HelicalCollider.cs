/*
 * Passes trigger hits to its bullet, ignoring other player bullets and player triggers.
 */
using UnityEngine;

public class DDPlayerBullet_HelicalCollider : MonoBehaviour
{
	public  DDPlayerBullet m_Bullet;
	
	private void OnTriggerEnter( Collider refColl )
    {
        if (refColl.CompareTag("PC_BULLET"))
        {
            return;
        }

        if (refColl.CompareTag("PC_TRIGGER"))
        {
            return;
        }

		m_Bullet.OnTriggerEnter( refColl );
	}
}
