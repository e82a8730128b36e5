/*
 * Summons the familiars in m_FamArr one by one at matching pivots during the begin hold. During
 * the action, every m_fCheckMonsterDelay, it sends one randomly chosen idle familiar at a random
 * monster near it. Every familiar's Suicide is called when the skill ends, or when it is stopped
 * while active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability_SummonFamiliar : Ability_WeaponSkill
{
	[SerializeField] AudioClip m_SummonSnd;
    [SerializeField] AudioClip m_ExplosionSnd;

	public DDPCFamiliar[] m_FamArr;
	public Transform[] m_FamPivotArr;




	float m_fDTime = 0f;
	float m_fCheckMonsterDelay = 0.2f;

	List<DDPCFamiliar> m_ReposeFamList = new List<DDPCFamiliar>();
	List<Monster> m_TargetMonList = new List<Monster>();

    public float m_fBodyCheckDamageRate = 1.0f;
    public float m_fExplosionDamageRate = 0.2f;

	
	public override void InitAbility()
	{
		base.InitAbility();

		for(int i = 0; i < m_FamArr.Length; i++)
		{
			m_FamArr[i].InitFamiliar();
		}		
	}

	protected override void _OnBeginSkill()
	{
		transform.position = m_Player.transform.position;
		transform.rotation = Quaternion.identity;

		for(int i = 0; i < m_FamArr.Length; i++)
		{
			m_FamArr[i].SetAbility(this);
		}	

		StartCoroutine(_Summon());
	}

	IEnumerator _Summon()
	{
		// The hold is split into one more slot than there are familiars, so 1.5s with 2 familiars
		// gives 0.5s per summon. m_FamPivotArr needs at least as many entries as m_FamArr.
		float fTime = m_fBeginHoldDuration/(float)(m_FamArr.Length+1);

		for(int i = 0; i < m_FamArr.Length; i++)
		{
			m_FamArr[i].Summon(m_FamPivotArr[i]);
			SoundListener.Play2D(m_SummonSnd);
			
			yield return new WaitForSeconds(fTime);
		}
	}

	protected override void _OnActionSkill()
	{
		m_Player.animation.Play("Magic");
	}

	protected override void UpdateSkillAction()
	{
		m_fDTime += Time.deltaTime;
		if(m_fDTime > m_fCheckMonsterDelay)
		{
			m_fDTime = 0;
			_CommandMonster();
		}
	}

	void _CommandMonster()
	{
		// Both lists are reused across calls and cleared first; familiars with activateAttack set
		// are skipped.
		m_ReposeFamList.Clear();
		for (int i = 0; i < m_FamArr.Length; i++)
		{
			if(m_FamArr[i].activateAttack)
				continue;

			m_ReposeFamList.Add(m_FamArr[i]);
		}
		if(m_ReposeFamList.Count == 0)
			return;


		DDPCFamiliar TargetFam = m_ReposeFamList[Random.Range(0, m_ReposeFamList.Count)];
		Vector3 AttackMonCenterPos = TargetFam.transform.position;
		// The search centre is 5 units past the chosen familiar in z, with a radius of 7.
		AttackMonCenterPos.z += 5f;

		Monster[] monLast = Monster.GetRangeMonster(7f, AttackMonCenterPos);
		m_TargetMonList.Clear();

		// Check Validate
		float fLineY = DDPartySystem.system.transform.position.y;
		float fLineZ = DDPartySystem.system.transform.position.z;
		bool bIs3D = (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_);
		for(int i = 0; i < monLast.Length; i++)
		{
			if(monLast[i].IsDead())
				continue;

			Vector3 vMonsterPos = monLast[i].transform.position;
			
			// A monster must be more than 1 unit past the party's z, and in HELICAL_ mode it must
			// also be at or above the party's y.
			if(vMonsterPos.z-1.0f < fLineZ)
				continue;

			if(bIs3D)
			{
				if(vMonsterPos.y < fLineY)
					continue;
			}

			m_TargetMonList.Add (monLast[i]);
		}
		if(m_TargetMonList.Count == 0)
			return;

		Monster AttackMon = m_TargetMonList[Random.Range(0, m_TargetMonList.Count)];
		// At most one familiar gets a command per check.
		TargetFam.Attack(AttackMon);
	}
	
	protected override void _OnEndSkill()
	{
		for(int i=0; i < m_FamArr.Length; i++)
		{
			m_FamArr[i].Suicide();
		}

        SoundListener.Play2D(m_ExplosionSnd);
	}

	protected override void OnWeaponSkillEnd() {
	}

	public override void StopWeaponSkill()
	{
		if(!m_bActivateSkill)
			return;

		base.StopWeaponSkill();

		// Familiars are told to Suicide here only when the skill was active at the time of the
		// stop.
		for(int i=0; i < m_FamArr.Length; i++)
		{
			m_FamArr[i].Suicide();
		}
	}
}
