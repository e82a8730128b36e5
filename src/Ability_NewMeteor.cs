/*
 * Weapon skill that drops a series of meteor bullets above the party after a charge wait.
 * _OnActionSkill plays the cast effect and animation, starts _ProcessFire, and sets the fire delay
 * from the SkillDelay stat. _ProcessFire waits m_fChargeTime, stops the cast effect, then calls
 * Fire m_iNumberOfFire times, spaced by that delay on an unscaled timer. Fire plays the hit
 * animation, muzzle effect and sound, places the meteor effect at the party position plus offsets,
 * and sets the DDPlayerBullet on that effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability_NewMeteor : Ability_WeaponSkill
{

	public AudioClip m_ShotSnd;

	public string	m_strCastEffName = "Ef_MagicSummon";
	/// <summary>
	/// The cast, meteor and muzzle callers are created with the object and initialised in
	/// InitAbility.
	/// </summary>
	DDEffectCaller m_CastEffCaller = new DDEffectCaller();	// 함수가 불러진지 일정시간 이후 자동으로 지워지는 이펙트 클래스.

	public string m_strMeteorEffName = "Ef_Meteor";
	DDEffectCaller m_MeteorEffCaller = new DDEffectCaller();

	public string m_strMuzzleEffName = "Ef_ShotFire";
	DDEffectCaller m_MuzzleEffCaller = new DDEffectCaller();

	public int m_iNumberOfFire = 3;
	public float m_fFireDelay = 0.2f;

	public Vector3 m_vMeteorOffset = new Vector3(0,5,0);

	public float m_fXOffset = 1.0f;

	public float m_fChargeTime = 2.0f;
	
	public override void InitAbility()
	{
		base.InitAbility();
		m_CastEffCaller.InitEffectCaller( m_strCastEffName, EFFECTCALLTYPE_.ATTACH_,null );
		m_MeteorEffCaller.InitEffectCaller( m_strMeteorEffName, EFFECTCALLTYPE_.ROOT_,null );
		m_MuzzleEffCaller.InitEffectCaller( m_strMuzzleEffName, EFFECTCALLTYPE_.ATTACH_,null );
	}

	protected override void _OnBeginSkill()
	{
		//캐스팅 시작한다 idle 모션. 찰 0.6초.
		m_Player.animation.Play( "Foward_Run" );
	}

	protected override void _OnActionSkill()
	{
		m_CastEffCaller.Play( m_Player.transform );
		m_Player.animation.Play("com_greatsuccess");
		StartCoroutine( _ProcessFire() );
		//마법사 액션시작. 찰 0.3초(act1 내용)
		float fFireDelay = m_Player.m_CharacterInfo.stats.GetStat( DDSTAT_.SkillDelay);
		
		// The coroutine started above yields on its charge wait before reading m_fFireDelay, so
		// the value set here is in place when it is read. A stat of 0 falls back to 0.2 s;
		// otherwise milliseconds become seconds, for example 300 becomes 0.3 s.
		if( fFireDelay == 0 )
		{
			m_fFireDelay = 0.2f;
		}
		else
		{
			m_fFireDelay = fFireDelay / 1000.0f ;
		}
	}


	protected override void UpdateSkillAction()
	{
	}



	protected override void _OnEndSkill()
	{
		
	}

	// 찰때까지 기다려야됌.
	IEnumerator _ProcessFire()
	{
		// WaitForSeconds runs on scaled time, unlike the unscaled timer that spaces the shots.
		yield return new WaitForSeconds( m_fChargeTime );

		m_CastEffCaller.Stop();

		//유니크 공격 시작.Meteor
		int iCount = 0;
		Vector3 vOffset = Vector3.zero;

		VIEWMODE__ viewMode =  ViewModeManager.GetManager().GetCurrentViewMode();
		bool bForward = (viewMode ==VIEWMODE__.FOWARD_ );
		bool bBoss = (viewMode ==VIEWMODE__.BOSS_ );
		float fDTime = 0.0f;
		while( iCount < m_iNumberOfFire )
		{
			
			if( !TimeController.isPause )
				fDTime += Time.unscaledDeltaTime;
			// Even the first meteor waits one full delay after the charge ends.
			if( fDTime > m_fFireDelay  )
			{
				iCount++;
				// In forward and boss views the first three meteors go to the centre, then left,
				// then right. In side and helical views the offset stays zero.
				if( bForward || bBoss )
				switch( iCount )
				{
				case 1: vOffset.x = 0; break; 
				case 2: vOffset.x = -m_fXOffset; break; 
				case 3: vOffset.x = m_fXOffset; break; 
				}

				// Example: with m_fXOffset 1, forward view places them at x 0, -0.5 and 0.5.
				if( bForward )
				{
					//옆으로 붙는것 처럼 보이도록 .
					vOffset*=0.5f;
				}
				Fire( vOffset );
				fDTime = 0.0f ;
			}
			yield return null;
		}
	}

	protected override void OnWeaponSkillEnd()
	{
		//마무리.
		m_Player.animation.CrossFadeQueued("Foward_Run",0.2f);
	}


	public void Fire( Vector3 vOffset )
	{
		//총알은 땅에 무긴다. raycast로 맞추지 않는다. 1.3초후 사라짐.
		//애니 hit. 0.3초.
		m_Player.animation["Hit"].time = 0;
		// The Hit clip is rewound just before this so every shot restarts it from the beginning.
		m_Player.animation.Play("Hit");
		m_Player.animation.CrossFadeQueued("Foward_Run",0.2f);//마법사 기본애니.
		//이펙트 재생.

		m_MuzzleEffCaller.Play(m_Player.m_MuzzleEffectPoint);
			
		

		SoundListener.Play2D( m_ShotSnd );//발사음.

		// The base position is the party system's transform. In helical view its x is replaced by
		// the chase node's x.
		Vector3 vPosition =  DDPartySystem.system.transform.position;
		if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ )
		{
			// In the helical view the x position follows the chase node.
			vPosition.x = ChaseXZNode.GetChaseNode().transform.position.x;		// 나선일때 주인공의 x 보다 카메라 X 기준으로 작용하기 때문에.
		}
		// Example: the default m_vMeteorOffset (0,5,0) plus the left offset (-1,0,0) places the
		// meteor 5 units up and 1 unit left.
		vPosition += m_vMeteorOffset + vOffset;
		m_MeteorEffCaller.Play(vPosition);

		// The bullet is taken from the effect instance just placed, so its damage comes from the
		// SkillAttack stat and it does not add to the skill gauge.
		DDPlayerBullet playerBullet = m_MeteorEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		playerBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		playerBullet.m_bAddSkillGage = false;
		playerBullet.m_Player = m_Player;
		playerBullet.UpdateAttackData();
		playerBullet.m_bCharacterSkill = false;
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();
		if( m_CastEffCaller != null )
		{
			m_CastEffCaller.UnloadEffect();
		}
		if( m_MeteorEffCaller != null )
		{
			m_MeteorEffCaller.UnloadEffect();
		}
		if( m_MuzzleEffCaller != null )
		{
			m_MuzzleEffCaller.UnloadEffect();
		}
	}

}
