/*
 * Holds the states of a forward-facing monster's state machine: each class drives a Monster_Normal
 * through BeginState, per-frame State, optional FixedState and EndState, and moves it on by
 * calling m_Entity.GetFSM().ChangeState. A typical attack path runs Idle, which watches the
 * player's z distance, then ReadyAttack, which hops in a coroutine while a timer runs, then
 * MELEE_ATTACK_. Hitted and Dead apply knockback forces scaled by the entity's knockback rate.
 * DodgeStone sidesteps a rolling stone and returns to a state saved by its caller. The shooting
 * variant goes from Idle to SHOOT_, and RunAway backs off before returning to SHOOT_.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

#region IDLE_:

[Serializable]
public class StateMonFwd_Idle : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	/// <summary>
	/// Distance in z, counted back from the monster, that the player must pass before the attack
	/// starts.
	/// </summary>
	private float m_fAttackLine = 15.0f;

	public StateMonFwd_Idle()
	{
	}
	
	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.IDLE_;
		}
	}
	
	public override void BeginState()
	{
		m_Entity.PlayIdleMotion(false);
	}
	
	public override void State()
	{
		// Without attack mode the monster stays idle however close the player gets.
		if ( m_Entity.m_bAttackMode ) {
			_CheckAttackLine();
		}
	}

	void _CheckAttackLine()
	{
		Vector3 playerPosition = DDPartySystem.system.transform.position;

		// Switches once the player's z is greater than the monster's z minus 15: with the monster
		// at z 100, a player at z 86 triggers it and one at z 84 does not.
		if( m_Entity.transform.position.z - m_fAttackLine < playerPosition.z ) 
		{
			m_Entity.GetFSM().ChangeState(MONSTERFWDSTATE_.READY_ATTACK_);
		}
	}
	
	public override void EndState()
	{
		m_Entity.StopIdleMotion();
	}
}

/// <summary>
/// Replaces the attack-line check with a shooting check, since its State override never calls the
/// base State.
/// </summary>
[Serializable]
public class StateMonFwd_Idle_ShootType : StateMonFwd_Idle
{
	public float m_fShootDistance = 14;
	
	public StateMonFwd_Idle_ShootType()
	{
	}
	
	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.IDLE_;
		}
	}
	
	void _CheckShoot()
	{
		float fMonz = DDPartySystem.system.transform.position.z;
		
		float m_fZGap = m_Entity.transform.position.z - fMonz;
		
		// The gap is the monster's z minus the player's z. With the monster at 100 and the player
		// at 88, the gap is 12, which is under 14, so the monster enters SHOOT_ at once.
		if( m_fShootDistance > m_fZGap )
		{
			m_Entity.GetFSM().ChangeState( MONSTERFWDSTATE_.SHOOT_, CHANGESTATEMODE_.NOW_ );
		}
	}

	public override void State()
	{
		_CheckShoot();
	}
}
#endregion

#region HITTED_:

[Serializable]
public class StateMonFwd_Hitted : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	public AudioClip m_SndHit;
	public string m_strHitEffName = "Ef_SlashHit";
	public string m_strWeakHitEffName = "Ef_SlashHit";
	
	
	/// <summary>
	/// Set up from the name fields only when the state is registered, so the names must be set
	/// before registration.
	/// </summary>
	private DDEffectCaller m_HitEffCaller= new DDEffectCaller();
	private DDEffectCaller m_WeakHitEffCaller = new DDEffectCaller();
	
	public StateMonFwd_Hitted()
	{
	}

	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.HITTED_;
		}
	}
	
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_HitEffCaller.InitEffectCaller( m_strHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
		m_WeakHitEffCaller.InitEffectCaller( m_strWeakHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
	}
	
	public override void OnDestroyEntity()
	{
		base.OnDestroyEntity();
		
		if ( m_HitEffCaller != null ) {
			m_HitEffCaller.UnloadEffect();
		}
		
		if ( m_WeakHitEffCaller != null ) {
			m_WeakHitEffCaller.UnloadEffect();
		}
	}

	/// <summary>
	/// Lets other code play the hit effects attached to a given transform, separately from entering
	/// this state.
	/// </summary>
	public void CallHitEffect(Transform refTransform)
	{
		m_HitEffCaller.Play(refTransform);
	}

	public void CallWeakHitEffect(Transform refTransform)
	{
		m_WeakHitEffCaller.Play(refTransform);
	}
	
	public override void BeginState()
	{
		// Stops whatever clip is running so that the hit clip replaces it.
		m_Entity.animation.Stop();
		
		SoundListener.Play2D( m_SndHit );
		
		m_Entity.animation.Play("Hit");
		
		// A melee hit clears the current velocity and pushes with 1500 times the rate. It also
		// stops every coroutine on the entity, which ends ReadyAttack's hop loop. Other hits push
		// with only 200 times the rate and keep the existing velocity.
		if ( m_Entity.IsHitMeleeAttack() ) {
			m_Entity.rigidbody.velocity = Vector3.zero;
			m_Entity.rigidbody.AddForce( Vector3.forward * 1500 * m_Entity.GetHitKnockbackForceRate() );
			m_Entity.StopAllCoroutines();
		} else {
			m_Entity.rigidbody.AddForce( Vector3.forward * 200 * m_Entity.GetHitKnockbackForceRate() );
		}
		
		m_Entity.PlayIdleMotion(true);
	}
}

#endregion

#region DEAD_:

[Serializable]
public class StateMonFwd_Dead : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	public AudioClip m_SndDead;
	
	/// <summary>
	/// Chosen in BeginState: true selects the helical fling in State, and false selects the dash
	/// flight or plain physics.
	/// </summary>
	private bool m_bHelical;
	private float m_fDTime;
	
	private bool m_bHitDashAttack;
	private Vector3 m_vMoveDir;
	
	/// <summary>
	/// In the helical view this is a velocity in the monster's own axes, pulled down by m_fGravity
	/// each frame.
	/// </summary>
	private Vector3 m_vLocalForce = Vector3.zero;
	private float m_fGravity = 20.0f;
	
	private bool m_bHitDirFront = true;
	
	
	private Vector3 m_vLeftRotAxis = new Vector3( 1, 1, 1 );
	private Vector3 m_vRightRotAxis = new Vector3( -1, 1, 1 );
	
	/// <summary>
	/// Normalised in OnRegisterEntity. A dash death picks a random blend of the left and right
	/// directions.
	/// </summary>
	private Vector3 m_vLeftMoveDir = new Vector3(-0.2f, 0.8f, -1.4f);
	private Vector3 m_vRightMoveDir = new Vector3(0.2f, 0.8f, -1.4f);
	
	public StateMonFwd_Dead()
	{
	}
	
	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.DEAD_;
		}
	}
	
	/// <summary>
	/// Must be called before entering DEAD_ to affect the helical launch. It defaults to true.
	/// </summary>
	public void SetHitDirFront( bool bFront )
	{
		m_bHitDirFront = bFront;
	}
	
	public override void BeginState()
	{
		m_Entity.StopAllCoroutines();
		
		m_Entity.RestoreShootDeadPos();
		
		m_Entity.SetDead(true);
		
		
		string	strAnimationName = string.Empty;
		
		// Range(0, 2) with ints returns 0 or 1, so each death clip has an even chance.
		int iRand = UnityEngine.Random.Range(0, 2);
		
		strAnimationName = (iRand == 0) ? "Dead" : "Dead2";
		
		m_Entity.animation.Play(strAnimationName);

		SoundListener.Play2D( m_SndDead );
		
		if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ )
		{
			m_bHelical = true;
			
			// The launch velocity has x in [-1, 0], y in [3, 7] and z in [-20, -10].
			m_vLocalForce = new Vector3( UnityEngine.Random.Range(-1f,0f), UnityEngine.Random.Range(3f,7f), UnityEngine.Random.Range(-10f,-20f) );
			
			// A front hit turns z positive and scales it by 0.7 twice. For example, z -15 becomes
			// 15, then 10.5, then 7.35, while a y of 5 becomes 3.5.
			if( m_bHitDirFront == true )
			{
				m_vLocalForce.z = -m_vLocalForce.z;
				
				m_vLocalForce.z *= 0.7f;
				
				m_vLocalForce *= 0.7f;
			}
		}
		else
		{
			m_bHelical = false;
			
			// Counts as a dash kill only while the active character is dashing and the hit came
			// from a character attack.
			m_bHitDashAttack = (DDPartySystem.system.activeCharacter.isActiveDash && m_Entity.isHitCharacterAttack == true);

			if( m_bHitDashAttack == true )
			{
				m_vMoveDir = Vector3.Lerp( m_vLeftMoveDir, m_vRightMoveDir, UnityEngine.Random.Range(0.0f, 1.0f) );
				
				m_Entity.m_ShootDeadEffCaller.Play( m_Entity.m_EffectPoint );
			} else if ( m_Entity.IsHitMeleeAttack() ) {
				m_Entity.rigidbody.velocity = Vector3.zero;
				// A critical melee kill pushes with 2000 times the rate instead of 1150.
				if (!m_Entity.IsHitCritical()) {
					m_Entity.rigidbody.AddForce( Vector3.forward * 1150 * m_Entity.GetHitKnockbackForceRate() );
				}else{
					m_Entity.rigidbody.AddForce( Vector3.forward * 2000 * m_Entity.GetHitKnockbackForceRate() );
				}
				
			} else {
				m_Entity.rigidbody.AddForce( Vector3.forward * 200 * m_Entity.GetHitKnockbackForceRate() );
			}
			
			m_Entity.transform.localScale = Vector3.one;
			
			// Restarts the two-second dash flight timer that State reads.
			m_fDTime = 0;
		}
	}

	protected override void OnRegisterEntity()
	{
		m_vLeftRotAxis.Normalize();
		m_vRightRotAxis.Normalize();
		
		m_vLeftMoveDir.Normalize();
		m_vRightMoveDir.Normalize();
	}

	public override void State()
	{
		if( m_bHelical == true )
		{
			// Translate uses local space by default, so the fling follows the monster's own
			// orientation.
			m_vLocalForce.y -= (m_fGravity * Time.smoothDeltaTime);
			
			m_Entity.transform.Translate( m_vLocalForce * Time.smoothDeltaTime );
		}
		else
		{
			// Non-dash deaths outside the helical view are left to the force applied in
			// BeginState.
			if( m_bHitDashAttack == false )
			{
				return;
			}
			
			m_fDTime += Time.deltaTime;
			
			// Flies at about 25 units per second and deactivates the monster after 2 seconds.
			m_Entity.transform.Translate( m_vMoveDir * 25.0f * Time.deltaTime );
			
			if( m_fDTime > 2.0f )
			{
				m_Entity.ForceDeactive();
			}
		}
	}
}
#endregion



#region DODGE_STONE_:

[Serializable]
public class StateMonFwd_DodgeStone : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	private float m_RollingStoneXPos;
	private MONSTERFWDSTATE_ m_LastState; // 원래 상태로 돌아가기 위해서 어떤 상태에서 변경됐는지.
	
	private bool m_bDodgeDirRight;
	private float m_fDodgeTime;
	private float m_fDodgeMaxTime;
	private float m_fDodgeSpeed = 220.0f;
	
	public StateMonFwd_DodgeStone()
	{
	}
	
	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.DODGESTONE_;
		}
	}
	
	public void SetRollingStoneXPos( float fXPos )
	{
		m_RollingStoneXPos = fXPos;
	}
	
	/// <summary>
	/// Must be set before entering, because State returns to this value when the dodge ends.
	/// </summary>
	public void SetLastState( MONSTERFWDSTATE_	state )
	{
		m_LastState = state;
	}
	
	public override void BeginState()
	{
		// When the stone lies at greater x than the monster, the monster dodges toward smaller x.
		if( m_RollingStoneXPos > m_Entity.transform.position.x )
		{
			m_bDodgeDirRight = false;
		}
		else
		{
			m_bDodgeDirRight = true;
		}
		
		
		string	strAnimName = m_bDodgeDirRight ? "Left" : "Right";
		
		m_Entity.animation.Play( strAnimName );
		

		// Rate = min(1, 1 - |dx|/0.87 + 0.3). With dx 0 it gives 1, with dx 0.435 it gives 0.8,
		// and with dx 0.87 it gives 0.3. Above dx 1.131 the rate is negative, which reverses the
		// push and makes the max time negative.
		float fDodgeForceRate = Mathf.Min( 1.0f, (1.0f - Mathf.Abs(m_RollingStoneXPos - m_Entity.transform.position.x) / 0.87f) + 0.3f );
		
		
		float fDodgeForce = (m_bDodgeDirRight) ? m_fDodgeSpeed : -m_fDodgeSpeed;
		
		fDodgeForce *= fDodgeForceRate;
		
		m_Entity.rigidbody.AddForce( new Vector3(fDodgeForce, 0, 0) );
		
		
		m_fDodgeTime = 0.0f;

		// The dodge lasts 0.7 s at full rate and 0.21 s at a rate of 0.3.
		m_fDodgeMaxTime = 0.7f * fDodgeForceRate;
	}
	
	public override void State()
	{
		m_fDodgeTime += Time.smoothDeltaTime;

		if( m_fDodgeTime > m_fDodgeMaxTime )
		{
			m_Entity.GetFSM().ChangeState( m_LastState );
		}
	}
}
#endregion

#region SHOOT_:

/// <summary>
/// Only cross-fades into the shot clip. It has no State override, so it stays in SHOOT_ until
/// something else changes the state.
/// </summary>
[Serializable]
public class StateMonFwd_Shoot : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	public StateMonFwd_Shoot()
	{
	}

	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.SHOOT_;
		}
	}
	
	public override void BeginState()
	{
		m_Entity.animation.CrossFade("Attack_Shot", 0.1f);
	}
}

[Serializable]
public class StateMonFwd_RunAway : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	public	float	m_fRunTime = 0.85f;
	
	
	/// <summary>
	/// Set by a cast at registration. This state needs a Monster_Shoot entity, or FixedState has no
	/// speed source.
	/// </summary>
	private	Monster_Shoot	m_Entity_ShootType;
	
	private	float	m_fRunDTime;
	
	public StateMonFwd_RunAway()
	{
	}
	
	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.RUNAWAY_;
		}
	}
	
	protected override void OnRegisterEntity()
	{
		Monster_Shoot	refEntity = m_Entity as Monster_Shoot;
		
		m_Entity_ShootType = refEntity;
	}
	
	public override void BeginState()
	{
		m_Entity.animation.Play("Back");
		
		m_fRunDTime = 0.0f;
	}
	
	public override void State()
	{
		m_fRunDTime += Time.smoothDeltaTime;
		
		// After 0.85 s of backing off, the monster returns to SHOOT_.
		if( m_fRunDTime > m_fRunTime )
		{
			m_Entity.GetFSM().ChangeState( MONSTERFWDSTATE_.SHOOT_ );
		}
	}
	
	public override void FixedState()
	{
		// Overwrites the whole velocity on every physics step, so x and y motion, gravity
		// included, are cancelled while running away.
		m_Entity.rigidbody.velocity = new Vector3( 0, 0, m_Entity_ShootType.GetRunAwaySpeed() );
	}
}

#endregion


#region READY_ATTACK_:

[Serializable]
public class StateMonFwd_ReadyAttack : IState<Monster_Normal, MONSTERFWDSTATE_>
{
	private float m_fDTime;
	
	
	/// <summary>
	/// These fields are non-serialized, so Unity neither saves nor shows them, and they keep these
	/// initial values.
	/// </summary>
	[NonSerialized]
	public float m_fReadyTime = 1.3f;
	[NonSerialized]
	public Vector3 m_vJumpVelo = new Vector3(0, 0, 14);
	[NonSerialized]
	public float m_fJumpAngleRange = 10.0f;
	
	public StateMonFwd_ReadyAttack()
	{
	}

	public override MONSTERFWDSTATE_ StateID
	{
		get 
		{
			return MONSTERFWDSTATE_.READY_ATTACK_;
		}
	}
	
	public override void BeginState()
	{
		m_fDTime = 0.0f;
		
		// Unity cannot start a coroutine on an inactive GameObject, so the hop is skipped when the
		// object is inactive.
		if( m_Entity.gameObject.activeInHierarchy == true )
		{
			m_Entity.StartCoroutine( _BackStep() );
		}
		

		m_Entity.CallAngryEff();
	}
	
	IEnumerator _BackStep()
	{
		if( m_Entity.m_bShootDead == true )
		{
			yield break;
		}
		
		// Each hop lasts one length of the ready clip.
		float fMaxTime = m_Entity.animation["Common_AttackReady"].length;
		
		int iLoop = 0;
		
		do
		{
			m_Entity.animation.Play("Common_AttackReady");
			
			Vector3	vTarget = m_vJumpVelo;
			
			// Turns the jump velocity about Y by a random angle in ±10 degrees, so each hop drifts
			// sideways a little.
			vTarget = Quaternion.Euler(0,UnityEngine.Random.Range(-m_fJumpAngleRange, m_fJumpAngleRange),0) * vTarget;
			
			m_Entity.rigidbody.velocity = vTarget;

			yield return new WaitForSeconds( fMaxTime );
			
			// Stops hopping if the monster was shot dead during the wait.
			if( m_Entity.m_bShootDead == true )
			{
				yield break;
			}
			
			iLoop++;
		}
		while( m_Entity.GetFSM().currentStateFlag == MONSTERFWDSTATE_.READY_ATTACK_ );
	}
	
	public override void EndState()
	{
	}
	
	public override void State()
	{
		m_fDTime += Time.deltaTime;
		
		// After 1.3 s the monster moves to MELEE_ATTACK_. The hop loop sees the state change at
		// its next check and ends.
		if( m_fDTime > m_fReadyTime )
		{
			m_Entity.GetFSM().ChangeState( MONSTERFWDSTATE_.MELEE_ATTACK_ );
		}
	}
}
#endregion
