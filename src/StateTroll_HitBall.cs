/*
 * Troll batting attack that fires a fixed number of balls while strafing. BeginState reads the
 * strafe bounds, picks 5 shots or 7 in rage and the cycle time, and starts HitBall on the troll.
 * Each cycle plays the swing, sometimes spawns a goblin rock held at the rock point, waits the
 * wind-up, spawns a troll rock if none was held, sets its damage and shoots it, then waits out the
 * cycle. Leaving the state stops the loop; finishing every shot switches to Run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateTroll_HitBall : IState< Boss_Troll , BOSSTROLLSTATE_ >
{
	[System.NonSerialized]
	public int m_iNormalShootCount = 5;
	[System.NonSerialized]
	public int m_iRageShootCount = 7;

	[System.NonSerialized]
	public float m_fShootSpeedRate = 1f;
	
	int m_iShootCount;
	int m_iShootMaxCount;
	float m_fShootTime;
	
	float m_fBulletTime = 0.36666667f;

	float m_fXCenter;
	float m_fXMaxDistance;
	
	bool m_bLeftDir;
	
	Vector3 m_vMoveSpeed = new Vector3( 2.5f, 0 , 0 );
	
	public AudioClip m_ImpactSnd;
	public AudioClip m_FlySnd;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.HitBall; } }

	public override void BeginState()
	{
		 m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		 m_fXMaxDistance = DDPartySystem.system.m_fBossSideMaxDistance;

		  m_iShootCount = 0;
		  m_iShootMaxCount = m_Entity.isRage ? (int)m_iRageShootCount : (int)m_iNormalShootCount;
		  // Normal cycles last 1.5 s, rage 1 s, both scaled by m_fShootSpeedRate; at 1.5 s the
		  // wind-up is about 0.367 s and the rest 1.133 s.
		  m_fShootTime = m_Entity.isRage ? 1f : 1.5f;
		  m_fShootTime *= m_fShootSpeedRate;
		  m_Entity.StartCoroutine( HitBall() );
		  m_vMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
	}

	IEnumerator HitBall()
	{
		bool bEnd = false;

		BossRock boss = null;
		while( m_iShootCount < m_iShootMaxCount )
		{
			boss = null;
			m_Entity.animation.Stop();
			m_Entity.animation.Play( "HitBall" );
			m_Entity.animation.CrossFadeQueued( "Run" , 0.1f );

			// Integer range, so one chance in m_iShootMaxCount: 1 in 5 normally, 1 in 7 in rage.
			bool bMonster = Random.Range(0, m_iShootMaxCount) == 0;
			if( bMonster )
			{
				boss = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.GOBLINROCK_ , m_Entity.m_RockPoint , VIEWMODE__.BOSS_) as BossRock;
				boss.transform.parent = m_Entity.m_RockPoint;
				m_Entity.m_ThrowGoblinRock = boss;
			}
			
			yield return new WaitForSeconds( m_fBulletTime );
			
			// State left during the wind-up: a held goblin rock ends its attack and nothing is
			// fired.
			if( m_Entity.FSM.currentStateFlag != BOSSTROLLSTATE_.HitBall )
			{
				bEnd = true;
				if( boss != null )
				boss.ForceAttackEnd();
				break;
			}

			if( !bMonster )
			{
				boss = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.TROLLROCK_ , m_Entity.m_RockPoint , VIEWMODE__.BOSS_) as BossRock;
			}
			// Damage is the rate times the Attack stat, truncated toward zero.
			boss.m_iDamage = (int)(m_Entity.m_fHitBallDamageRate * m_Entity.m_MonsterInfo.stats.GetStat( DDMONSTERSTAT_.Attack ) );

			SoundListener.Play2D(m_ImpactSnd);
			SoundListener.Play2D(m_FlySnd);
			boss.Shoot( BOSSROCKSTATE_.HitBat , m_Entity, Vector3.zero , m_Entity.rockSpeedRate);

		 	m_Entity.m_ThrowGoblinRock = null;
			
			yield return new WaitForSeconds( m_fShootTime - m_fBulletTime );
			
			if( m_Entity.FSM.currentStateFlag != BOSSTROLLSTATE_.HitBall )
			{
				bEnd = true;
				break;
			}
			m_iShootCount++;
		}
		
		// Only after every shot, so a state change made elsewhere is not overridden.
		if( !bEnd )
		m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );
	}

	public override void State()
	{
 		// Ping-pongs on x between center minus and plus the max distance, reversing once past a
 		// bound, while z advances at the boss run speed.
 		if( m_bLeftDir )
			m_vMoveSpeed.x = -2.5f;
		else
			m_vMoveSpeed.x = 2.5f;

		m_Entity.transform.position += m_vMoveSpeed * Time.deltaTime;
		if( m_bLeftDir )
		{
			if( m_Entity.transform.position.x < m_fXCenter - m_fXMaxDistance )
			m_bLeftDir = false;
		}
		else
		{
			if( m_Entity.transform.position.x > m_fXCenter + m_fXMaxDistance )
			m_bLeftDir = true;
		}
	}

	public override void EndState()
	{
		m_Entity.StopAllCoroutines();
		m_Entity.CheckRageMode();
	}
}
