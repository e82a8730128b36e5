/*
 * Holds monster-side collision helpers. MonWtd_JumpTrigger decides whether its monster jumps when
 * it touches a barricade or rolling stone. MonsterAttackCollider enables its collider for a given
 * time after Attack and damages the player through PC_TRIGGER colliders. MonsterBullet flies
 * either straight by rigidbody velocity or, when guided, by turning toward the party and
 * accelerating. Its state is set by one of the two Shoot overloads and cleared in _OnDeactive,
 * which reattaches it to the parent cached in Awake.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MonWtd_JumpTrigger : MonoBehaviour {

	public Monster targetMonster;

	public IJumpAble m_Target;
	bool t_bLeftDir;
	float t_fTargetSize;
	Baricate t_Baricate;
	float t_fDistance;
	bool t_bBaricateLeft;
	float t_fBaricateXPos;
	float t_fMonXPos;
	float m_fXSize = 0.4f; // 치우쳐져 있어서 얼마나 보정할 거임..

	float m_LargeBaricateHalfSize = 1.0f;
	float m_SmallBraricateHalfSize = 0.5f;

	void Awake()
	{
		// The as cast leaves m_Target null when the monster does not implement IJumpAble.
		m_Target = targetMonster as IJumpAble;
	}
	
	void OnTriggerEnter(Collider refColl)
	{
		if( refColl.CompareTag( "BARICATE" ) )
		{
			t_Baricate = refColl.gameObject.GetComponent<Baricate>();
			
			if( t_Baricate.m_bBaricateBreak )
			{
				// 부서지고 있는 거면 점프 하지 말자.
				return;
			}
			
			// 서있는 플랫폼에서 움직이고 있는 곳의 거리를 구한다.

			// 몬스터가 바리게이트 범위 내에 들어와 있는지 판단을 하고 점프를 해야해.
			
			t_bLeftDir = m_Target.isMoveDirLeft;
			t_fTargetSize = t_Baricate.m_bIsSmall ? m_SmallBraricateHalfSize : m_LargeBaricateHalfSize;
			t_fBaricateXPos = t_Baricate.transform.position.x;
			t_fMonXPos = m_Target.position.x;

			// Example: large barricade at x 5, monster at x 6.2 moving left gives -1.2, so the
			// barricade is on the left at distance 1.2; the limit is 1.0 + 0.4 = 1.4, so the
			// monster jumps with 1.3.
			t_fDistance = t_fBaricateXPos - t_fMonXPos;
			t_bBaricateLeft = t_fDistance < 0.0f ? true : false;
			t_fDistance = Mathf.Abs(t_fDistance);

			// 거리가 가까운 상태에서, 양이 몬스터 진행방향에 위치하고 있는지를 판단.

			float yy = t_fTargetSize + m_fXSize;

			// The distance limit only applies when the barricade lies ahead in the movement
			// direction; a barricade behind the monster triggers a jump at any distance.
			if( ( t_bLeftDir == true && t_bBaricateLeft == true ) ||
				( t_bLeftDir == false && t_bBaricateLeft == false ) )
			{
				if( t_fDistance > yy )
				{
					return;
				}
			}

            if (t_Baricate.m_bIsSmall)
                m_Target.Jump(1.0f);
            else
                m_Target.Jump(1.3f);
		}
		else if( refColl.CompareTag( "ROLLINGSTONE" ) )
		{
			// 그냥 감지하자마자 점프하셔.
			m_Target.Jump( 1.2f );
		}
	}
}

public class MonsterAttackCollider : MonoBehaviour
{
	public DDEffect m_Effect;
	public Collider m_Collider;

	/// <summary>
	/// Local rotation of 180 degrees about Y, restored on every attack.
	/// </summary>
	Quaternion m_qtDefaultRotate = Quaternion.Euler( 0.0f, 180.0f, 0.0f );

	void Awake()
	{
	}
	
	Monster_Normal m_AttackMonster;
	float m_fAttackTime;
	public void Attack( Monster_Normal mon, float fAttackTime )
	{
		m_AttackMonster = mon;
		m_fAttackTime = fAttackTime;
	
		StartAttack();
	}
	
	// 합산할 때 쓰이는 Transform이 GameObject이라서..
	// 여기서 Transform을 설정해줘야 Local Transform 까지 갱신이 된다.
	void StartAttack()
	{
		// StartCoroutine cannot run on an inactive object, so the attack is skipped there, though
		// the monster and time are already stored.
		if (gameObject.activeInHierarchy == false) return;

		// 어차피 업데이트에서 매번 갱신은 하고 있지만, 어택 범위 UI 안 떴을 적에 방향 전환하면 문제 생기니까.
		// 초기화를 두번 해줘야 해...
		transform.localPosition = Vector3.zero;
		transform.localRotation = m_qtDefaultRotate;

        transform.localScale = Vector3.one;
		
		StartCoroutine( _Attack() );
	}
	
	/// <summary>
	/// The collider is live only for m_fAttackTime seconds; disabling the object stops this
	/// coroutine, which is why OnDisable also switches the collider off.
	/// </summary>
	IEnumerator _Attack()
	{
		m_Collider.enabled = true;

		yield return new WaitForSeconds( m_fAttackTime );
        
		m_Collider.enabled = false;
	}
	
	void OnDisable()
	{
		m_Collider.enabled = false;
	}

	void OnTriggerEnter(Collider refColl)
	{
		if( refColl.CompareTag( "PC_TRIGGER" ) == false )
		{
			return;
		}
		
		// Before the first Attack there is no monster to read damage from, so touches do nothing.
		if ( m_AttackMonster == null )
			return;

		int iDamage = m_AttackMonster.m_MonsterInfo.stats.GetStat( DDMONSTERSTAT_.Attack );

		if (MonoSingleton<DDGameManager>.instance.timeOutMode)
		{
			// Example: attack 25 with rate 0.3 gives 32.5, and the int cast truncates it to 32.
			float fDamage = (float)iDamage * (MonoSingleton<DDGameManager>.instance.timeOutMonsterEnchantRate + 1);

			iDamage = (int)fDamage;
		}

		refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter.Hitted( iDamage );


	}
}

public class MonsterBullet : DDObject
{
    float m_fSpeed = 0.0f;
    Transform m_Parent = null;
    bool m_bShooted = false;

    bool m_bUseVectorVelo;

    Vector3 m_vShootSpeed;

	public bool m_bMonsterPenentrate = false;
    
	// 막 쏘고 나서 향하게 될, 영웅의 쉐이프를 예상하여 백터를 보정해 준다.
	Vector3 m_vHeroSpeed;

	public bool m_bUseTrail = true;

	public bool m_bGuided = false;

	public float m_fGuidedTime = 0.5f;
	float m_fGuideDTime;

	public float m_fGuideRotSpeed = 1.0f;

	public float m_fAcceleration = 3.0f;

	Vector3 t_vDirToHero;
	Quaternion t_qtRotTarget;
	
	bool m_bActiveGuide = false;

	float m_fGuidedTypeSpeed = 0.0f;

	public bool m_bCheckGround = false;
	bool m_bGround = false;
	float m_fGroundHeight = 0.0f;

	public AttackData m_AttData;
	
	/// <summary>
	/// 공격시, 몬스터를 관통하지 못하고, 관통의 기준이 될 몬스터의 설정 값.
	/// </summary>
	public bool m_bMonsterNoDamage = false;

	Monster m_ShootMonster;

	void Awake()
	{
		// The parent is cached because non-guided shots detach from it and _OnDeactive must put
		// the bullet back.
		m_Parent = transform.parent;
	}

	/// <summary>
	/// Straight shot along -z at fShootSpeed: the 180-degree Y rotation faces -z and FixedUpdate
	/// sets the velocity. Guided bullets stay parented and move by their own acceleration instead.
	/// </summary>
	public void Shoot( float fShootSpeed, Vector3 vShootPos, Monster shootMonster )
	{		
		m_ShootMonster = shootMonster;
		
        m_bUseVectorVelo = false;

		m_fSpeed = fShootSpeed;

		transform.position = vShootPos;
		transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

		gameObject.SetActive( true );

		if( m_bGuided == false )
		{
			transform.parent = null;
		}
		
		if( m_bUseTrail )
		{
            DDTrail oTrail = DDObjectSpawner.PlaceObject( DDOBJECT_TYPE__.BOW_ARROW_TRAIL_, transform, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDTrail;
            oTrail.m_TargetTransform = transform;
		}

		if( m_bGuided )
		{
			m_bActiveGuide = true;

			m_fGuideDTime = 0.0f;
			
			m_fGuidedTypeSpeed = 0.0f;
		}
		
        m_bShooted = true;

		m_bGround = false;


		if (m_bCheckGround)
		{
			m_fGroundHeight = DDPartySystem.system.groundHeight;
		}
    }

    /// <summary>
    /// Shot with a full velocity vector. The rotation set at the end points the bullet along its
    /// velocity relative to the party's speed in the current view mode; with velocity (0,0,-10) and
    /// party speed 5 it faces (0,0,-15).
    /// </summary>
    public void Shoot( Vector3 vShootSpeed, Vector3 vShootPos, Monster shootMonster )
    {
		m_ShootMonster = shootMonster;
		
        m_vShootSpeed = vShootSpeed;
        m_bUseVectorVelo = true;

		transform.position = vShootPos;
		transform.eulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

		gameObject.SetActive( true );
		
		if( m_bGuided == false )
		{
			transform.parent = null;
		}
		
		if( m_bUseTrail )
		{
            DDTrail oTrail = DDObjectSpawner.PlaceObject( DDOBJECT_TYPE__.BOW_ARROW_TRAIL_, transform, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDTrail;
            oTrail.m_TargetTransform = transform;
		}

		if( m_bGuided )
		{
			m_bActiveGuide = true;

			m_fGuideDTime = 0.0f;
			
			m_fGuidedTypeSpeed = 0.0f;
		}
		
        m_bShooted = true;
		
		m_bGround = false;

		if (m_bCheckGround)
		{
			m_fGroundHeight = DDPartySystem.system.groundHeight;
		}


        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
                m_vHeroSpeed.z = DDPartySystem.system.m_State_Foward.m_fRunSpeed;
                break;
            case VIEWMODE__.SIDE_:
                m_vHeroSpeed.z = DDPartySystem.system.m_State_Side.m_fMoveSpeed;
                break;
            case VIEWMODE__.BOSS_:
                m_vHeroSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
                break;

        }

        transform.rotation = Quaternion.LookRotation(m_vShootSpeed - m_vHeroSpeed);
    }

    /// <summary>
    /// Only guided bullets use this path: steer, then accelerate, then check the ground if asked.
    /// </summary>
    protected override void Update()
    {
        base.Update();
		
		// 바닥에 떨어졌으면 컷.
		if( m_bGround )	return;

        if (m_bShooted == false) return;
		if( m_bGuided == false ) return;

		_GuideRotate();
		_Accelerate();
		
		if ( m_bCheckGround )
			_CheckGround();
    }

	void _Accelerate()
	{
		// Reset to zero in Shoot, so each guided shot starts from rest.
		m_fGuidedTypeSpeed += Time.deltaTime * m_fAcceleration;

		// Speed grows by m_fAcceleration per second and is applied per second of frame time.
		// Example: with 3.0, after 1 s the bullet moves about 3 units a second.
		transform.localPosition += transform.forward * m_fGuidedTypeSpeed * Time.deltaTime;
	}

	void _GuideRotate()
	{
		if( m_bActiveGuide == false )	return;
		
		// Turns toward the party at 15 * m_fGuideRotSpeed degrees per second; with the defaults
		// that is at most 7.5 degrees over the 0.5 s of steering, after which the bullet keeps its
		// heading while still accelerating.
		t_vDirToHero = DDPartySystem.system.transform.position - transform.position;
		t_vDirToHero.Normalize();

		t_qtRotTarget = Quaternion.LookRotation( t_vDirToHero );	
		
		transform.rotation = Quaternion.RotateTowards( transform.rotation, t_qtRotTarget, Time.deltaTime * m_fGuideRotSpeed * 15.0f );
	
		m_fGuideDTime += Time.deltaTime;
		
		if( m_fGuideDTime >= m_fGuidedTime )
		{
			m_bActiveGuide = false;
		}
	}

	void _CheckGround()
	{
		// Only reached from Update's guided path; once set, Update and FixedUpdate stop doing
		// anything for this bullet.
		if (transform.position.y <= m_fGroundHeight)
		{
			m_bGround = true;
		}
	}

   	void FixedUpdate()
   	{
		// 바닥에 떨어졌으면 컷.
		if( m_bGround )	return;

		if( m_bGuided )	return;
		
        // The velocity is reassigned every physics step, keeping non-guided bullets on course;
        // speed 8 gives (0,0,-8).
        if (!m_bUseVectorVelo)
            rigidbody.velocity = new Vector3(0, 0, -m_fSpeed);
        else
            rigidbody.velocity = m_vShootSpeed;
   	}
	
	void OnTriggerEnter(Collider refColl)
	{
		// A player hit deals the AttackData damage and ends the bullet at once.
		if( refColl.CompareTag( "PC_TRIGGER" ) )
		{
			refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter.Hitted( m_AttData.iDamage );
			_OnDeactive();
		}
		else if( m_bGuided == false && refColl.CompareTag( "MONSTER_FORWARD" ) )
		{
			Monster hitMonster = refColl.GetComponent<Monster>();
			
			// 본인 상대로는 데미지 혜택 받지 않도록.
			if( hitMonster == m_ShootMonster )	return;
			
			// 몬스터가 화살을 쏜다면, 몬스터 간에는 대미지 0 적용이 들어간다.
			if( m_bMonsterNoDamage )
			{
				AttackData newAttData = m_AttData;
				newAttData.iDamage = 0;
				
				hitMonster.Hit( newAttData );
			}
			else
			{	
				hitMonster.Hit( m_AttData );
			}
			
			if( !m_bMonsterPenentrate )
			{	
				_OnDeactive();
			}
		}
		else if( refColl.CompareTag( "BARICATE" ) ||
				 refColl.CompareTag( "ROLLINGSTONE" ) ) 
		{
			_OnDeactive();
		}
    }
	
	protected override void _OnDeactive()
	{
		m_ShootMonster = null;
		
		base._OnDeactive();

		transform.parent = m_Parent;

		// Clearing this stops Update's guided movement until the next Shoot.
		m_bShooted = false;
	}
}
