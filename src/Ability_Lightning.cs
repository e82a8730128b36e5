/*
 * Casts chain lightning from the player's attack effect point. StartLightning builds base attack
 * data from the melee stat scaled by m_fDamageRate and resets the chain state. AttackLightning
 * then hits a random eligible monster and reschedules itself through Invoke after
 * m_fLightningDelay. Each hop starts from the last hit point, and the chain ends after
 * m_iNumberOfChain hops or when no unhit monster is in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ability_Lightning : DDAbility
{
	public string m_strHitEffName;
	public AudioClip m_AttackSnd = null;
	public float m_fLightningDelay = 0.1f;
	public float m_fDistance	= 10.0f;	// 몬스터 탐색 거리
	public float m_fSubDistance = 2.0f;	// 체인 라이트닝 연결 거리
	public int m_iNumberOfChain = 4;	// 연결 갯수
	private float m_fSqDistance;
	private float m_fSubSqDistance;
	private DDEffectCaller m_HitEffectCaller = new DDEffectCaller();	// 타격 이펙트 호출자
	private List<Monster> m_HitMonsterList = new List<Monster>();
	public float m_fDamageRate = 1.0f;	// 데미지 비율
	private Vector3 m_vLightningStartPos;	// 이펙트 시작 지점
	private AttackData m_AttData;
	private int m_iChainCount = 0;
	private List<Monster> m_MonTargetList = new List<Monster>();
	
	public override void InitAbility()
	{
		base.InitAbility();
		m_HitEffectCaller.InitEffectCaller(m_strHitEffName, EFFECTCALLTYPE_.ATTACH_, null);
		// Squared radii let _GetTarget compare against sqrMagnitude without square roots, so they
		// must be recomputed if the distances change after init.
		m_fSqDistance = m_fDistance * m_fDistance;
		m_fSubSqDistance = m_fSubDistance * m_fSubDistance;
	}

	protected override void _OnEvent0()
	{
		StartLightning(m_Player.m_AttackEffectPoint.position);
	}
	
	public void StartLightning(Vector3 vStartPos)
	{
		m_AttData.bCharacterAttack			= true;
		m_AttData.bMeleeAttack				= false;
		m_AttData.fAddKnockbackForce		= 0.0f;
		
		float fDamage	= m_Player.GetFinalStat(DDSTAT_.MeleeAttack);
		fDamage *= m_fDamageRate;
		m_AttData.iDamage	= (int)fDamage;
		
		// The count and hit list are per-chain state shared with every AttackLightning call
		// scheduled by Invoke.
		m_iChainCount = 0;
		m_vLightningStartPos = vStartPos;
		m_HitMonsterList.Clear();
		AttackLightning();
	}
	
	private Monster _GetTarget(float fSqDistance, float fMinZDistance)
	{
		m_MonTargetList.Clear();
		
		List<Monster> monList = Monster.ActiveMonsterList;
		
		int nMonCount = monList.Count;
		
		for (int i=0; i<nMonCount; ++i)
		{
			if (monList[i].IsDead() == true)
				continue;
			
			// Monsters already struck in this chain are skipped, so one chain never hits the same
			// monster twice.
			if (m_HitMonsterList.Contains(monList[i]) == true)
				continue;
			
			Vector3 vMonPos = monList[i].transform.position;		
			
			Vector3 vPlayerMonDist = vMonPos - m_vLightningStartPos;
			
			float fMonDistance = vPlayerMonDist.sqrMagnitude;
			
			if (fMonDistance > fSqDistance) 
			{
				continue;
			}

			// Rejects monsters more than 2 units behind the start point on z; for example, start z
			// 10 and monster z 7.5 gives -2.5 and is skipped.
			if (vMonPos.z - m_vLightningStartPos.z < fMinZDistance)
			{
				continue;
			}
			
			m_MonTargetList.Add(monList[i]);
		}
		
		if (m_MonTargetList.Count == 0)
			return null;
		
		// With int arguments the upper bound is excluded, so the pick is always a valid index of
		// the candidates.
		int iRandom = UnityEngine.Random.Range(0, m_MonTargetList.Count);
		return m_MonTargetList[iRandom];
	}
	
	public void AttackLightning()
	{
		if (m_iChainCount == m_iNumberOfChain)
			return;
		
		// The first hop searches the wide radius around the start point; later hops use the short
		// link radius around the previous target, by default 10 and then 2 units.
		float fDetectDist = (m_iChainCount==0) ? m_fSqDistance : m_fSubSqDistance;
		
		// Counting before the search caps the chain at m_iNumberOfChain hops, four by default; a
		// hop that finds no target schedules no further Invoke, so the chain stops.
		++m_iChainCount;
		
		Monster target = _GetTarget(fDetectDist, -2.0f);
		
		if (target == null)
			return;
		
		AttackData attackData = m_AttData;
		
		// A result of 1 doubles the damage and 2 multiplies it by five, each also showing the
		// matching player feedback at the target's hit point.
		int rnd = m_Player.CheckCritical();
		
		if (rnd == 1)
		{
			attackData.bCritical = true;
			print("Fwd_Orc(Clone)~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
			attackData.iDamage *= 2;
			m_Player.OnCriticalRange(target.GetHitEffectPoint(), false);
		}
		else if (rnd == 2)
		{
			attackData.iDamage *= 5;
			m_Player.OnFatalRange(target.GetHitEffectPoint(), false);
		}
		
		target.Hit(attackData);
		m_HitEffectCaller.Play(target.GetHitEffectPoint());
		InGameUIController.controller.AddCombo(false);
		m_Player.OnVamp(target.actualDamage);
		
		if (m_AttackSnd != null)
			SoundListener.Play2D(m_AttackSnd);
		
		// The next hop searches around this monster's hit point, which is what makes the lightning
		// jump from target to target.
		m_vLightningStartPos = target.GetHitEffectPoint().position;
		m_HitMonsterList.Add(target);
		
		// Invoke calls this method by name, so renaming AttackLightning would silently stop the
		// chain.
		Invoke("AttackLightning", m_fLightningDelay);
	}
	
	void OnDestroy()
	{
		if (m_HitEffectCaller != null)
		{
			m_HitEffectCaller.UnloadEffect();
		}
	}
}
