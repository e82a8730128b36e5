/*
 * Troll throwing attack built like the batting state: 3 throws, or 5 in rage, one per 1.5 s or 1 s
 * cycle scaled by m_fShootSpeedRate, while strafing at 1.8 on x. Each cycle of the Throw coroutine
 * plays the throw, picks a pitch, waits the wind-up, then spawns a troll rock, sets its damage and
 * shoots it. Leaving the state ends the loop; finishing every throw switches to Run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateTroll_Throw : IState< Boss_Troll , BOSSTROLLSTATE_ >
{
	[System.NonSerialized]
	public int m_iNormalShootCount = 3;
	[System.NonSerialized]
	public int m_iRageShootCount = 5;
	
	[System.NonSerialized]
	public float m_fShootSpeedRate = 1f;

	int m_iShootCount;
	int m_iShootMaxCount;
	float m_fShootTime;
	
	float m_fBulletTime = 0.43333334f;
	float m_fXCenter;
	float m_fXMaxDistance;

	public AudioClip m_ThrowSnd;
	
	Vector3 m_vMoveSpeed = new Vector3( 1.8f , 0 , 0 );
	bool m_bLeftDir;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.Throw; } }

	public override void BeginState()
	{
		  m_iShootCount = 0;
		  m_iShootMaxCount = m_Entity.isRage ? (int)m_iRageShootCount : (int)m_iNormalShootCount;
		  m_fShootTime = m_Entity.isRage ? 1f : 1.5f;
		  m_fShootTime *= m_fShootSpeedRate;
		  m_Entity.StartCoroutine( Throw() );
		  
		  m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		  m_fXMaxDistance = DDPartySystem.system.m_fBossSideMaxDistance;

		  m_vMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
	}

	IEnumerator Throw()
	{
		int iType = 0;

		bool bEnd = false;
		while( m_iShootCount < m_iShootMaxCount )
		{
			m_Entity.animation.Stop();
			m_Entity.animation.Play( "ThrowBall" );
			m_Entity.animation.CrossFadeQueued( "Run" , 0.1f );

			// Integer Random.Range(0,3) gives 0, 1 or 2, one per pitch below.
			iType = Random.Range(0,3);
			yield return new WaitForSeconds( m_fBulletTime );

			if( m_Entity.FSM.currentStateFlag != BOSSTROLLSTATE_.Throw )
			{
				bEnd = true;
				break;
			}

			// Spawned only after the wind-up, once the state is confirmed unchanged.
			BossRock rock = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.TROLLROCK_ , m_Entity.m_RockPoint , VIEWMODE__.BOSS_) as BossRock;
			rock.m_iDamage = (int)(m_Entity.m_fThrowDamageRate * m_Entity.m_MonsterInfo.stats.GetStat( DDMONSTERSTAT_.Attack ) );
 
			switch( iType )
			{
			case 0:
				rock.Shoot( BOSSROCKSTATE_.Curve , m_Entity , Vector3.zero , m_Entity.rockSpeedRate );
				break;
			case 1:
				// SpeedBall aims 1 up and 4 back along z from the troll's position at release.
				rock.Shoot( BOSSROCKSTATE_.SpeedBall , m_Entity , m_Entity.transform.position + new Vector3( 0 , 1 , -4 ) , m_Entity.rockSpeedRate );
				break;
			case 2:
				rock.Shoot( BOSSROCKSTATE_.Slider , m_Entity , Vector3.zero , m_Entity.rockSpeedRate );
				break;
			}

			SoundListener.Play2D(m_ThrowSnd);

			yield return new WaitForSeconds( m_fShootTime - m_fBulletTime );
			
			if( m_Entity.FSM.currentStateFlag != BOSSTROLLSTATE_.Throw )
			{
				bEnd = true;
				break;
			}
			m_iShootCount++;
		}

		// Skipped when the state was left, so an outside state change is not overridden.
		if( !bEnd )
		m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );
	}

	public override void State()
	{
 		if( m_bLeftDir )
			m_vMoveSpeed.x = -1.8f;
		else
			m_vMoveSpeed.x = 1.8f;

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
