/*
 * Runs a character's ranged attack, driven by animation events. _OnEvent0 through _OnEvent4 decide
 * when a shot is due, and _ShootBullet routes it by view mode to the forward or side handler. That
 * handler plays the animation and sound, then starts a coroutine that spawns projectiles after an
 * optional motion delay. Projectiles are effect instances replayed through DDEffectCaller objects
 * when m_bIsBulletEffect is set; otherwise they are pooled objects placed by DDObjectSpawner, with
 * counts and angles set by the multiple-shot flags. InitAbility must run first so the effect
 * callers are loaded, and OnDestroy unloads them.
 */
using System;
using UnityEngine;
using System.Collections;

public class Ability_RangeAttack : DDAbility
{
	/// <summary>
	/// Effect names loaded in InitAbility only when m_bIsBulletEffect is true. Left and right are
	/// used in forward and boss views, and the side one in side and helical views.
	/// </summary>
	public string		m_strLeftRangeAttackEffectName = "Ef_Slash1Skill";
	public string		m_strRightRangeAttackEffectName = "Ef_Slash2Skill";
	public string		m_strSideRangeAttackEffectName = "Ef_Slash3Skill";

	/// <summary>
	/// Each caller is replayed for every shot; right after Play, GetEffect is called to configure
	/// that shot's DDPlayerBullet.
	/// </summary>
	DDEffectCaller		m_LeftAttackRangeEffect = new DDEffectCaller();
	DDEffectCaller		m_RightAttackRangeEffect = new DDEffectCaller();
	DDEffectCaller		m_SideRangeAttackEffect = new DDEffectCaller();

	/// <summary>
	/// Pooled type spawned on the non-effect path for ordinary shots; dash shots use
	/// m_DashAttackBulletType instead.
	/// </summary>
	public DDOBJECT_TYPE__		m_BulletObjectType;

	/// <summary>
	/// Selects the firing path: true plays effect callers, false spawns pooled bullets and honours
	/// m_bMultipleShot and m_bDoubleShot.
	/// </summary>
	public bool			m_bIsBulletEffect = true;

	public string		m_strSideFallAniName = "Side_Fall";
	// 正面攻擊
	public string		m_strLeftAttackAniName = "Melee2";
	/// <summary>
	/// In forward views the Left pair plays when bIsSideDirRight is true and the Right pair
	/// otherwise; each End clip is queued to follow its attack clip.
	/// </summary>
	public string		m_strRightAttackAniName = "Melee1";
	public string		m_strLeftAttackEndAniName = "Foward_Left";
	public string		m_strRightAttackEndAniName = "Foward_Right";

	// 側面攻擊
	public string		m_strRangeAttackAniName = "Melee4";

	/// <summary>
	/// Played with SoundListener.Play2D at the start of every forward or side shot; null means no
	/// sound.
	/// </summary>
	public AudioClip	m_RangeAttackSnd;

	/// <summary>
	/// Added to the player position for effect shots, and passed as the spawn offset for pooled
	/// bullets.
	/// </summary>
	public Vector3		m_vOffset = new Vector3(0, 0.55f, 0);

	/// <summary>
	/// Base pause in seconds between shots when m_bUseShootDelay is set; the real pause is this
	/// times m_Player.fireRate, so 1.0 with fireRate 0.5 fires every 0.5 seconds.
	/// </summary>
	public float		m_fShootDelay = 1.0f;
	
	/// <summary>
	/// False spawns one pooled bullet per volley; true spawns two if m_bDoubleShot is set and three
	/// otherwise.
	/// </summary>
	public bool			m_bMultipleShot;
	
	public bool			m_bDoubleShot;
	/// <summary>
	/// Forward spread in degrees. Double shot turns its bullets by −7.5 and +7.5 when this is 15,
	/// while triple shot fires straight, +15 and −15.
	/// </summary>
	public float		m_fMultipleShot_Angle = 15.0f;

	/// <summary>
	/// When left empty no muzzle caller is created, so m_MuzzleEffCaller stays null and both fire
	/// coroutines skip the muzzle effect.
	/// </summary>
	public string		m_strMuzzleEffName = string.Empty;
	DDEffectCaller		m_MuzzleEffCaller;
	
	/// <summary>
	/// True paces shots with m_fShootTime; false lets every event fire at once, subject only to the
	/// skill gage cost.
	/// </summary>
	public bool			m_bUseShootDelay = true;
	
	public bool			m_bAddSkillGage;
	
	/// <summary>
	/// Time accumulated since the last shot; shared by _OnEvent0, _OnEvent1 and _OnEvent2, so every
	/// one of them advances the same timer.
	/// </summary>
	float				m_fShootTime;
	
	/// <summary>
	/// Checked only when m_bUseShootDelay is false; zero skips the check entirely.
	/// </summary>
	public int			m_iSkillGageCost;

	/// <summary>
	/// Volleys per trigger, m_fShootTerm seconds apart: 3 and 0.3 fire at 0, 0.3 and 0.6 seconds.
	/// </summary>
	public int			m_iShootCount = 1;
	public float		m_fShootTerm = 0.3f;
	
	/// <summary>
	/// Wait between starting the attack animation and spawning projectiles; zero skips the wait.
	/// </summary>
	public float		m_fShootMotionDelay = 0.0f;

	/// <summary>
	/// Stored on main bullets only; sub-effect bullets take m_fSubDamageRate.
	/// </summary>
	public float		m_fDamageRate = 1.0f;
	
	/// <summary>
	/// Built in InitAbility around m_qtHelicalRotAxis and applied to the second and third pooled
	/// bullets of helical double and triple shots.
	/// </summary>
	Quaternion			m_qtHelicalMultipleShotRotate;
	Quaternion			m_qtHelicalMultipleShotRotate2;
	/// <summary>
	/// Euler angles of a fixed rotation around Vector3.forward, reused as the rotation axis for
	/// every helical spread.
	/// </summary>
	readonly Vector3	m_qtHelicalRotAxis = Quaternion.AngleAxis(-260, Vector3.forward).eulerAngles;
	
	public override void InitAbility()
	{
		base.InitAbility();
		
		// Built here because a field initialiser cannot read another instance field such as
		// m_qtHelicalRotAxis.
		m_qtHelicalMultipleShotRotate = Quaternion.AngleAxis(-12, m_qtHelicalRotAxis);
		m_qtHelicalMultipleShotRotate2 = Quaternion.AngleAxis(-24, m_qtHelicalRotAxis);

		if (m_bIsBulletEffect)
		{
			// ROOT_ callers are placed explicitly at each Play call; the offset is set once here
			// and used for every shot.
			m_LeftAttackRangeEffect.InitEffectCaller(m_strLeftRangeAttackEffectName, EFFECTCALLTYPE_.ROOT_, null, false);
			m_RightAttackRangeEffect.InitEffectCaller(m_strRightRangeAttackEffectName, EFFECTCALLTYPE_.ROOT_, null, false);

			m_LeftAttackRangeEffect.SetOffset(m_vOffset);
			m_RightAttackRangeEffect.SetOffset(m_vOffset);
			
			// 側面攻擊
			m_SideRangeAttackEffect.InitEffectCaller(m_strSideRangeAttackEffectName, EFFECTCALLTYPE_.ROOT_, null, false);
			m_SideRangeAttackEffect.SetOffset(m_vOffset);
			
			// special
			m_DashAttackEffCaller.InitEffectCaller(m_strDashAttackEffName, EFFECTCALLTYPE_.ROOT_, null);
			m_SideDashAttackEffCaller.InitEffectCaller(m_strSideDashAttackEffName, EFFECTCALLTYPE_.ROOT_, null);
			
		}

		// muzzle effect
		if (m_strMuzzleEffName != string.Empty)
		{
			m_MuzzleEffCaller = new DDEffectCaller();
			
			m_MuzzleEffCaller.InitEffectCaller(m_strMuzzleEffName, EFFECTCALLTYPE_.ATTACH_, null);
		}
		
		// sub effect
		if (m_bSubDashShootEff)
		{
			m_SubDashEffCaller.InitEffectCaller(m_strSubDashEffCaller, EFFECTCALLTYPE_.ROOT_, null);
		}
	}

	/// <summary>
	/// Fires one ordinary, non-dash sequence when animation state control is active and the player
	/// is alive, gated by the timer or the gage.
	/// </summary>
	protected override void _OnEvent0()
	{
		if (!DDPartySystem.system.bIsStateControlAnimation)
		{
			return;
		}
		
		if (m_Player.isDead)
		{
			return;
		}
		
		if (m_bUseShootDelay)
		{
			// Example with delay 1.0, fireRate 1 and frames of 0.4 s: the timer reads 0.4, 0.8,
			// then 1.2, which fires, and 1.2 % 1.0 leaves 0.2. The surplus is carried over, so
			// pacing stays steady, but whole extra intervals from a long frame are dropped.
			m_fShootTime += Time.deltaTime;
			if (m_fShootTime < m_fShootDelay * m_Player.fireRate)
			{
				return;
			}
			
			m_fShootTime %= (m_fShootDelay * m_Player.fireRate);
		}
		else
		{
			// A cost of zero fires freely; a failed gage check skips this shot.
			if (m_iSkillGageCost != 0 && !m_Player.CheckUseSkillGage(m_iSkillGageCost))
			{
				return;
			}
		}

		// A coroutine lets the m_iShootCount volleys spread over time instead of landing in one
		// frame.
		StartCoroutine(_ProcessShoot(false));
	}

	/// <summary>
	/// Checks for death before each volley, so a death mid-sequence cancels the rest. It also waits
	/// m_fShootTerm after the last volley before it finishes.
	/// </summary>
	System.Collections.IEnumerator _ProcessShoot(bool bDashSkill)
	{
		int iShootCount = 0;
		while (iShootCount < m_iShootCount)
		{
			if (m_Player.isDead)
			{
				yield break;
			}

			_ShootBullet(bDashSkill);
			iShootCount++;
			yield return new WaitForSeconds(m_fShootTerm);
		}
	}
	
	void _ShootBullet(bool bDashSkill)
	{
		// Only these four view modes fire; any other mode produces no shot.
		switch (ViewModeManager.GetManager().GetCurrentViewMode())
		{
		case VIEWMODE__.FOWARD_:
		case VIEWMODE__.BOSS_:
			_ForwardShoot(bDashSkill);
			break;
		case VIEWMODE__.SIDE_:
		case VIEWMODE__.HELICAL_:
			_SideShoot(bDashSkill);
			break;
		}
	}

	// 正視圖
	void _ForwardShoot(bool bDashSkill)
	{
		// Re-checked here because the dash events reach _ShootBullet without testing the party
		// system themselves.
		if (DDPartySystem.system == null)
		{
			return;
		}
		
		if (!DDPartySystem.system.bIsStateControlAnimation)
		{
			return;
		}
		
		if (DDPartySystem.system.bIsSideDirRight)
		{
			print(m_Player.name);
			// Stopping first restarts the attack clip on every shot, even during a running attack.
			m_Player.animation.Stop();
			m_Player.animation.CrossFade(m_strLeftAttackAniName, 0.1f);
			m_Player.animation.CrossFadeQueued(m_strLeftAttackEndAniName, 0.2f);
		}
		else
		{
			print(m_Player.name);
			m_Player.animation.Stop();
			m_Player.animation.CrossFade(m_strRightAttackAniName, 0.1f);
			m_Player.animation.CrossFadeQueued(m_strRightAttackEndAniName, 0.2f);
		}
		
		if (m_RangeAttackSnd != null)
		{
			SoundListener.Play2D(m_RangeAttackSnd);
		}
		// Projectiles come from a coroutine so m_fShootMotionDelay can line them up with the
		// animation.
		StartCoroutine(_FireBulletForward(bDashSkill, m_fShootMotionDelay));
	}
	
	System.Collections.IEnumerator _FireBulletForward(bool bDashSkill, float fDelay)
	{
		// A zero delay spawns in the same frame as the animation change.
		if (fDelay != 0)
		{
			yield return new WaitForSeconds(fDelay);
		}

		if (DDPartySystem.FSM == null)
		{
			yield return null;
		}
		
		if (m_MuzzleEffCaller != null)
		{
			// Plays on the player's muzzle point, so the effect follows the muzzle rather than the
			// spawn offset.
			m_MuzzleEffCaller.Play(m_Player.m_MuzzleEffectPoint);
		}

		// Fellow characters fire without raising the party RANGEATTACK_ event.
		if (!m_Player.fellowCharacter)
		{
			DDPartySystem.LaunchEvent(ABILITY_EVENT_.RANGEATTACK_);
		}
		
		if (m_bIsBulletEffect)
		{
			if (!bDashSkill)
			{
				// Matches _ForwardShoot's choice: bIsSideDirRight pairs the left animation with
				// the left effect, and the opposite direction pairs right with right.
				if (!DDPartySystem.system.bIsSideDirRight)
				{
					m_RightAttackRangeEffect.Play(m_Player.transform.position + m_vOffset);
					
					// The effect prefab must carry a DDPlayerBullet; damage, rate, owner and flags
					// are set before UpdateAttackData reads them.
					DDPlayerBullet thebullet = m_RightAttackRangeEffect.GetEffect().GetComponent<DDPlayerBullet>();
					thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
					thebullet.m_fDamageRate = m_fDamageRate;
					thebullet.m_bAddSkillGage = m_bAddSkillGage;
					thebullet.m_Player = m_Player;
					thebullet.m_bCharacterSkill = true;
					thebullet.UpdateAttackData();
				}
				else
				{
					m_LeftAttackRangeEffect.Play(m_Player.transform.position + m_vOffset);
					
					DDPlayerBullet thebullet = m_LeftAttackRangeEffect.GetEffect().GetComponent<DDPlayerBullet>();
					thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
					thebullet.m_fDamageRate = m_fDamageRate;
					thebullet.m_bAddSkillGage = m_bAddSkillGage;
					thebullet.m_Player = m_Player;
					thebullet.m_bCharacterSkill = true;
					thebullet.UpdateAttackData();
				}
				
				// Ordinary effect shots add the mirrored sub-effect pair only when this flag is
				// set.
				if (m_bSubDashEff_UseNormalShoot)
				{
					_ShootSubDashShootEff();
				}
			}
			else
			{
				// In random-shot mode a dash fires only randomised sub-effects, and the main dash
				// effect is left out.
				if(!m_bSubDashEff_RandomShot)
				{
					m_DashAttackEffCaller.Play(m_Player.transform.position + m_vOffset);
					
					DDPlayerBullet thebullet = m_DashAttackEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
					thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
					thebullet.m_fDamageRate = m_fDamageRate;
					thebullet.m_bAddSkillGage = m_bAddSkillGage;
					thebullet.m_Player = m_Player;
					thebullet.m_bCharacterSkill = true;
					thebullet.UpdateAttackData();
				}

				if (m_bSubDashShootEff)
				{
					if (m_bSubDashEff_RandomShot)
					{
						_ShootRandomDashSubShoot();
					}
					else
					{
						_ShootSubDashShootEff();
					}
				}
			}
		}
		else
		{
			// The pooled path uses the dash bullet type for dash shots and the ordinary type
			// otherwise.
			DDOBJECT_TYPE__ objType = (bDashSkill ? m_DashAttackBulletType : m_BulletObjectType);
			
			if (!m_bMultipleShot)
			{
				// Spawned at the player transform with the offset and tagged with the current FSM
				// state flag, then cast to DDPlayerBullet for setup.
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.UpdateAttackData();
				pb.m_bCharacterSkill = false;

				if (m_bSubDashEff_RandomShot)
				{
					// The random-shot flag also scatters the single pooled bullet: with an angle
					// of 90 the yaw falls between −45 and +45.
					pb.RotateDir(Quaternion.Euler(0, UnityEngine.Random.Range(-m_fRandomSubShootAngle * 0.5f, m_fRandomSubShootAngle * 0.5f), 0));
				}
			}
			else if (m_bDoubleShot)
			{
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				// Double shot: two bullets, yawed half the spread to each side.
				pb.RotateDir(Quaternion.Euler(0, -m_fMultipleShot_Angle * 0.5f, 0));
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();

				pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.RotateDir(Quaternion.Euler(0, m_fMultipleShot_Angle * 0.5f, 0));
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();
			}
			else
			{
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();

				pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();
				// Triple shot: the first bullet flies straight, the second turns +angle and the
				// third −angle.
				pb.RotateDir(Quaternion.Euler(0, m_fMultipleShot_Angle, 0));

				pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.UpdateAttackData();
				pb.m_bCharacterSkill = false;
				pb.RotateDir(Quaternion.Euler(0, -m_fMultipleShot_Angle, 0));
			}
		}
	}

	void _ShootSubDashShootEff()
	{
		// Fires two sub-effect bullets from the same caller, yawed −m_fSubDashShootAngle and
		// +m_fSubDashShootAngle; the default of 10 gives −10 and +10.
		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		
		DDPlayerBullet thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		thebullet.RotateDir(Quaternion.Euler(0, -m_fSubDashShootAngle, 0));
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.m_bCharacterSkill = true;
		thebullet.UpdateAttackData();
			
		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		thebullet.RotateDir(Quaternion.Euler(0, m_fSubDashShootAngle, 0));
		thebullet.m_bCharacterSkill = true;
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.UpdateAttackData();
	}

	// 側面射擊
	void _ShootSubDashShootEff_Side()
	{
		// The first side sub-effect bullet keeps the caller's direction; only the second is turned
		// below.
		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		DDPlayerBullet thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.UpdateAttackData();

		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.m_bCharacterSkill = m_Player != null;
		thebullet.UpdateAttackData();

		// Helical view turns the second bullet by a random angle about the helical axis, between 0
		// and −20 with the default of 10. Other views pitch it by minus half the angle (−5).
		if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
		{
			thebullet.RotateDir(Quaternion.AngleAxis(UnityEngine.Random.Range(0, -m_fSubDashShootAngle * 2), m_qtHelicalRotAxis));
		}
		else
		{
			thebullet.RotateDir(Quaternion.Euler(-m_fSubDashShootAngle * 0.5f, 0, 0));
		}
	}
	
	// 正視亂數射出子彈件
	void _ShootRandomDashSubShoot()
	{
		// A single sub-effect bullet with random yaw within ±half of m_fRandomSubShootAngle, so
		// ±45 with the default of 90.
		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		
		DDPlayerBullet thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		thebullet.RotateDir(Quaternion.Euler(0, UnityEngine.Random.Range(-m_fRandomSubShootAngle * 0.5f, m_fRandomSubShootAngle * 0.5f), 0));
		thebullet.m_bCharacterSkill = true;
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.UpdateAttackData();
	}
	
	// 側面亂數射出子彈件
	void _ShootRandomDashSubShootEff_Side()
	{
		m_SubDashEffCaller.Play(m_Player.transform.position + m_vSubDashEffOffset);
		DDPlayerBullet thebullet = m_SubDashEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
		thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
		thebullet.m_fDamageRate = m_fSubDamageRate;
		// Helical view picks an angle between 0 and −90 about the helical axis with the default;
		// other views pitch between −45 and 0.
		if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
		{
			thebullet.RotateDir(Quaternion.AngleAxis(UnityEngine.Random.Range(0, -m_fRandomSubShootAngle), m_qtHelicalRotAxis));
		}
		else
		{
			thebullet.RotateDir(Quaternion.Euler(UnityEngine.Random.Range(-m_fRandomSubShootAngle * 0.5f, 0), 0, 0));
		}
		thebullet.m_bAddSkillGage = m_bAddSkillGage;
		thebullet.m_Player = m_Player;
		thebullet.m_bCharacterSkill = true;
		thebullet.UpdateAttackData();
	}
	
	void _SideShoot(bool bDashSkill)
	{
		// Repeats the guards of _ForwardShoot for the same reason: the dash events call in without
		// them.
		if (DDPartySystem.system == null)
		{
			return;
		}
		
		if (!DDPartySystem.system.bIsStateControlAnimation)
		{
			return;
		}
		
		// Unlike the forward view, the current clip is crossfaded without Stop.
		m_Player.animation.CrossFade(m_strRangeAttackAniName, 0.1f);
		
		VIEWMODE__	eMode = ViewModeManager.GetManager().GetCurrentViewMode();
		bool		bFall = false;
		// The fall flag is read from the state object of the active view; only side and helical
		// reach this method.
		switch (eMode)
		{
		case VIEWMODE__.HELICAL_:
			bFall = DDPartySystem.system.m_State_Helical.m_bFall;
			break;
		case VIEWMODE__.SIDE_:
			bFall = DDPartySystem.system.m_State_Side.m_bFall;
			break;
		}
		
		// While falling, no run clip is queued after the attack.
		if (!bFall)
		{
			m_Player.animation.CrossFadeQueued("Foward_Run", 0.1f);
		}
		
		if (m_RangeAttackSnd != null)
		{
			SoundListener.Play2D(m_RangeAttackSnd);
		}
		
		StartCoroutine(_FireBullet_Side(bDashSkill, m_fShootMotionDelay));
	}
	
	/// <summary>
	/// Side counterpart of _FireBulletForward. It uses one side effect whatever the facing, and
	/// spreads pooled bullets by speed or helical rotation instead of yaw.
	/// </summary>
	System.Collections.IEnumerator _FireBullet_Side(bool bDashSkill, float fDelay)
	{
		if (fDelay != 0)
		{
			yield return new WaitForSeconds(fDelay);
		}
		
		if (m_MuzzleEffCaller != null)
		{
			m_MuzzleEffCaller.Play(m_Player.m_MuzzleEffectPoint);
		}

		if (!m_Player.fellowCharacter)
		{
			DDPartySystem.LaunchEvent(ABILITY_EVENT_.RANGEATTACK_);
		}
		
		if (m_bIsBulletEffect)
		{
			if (!bDashSkill)
			{
				// One side effect covers both facings.
				m_SideRangeAttackEffect.Play(m_Player.transform.position + m_vOffset);
				DDPlayerBullet thebullet = m_SideRangeAttackEffect.GetEffect().GetComponent<DDPlayerBullet>();
				thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				thebullet.m_fDamageRate = m_fDamageRate;
				thebullet.m_bAddSkillGage = m_bAddSkillGage;
				thebullet.m_Player = m_Player;
				thebullet.UpdateAttackData();
				thebullet.m_bCharacterSkill = false;
				
				if (m_bSubDashEff_UseNormalShoot)
				{
					_ShootSubDashShootEff_Side();
				}
			}
			else
			{
				if(!m_bSubDashEff_RandomShot)
				{
					m_SideDashAttackEffCaller.Play(m_Player.transform.position + m_vOffset);
					
					DDPlayerBullet thebullet = m_SideDashAttackEffCaller.GetEffect().GetComponent<DDPlayerBullet>();
					thebullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
					thebullet.m_fDamageRate = m_fDamageRate;
					thebullet.m_bAddSkillGage = m_bAddSkillGage;
					thebullet.m_Player = m_Player;
					thebullet.m_bCharacterSkill = true;
					thebullet.UpdateAttackData();
				}
				
				if (m_bSubDashShootEff)
				{
					if (m_bSubDashEff_RandomShot)
					{
						_ShootRandomDashSubShootEff_Side();
					}
					else
					{
						_ShootSubDashShootEff_Side();
					}
				}
			}
		}
		else
		{
			DDOBJECT_TYPE__ objType = (bDashSkill ? m_DashAttackBulletType : m_BulletObjectType);

			if (!m_bMultipleShot)
			{
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();

				// With the random-shot flag, non-helical views pitch the bullet between 0 and −45
				// (angle 90); helical views rotate it by the same range about the helical axis.
				if (m_bSubDashEff_RandomShot)
				{
					if (ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)
					{
						pb.RotateDir(Quaternion.Euler(UnityEngine.Random.Range(0, -m_fRandomSubShootAngle * 0.5f), 0, 0));
					}
					else
					{
						pb.RotateDir(Quaternion.AngleAxis(UnityEngine.Random.Range(0, -m_fRandomSubShootAngle * 0.5f), m_qtHelicalRotAxis));
					}
				}
			}
			else if (m_bDoubleShot)
			{
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();

                // 雙發子彈實作；2D 需調整第二發的初速
                if (ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)
                {
                    // In 2D the second bullet takes the first one's direction with 1.5 more speed:
                    // a first force of magnitude 10 gives 11.5. The two travel one line at
                    // different speeds instead of fanning out.
                    Vector3 vForce = pb.GetBulletForce();
                    float fSpeed = vForce.magnitude;
                    Vector3 vDir = vForce.normalized;

                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    pb.SetForce(vDir * (fSpeed + 1.5f));
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();
                }
                else
                {
                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    // Helical double shot turns the second bullet by the rotation precomputed in
                    // InitAbility.
                    pb.RotateDir(m_qtHelicalMultipleShotRotate);
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();
                }
			}
			else
			{
				DDPlayerBullet pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
				pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
				pb.m_fDamageRate = m_fDamageRate;
				pb.m_bAddSkillGage = m_bAddSkillGage;
				pb.m_Player = m_Player;
				pb.m_bCharacterSkill = false;
				pb.UpdateAttackData();

                // 3發子彈實作；2D 需調整第二發、第三發的初速
                if (ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.HELICAL_)
                {
                    // 2D triple shot: same direction at speeds fSpeed, fSpeed − 1.5 and fSpeed +
                    // 1.5, so 10, 8.5 and 11.5.
                    Vector3 vForce = pb.GetBulletForce();
                    float fSpeed = vForce.magnitude;
                    Vector3 vDir = vForce.normalized;

                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    pb.SetForce(vDir * (fSpeed - 1.5f));
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();

                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    pb.SetForce(vDir * (fSpeed + 1.5f));
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();
                }
                else
                {
                    // Helical triple shot: straight, then the two precomputed rotations.
                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    pb.RotateDir(m_qtHelicalMultipleShotRotate);
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();

                    pb = DDObjectSpawner.PlaceObject(objType, m_Player.transform, m_vOffset, DDPartySystem.FSM.currentStateFlag) as DDPlayerBullet;
                    pb.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
                    pb.m_fDamageRate = m_fDamageRate;
                    pb.m_bAddSkillGage = m_bAddSkillGage;
                    pb.RotateDir(m_qtHelicalMultipleShotRotate2);
                    pb.m_Player = m_Player;
                    pb.m_bCharacterSkill = false;
                    pb.UpdateAttackData();                
                }

			}
		}
	}

	/// <summary>
	/// Same gating as _OnEvent0 but tests death first; because it shares m_fShootTime, alternating
	/// events still keep one shot interval.
	/// </summary>
	protected override void _OnEvent1()
	{
		if (m_Player.isDead)
		{
			return;
		}
		
		if (!DDPartySystem.system.bIsStateControlAnimation)
		{
			return;
		}
		
		if (m_bUseShootDelay)
		{
			m_fShootTime += Time.deltaTime;
			if (m_fShootTime < m_fShootDelay * m_Player.fireRate)
			{
				return;
			}
			
			m_fShootTime %= (m_fShootDelay * m_Player.fireRate);
		}
		else
		{
			if (m_iSkillGageCost != 0 && !m_Player.CheckUseSkillGage(m_iSkillGageCost))
			{
				return;
			}
		}
		
		StartCoroutine(_ProcessShoot(false));
	}

	/// <summary>
	/// Event 2 fires exactly as event 1.
	/// </summary>
	protected override void _OnEvent2()
	{
		_OnEvent1();
	}
	
	// special
	public float		m_fOnDashFireTime = 0.3f;
	/// <summary>
	/// Decides whether shots during and at the end of a dash use the dash effects and dash bullet
	/// type.
	/// </summary>
	public bool			m_bUseSpecialDashShoot;
	public string		m_strDashAttackEffName;
	public string		m_strSideDashAttackEffName;
	/// <summary>
	/// Loaded in InitAbility only on the effect path and played only for dash shots.
	/// </summary>
	DDEffectCaller		m_DashAttackEffCaller = new DDEffectCaller();
	DDEffectCaller		m_SideDashAttackEffCaller = new DDEffectCaller();
	/// <summary>
	/// Timer for _OnEvent3, kept apart from m_fShootTime so dash fire and ordinary fire pace
	/// independently.
	/// </summary>
	float				m_fDashFireDTime = 0;
	
	public bool			m_bSubDashShootEff;
	public string		m_strSubDashEffCaller = string.Empty;
	DDEffectCaller		m_SubDashEffCaller = new DDEffectCaller();
	/// <summary>
	/// Forward sub shots yaw ± this angle. Side sub shots pitch by half of it, or rotate up to
	/// twice it in helical view.
	/// </summary>
	public float		m_fSubDashShootAngle = 10;
	public float		m_fSubDamageRate = 1;
	/// <summary>
	/// Adds sub-effect bullets to ordinary, non-dash effect shots.
	/// </summary>
	public bool			m_bSubDashEff_UseNormalShoot;
	/// <summary>
	/// On the effect path it swaps the main dash effect for one random sub shot; on the pooled path
	/// it scatters single bullets.
	/// </summary>
	public bool			m_bSubDashEff_RandomShot;
	public float		m_fRandomSubShootAngle = 90;

	public DDOBJECT_TYPE__	m_DashAttackBulletType;
	
	/// <summary>
	/// Lets the dash-end shot in _OnEvent4 fall back to an ordinary shot.
	/// </summary>
	public bool			m_bDashEnd_CancelSpecialDashShot;
	
	/// <summary>
	/// Spawn offset from the player position for every sub-effect bullet.
	/// </summary>
	public Vector3		m_vSubDashEffOffset;
	
	protected override void _OnEvent3()
	{
		// Fires every m_fOnDashFireTime seconds during a dash. Example with 0.3 and 0.16 s frames:
		// 0.16, then 0.32 fires and leaves 0.02. The test is strictly greater, so a timer of
		// exactly 0.3 waits a frame.
		m_fDashFireDTime += Time.deltaTime;
		if (m_fDashFireDTime > m_fOnDashFireTime)
		{
			m_fDashFireDTime %= m_fOnDashFireTime;
			// A single shot with no volley repeat; the view-mode handlers apply the state-control
			// guard.
			_ShootBullet(m_bUseSpecialDashShoot);
		}
	}

	protected override void _OnEvent4()
	{
		// One shot at dash end, special unless the cancel flag forces an ordinary shot.
		bool bUseSpecial = m_bUseSpecialDashShoot;

		if (m_bDashEnd_CancelSpecialDashShot)
		{
			bUseSpecial = false;
		}

		_ShootBullet(bUseSpecial);
	}

	/// <summary>
	/// Each caller is released here; the muzzle caller stays null when no muzzle name was set,
	/// hence the checks.
	/// </summary>
	void OnDestroy()
	{
		if (m_LeftAttackRangeEffect != null)
		{
			m_LeftAttackRangeEffect.UnloadEffect();
		}
		
		if (m_RightAttackRangeEffect != null)
		{
			m_RightAttackRangeEffect.UnloadEffect();
		}
		
		if (m_SideRangeAttackEffect != null)
		{
			m_SideRangeAttackEffect.UnloadEffect();
		}
		
		if (m_DashAttackEffCaller != null)
		{
			m_DashAttackEffCaller.UnloadEffect();
		}
		
		if (m_SideDashAttackEffCaller != null)
		{
			m_SideDashAttackEffCaller.UnloadEffect();
		}
		
		if (m_MuzzleEffCaller != null)
		{
			m_MuzzleEffCaller.UnloadEffect();
		}
		
		if (m_SubDashEffCaller != null)
		{
			m_SubDashEffCaller.UnloadEffect();
		}
	}
}
