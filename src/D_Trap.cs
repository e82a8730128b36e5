/*
 * Floor trap that keeps a static list of placed, unfired traps. A player-character contact costs
 * the target 90% of its HP unless the active character has a nonzero clampundeath passive, then
 * plays the Activate animation and leaves the list. DeactivateTrap fires each active listed trap
 * silently after a random delay and force-deactivates it a second later; a trap also leaves the
 * list when it deactivates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class D_Trap : DDObject
{
	static List<D_Trap> st_dTrapList = new List<D_Trap>();
	static float st_fHalfXSize = 0.5f;
	
	public static float trapHalfSize {
		get { return st_fHalfXSize; }
	}
	
	public string 		m_strActivateEffName;
	DDEffectCaller 		m_ActivateEffCaller;
	
	public AudioClip 	m_ActivateSnd;
	
	bool 				m_bActivate;
	
	
	
	public Animation 	m_BodyAnimation;
	
	
	public static void ClearTrapList()
	{
		st_dTrapList.Clear();
	}
	
	public static void DeactivateTrap()
	{
		// Fired traps leave the list only after their coroutine's delay, so the list does not
		// change during this loop.
		for(int i=0; i<st_dTrapList.Count; i++)
		{
			if(st_dTrapList[i].gameObject.activeSelf == false)
				continue;
				
			st_dTrapList[i]._DeactivateTrap();
		}
	}
	
	public static void RemoveTrap(D_Trap trap)
	{
		if(st_dTrapList.Contains(trap) == false)
			return;
		
		st_dTrapList.Remove(trap);
	}
	
	
	
	public override void InitObject()
	{
		// With an empty name the caller stays null, and both later uses check for that.
		if(m_strActivateEffName != string.Empty)
		{
			m_ActivateEffCaller = new DDEffectCaller();
			m_ActivateEffCaller.InitEffectCaller( m_strActivateEffName, EFFECTCALLTYPE_.ATTACH_, null );
		}
	}
	
	void OnDestroy()
	{
		if( m_ActivateEffCaller != null )
		{
			m_ActivateEffCaller.UnloadEffect();
		}
	}
	
	
	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.CompareTag(CommonString.Tag_PC_Trigger) == false)
			return;
		
		ActivateTrap(refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter );
	}
	
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, DeactiveMode);
		
		m_bActivate = false;
		m_BodyAnimation.Play("Idle");
		AdjustmentPosition();
		
		st_dTrapList.Add(this);
		
		if(DeactiveMode == VIEWMODE__.HELICAL_)
			transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();
	}
	
	void AdjustmentPosition()
	{
		switch(m_DeactiveMode)
		{
		case VIEWMODE__.FOWARD_: case VIEWMODE__.BOSS_:
			AdjustmentPosition_Forward(m_DeactiveMode);
			break;
		case VIEWMODE__.HELICAL_:
			break;		
		}
	}
	
	void AdjustmentPosition_Forward(VIEWMODE__ viewMode)
	{
		
	}
	
	void ActivateTrap(DDPlayerCharacter target)
	{
		if(m_bActivate)
			return;
		
		// The passive is read from the active character, not from the trap's target.
		float fClampUnDeath = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.clampundeath);
		
		if(fClampUnDeath == 0.0f)
		{
			int iHp = target.GetFinalStat(DDSTAT_.Hp);
			// For 1000 HP this deals 900; for 999 HP, 899.1 truncates to 899.
			float fDamage = (float)iHp * 0.90f;
			target.Hitted((int)fDamage);
		}
		
		_OnActivateAct(true);
	}
	
	void _OnActivateAct(bool bSndPlay)
	{
		m_bActivate = true;
		
		if(bSndPlay == true && m_ActivateEffCaller != null)
		{
			m_ActivateEffCaller.Play(transform);
		}
				
		m_BodyAnimation.Play("Activate");
		if(m_ActivateSnd != null && bSndPlay)
		{
			SoundListener.Play2D(m_ActivateSnd);
		}
		
		RemoveTrap(this);
	}
	
	protected override void _OnDeactive()
	{
		base._OnDeactive();
		RemoveTrap(this);
	}
	
	public void _DeactivateTrap()
	{
		if(m_bActivate)
			return;
		
		StartCoroutine(_CrDeactiveTrap());
	}
	
	IEnumerator _CrDeactiveTrap()
	{
		// Staggers traps fired together by 0 to 0.25 s each.
		yield return new WaitForSeconds(Random.Range(0.0f, 0.25f));
		_OnActivateAct(false);
		
		// The Activate animation starts one second before ForceDeactive runs.
		Invoke("Disable", 1.0f);
	}
	
	void Disable()
	{
		ForceDeactive();
	}
}
