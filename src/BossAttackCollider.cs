/*
 * This trigger, on a boss's attack volume, knocks normal monsters aside while the boss's
 * m_bAttackMonster flag is on. It uses the collider's position as the push origin.
 */
using UnityEngine;

public class BossAttackCollider : MonoBehaviour
{
    public Boss m_Boss;
    public bool bSpecial = false;

    private void OnTriggerEnter(Collider refColl)
    {
        if (m_Boss.m_bAttackMonster == false)
        {
            return;
        }

        if (refColl.CompareTag("MONSTER_FORWARD"))
        {
            // A collider with the tag but no Monster_Normal component is skipped.
            Monster_Normal refMonster = refColl.GetComponent<Monster_Normal>();
			if(refMonster != null)
			{
            	refMonster.FlyMonsterSide(transform.position);
			}
        }
    }
}
