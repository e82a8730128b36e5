/*
 * Dashes the character hold pivot from the player to one monster in range after another during the
 * skill action, hitting each at the end of its dash. UpdateSkillAction picks a target only while
 * m_bAttacking is false and starts the _AttackMoveMon coroutine. That coroutine clears the flag
 * when the dash finishes, so one dash runs at a time. A trail is spawned on the weapon when the
 * action starts and detached on end or stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability_TheBackstabbing : Ability_WeaponSkill
{
	DDTrail m_Tral;

	public DDPlayerAttackCollider[] m_AttackCollider_Arr;

	bool m_bAttacking = false;

	float m_fNowSkillActionTime = 0f;

	public string m_strHitEffName = "Ef_SlashHit";
	DDEffectCaller m_HitEffCaller = new DDEffectCaller();

	public float m_fRange = 3.0f;

	Queue<Monster> m_TargetMonsterQueue = new Queue<Monster>();
	Monster m_LastMon = null;
	public float m_fAttackTime = 0.1f;

	public float m_fAttackHoldTime = 0.05f;

	Vector3 m_vMonsterAttackOffset = new Vector3(0f, 0.5f, -0.5f);
	Vector3 m_vBigMonsterAttackOffset = new Vector3(0f, 1.5f, -1f);
	Vector3 m_vBossMonsterAttackOffset = new Vector3(0f, 1f, -1f);
	

	public float m_fDamageRate = 2.0f;
	public float m_fJumpHeight = 1.0f;
	AttackData m_AttackData = new AttackData();

	
	public override void InitAbility()
	{
		base.InitAbility();
		transform.localPosition = Vector3.zero;

		m_HitEffCaller.InitEffectCaller(m_strHitEffName,EFFECTCALLTYPE_.ATTACH_, null);
	}

	public void GetTargetMonster()
	{
		Vector3 vCharacterHoldPivot = DDPartySystem.system.transform.position;
		// The search centre is the party position moved by the z of the hold offset for the
		// current view mode, indexed by the view-mode enum value.
		vCharacterHoldPivot.z += m_vCharacteHoldOffset_Arr[(int)ViewModeManager.GetManager().GetCurrentViewMode()].z;
		
		Monster [] monLast = Monster.GetRangeMonster(m_fRange, vCharacterHoldPivot);

		// Queues at most the first three monsters found, in the order returned; the queue is
		// cleared in _OnBeginSkill.
		for(int i = 0; i < 3 && i < monLast.Length; i++)
			m_TargetMonsterQueue.Enqueue(monLast[i]);
	}

	protected override void _OnBeginSkill()
	{
		// A dash cut short by _OnEndSkill leaves this flag true, so it is cleared here before the
		// next activation.
		m_bAttacking = false;
		m_TargetMonsterQueue.Clear();

		base._OnBeginSkill();
	}

	protected override void _OnActionSkill()
	{
		m_Tral = (DDTrail)DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.THIEF_TRAIL_, m_Player.m_EquipSystem.m_Weapon.transform, ViewModeManager.GetManager().GetCurrentViewMode());
		m_Tral.m_TargetTransform = m_Player.transform;
		m_fNowSkillActionTime = 0f;
	}

	float skillActionProcessRate
	{
		get
		{
			// Fraction of the action elapsed, so 1.2s into a 4s action gives 0.3.
			return m_fNowSkillActionTime / m_fSkillActionTime;
		}
	}

	protected override void UpdateSkillAction()
	{
		if(!TimeController.isPause)
			m_fNowSkillActionTime += Time.unscaledDeltaTime;

		if(m_bAttacking)
			return;


		Vector3 vCharacterHoldPivot = DDPartySystem.system.transform.position;
		vCharacterHoldPivot.z += m_vCharacteHoldOffset_Arr[(int)ViewModeManager.GetManager().GetCurrentViewMode()].z;
		
		Monster [] monLast = Monster.GetRangeMonster(m_fRange, vCharacterHoldPivot);

		if(monLast.Length == 0)
			return;

		float fCriticalZLine = DDPartySystem.system.transform.position.z;

		
		Monster AttackMon = null;
		float fRange = 0f;
        float fCirticalYLine = 0.0f;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
                fCirticalYLine = DDPartySystem.system.transform.position.y;
                break;
            case VIEWMODE__.SIDE_:
                // State Side에서만 쓰자..
                fCirticalYLine = DDPartySystem.system.m_State_Side.m_fGroundHeight;
                break;
            case VIEWMODE__.BOSS_:
                fCirticalYLine = DDPartySystem.system.transform.position.y;
                break;
            case VIEWMODE__.HELICAL_:
                fCirticalYLine = DDPartySystem.system.m_State_Helical.m_fGroundHeight;
                break;
        }

		bool bExistLastAttack = false;

		for(int i = 0; i < monLast.Length; i++)
		{
			if(monLast[i].IsDead())
				continue;

			if(monLast[i].transform.position.z < fCriticalZLine)
				continue;
			// Monsters behind the party's z, or more than 1 below the ground line set by the view
			// mode above, are ignored.
			if(monLast[i].transform.position.y < fCirticalYLine - 1.0f)
				continue;

			// The last target counts only if nothing else qualifies, so the dash moves on to
			// another monster when one exists.
			if(m_LastMon == monLast[i])
			{
				bExistLastAttack = true;
			}
			else
			{
				// Chooses the largest squared distance from the world origin, not from the player:
				// a monster at (3,0,10), with 109, beats one at (0,0,10), with 100.
				float fMagnitude = monLast[i].transform.position.sqrMagnitude;
				if(fRange < fMagnitude)
				{
					fRange = fMagnitude;
					AttackMon = monLast[i];
				}
			}
		}

		if(AttackMon == null)
		{
			if(bExistLastAttack)
			{
				AttackMon = m_LastMon;
			}
			else
				return;
		}

		m_LastMon = AttackMon;

		m_bAttacking = true;
		
		// Started by name so that _OnEndSkill can stop it with StopCoroutine by the same name.
		StartCoroutine("_AttackMoveMon", AttackMon);
	}

	Vector3 _GetMonsterAttackPivot(Monster mon)
	{
		Vector3 vRet = mon.transform.position;
		if(!mon.m_bBoss)
		{
			vRet += m_vMonsterAttackOffset;
			return vRet;
		}

		// The big-monster offset applies only to bosses; a non-boss takes the small offset
		// whatever its size flag.
		if(mon.m_bBigMonster)
		{
			vRet += m_vBigMonsterAttackOffset;
			return vRet;
		}

		vRet += m_vBossMonsterAttackOffset;
		return vRet;
	}

	IEnumerator _AttackMoveMon(Monster mon)
	{
		float fDTime = 0f;
		
		Vector3 vStartPos = m_Player.transform.position;
		Vector3 vEndPos = _GetMonsterAttackPivot(mon);

		
		m_AttackData.bAddSkillGage = false;
		m_AttackData.bCharacterAttack = true;
		m_AttackData.bCritical = false;
		m_AttackData.bMeleeAttack = false;
		float fDamage = m_Player.GetFinalStat(DDSTAT_.SkillAttack);
		m_AttackData.iDamage = (int)(fDamage);

		bool bAttack = false;

		float fProcessRateTimeScale = 1f;
		float fSkillActionProcessRate = skillActionProcessRate;
		// Phase sets the dash speed factor: 0.7 before 25% of the action, 1.5 before 60%, and 0.35
		// after that, then multiplied by a random 0.85 to 1.15. With m_fAttackTime 0.1, hold 0.05,
		// factor 1.5 and a random 1.0, the dash lasts 0.15s and reaches the target at 0.075s.
		if(fSkillActionProcessRate < 0.25f)
		{
			fProcessRateTimeScale = 0.7f;
		}
		else if(fSkillActionProcessRate < 0.6f)
		{
			fProcessRateTimeScale = 1.5f;
		}
		else
		{
			fProcessRateTimeScale = 0.35f;
		}
		
        float fRandomTimeScale = Random.Range(0.85f, 1.15f);
		float fFinalTimeScale = fRandomTimeScale * fProcessRateTimeScale;
		
		float fAttackTime = m_fAttackTime;
		float fAttackMoveTime = (m_fAttackTime - m_fAttackHoldTime);

		fAttackTime *= fFinalTimeScale;
		fAttackMoveTime *= fFinalTimeScale;

		while(fDTime <= fAttackTime)
		{
			fDTime += Time.deltaTime;

			float fT = fDTime/(fAttackMoveTime);
			if(fT > 1f)
			{
				fT = 1f;
				// The hit lands once, on the first frame the move part is complete, and the
				// remaining frames hold at the target.
				if(!bAttack)
				{
					bAttack = true;
					mon.Hit(m_AttackData);
					m_HitEffCaller.Play(mon.GetHitEffectPoint());

					m_Player.m_EquipSystem.m_Weapon.OnMeleeAttack(true,true,false);
					m_Player.animation.Play("Backstabbing");
					m_Player.animation.CrossFadeQueued("Foward_Run", 0.2f);
				}
			}

			// The 0.3 power eases out, so halfway through the move time the pivot is already about
			// 81% of the way.
			fT = Mathf.Pow(fT, 0.3f);
			Vector3 vPos = Vector3.Lerp(vStartPos, vEndPos, fT);
			m_trCharacterHoldPivot.transform.position = vPos;

			yield return null;
		}

		m_bAttacking = false;
	}

	public override void StopWeaponSkill()
	{
		if(!m_bActivateSkill)
			return;

		base.StopWeaponSkill();
		if(m_Tral == null)
			return;

		m_Tral.m_TargetTransform = null;
		m_Tral = null;
	}
	

	protected override void _OnEndSkill()
	{
		StopCoroutine("_AttackMoveMon");
		
		m_Tral.m_TargetTransform = null;
		m_Tral = null;
	}

	protected override void OnWeaponSkillEnd() {
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_HitEffCaller != null)
			m_HitEffCaller.UnloadEffect();
	}
}
