/*
 * Every m_fAttackDelay seconds, hits each monster within m_fRange of the bullet and pulls it, then
 * calls the optional weapon skill.
 */
using UnityEngine;

public class DDBulletRangeDamage : MonoBehaviour {

	DDPlayerBullet	m_Bullet;

	Trigger_PullMonster m_PullMonster;
	public Ability_WeaponSkill	m_WeaponSkill=null;

	public float	m_fRange = 0.5f;
	float			m_fDTime=0.0f;
	public float	m_fAttackDelay = 0.2f;
	
	void Awake()
	{
		m_Bullet = GetComponent<DDPlayerBullet>();
		m_PullMonster = GetComponent<Trigger_PullMonster>();
	}
	
	void Update()
	{
		m_fDTime += Time.deltaTime;
		if( m_fDTime > m_fAttackDelay )
		{
			// The timer goes back to zero rather than dropping by the delay, so leftover time is
			// lost. With a delay of 0.2 the attack fires on the first frame after 0.2 s has built
			// up.
			m_fDTime = 0.0f;
			Attack();
		}
	}
	
	public void Attack()
	{
		Monster[] sideView_monsterArray = Monster.GetRangeMonster( m_fRange, transform.position );

		Vector3 DirZ = Vector3.zero;

		// turnbackDir is read only when at least one monster is in range. Otherwise the direction
		// stays zero and the loop does not run.
		if( sideView_monsterArray.Length != 0 )
		{
			// bullet move direction
			DirZ = m_Bullet.turnbackDir;
		}
		
		for( int i=0; i<sideView_monsterArray.Length; i++ )
		{
			m_Bullet.OnTriggerEnter_Monster( sideView_monsterArray[i] );
			m_PullMonster.Pull( sideView_monsterArray[i], DirZ );
		}
		
		if( m_WeaponSkill != null )
			m_WeaponSkill.OnSpecialAttack(transform);
	}
}
