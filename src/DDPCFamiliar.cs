/*
 * Controls a summoned familiar that waits on a pivot and, when told to attack, rises, flies into a
 * monster, deals skill damage and pops off before flying back. The stages are chained coroutines,
 * _ReadyAttack, _BodyCheck, _Pop and then _Return, and any stage that finds the target dead or
 * inactive jumps straight to _Return. m_bActivateAttack is true from Attack until _Return
 * finishes, so a new attack is ignored until the familiar is home. Suicide instead explodes,
 * damaging monsters near it, and hides the familiar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 618

public class DDPCFamiliar : MonoBehaviour
{
	public AudioClip m_BodyCheckSnd;

	private Ability_SummonFamiliar m_Ability;
	
	private DDPlayerCharacter m_Player;

	private Transform m_SummonPivot;
	
	private bool m_bActivateAttack;

	private Monster m_TargetMonster;

	public string m_strBodyCheckEffName;

	public string m_strSummonEffName;

	public string m_strExplosionEffName;
	
	private DDEffectCaller m_BodyCheckEffCaller = new DDEffectCaller();

	private DDEffectCaller m_SummonEffCaller = new DDEffectCaller();

	private DDEffectCaller m_ExplosionEffCaller = new DDEffectCaller();

	/// <summary>
	/// Local offset on the pivot that the familiar rises to before the dash.
	/// </summary>
	private Vector3 m_vReadyAttackOffset = new Vector3(0f, 1.5f, 0.5f);

	private float m_fReadyAttackTime = 0.2f;

	private float m_fBodyCheckSpeed = 27f;

	private float m_fPopTime = 1f;

	private	float fReturnTime = 0.5f;

	public bool activateAttack
	{
		get {return m_bActivateAttack;}
	}

	/// <summary>
	/// Call before any attack, since damage reads the player's stats.
	/// </summary>
	public void SetAbility(Ability_SummonFamiliar ability)
	{
		m_Player = ability.m_Player;
		m_Ability = ability;
	}
	
	/// <summary>
	/// Loads the three effects by the names set in the inspector; call once before Summon.
	/// </summary>
	public void InitFamiliar()
	{
		m_BodyCheckEffCaller.InitEffectCaller(m_strBodyCheckEffName, EFFECTCALLTYPE_.ATTACH_, null);

		m_SummonEffCaller.InitEffectCaller(m_strSummonEffName, EFFECTCALLTYPE_.ATTACH_, null);
		
		m_ExplosionEffCaller.InitEffectCaller(m_strExplosionEffName, EFFECTCALLTYPE_.ROOT_, null);
	}

	public void Summon(Transform target)
	{
		m_SummonPivot = target;

		transform.parent = m_SummonPivot;

		gameObject.SetActive(true);

		m_bActivateAttack = false;

		transform.parent = target;
		
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		m_SummonEffCaller.Play(transform);
	}
	
	public void Attack(Monster mon)
	{
		if(m_bActivateAttack)
			return;

		m_bActivateAttack = true;

		m_TargetMonster = mon;

		StartCoroutine(_ReadyAttack());
	}

	private IEnumerator _ReadyAttack()
	{
		float fDTime = 0f;

		// Slerps from the pivot origin to the ready offset over m_fReadyAttackTime, checking the
		// target every frame.
		while(fDTime < m_fReadyAttackTime)
		{
			fDTime += Time.deltaTime;

			float fT = fDTime / m_fReadyAttackTime;

			transform.localPosition = Vector3.Slerp(Vector3.zero, m_vReadyAttackOffset, fT);

			if(m_TargetMonster.IsDead() || m_TargetMonster.gameObject.activeSelf == false)
			{
				StartCoroutine(_Return());
				yield break;
			}

			yield return null;
		}

		transform.localPosition = m_vReadyAttackOffset;

		StartCoroutine(_BodyCheck());
	}

	private IEnumerator _BodyCheck()
	{
		// Detached from the pivot so the dash moves in world space and is not dragged along by the
		// pivot.
		transform.parent = null;

		if(m_TargetMonster.IsDead() || m_TargetMonster.gameObject.activeSelf == false)
		{
			StartCoroutine(_Return());
			yield break;
		}

		yield return null;

		float fLength = (transform.position - m_TargetMonster.transform.position).magnitude;

		// Dash time is fixed at the start from the distance: 13.5 units at speed 27 take 0.5 s.
		float fTime = fLength / m_fBodyCheckSpeed;

		float fDTime = 0f;

		Vector3 vStartPos = transform.position;

		while(fDTime < fTime)
		{
			fDTime += Time.deltaTime;
			
			float fT = fDTime / fTime;

			// Pow with 1.7 makes the dash start slow and speed up; the aim point is read again
			// each frame so it follows a moving monster.
			fT = Mathf.Pow(fT, 1.7f);

			Vector3 vMonPos = m_TargetMonster.transform.position;
			vMonPos.z -= m_TargetMonster.m_bBigMonster ? 1.5f : 0.5f;
			vMonPos.y += m_TargetMonster.m_bBigMonster ? 1f : 0.5f;

			transform.position = Vector3.Lerp(vStartPos, vMonPos, fT);
			transform.LookAt(vMonPos);

			if(m_TargetMonster.IsDead() || m_TargetMonster.gameObject.activeSelf == false)
			{
				StartCoroutine(_Return());
				yield break;
			}

			yield return null;
		}

		if(m_TargetMonster.IsDead() || m_TargetMonster.gameObject.activeSelf == false)
		{
			StartCoroutine(_Return());
			yield break;
		}

		yield return null;

		Vector3 vMonEndPos = m_TargetMonster.transform.position;
		vMonEndPos.z -= m_TargetMonster.m_bBigMonster ? 1f : 0.5f;
		vMonEndPos.y += 0.5f;

		transform.position = vMonEndPos;

       
		AttackData attData;
		attData.bAddSkillGage = false;
		attData.bCharacterAttack = true;
		attData.bCritical = false;
		attData.bMeleeAttack = ((m_TargetMonster.m_bBoss == true) ? false : false);
		float fDamage = m_Player.GetFinalStat(DDSTAT_.SkillAttack);
		
		// Damage is the player's final skill attack stat, truncated to int.
		attData.iDamage = (int)fDamage;
		attData.fAddKnockbackForce = 0f;
		
        m_TargetMonster.Hit(attData);
		
		m_BodyCheckEffCaller.Play(m_TargetMonster.GetHitEffectPoint());
		
		SoundListener.Play2D(m_BodyCheckSnd);
		
		StartCoroutine(_Pop());
    }
    
    
	private IEnumerator _Pop()
	{
		Vector3 vPopDir = new Vector3(0f, 1f, -0.35f);

		vPopDir.Normalize();

		// Random yaw of -20 to 19 degrees, since the integer Range excludes its maximum.
		int iRandomAngle = Random.Range(-20, 20);

		Quaternion qtRotate = Quaternion.Euler(0f, (float)iRandomAngle, 0f);

		vPopDir = qtRotate * vPopDir;
		
		Vector3 vPopSpeed = vPopDir * 8f;

		float fGravity = 8f;

		float fDTime = 0f;

		while(fDTime < m_fPopTime)
		{
			fDTime += Time.deltaTime;

			// Starts at speed 8 along the tilted direction, about 7.55 upward; gravity 8 removes 8
			// per second, so it is just starting to fall when the 1 s pop ends.
			vPopSpeed.y -= fGravity * Time.deltaTime;

			transform.position += (vPopSpeed * Time.deltaTime);

			transform.Rotate(transform.right * 10f);

			yield return null;
		}

		StartCoroutine(_Return());
	}

	private IEnumerator _Return()
	{
		Vector3 vStartLocalPos = transform.position;

		float fDTime = 0f;

		while(fDTime < fReturnTime)
		{
			fDTime += Time.deltaTime;

			float fT = fDTime / fReturnTime;

			fT = Mathf.Pow(fT, 0.7f);

			// The target is read from the pivot every frame, so the familiar follows the pivot as
			// it moves.
			transform.position = Vector3.Lerp(vStartLocalPos, m_SummonPivot.position, fT);
			transform.LookAt(transform.parent);

			yield return null;
		}

		transform.position = m_SummonPivot.position;

		animation.Play("Idle");

		// Reparented only after arriving; its world rotation is then slerped to identity over 1 s
		// before a new attack is allowed.
		transform.parent = m_SummonPivot;

		fDTime = 0f;

		Quaternion qtStart = transform.rotation;

		while(fDTime < 1.0f)
		{
			fDTime += Time.deltaTime;

			float fT = fDTime / 1.0f;

			transform.rotation = Quaternion.Slerp(qtStart, Quaternion.identity, fT);

			yield return null;
		}

		transform.rotation = Quaternion.identity;

		m_bActivateAttack = false;
	}

	public void Suicide()
	{
		if(gameObject.activeSelf == false)
			return;

		m_ExplosionEffCaller.Play(transform.position);

		// Hits each living monster within 1.5 of the familiar, with the skill attack stat as
		// damage.
		Monster[] monsters = Monster.GetRangeMonster(1.5f, transform.position);

		AttackData attData;
		attData.bAddSkillGage = false;
		attData.bCharacterAttack = true;
		attData.bCritical = false;
		attData.bMeleeAttack = true;
		float fDamage = m_Player.GetFinalStat(DDSTAT_.SkillAttack);

		attData.iDamage = (int)fDamage;
		attData.fAddKnockbackForce = 0f;

		for(int i = 0; i < monsters.Length; i++)
		{
			if(monsters[i].IsDead())
				continue;
			
			monsters[i].Hit(attData);
		}

		transform.parent = m_SummonPivot;

		// Deactivating the object also stops any running attack coroutine; Summon resets
		// m_bActivateAttack on the next summon.
		gameObject.SetActive(false);
	}
	
	private void OnDestroy()
	{
		if(m_BodyCheckEffCaller != null)
		{
			m_BodyCheckEffCaller.UnloadEffect();
		}
		
		if(m_SummonEffCaller != null)
		{
			m_SummonEffCaller.UnloadEffect();
		}
		
		if(m_ExplosionEffCaller != null)
		{
			m_ExplosionEffCaller.UnloadEffect();
		}
	}
}
