/*
 * Drives a pooled projectile shot by the player, a pet or a character skill. PlaceObj, or a
 * DDEffect play event, routes to _ProcessFire, which picks a Fire variant for the current view
 * mode. Each variant sets the start position and the velocity in m_vForce, then _SetAttackData
 * resets the per-shot flags and builds the damage data. Update then steps _MoveBullet each frame
 * until ground contact, the range limit or a hit calls _OnDeactive. _OnDeactive clears homing,
 * penetration and trail state and returns the object to its pool. InitObject must run first,
 * because it prepares the effect callers that hits and deactivation play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DDPlayerBullet : DDObject
{
	/// <summary>
	/// Forward-view travel limit along z, measured from the firing position; m_fSideRange replaces
	/// it after Fire_Side.
	/// </summary>
	public float m_fRange = 5f;

	public float m_fSideRange = 2.5f;

	public float m_fSpeed = 25f;

	public float m_fSideSpeed = 15f;

	public bool m_bUseRandomRange;

	/// <summary>
	/// When m_bUseRandomRange is set, x and y are the bounds of a random range; m_vSideRandomRange
	/// applies in side view.
	/// </summary>
	public Vector2 m_vRandomRange;

	public Vector2 m_vSideRandomRange;

	/// <summary>
	/// The z the range limit is measured from in forward, side and boss views; helical mode
	/// measures path length from m_vStartPos instead.
	/// </summary>
	private float m_fStartZPos;

	private Vector3 m_vStartPos;

	public bool m_bUseGravity;

	private bool m_bRangeCheck = true;

	private DDEffectCaller m_HitEffCaller = new DDEffectCaller();

	public string m_HitEffName = "Ef_SlashHitSmall";

	public string m_strSkillHitEffName = "Ef_SlashHit";

	public int m_iDamage = 10;

	/// <summary>
	/// Copied into fAddKnockbackForce for ordinary player shots only; skill and pet shots leave it
	/// unused.
	/// </summary>
	public float m_fKnockbackForce = -1f;

	/// <summary>
	/// Each view mode has a pair: the StartYForce is the initial upward speed and the GravityForce
	/// is subtracted from it every second, but only when m_bUseGravity is set.
	/// </summary>
	public float m_fForwardGravityForce = 10f;

	public float m_fForwardStartYForce = 5f;

	public float m_fSideGravityForce = 75f;

	public float m_fSideStartYForce = 7.5f;

	public float m_fBossGravityForce = 15f;

	public float m_fBossStartYForce = 10f;

	public float m_fHelicalGravityForce = 75f;

	public float m_fHelicalStartYForce = 7.5f;

	private bool m_bUseTarget;

	public string m_strEndEffName = string.Empty;

	private DDEffectCaller m_EndEffCaller;

	public Collider m_HelicalCollider;

	public bool m_bAddSkillGage;

	public bool m_bStartCameraShake;

	private DDEffectCaller m_SkillHitEffCaller = new DDEffectCaller();

	public int DBDamage;

	public Collider m_DurationCollider;

	private Collider m_Collider;

	public float m_fColliderDuration;

	public bool m_bAttachHitEff;

	public AudioClip m_AttackSnd;

	public bool m_bPenentrate;

	public int m_iNumberOfPenetrate;

	private int m_iPenetrateCount;

	public float m_fPenetrateDecreaseDamagePercentage;

	/// <summary>
	/// Base stall length for m_bUseAccZ bullets; _SetAttackData copies it into
	/// m_fCurrentAccStopTime, which shrinks after each hit.
	/// </summary>
	private float m_fAccStopTime = 0.23f;

	private float m_fCurrentAccStopTime = 0.23f;

	public bool m_bMeleeAttack;

	public bool m_bPetAttack;

	public bool m_bDisableCritical;

	public string m_strPenentrateEffName = string.Empty;

	private DDEffectCaller m_PenentrateEffCaller;

	public bool m_bRotateFireDirToHelical;

	private readonly Quaternion st_qtRot = Quaternion.Euler(-15f, 0f, 0f);

	public bool m_bUseAngleRandom;

	public float m_fRandomFireAngle = 30f;

	private readonly Quaternion m_qtHelicalUp = Quaternion.AngleAxis(-70f, Vector3.up);

	private Transform m_ParentTransform;

	/// <summary>
	/// True until PlaceObj runs; while it stays true, ground contact deactivates the bullet without
	/// first snapping it to ground height.
	/// </summary>
	private bool m_bEffect = true;

	public float m_fInstallWeaponDamageRate = 1f;

	public float m_fDamageRate = 1f;

	public AttackData m_attData;

	public bool m_bCharacterSkill;

	[NonSerialized]
	public DDPlayerCharacter m_Player;

	public bool m_bDarkMageAttack;

	public bool m_bUseTrail;

	public DDOBJECT_TYPE__ m_TrailType;

	public Transform m_TrailTarget;

	private DDTrail m_Trail;

	public Transform m_BodyObject;

	/// <summary>
	/// Picks m_fRange or m_fSideRange inside GetRange; Fire sets it true and Fire_Side false.
	/// </summary>
	private bool m_bFrontView = true;

	private bool m_bActiveAccZ = true;

	/// <summary>
	/// Gates movement in Update; every path that consumes the bullet clears it so that no further
	/// frame moves a bullet being returned to the pool.
	/// </summary>
	private bool m_bCheckMove = true;

	private bool m_bAttackable = true;

	private Vector3 m_vForce;

	private bool m_bTurnBack;

	private bool m_bTurnBackMove;

	public bool m_bNonDamage;

	private float m_fStopTime;

	private float m_fTurnBackSpeed;

	private Vector3 m_vHoldSpeed;

	private Vector3 m_vTurnBackDir = Vector3.forward;

	/// <summary>
	/// Monsters already struck by this shot, so that homing never re-targets one of them; cleared
	/// on deactivate.
	/// </summary>
	private List<Monster> m_HitMonsterList = new List<Monster>();

	public bool m_bUseHungeringMode;

	private bool _bHungeringMode;

	/// <summary>
	/// Forward-view homing takes monsters no more than minus this many units behind the bullet
	/// along z (2 with the default); side view takes none behind it.
	/// </summary>
	public float m_fMinHungerDistance = -2f;

	public float m_fMaxHungerDistance = 7f;

	private Monster m_HungeringTarget;

	public float m_fHungerStartSpeed;

	private Vector3 m_vHungeringStartDir;

	private float m_fHungeringSpeed;

	public float m_fHungeringAcc = 18f;

	public float m_fMaxHungeringSpeed = 40f;

	/// <summary>
	/// Seconds needed to turn fully toward the homing target when homing starts from zero speed,
	/// since the turn fraction is speed divided by acceleration times this value.
	/// </summary>
	public float m_fHungeringRotateTime = 0.3f;

	public bool m_bForceUseGravity_Helical;

	private float m_fAccNowSpeed;

	public float m_fAccZSpeed;

	public bool m_bUseAccZ;

	public bool m_bUseForceDirHelical;

	public Vector3 m_vForceDirHelical;

	public float m_fHelicalDisableTime;

	public bool m_bBaricateBreak;

	/// <summary>
	/// Sets up the effect callers; InitObject calls this after the base class has initialized.
	/// </summary>
	public void InitBullet()
	{
		_OnEffectInit();
	}

	public override void InitObject()
	{
		base.InitObject();
		InitBullet();
	}

	private void _OnEffectInit()
	{
		// Activating once lets Unity run the first-activation callbacks of the components, and the
		// object then stays inactive until the pool places it.
		base.gameObject.SetActive(value: true);
		base.gameObject.SetActive(value: false);
		// Attached hit effects play at the monster's hit point; root effects play at the bullet
		// with a 0.2 offset in z.
		if (m_bAttachHitEff)
		{
			m_HitEffCaller.InitEffectCaller(m_HitEffName, EFFECTCALLTYPE_.ATTACH_);
			m_SkillHitEffCaller.InitEffectCaller(m_strSkillHitEffName, EFFECTCALLTYPE_.ATTACH_);
		}
		else
		{
			m_HitEffCaller.InitEffectCaller(m_HitEffName, EFFECTCALLTYPE_.ROOT_, base.transform);
			m_HitEffCaller.SetOffset(new Vector3(0f, 0f, 0.2f));
			m_SkillHitEffCaller.InitEffectCaller(m_strSkillHitEffName, EFFECTCALLTYPE_.ROOT_);
			m_SkillHitEffCaller.SetOffset(new Vector3(0f, 0f, 0.2f));
		}
		DDEffect component = base.gameObject.GetComponent<DDEffect>();
		if ((bool)component)
		{
			// A bullet carried by a DDEffect fires when that effect plays, through
			// _OnEffCallerPlay, and not only through PlaceObj.
			component.m_PlayEvent = _OnEffCallerPlay;
		}
		if (m_strEndEffName != string.Empty)
		{
			m_EndEffCaller = new DDEffectCaller();
			m_EndEffCaller.InitEffectCaller(m_strEndEffName, EFFECTCALLTYPE_.ROOT_);
		}
		if (m_strPenentrateEffName != string.Empty)
		{
			m_PenentrateEffCaller = new DDEffectCaller();
			m_PenentrateEffCaller.InitEffectCaller(m_strPenentrateEffName, EFFECTCALLTYPE_.ROOT_);
		}
		// _ActiveDurationCollider switches this collider on, so it must be assigned whenever
		// m_fColliderDuration is non-zero.
		m_Collider = m_DurationCollider;
	}

	/// <summary>
	/// Stalls an accelerating bullet after a hit. For that time the bullet moves at 0.37 of its
	/// step and its extra speed drops by 15 per second of stall. From 0.23 the stall shrinks to
	/// 0.1455, then 0.0737, then 0.0126, then below zero, so about four hits in a row stall it and
	/// later hits don't.
	/// </summary>
	private IEnumerator _AccStop()
	{
		if (!(m_fCurrentAccStopTime <= 0f))
		{
			m_bActiveAccZ = false;
			m_fAccNowSpeed -= 15f * m_fCurrentAccStopTime;
			if (m_fAccNowSpeed < 0f)
			{
				m_fAccNowSpeed = 0f;
			}
			yield return new WaitForSeconds(m_fCurrentAccStopTime);
			m_bActiveAccZ = true;
			m_fCurrentAccStopTime -= 0.05f + m_fCurrentAccStopTime * 0.15f;
		}
	}

	public void OnTriggerEnter_Monster(Monster mon)
	{
		// Dead monsters are ignored, so they give no combo, no damage and no use of the bullet.
		if (mon.IsDead())
		{
			return;
		}
		if (!m_bPetAttack)
		{
			InGameUIController.controller.AddCombo(m_bAddSkillGage);
		}
		if (!m_bPetAttack)
		{
			DDPartySystem.LaunchEvent(ABILITY_EVENT_.RANGEATTACK_HIT_);
		}
		m_attData.bCritical = false;
		AttackData attackData = m_attData;
		// CheckCritical result 1 marks the hit critical and plays the critical feedback, result 2
		// plays the fatal feedback, and any other result does neither.
		if (!m_bDisableCritical)
		{
			int num = m_Player.CheckCritical();
			if (num == 1)
			{
				attackData.bCritical = true;
				attackData.iDamage *= 2;
				m_Player.OnCriticalRange(mon.GetHitEffectPoint(), m_bAddSkillGage);
			}
			else if (num == 2)
			{
				attackData.iDamage *= 5;
				m_Player.OnFatalRange(mon.GetHitEffectPoint(), m_bAddSkillGage);
			}
		}
		float num2 = attackData.iDamage;
		num2 *= 1f - m_fPenetrateDecreaseDamagePercentage * (float)m_iPenetrateCount;
		if (num2 < 0f)
		{
			num2 = 0f;
		}
		attackData.iDamage = (int)num2;
		attackData.bAddSkillGage = m_bAddSkillGage;
		if (m_bMeleeAttack)
		{
			attackData.bMeleeAttack = true;
		}
		attackData.iDamage = DBDamage;
		mon.Hit(attackData);
		if (m_bUseAccZ)
		{
			StartCoroutine(_AccStop());
		}
		// Recorded so that StartHungeringMode, which a penetrating bullet calls after this hit,
		// picks a different target.
		if (m_bUseHungeringMode)
		{
			m_HitMonsterList.Add(mon);
		}
		if (m_bCharacterSkill)
		{
			m_Player.OnVamp(mon.actualDamage);
		}
		if ((bool)m_AttackSnd)
		{
			SoundListener.Play2D(m_AttackSnd);
		}
		// Bosses stop ordinary player shots even when penetration is enabled; pet and skill shots
		// follow the penetration rules.
		if (!m_bPetAttack && !m_bCharacterSkill && mon.m_bBoss)
		{
			_OnDeactive();
			m_bCheckMove = false;
		}
		else if (!m_bPenentrate)
		{
			_OnDeactive();
			m_bCheckMove = false;
			if (m_EndEffCaller != null)
			{
				m_EndEffCaller.Play(base.transform.position);
			}
		}
		else
		{
			_CheckPenentrate();
		}
		DDEffectCaller dDEffectCaller = (m_bCharacterSkill ? m_SkillHitEffCaller : m_HitEffCaller);
		if (!m_bAttachHitEff)
		{
			dDEffectCaller.Play(base.transform.position);
		}
		else
		{
			dDEffectCaller.Play(mon.GetHitEffectPoint());
		}
	}

	/// <summary>
	/// Physics callback from Unity. m_bAttackable is cleared once the bullet is consumed, so
	/// contacts that arrive in the same physics step after deactivation do nothing.
	/// </summary>
	public void OnTriggerEnter(Collider refColl)
	{
		if (m_bNonDamage || !m_bAttackable)
		{
			return;
		}
		if (refColl.CompareTag("MONSTER_FORWARD") || refColl.CompareTag("MONSTER_SIDE") || refColl.CompareTag("BOSS") || refColl.CompareTag("BURGLAR") || refColl.CompareTag("DARKMAGE"))
		{
			Monster component = refColl.gameObject.GetComponent<Monster>();
			if (component == null)
			{
				return;
			}
			OnTriggerEnter_Monster(component);
		}
		else if (refColl.CompareTag("BARICATE"))
		{
			Baricate baricate = refColl.gameObject.GetComponent<Baricate>();
			if (baricate == null)
			{
				// Handles colliders that carry only a Baricate_Trigger, which points to the
				// barricade that owns it.
				baricate = refColl.gameObject.GetComponent<Baricate_Trigger>().baricate;
			}
			// A barricade that is already broken neither takes damage nor stops the bullet.
			if (baricate.m_bBaricateBreak)
			{
				return;
			}
			if (!m_bBaricateBreak)
			{
				baricate.Hitted_WeakAttack();
			}
			else
			{
				baricate.Break();
			}
			if (!m_bPenentrate)
			{
				_OnDeactive();
				m_bCheckMove = false;
			}
			else
			{
				_CheckPenentrate();
			}
		}
		else if (refColl.CompareTag("ROLLINGSTONE"))
		{
			RollingStone component2 = refColl.GetComponent<RollingStone>();
			if (component2 == null)
			{
				return;
			}
			if (!m_bPenentrate)
			{
				_OnDeactive();
				m_bCheckMove = false;
			}
			else
			{
				_CheckPenentrate();
			}
		}
	}

	/// <summary>
	/// Counts one pass through a target. With 3 allowed, the first two hits play the penetrate
	/// effect and start homing if enabled, and the third hit plays it and then deactivates. If
	/// penetration is on but the allowed number is zero, nothing is counted and the bullet passes
	/// through without limit.
	/// </summary>
	private void _CheckPenentrate()
	{
		if (m_bPenentrate && m_iNumberOfPenetrate != 0)
		{
			if (m_iNumberOfPenetrate > m_iPenetrateCount && m_PenentrateEffCaller != null)
			{
				m_PenentrateEffCaller.Play(base.transform.position);
			}
			m_iPenetrateCount++;
			if (m_iNumberOfPenetrate <= m_iPenetrateCount)
			{
				m_bCheckMove = false;
				_OnDeactive();
			}
			else if (m_bUseHungeringMode)
			{
				StartHungeringMode();
			}
		}
		else if (m_iNumberOfPenetrate != 0)
		{
			_OnDeactive();
		}
	}

	/// <summary>
	/// Starting vertical speed for the view mode captured at fire time; helical mode gives zero
	/// unless m_bForceUseGravity_Helical is set.
	/// </summary>
	private float _GetStartYForce()
	{
		switch (m_DeactiveMode)
		{
		case VIEWMODE__.FOWARD_:
			return m_fForwardStartYForce;
		case VIEWMODE__.SIDE_:
			return m_fSideStartYForce;
		case VIEWMODE__.HELICAL_:
			if (!m_bForceUseGravity_Helical)
			{
				return 0f;
			}
			return m_fHelicalStartYForce;
		case VIEWMODE__.BOSS_:
			return m_fBossStartYForce;
		default:
			return m_fForwardStartYForce;
		}
	}

	/// <summary>
	/// Downward acceleration to match _GetStartYForce, with the same helical opt-in.
	/// </summary>
	private float _GetGravityForce()
	{
		switch (m_DeactiveMode)
		{
		case VIEWMODE__.FOWARD_:
			return m_fForwardGravityForce;
		case VIEWMODE__.SIDE_:
			return m_fSideGravityForce;
		case VIEWMODE__.HELICAL_:
			if (!m_bForceUseGravity_Helical)
			{
				return 0f;
			}
			return m_fHelicalGravityForce;
		case VIEWMODE__.BOSS_:
			return m_fBossGravityForce;
		default:
			return m_fForwardGravityForce;
		}
	}

	/// <summary>
	/// Forward or boss shot: travels along +z at m_fSpeed, with an initial upward speed if gravity
	/// is used. An optional random yaw of up to plus or minus m_fRandomFireAngle degrees spreads
	/// the shots.
	/// </summary>
	public void Fire(Vector3 vStartPos)
	{
		m_DeactiveMode = ViewModeManager.GetManager().GetCurrentViewMode();
		base.transform.position = vStartPos;
		m_vForce = new Vector3(0f, m_bUseGravity ? _GetStartYForce() : 0f, m_fSpeed);
		if (m_bUseAngleRandom)
		{
			m_vForce = Quaternion.Euler(0f, UnityEngine.Random.Range(0f - m_fRandomFireAngle, m_fRandomFireAngle), 0f) * m_vForce;
		}
		m_fStartZPos = base.transform.position.z;
		m_vStartPos = base.transform.position;
		m_bRangeCheck = true;
		m_bFrontView = true;
		_SetAttackData();
	}

	/// <summary>
	/// Called every frame by _MoveBullet, so with m_bUseRandomRange the limit is drawn again on
	/// each call and is not fixed per shot.
	/// </summary>
	public float GetRange()
	{
		if (!m_bUseRandomRange)
		{
			return m_bFrontView ? m_fRange : m_fSideRange;
		}
		Vector2 vector = (m_bFrontView ? m_vRandomRange : m_vSideRandomRange);
		return UnityEngine.Random.Range(vector.x, vector.y);
	}

	/// <summary>
	/// Hook called at the end of _SetAttackData so that subclasses can adjust m_attData after the
	/// defaults are set.
	/// </summary>
	protected virtual void _ModifyAttackData()
	{
	}

	/// <summary>
	/// Fires along the given direction scaled by m_fSpeed, with no gravity start force and no
	/// random spread; the direction is expected to be normalized.
	/// </summary>
	public void Fire_DirVer(Vector3 vStartPos, Vector3 vDirection)
	{
		m_DeactiveMode = ViewModeManager.GetManager().GetCurrentViewMode();
		base.transform.position = vStartPos;
		m_vForce = vDirection * m_fSpeed;
		m_fStartZPos = base.transform.position.z;
		m_vStartPos = base.transform.position;
		m_bRangeCheck = true;
		m_bFrontView = true;
		_SetAttackData();
	}

	/// <summary>
	/// Side and helical shot. Outside helical mode the party's move speed is added to z so the
	/// bullet keeps ahead of the moving party. In helical mode the direction is yawed by -70
	/// degrees, with an optional extra -15 degree pitch.
	/// </summary>
	public void Fire_Side(Vector3 vStartPos)
	{
		m_DeactiveMode = ViewModeManager.GetManager().GetCurrentViewMode();
		base.transform.position = vStartPos;
		m_vForce = new Vector3(0f, m_bUseGravity ? _GetStartYForce() : 0f, m_fSideSpeed);
		if (m_DeactiveMode != VIEWMODE__.HELICAL_)
		{
			m_vForce.z += DDPartySystem.system.m_State_Side.m_fMoveSpeed;
		}
		Quaternion quaternion = Quaternion.identity;
		if (m_DeactiveMode == VIEWMODE__.HELICAL_)
		{
			quaternion *= m_qtHelicalUp;
			if (m_bRotateFireDirToHelical)
			{
				quaternion *= st_qtRot;
			}
		}
		if (m_bUseAngleRandom)
		{
			// The random pitch lies between minus the spread angle and zero, and helical mode
			// allows twice that angle.
			quaternion *= Quaternion.Euler(UnityEngine.Random.Range((m_DeactiveMode == VIEWMODE__.HELICAL_) ? ((0f - m_fRandomFireAngle) * 2f) : (0f - m_fRandomFireAngle), 0f), 0f, 0f);
		}
		m_vForce = quaternion * m_vForce;
		m_fStartZPos = base.transform.position.z;
		m_vStartPos = base.transform.position;
		m_bRangeCheck = true;
		m_bFrontView = false;
		_SetAttackData();
	}

	/// <summary>
	/// Aimed side shot at a target, used for the dark mage. With gravity it solves a ballistic arc
	/// that lands after a fixed 1.5 s, while the target's z is moved ahead by 1.5 times the party
	/// move speed. For a level target 12 units away with side gravity 75, the horizontal speed is
	/// 12 / 1.5 = 8 and the upward speed is 0 + 1.5 * 75 * 0.5 = 56.25.
	/// </summary>
	public void Fire(Vector3 vStartPos, Vector3 vTargetPos)
	{
		m_DeactiveMode = ViewModeManager.GetManager().GetCurrentViewMode();
		base.transform.position = vStartPos;
		if (m_bUseGravity)
		{
			// Remembered so that _ProcessOnDeactive can re-parent a gravity shot to where it came
			// from.
			m_ParentTransform = base.transform.parent;
			// A target behind the start position is replaced by the dark mage spawn point, so the
			// arc never aims backward.
			if (vTargetPos.z < vStartPos.z)
			{
				vTargetPos = ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.position;
			}
			float num = 1.5f;
			float num2 = num * DDPartySystem.system.m_State_Side.m_fMoveSpeed;
			vTargetPos.z += num2;
			Vector3 vector = vTargetPos - vStartPos;
			vector.y = 0f;
			float num3 = vector.magnitude;
			float num4 = num3 / num;
			float num5 = vTargetPos.y - vStartPos.y;
			float num6 = num5 / num + num * m_fSideGravityForce * 0.5f;
			m_vForce = vector.normalized * num4;
			m_vForce.y = num6;
		}
		else
		{
			Vector3 vector2;
			// Without gravity, a target behind the start makes the bullet fly straight ahead along
			// +z.
			if (vTargetPos.z < vStartPos.z)
			{
				vector2 = Vector3.forward * m_fSideSpeed;
			}
			else
			{
				vector2 = Vector3.Normalize(vTargetPos - vStartPos) * m_fSideSpeed;
			}
			vector2.z += DDPartySystem.system.m_State_Side.m_fMoveSpeed;
			m_vForce = vector2;
			// The party's move over the flight time is added to the target's z so that LookAt
			// faces where the bullet will end up; m_vForce already holds that speed.
			float num7 = (vTargetPos - vStartPos).magnitude / m_fSideSpeed;
			float num8 = DDPartySystem.system.m_State_Side.m_fMoveSpeed * num7;
			vTargetPos.z += num8;
		}
		base.transform.LookAt(vTargetPos);
		m_fStartZPos = base.transform.position.z;
		m_vStartPos = base.transform.position;
		m_bRangeCheck = true;
		_SetAttackData();
		_AttachTrail();
	}

	/// <summary>
	/// Enables the helical-only collider in helical view and disables it in the other views.
	/// </summary>
	private void _SetHelicalCollider()
	{
		if (!(m_HelicalCollider == null))
		{
			bool active = false;
			if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
			{
				active = true;
			}
			m_HelicalCollider.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Play-event handler set in _OnEffectInit; it records the current view mode as the deactivate
	/// mode before firing.
	/// </summary>
	private void _OnEffCallerPlay()
	{
		ViewModeManager viewModeManager = ViewModeManager.GetManager();
		VIEWMODE__ currentViewMode = viewModeManager.GetCurrentViewMode();
		m_DeactiveMode = currentViewMode;
		_ProcessFire(currentViewMode);
	}

	/// <summary>
	/// FORWARD and BOSS fire straight ahead. SIDE aims at the dark mage only when both its range
	/// attack and m_bDarkMageAttack are enabled, and otherwise uses Fire_Side. HELICAL uses
	/// Fire_Side plus the timed disable.
	/// </summary>
	private void _ProcessFire(VIEWMODE__ mode)
	{
		if (m_bStartCameraShake)
		{
			CameraControll.GetCamControl().StartYShake(0.15f, 0.5f, 3);
		}
		switch (mode)
		{
		case VIEWMODE__.FOWARD_:
		case VIEWMODE__.BOSS_:
			Fire(base.transform.position);
			break;
		case VIEWMODE__.SIDE_:
			if (DarkMage.st_darkmage.bIsRangeAttackEnable && m_bDarkMageAttack)
			{
				Fire(base.transform.position, ChaseXZNode.GetChaseNode().m_DarkMageSpawnPoint.position);
			}
			else
			{
				Fire_Side(base.transform.position);
			}
			break;
		case VIEWMODE__.HELICAL_:
			Fire_Side(base.transform.position);
			_CheckDisableTime();
			break;
		}
		_ActiveDurationCollider();
	}

	/// <summary>
	/// A zero duration leaves the duration collider untouched; otherwise it is on for that many
	/// seconds and then turned off by the coroutine.
	/// </summary>
	private void _ActiveDurationCollider()
	{
		if (m_fColliderDuration != 0f)
		{
			m_Collider.enabled = true;
			StartCoroutine(_ColliderDuration(m_fColliderDuration));
		}
	}

	private IEnumerator _ColliderDuration(float fDuration)
	{
		yield return new WaitForSeconds(fDuration);
		m_Collider.enabled = false;
	}

	/// <summary>
	/// Pool placement entry point. The bullet is unparented before placement so that it moves in
	/// world space and not with the object that spawned it.
	/// </summary>
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.transform.parent = null;
		base.PlaceObj(refTransform, vOffset, DeactiveMode);
		_ProcessFire(DeactiveMode);
		m_bEffect = false;
		_SetHelicalCollider();
		_AttachTrail();
		// Non-penetrating bullets look for a homing target at launch; penetrating ones search
		// again after each pass in _CheckPenentrate.
		if (!m_bPenentrate && m_bUseHungeringMode)
		{
			StartHungeringMode();
		}
	}

	/// <summary>
	/// Spawns a trail only once per activation; _DettachTrail clears m_Trail on deactivate, so the
	/// next shot spawns a new one.
	/// </summary>
	private void _AttachTrail()
	{
		if (m_bUseTrail && m_Trail == null)
		{
			DDTrail component = DDObjectSpawner.PlaceObject(m_TrailType, m_TrailTarget, m_DeactiveMode) as DDTrail;
			component.m_TargetTransform = m_TrailTarget;
			m_Trail = component;
		}
	}

	/// <summary>
	/// Resets the per-shot flags and rebuilds the damage data; every Fire variant calls it, so
	/// these values never carry over from the previous shot.
	/// </summary>
	private void _SetAttackData()
	{
		m_bActiveAccZ = true;
		m_fCurrentAccStopTime = m_fAccStopTime;
		m_bCheckMove = true;
		m_bAttackable = true;
		// m_Player is cleared in _OnDeactive, so each shot binds to whichever character is active
		// when it fires.
		if (m_Player == null)
		{
			m_Player = DDPartySystem.system.activeCharacter;
		}
		if (m_bCharacterSkill)
		{
			m_attData = m_Player.GetRangeAttackData(m_fDamageRate);
		}
		else if (!m_bPetAttack)
		{
			m_attData.bCharacterAttack = false;
			m_attData.bCritical = false;
			m_attData.bMeleeAttack = false;
			m_attData.fAddKnockbackForce = m_fKnockbackForce;
			// Ordinary shots scale the player's melee attack stat, so a stat of 40 and a rate of
			// 1.5 give 60.
			m_attData.iDamage = (int)(m_fInstallWeaponDamageRate * (float)m_Player.GetFinalStat(DDSTAT_.MeleeAttack));
		}
		else
		{
			m_attData.bCharacterAttack = false;
			m_attData.bCritical = false;
			m_attData.bMeleeAttack = false;
			m_attData.iDamage = MonoSingleton<DDPlayer>.instance.m_Pet.finalStat;
		}
		m_fAccNowSpeed = 0f;
		_ModifyAttackData();
	}

	public void UpdateAttackData()
	{
		_SetAttackData();
	}

	public Vector3 bulletForce
	{
		get
		{
			return m_vForce;
		}
		set
		{
			m_vForce = value;
		}
	}

	public void RotateDir(Quaternion qtRot)
	{
		m_vForce = qtRot * m_vForce;
	}

	public void SetForce(Vector3 vForce)
	{
		m_vForce = vForce;
	}

	public Vector3 GetBulletForce()
	{
		return m_vForce;
	}

	/// <summary>
	/// Arms the return behavior: on reaching its range the bullet wanders for fStopTime seconds and
	/// then flies back to the active character.
	/// </summary>
	public void ReadyTurnBack(float fStopTime, float fTurnBackSpeed)
	{
		m_bTurnBack = true;
		m_bTurnBackMove = false;
		m_fStopTime = fStopTime;
		m_fTurnBackSpeed = fTurnBackSpeed;
	}

	/// <summary>
	/// Phase one drifts with the party speed along z and adds a wandering offset of 0.7 units per
	/// second whose direction eases between random unit vectors. Those vectors are restricted to
	/// the view's plane. Phase two homes on the active character, and the step grows by 3.5 times
	/// the base speed each second. The bullet snaps onto the character and deactivates once a step
	/// plus one unit reaches the remaining distance.
	/// </summary>
	private IEnumerator _MoveTurnBack()
	{
		float fDTime = 0f;
		float fT = 0f;
		bool bForward = UnityEngine.Random.Range(0, 2) == 1;
		float fRandomMoveSpeed = 1f;
		bool bForwardView = false;
		if (m_DeactiveMode == VIEWMODE__.FOWARD_ || m_DeactiveMode == VIEWMODE__.BOSS_)
		{
			bForwardView = true;
		}
		bool bSideView = false;
		if (m_DeactiveMode == VIEWMODE__.SIDE_)
		{
			bSideView = true;
		}
		bool bHelicalView = false;
		if (m_DeactiveMode == VIEWMODE__.HELICAL_)
		{
			bHelicalView = true;
		}
		Vector3 vRandomMoveDir = new Vector3(bForwardView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bSideView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bHelicalView ? 0f : (UnityEngine.Random.value * 2f - 1f));
		vRandomMoveDir.Normalize();
		Vector3 vNextMoveDir = new Vector3(bForwardView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bSideView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bHelicalView ? 0f : (UnityEngine.Random.value * 2f - 1f));
		vNextMoveDir.Normalize();
		do
		{
			Vector3 vDir = Vector3.Slerp(vRandomMoveDir, vNextMoveDir, bForward ? fT : (1f - fT));
			if (bForward)
			{
				fT += Time.deltaTime * fRandomMoveSpeed;
				if (fT > 1f)
				{
					bForward = false;
					vRandomMoveDir = vNextMoveDir;
					vNextMoveDir = new Vector3(bForwardView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bSideView ? (UnityEngine.Random.value * 2f - 1f) : 0f, bHelicalView ? 0f : (UnityEngine.Random.value * 2f - 1f));
					vNextMoveDir.Normalize();
				}
			}
			else
			{
				fT -= Time.deltaTime * fRandomMoveSpeed;
				if (fT < 0f)
				{
					bForward = true;
				}
			}
			fDTime += Time.deltaTime;
			float fSpeed = 0f;
			switch (m_DeactiveMode)
			{
			case VIEWMODE__.FOWARD_:
				fSpeed = DDPartySystem.system.m_State_Foward.m_fRunSpeed;
				break;
			case VIEWMODE__.BOSS_:
				fSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
				break;
			case VIEWMODE__.SIDE_:
				fSpeed = DDPartySystem.system.m_State_Side.m_fMoveSpeed;
				break;
			case VIEWMODE__.HELICAL_:
				fSpeed = 0f;
				break;
			}
			m_vHoldSpeed.z = fSpeed;
			m_vTurnBackDir = m_vHoldSpeed;
			m_vTurnBackDir += vDir * 0.7f;
			base.transform.position += m_vTurnBackDir * Time.deltaTime;
			yield return null;
		}
		while (!(fDTime > m_fStopTime));
		bool bEnd = false;
		float fSpeedScale = 1f;
		// Bullets with a DDBulletRangeDamage component deal their area damage at the moment they
		// turn back.
		DDBulletRangeDamage rangeDamageCp = GetComponent<DDBulletRangeDamage>();
		if (rangeDamageCp != null)
		{
			m_vTurnBackDir = Vector3.back;
			rangeDamageCp.Attack();
		}
		do
		{
			bEnd = false;
			Vector3 vDistance = DDPartySystem.system.activeCharacter.transform.position - base.transform.position;
			float fDistance = vDistance.magnitude;
			Vector3 vDir = vDistance.normalized;
			fSpeedScale += Time.deltaTime * 3.5f;
			float fMoveAmount = m_fTurnBackSpeed * Time.deltaTime * fSpeedScale;
			if (fMoveAmount + 1f >= fDistance)
			{
				fMoveAmount = fDistance;
				bEnd = true;
			}
			m_vTurnBackDir = vDir * fMoveAmount;
			base.transform.position += m_vTurnBackDir;
			yield return null;
		}
		while (!bEnd);
		m_vTurnBackDir = Vector3.forward;
		_OnDeactive();
	}

	public Vector3 turnbackDir
	{
		get
		{
			return m_vTurnBackDir.normalized;
		}
	}

	/// <summary>
	/// While _MoveTurnBack drives the position, normal movement is suspended so that the two never
	/// move the bullet in the same frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (!m_bTurnBackMove && m_bCheckMove)
		{
			_MoveBullet();
		}
	}

	/// <summary>
	/// Gravity shots deactivate once they fall below the ground height of the current view; bridge
	/// modes skip the check.
	/// </summary>
	private void _CheckGround()
	{
		if (!m_bUseGravity)
		{
			return;
		}
		VIEWMODE__ deactiveMode = m_DeactiveMode;
		if (deactiveMode != VIEWMODE__.BRIDGE_DOWN_ && deactiveMode != VIEWMODE__.BRIDGE_UP_)
		{
			float y = base.transform.position.y;
			float num = 0f;
			switch (deactiveMode)
			{
			case VIEWMODE__.FOWARD_:
			case VIEWMODE__.BOSS_:
				num = DDPartySystem.system.transform.position.y;
				break;
			case VIEWMODE__.SIDE_:
				num = DDPartySystem.system.m_State_Side.m_fGroundHeight;
				break;
			case VIEWMODE__.HELICAL_:
				num = DDPartySystem.system.m_State_Helical.m_fGroundHeight;
				break;
			}
			if (y < num)
			{
				// Placed bullets are snapped to ground height and detach their trail before
				// deactivating, so the end effect plays on the ground.
				if (!m_bEffect)
				{
					m_bAttackable = false;
					m_bCheckMove = false;
					Vector3 position = base.transform.position;
					position.y = num;
					base.transform.position = position;
					_DettachTrail();
				}
				_OnDeactive();
				m_bCheckMove = false;
				m_bAttackable = false;
			}
		}
	}

	public bool m_bHungeringMode
	{
		get
		{
			return _bHungeringMode;
		}
		set
		{
			_bHungeringMode = value;
		}
	}

	public void DelayHungeringMode(float fTime)
	{
		StartCoroutine(_DelayHungeringMode(fTime));
	}

	private IEnumerator _DelayHungeringMode(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		StartHungeringMode();
	}

	/// <summary>
	/// Picks the nearest live monster within m_fMaxHungerDistance that this shot has not already
	/// hit, comparing squared distances; with a maximum of 7 that means 49 or less. Helical mode
	/// only takes monsters between 0.3 and 5.5 units above the chase node and not on the -x side of
	/// it. When no monster qualifies, homing is turned off and the current course is kept.
	/// </summary>
	public void StartHungeringMode()
	{
		List<Monster> activeMonsterList = Monster.ActiveMonsterList;
		float num = m_fMaxHungerDistance * m_fMaxHungerDistance;
		float num2 = 10000000f;
		Monster monster = null;
		Vector3 position = base.transform.position;
		Vector3 position2 = ChaseXZNode.GetChaseNode().transform.position;
		foreach (Monster item in activeMonsterList)
		{
			if (item.IsDead())
			{
				continue;
			}
			if (m_HitMonsterList.Contains(item))
			{
				continue;
			}
			Vector3 position3 = item.transform.position;
			if (m_DeactiveMode != VIEWMODE__.HELICAL_ && position.z - position3.z > ((m_DeactiveMode == VIEWMODE__.SIDE_) ? 0f : (0f - m_fMinHungerDistance)))
			{
				continue;
			}
			if (m_DeactiveMode == VIEWMODE__.HELICAL_ && (position2.y + 5.5f < position3.y || position2.y + 0.3f > position3.y || position2.x > position3.x))
			{
				continue;
			}
			float sqrMagnitude = (position3 - position).sqrMagnitude;
			if (!(sqrMagnitude > num) && sqrMagnitude < num2)
			{
				num2 = sqrMagnitude;
				monster = item;
			}
		}
		if (monster == null)
		{
			m_bHungeringMode = false;
			return;
		}
		m_bHungeringMode = true;
		m_fHungeringSpeed = m_fHungerStartSpeed;
		m_bHungeringMode = true;
		m_HungeringTarget = monster;
		// The starting direction is the first end of the turn that _MoveBullet eases toward the
		// target.
		m_vHungeringStartDir = m_vForce.normalized;
	}

	/// <summary>
	/// One frame of movement. It runs the ground check, any forced helical direction, homing, z
	/// acceleration and gravity, then compares the bullet against its range limit, which either
	/// deactivates it or starts the turn-back.
	/// </summary>
	private void _MoveBullet()
	{
		if (DDPartySystem.system == null)
		{
			return;
		}
		_CheckGround();
		if (!m_bCheckMove)
		{
			return;
		}
		if (m_bUseForceDirHelical && m_DeactiveMode == VIEWMODE__.HELICAL_)
		{
			m_vForce = m_vForceDirHelical;
		}
		Vector3 normalized = m_vForce.normalized;
		if (m_bHungeringMode)
		{
			// A target that died or was pooled ends homing, and the bullet keeps its last
			// velocity.
			if (m_HungeringTarget.IsDead() || !m_HungeringTarget.gameObject.activeSelf)
			{
				m_bHungeringMode = false;
			}
			else
			{
				Vector3 position = m_HungeringTarget.transform.position;
				position.y += 0.35f;
				Vector3 normalized2 = (position - base.transform.position).normalized;
				// The turn fraction rises with speed. With acceleration 18, a turn time of 0.3 and
				// a start speed of 0, it reaches 1 at speed 5.4, after 0.3 s, and the speed then
				// keeps rising to the 40 cap.
				float t = Mathf.Clamp01(m_fHungeringSpeed / (m_fHungeringAcc * m_fHungeringRotateTime));
				normalized = Vector3.Slerp(m_vHungeringStartDir, normalized2, t);
				m_fHungeringSpeed += m_fHungeringAcc * Time.deltaTime;
				if (m_fHungeringSpeed > m_fMaxHungeringSpeed)
				{
					m_fHungeringSpeed = m_fMaxHungeringSpeed;
				}
				m_vForce = normalized * m_fHungeringSpeed;
			}
		}
		if (m_bUseAccZ)
		{
			m_fAccNowSpeed += m_fAccZSpeed * Time.deltaTime;
		}
		base.transform.LookAt(base.transform.position + normalized);
		Vector3 vector = m_vForce * Time.smoothDeltaTime;
		if (m_bUseAccZ && !m_bUseGravity)
		{
			vector.z += m_fAccNowSpeed * Time.deltaTime;
		}
		// During an _AccStop stall only 0.37 of the step is applied.
		if (!m_bUseAccZ || m_bActiveAccZ)
		{
			base.transform.position += vector;
		}
		else
		{
			base.transform.position += vector * 0.37f;
		}
		float num = m_fStartZPos;
		float range = GetRange();
		num += range;
		if (m_bUseGravity && !m_bUseTarget && !m_bHungeringMode && (m_DeactiveMode != VIEWMODE__.HELICAL_ || (m_DeactiveMode == VIEWMODE__.HELICAL_ && m_bForceUseGravity_Helical)))
		{
			m_vForce.y -= _GetGravityForce() * Time.deltaTime;
		}
		// In helical view the range is cut by the distance the party covers during the flight, and
		// the check uses path length. With a range of 5, a side speed of 15 and a move speed of
		// 10, the flight time is 0.2 s, 2 units are removed, and the bullet ends after travelling
		// 3 units.
		if (m_DeactiveMode == VIEWMODE__.HELICAL_)
		{
			float num2 = range / (m_fSideSpeed + DDPartySystem.system.m_State_Side.m_fMoveSpeed);
			float num3 = num2 * DDPartySystem.system.m_State_Side.m_fMoveSpeed;
			num -= num3;
			float magnitude = (base.transform.position - m_vStartPos).magnitude;
			if (m_bRangeCheck && num < m_fStartZPos + magnitude)
			{
				if (m_bTurnBack)
				{
					m_bTurnBackMove = true;
					StartCoroutine(_MoveTurnBack());
					return;
				}
				_OnDeactive();
			}
		}
		else if (m_bRangeCheck && num < base.transform.position.z)
		{
			if (m_bTurnBack)
			{
				m_bTurnBackMove = true;
				StartCoroutine(_MoveTurnBack());
			}
			else
			{
				_OnDeactive();
			}
		}
	}

	/// <summary>
	/// Shared teardown: it clears homing and penetration state, restores the saved parent and hides
	/// the object. It then hands the object back either through DDEffect.ForceDisable or by
	/// parenting it under its pool object.
	/// </summary>
	private void _ProcessOnDeactive()
	{
		if (m_EndEffCaller != null)
		{
			m_EndEffCaller.Play(base.transform.position);
		}
		m_bHungeringMode = false;
		m_fHungeringSpeed = 0f;
		m_HungeringTarget = null;
		m_HitMonsterList.Clear();
		m_iPenetrateCount = 0;
		if (m_bUseGravity && m_ParentTransform != null)
		{
			base.transform.parent = m_ParentTransform;
			m_ParentTransform = null;
		}
		m_bUseTarget = false;
		base.gameObject.SetActive(value: false);
		m_bAttackable = false;
		DDEffect component = base.gameObject.GetComponent<DDEffect>();
		if ((bool)component)
		{
			component.ForceDisable();
		}
		else if (m_PoolGameObject != null)
		{
			base.transform.parent = m_PoolGameObject;
		}
		base.transform.rotation = Quaternion.identity;
		_DettachTrail();
		base._OnDeactive();
	}

	/// <summary>
	/// Clearing m_Player here makes the next shot look up the active character again in
	/// _SetAttackData.
	/// </summary>
	protected override void _OnDeactive()
	{
		m_Player = null;
		_ProcessOnDeactive();
	}

	private void _DettachTrail()
	{
		if (m_Trail != null)
		{
			m_Trail.m_TargetTransform = null;
			m_Trail = null;
		}
	}

	/// <summary>
	/// A non-zero m_fHelicalDisableTime limits a helical shot's lifetime to that many seconds,
	/// whatever its range.
	/// </summary>
	private void _CheckDisableTime()
	{
		if (m_fHelicalDisableTime != 0f)
		{
			StartCoroutine(_ProcessDisableTime(m_fHelicalDisableTime));
		}
	}

	private IEnumerator _ProcessDisableTime(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		_OnDeactive();
		m_bAttackable = false;
		m_bCheckMove = false;
	}

	/// <summary>
	/// The end and penetrate callers exist only when their effect names were set, so each caller is
	/// checked before unloading.
	/// </summary>
	private void OnDestroy()
	{
		if (m_HitEffCaller != null)
		{
			m_HitEffCaller.UnloadEffect();
		}
		if (m_SkillHitEffCaller != null)
		{
			m_SkillHitEffCaller.UnloadEffect();
		}
		if (m_EndEffCaller != null)
		{
			m_EndEffCaller.UnloadEffect();
		}
		if (m_PenentrateEffCaller != null)
		{
			m_PenentrateEffCaller.UnloadEffect();
		}
	}
}
