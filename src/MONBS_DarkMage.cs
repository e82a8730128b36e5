/*
 * Runs the DarkMage boss's behaviour as states of a state machine keyed by DARKMAGESTATE_, each
 * reaching its owning DarkMage through m_Entity and overriding BeginState, the per-frame State and
 * EndState. Casting counts frame time up to m_fCastTime and then switches to FIRE_. Hitted
 * remembers the state that was active when the hit began and returns to it once the Hit clip has
 * played, sending a hit during FIRE_ back to CASTING_. Casting and Fire check the incoming state
 * in EndState, so a HITTED_ interruption keeps or stops effects selectively. Effect callers are
 * set up in OnRegisterEntity and unloaded in OnDestroyEntity.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class StateDarkMage_Casting : IState< DarkMage, DARKMAGESTATE_ >
{
    /// <summary>
    /// Seconds spent in the current cast; it is reset only when a fresh cast begins, so a hit
    /// pauses it rather than restarting it.
    /// </summary>
    private float m_fCastDTime = 0.0f;
    /// <summary>
    /// True from a fresh BeginState until EndState leaves for anything other than HITTED_;
    /// BeginState reads it to tell a resumed cast from a new one.
    /// </summary>
    private bool m_bCasting = false;
    /// <summary>
    /// Excluded from serialization, so its value comes from this initialiser or from code that
    /// assigns it, not from saved data.
    /// </summary>
    [NonSerialized]
    public float m_fCastTime = 2.0f;

    // 이펙트.
    public string m_CastEffectName = "Ef_ChargeBall";
    private DDEffectCaller m_CastEffectCaller = new DDEffectCaller();
    

    public StateDarkMage_Casting() { }

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.CASTING_; }
    }

	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_CastEffectCaller.InitEffectCaller( m_CastEffectName, EFFECTCALLTYPE_.ATTACH_, m_Entity.m_AttackEffPoint, false );
	}
	
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
		
		if( m_CastEffectCaller != null )
		{
			m_CastEffectCaller.UnloadEffect();
		}
    }

    public override void BeginState()
    {
		// Re-entering from HITTED_ during an unfinished cast only restarts the animation; the target, timer, charge effect
		// and warning are kept from before the hit, so the cast resumes where it stopped.
		if( m_Entity.GetFSM().GetCurrentStateFlag() == DARKMAGESTATE_.HITTED_ && m_bCasting )
		{
			m_Entity.animation.CrossFade( "Cast", 0.2f );
			
			return;
		}
		
		// Range with int bounds excludes the upper bound, so with three side targets iRand is 0, 1
		// or 2 and each is equally likely.
		Transform[] refTarget = ChaseXZNode.GetChaseNode().m_SideFireballTarget;
		int iRand = UnityEngine.Random.Range( 0, refTarget.Length );
		Transform trSelectTarget = refTarget[ iRand ];

        m_Entity.SetAttackTargetTransform( trSelectTarget );
        m_Entity.animation.CrossFade("Cast", 0.2f);

        m_fCastDTime = 0.0f;
        m_bCasting = true;
        m_CastEffectCaller.Play();
        m_Entity.StartWarningEffect();
    }
    public override void State()
    {
        // The check comes before the time is added, so FIRE_ starts on the call after the total
        // first exceeds m_fCastTime, one frame after crossing it.
        if (m_fCastDTime > m_fCastTime)
        {
            m_Entity.GetFSM().ChangeState(DARKMAGESTATE_.FIRE_);
            return;
        }

        m_fCastDTime += Time.smoothDeltaTime;
    }
    public override void EndState()
    {
		// Leaving for HITTED_ skips this cleanup, so m_bCasting stays true and BeginState can
		// resume; any other transition clears the flag and stops the charge effect, the warning
		// and every coroutine on the entity.
		if( m_Entity.GetFSM().GetNewStateFlag() != DARKMAGESTATE_.HITTED_ )
		{
			m_bCasting = false;
	        m_CastEffectCaller.Stop();
            m_Entity.StopWarningEffect();
			m_Entity.StopAllCoroutines();
		}
    }
}

[System.Serializable]
public class StateDarkMage_Fire : IState< DarkMage, DARKMAGESTATE_ >
{
    public StateDarkMage_Fire() { }

	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
	}

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.FIRE_; }
    }

    public override void BeginState()
    {
        // The fireball effect starts before the animation change and Event_Fire; Stop clears every
        // playing clip, such as Cast, before Attack1 is faded in.
        m_Entity.StartFireballEffect();

        m_Entity.animation.Stop();
        m_Entity.animation.CrossFade("Attack1", 0.2f);

        m_Entity.Event_Fire();
    }
    public override void State()
    {

    }
    public override void EndState()
    {
		// Only a hit stops the fireball effect here; on any other transition it keeps playing,
		// while coroutines and the fire coroutine are always cancelled.
		if( m_Entity.GetFSM().GetNewStateFlag() == DARKMAGESTATE_.HITTED_ )
		{
	        m_Entity.StopFireballEffect();
		}

        m_Entity.StopAllCoroutines();
        m_Entity.Cancel_Fire_Coroutine();
    }
}

[System.Serializable]
public class StateDarkMage_Hitted : IState< DarkMage, DARKMAGESTATE_ >
{
    public StateDarkMage_Hitted() { }

    public AudioClip m_HitSnd = null;
    /// <summary>
    /// State to return to after the hit; IDLE_ is used if the machine has no current state on the
    /// first hit.
    /// </summary>
    DARKMAGESTATE_ m_LastState = DARKMAGESTATE_.IDLE_;

    float m_fHitAniLength;
    float m_fDTime = 0.0f;

	// 이펙트.
	private DDEffectCaller m_HitEffCaller = new DDEffectCaller();
	public string m_strHitEffName = "Ef_SlashHit";

	// 넉백.
	public float m_fKnockbackForce = 10.0f;
	public float m_fFrictionalForce = 15.0f;
	Vector3 m_vKnockbackForce = Vector3.zero;
	bool m_bKnockBack = false;

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.HITTED_; }
    }
	
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_HitEffCaller.InitEffectCaller( m_strHitEffName, EFFECTCALLTYPE_.ATTACH_, (Transform)null );
	}

	public override void OnDestroyEntity()
	{
		base.OnDestroyEntity();

		if( m_HitEffCaller != null )
		{
			m_HitEffCaller.UnloadEffect();
		}
	}
	
	public void CallHitEffect( Transform refTransform )
	{
		m_HitEffCaller.Play( refTransform );
	}
	
    public void ReturnLastState()
    {
        m_Entity.GetFSM().ChangeState(m_LastState);
    }

    public override void BeginState()
    {
        DARKMAGESTATE_ CurrentState;
        if (m_Entity.GetFSM().GetCurrentState() == null)
            CurrentState = m_LastState;
        else
            CurrentState = m_Entity.GetFSM().GetCurrentState().StateID;

        // A hit arriving while already in HITTED_ keeps the earlier m_LastState, so repeated hits
        // still return to the state before the first hit instead of to HITTED_.
        switch (CurrentState)
        {
            case DARKMAGESTATE_.HITTED_:
                break;
            default:
                m_LastState = CurrentState;
                break;
        }

        // A hit during FIRE_ returns to CASTING_, which starts a new cast and
        // fires again once the cast timer passes m_fCastTime.
        if (m_LastState == DARKMAGESTATE_.FIRE_)
            m_LastState = DARKMAGESTATE_.CASTING_;

        m_Entity.animation.Stop();
        m_Entity.animation.Play("Hit");
        SoundListener.Play2D(m_HitSnd);
		
		// 넉백.
		m_bKnockBack = false;
        // The clip length sets how long the state lasts; State compares it with m_fDTime and
        // returns once the clip has played through.
        m_fHitAniLength = m_Entity.animation["Hit"].length;
        m_fDTime = 0.0f;
    }
	/// <summary>
	/// Pushes with a negative z force that State subtracts from the position, so the mage moves
	/// toward +z. With force 10 and friction 15 the force reaches zero after about 0.67 s,
	/// travelling about 3.3 units.
	/// </summary>
	public void ActiveKnockBack()
	{
		m_bKnockBack = true;
		m_vKnockbackForce.z = -m_fKnockbackForce;
	}
	
    public override void State()
    {
        m_fDTime += Time.deltaTime;
        // There is no return after the state change, so knockback movement still applies on that
        // frame.
        if (m_fDTime >= m_fHitAniLength) {
            ReturnLastState();
        }
		
		if( !m_bKnockBack )	return;
		
		// Z.
		if( m_vKnockbackForce.z > 0.0f )	return;
		
		m_Entity.transform.position -= m_vKnockbackForce * Time.deltaTime;
		m_vKnockbackForce.z += m_fFrictionalForce * Time.deltaTime;
    }
    public override void EndState()
    {

    }
}

[System.Serializable]
public class StateDarkMage_Dead : IState< DarkMage, DARKMAGESTATE_ >
{
    public AudioClip m_DeadSnd = null;
	public string m_strDeadEffect = "Ef_MageDead";
	private DDEffectCaller m_DeadEffCaller = new DDEffectCaller();
		
	public string m_strFinishEff = "Ef_FiniSh";
	private DDEffectCaller m_FinishEffCaller = new DDEffectCaller();

    public StateDarkMage_Dead() { }


	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_DeadEffCaller.InitEffectCaller( m_strDeadEffect, EFFECTCALLTYPE_.ATTACH_, (Transform)null );
		m_FinishEffCaller.InitEffectCaller( m_strFinishEff, EFFECTCALLTYPE_.ATTACH_, (Transform)null );
	}
	
    public override void OnDestroyEntity()
    {
        base.OnDestroyEntity();
		
		if( m_DeadEffCaller != null )
		{
			m_DeadEffCaller.UnloadEffect();
		}
		
		if( m_FinishEffCaller != null )
		{
			m_FinishEffCaller.UnloadEffect();
		}
    }


    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.DEAD_; }
    }

    public override void BeginState()
    {
		m_Entity.DeadOrbitFam();

        m_FinishEffCaller.Play(m_Entity.m_FinishEffPoint);
		m_DeadEffCaller.Play(ChaseXZNode.GetChaseNode().m_MageDeadEffPoint);

        m_Entity.SetDead(true);
        m_Entity.animation.Play("Death");
        m_Entity.SetLookAtYAxis(null);
        m_Entity.GetFSM().SetIgnoreChangeState(true);

		SoundListener.Play2D( m_DeadSnd );
		
		// 마법들을 캔슬.
        m_Entity.StopFireballEffect();
        m_Entity.StopWarningEffect();
		
		ViewModeManager.GetManager().m_State_Side.ClearSideMonsterList();

        m_Entity.Event_Dead();

        m_Entity.HideWantedIcon();
    }
    public override void State()
    {

    }
    public override void EndState()
    {

    }
}

[System.Serializable]
public class StateDarkmage_Spawn_Imp_Orbit : IState<DarkMage, DARKMAGESTATE_>
{
	private int m_iNumberOfSpawnImp = 0;
    private int m_iSpawnCount = 0;

    //위치는 인스펙터에서 입력 받도록 하고.
    public Transform m_SpawnPoint;
    public Transform m_SummonEffPoint;

	public AudioClip m_SummonSnd = null;	

	private bool m_bSpawn = false;
    private float m_fDTime = 0.0f;
    
	// 소환 관련 이펙트도.
	public string m_strSummonMagicEff = "Ef_MagicSummon";
	private DDEffectCaller m_SummonEffCaller = new DDEffectCaller();

	private Vector3 m_vSpawnOffset = new Vector3( 0.0f, 0.5f, -0.9f );
	
    public StateDarkmage_Spawn_Imp_Orbit() { }

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.SPAWN_IMP_ORBIT_; }
    }
	
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_SummonEffCaller.InitEffectCaller( m_strSummonMagicEff, EFFECTCALLTYPE_.ATTACH_, m_SummonEffPoint, false );
	}

	public override void OnDestroyEntity()
	{
		base.OnDestroyEntity();
		
		if( m_SummonEffCaller != null )
		{
			m_SummonEffCaller.UnloadEffect();
		}
	}

    public override void BeginState()
    {
		// With a count of zero or less one familiar is still spawned, because the first EndSpawn
		// check only comes after the first Spawn.
		m_iNumberOfSpawnImp = m_Entity.needOrbitFamCount;
        m_iSpawnCount = 0;
        m_Entity.animation.CrossFade("Summon");
		m_SummonEffCaller.Play();

        m_bSpawn = false;
        m_fDTime = 0.0f;
    }

    public override void State()
    {	
        m_fDTime += Time.smoothDeltaTime;

        // One cycle lasts 28/30 s: a familiar is spawned once past 13/30 s (about 0.43 s), and the
        // count is checked past 28/30 s (about 0.93 s). With a count of 3, the third check moves
        // to IDLE_ after about 2.8 s.
        if (m_fDTime > (13.0f / 30.0f) && !m_bSpawn)
        {
            m_bSpawn = true;
            Spawn();
        }

        if (m_fDTime > (28.0f / 30.0f))
        {
            // 마무리하면서 끊어는 주자.
            // 하나 소환 후 조기 종료되면, 끊을 일이 없으니까.
            EndSpawn();
            
            
            // Resetting the timer and flag starts another cycle while familiars are still owed.
            m_fDTime = 0.0f;
            m_bSpawn = false;
        }
    }
    public override void EndState()
    {
		m_SummonEffCaller.Stop();
	
		m_Entity.StopAllCoroutines();
    }

    public void Spawn()
    {
        if ( m_Entity.bGameOver )
        {
            // 이펙트 강제 종료.
			m_SummonEffCaller.Stop();

            return;
        }

        SoundListener.Play2D(m_SummonSnd);
        
        // 테마별로 다른 미니언 소환.
		DDOBJECT_TYPE__ eType = DDOBJECT_TYPE__.IMP_;

		// Themes not listed keep the IMP_ default.
		switch( MonoSingleton<ThemeInfo>.instance.m_Theme )
		{
		case LEVELTHEME__.Town:
			eType = DDOBJECT_TYPE__.IMP_;
			break;
			
		case LEVELTHEME__.Forest:
			eType = DDOBJECT_TYPE__.BOXERBEE_;
			break;
			
		case LEVELTHEME__.Catacomb:
			eType = DDOBJECT_TYPE__.BAT_;
			break;
		}
		
		// The familiar is placed at m_vSpawnOffset relative to the mage and told to orbit it.
		DDObject oObj = DDObjectSpawner.PlaceObject( eType, m_Entity.transform, m_vSpawnOffset, VIEWMODE__.SIDE_ );
		(oObj as Familiar).SetActType( FAMILIAR_ACT_TYPE_.ORBIT_, m_Entity );

        m_iSpawnCount++;
    }

    public void EndSpawn()
    {
        if (m_iSpawnCount >= m_iNumberOfSpawnImp)
        {
            m_Entity.GetFSM().ChangeState( DARKMAGESTATE_.IDLE_ );
        }
    }
}


[System.Serializable]
public class StateDarkMage_Cast_Horizontal : IState<DarkMage, DARKMAGESTATE_>
{
    public StateDarkMage_Cast_Horizontal() { }

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.CAST_HORIZONTAL_; }
    }

    [NonSerialized]
    public float m_fCastingTime = 0.5f;

    // 이펙트.
    public string m_strExplosiveEffName;
    public string m_strFireballEffName;

    private bool m_bFire = false;
    private DDEffectCaller m_FireballEffCaller = new DDEffectCaller();
    private DDEffectCaller m_ExplosiveEffCaller = new DDEffectCaller();


	protected override void OnRegisterEntity()
	{
		m_FireballEffCaller.InitEffectCaller( m_strFireballEffName, EFFECTCALLTYPE_.ATTACH_, (Transform)null );
		m_ExplosiveEffCaller.InitEffectCaller( m_strExplosiveEffName, EFFECTCALLTYPE_.ROOT_, (Transform)null );
	}

	public override void OnDestroyEntity()
	{
		base.OnDestroyEntity();

		if( m_FireballEffCaller != null )
		{
			m_FireballEffCaller.UnloadEffect();
		}

		if( m_ExplosiveEffCaller != null )
		{
			m_ExplosiveEffCaller.UnloadEffect();
		}
	}

    public override void BeginState()
    {
        m_bFire = false;

        // The whole attack runs as a coroutine; State is empty and the coroutine itself moves to
        // IDLE_ at the end.
        m_Entity.StartCoroutine(_ProcessFire());
    }

    /// <summary>
    /// Timeline: Summon with the fireball attached to the attack point, wait m_fCastingTime (0.5
    /// s), Attack1, wait 0.33 s, release the firewall, then wait one Attack1 length. With a 1 s
    /// clip IDLE_ comes about 1.83 s after BeginState.
    /// </summary>
    private IEnumerator _ProcessFire()
    {
        m_Entity.animation.CrossFade("Summon", 0.2f);
		m_FireballEffCaller.Play( m_Entity.m_AttackEffPoint );

        yield return new WaitForSeconds(m_fCastingTime);

        m_Entity.animation.CrossFade("Attack1", 0.1f);

        yield return new WaitForSeconds(0.33f);

        DarkMage_FireWall firewall = m_FireballEffCaller.GetEffect().GetComponent<DarkMage_FireWall>();
        firewall.Fire(m_Entity, m_ExplosiveEffCaller);

        Vector3 vPos = firewall.transform.position;
        // Only x is replaced, lining the wall up with the party horizontally while y and z stay
        // where the effect was.
        vPos.x = DDPartySystem.system.transform.position.x;
        firewall.transform.position = vPos;

        m_bFire = true;

        yield return new WaitForSeconds(m_Entity.animation["Attack1"].length);

        m_Entity.GetFSM().ChangeState( DARKMAGESTATE_.IDLE_ );
    }


    public override void State()
    {

    }

    public override void EndState()
    {
        // Before release the fireball effect is stopped; after release the firewall has taken it,
        // so it is left alone.
        if (m_bFire == false)
        {
            if (m_FireballEffCaller.GetEffect() != null)
				m_FireballEffCaller.Stop();
        }

        m_Entity.StopAllCoroutines();
    }
}

/// <summary>
/// 강제로 도망치는 모션.
/// 원격 조작 필수.
/// </summary>
public class StateDarkMage_Escape : IState<DarkMage, DARKMAGESTATE_>
{
    public StateDarkMage_Escape() { }

    public override DARKMAGESTATE_ StateID
    {
        get { return DARKMAGESTATE_.ESCAPE_; }
    }

    public override void BeginState()
    {
        m_Entity.SetSuperArmor( true );

        // Playing at speed -1 from the clip's end runs Appear backwards to its start.
        m_Entity.animation["Appear"].speed = -1.0f;
        m_Entity.animation["Appear"].time = m_Entity.animation["Appear"].length;
        m_Entity.animation.Play("Appear");

        m_Entity.StartCoroutine(_Escape_Deactive());
    }

    private IEnumerator _Escape_Deactive()
    {
        // Familiars are removed one second in, and the remaining wait makes ForceDeactive land
        // when the reversed clip ends; with a 2.5 s clip that is at 2.5 s.
        yield return new WaitForSeconds(1.0f);

        m_Entity.DeadOrbitFam();

        yield return new WaitForSeconds(m_Entity.animation["Appear"].length - 1.0f);

        m_Entity.ForceDeactive();
    }
}
