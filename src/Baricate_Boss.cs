/*
 * Barricade variant that reports itself as a boss barricade and has a spawn phase lasting one play
 * of its main object's "Idle" clip. While spawning, forward monsters that touch it are flung
 * through Monster_Normal.FlyMonster instead of damaged; afterwards they take m_iFinalDamage.
 * Player-character triggers deal that same damage unless the character is whirlwinding, and each
 * handled contact breaks the barricade when m_bBreakAble is set.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using GameDataEditor;

public class Baricate_Boss : Baricate
{
	public GameObject m_MainObject;
	public AudioClip m_SpawnSnd;
	
	/// <summary>
	/// True from each placement until _SpawnEnd runs; it decides between flinging and damaging in
	/// _HitMonsterForward.
	/// </summary>
	bool				m_bIsSpawning				= true;
	
	public string 		m_strSpawnEffName 			= "Ef_Explosion";
	DDEffectCaller 		m_SpawnEffCaller 			= new DDEffectCaller();
	
	public bool			m_bBreakAble				= true;
	
	public override bool bossBarcate{
		get
		{
			return true;
		}
	}
	
	public override void InitObject()
	{
		base.InitObject();
		
		m_SpawnEffCaller.InitEffectCaller( m_strSpawnEffName, EFFECTCALLTYPE_.ROOT_, null );
		
		// Switching on and then off runs the enable and disable callbacks once and leaves the
		// object inactive.
		gameObject.SetActive (true);
		gameObject.SetActive (false);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( m_SpawnEffCaller != null )
		{
			m_SpawnEffCaller.UnloadEffect();
		}
	}
		
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, deactiveMode);
		m_bIsSpawning = true;
		
		m_MainObject.animation.Play("Idle");
		// The timer equals the clip length, so a 1.5 s Idle clip clears m_bIsSpawning 1.5 s after
		// placement.
		Invoke("_SpawnEnd", m_MainObject.animation["Idle"].length);
		
		m_SpawnEffCaller.Play(transform.position);
		if(m_SpawnSnd != null)
		{
			SoundListener.Play2D(m_SpawnSnd);
		}
	}
		
	public void SetDamage(int iDamage)
	{
		// Replaces the damage used against monsters and player characters alike.
		m_iFinalDamage = iDamage;
	}
	void _SpawnEnd()
	{
		m_bIsSpawning = false;
	}
	
	public void OnCollisionEnter (Collision refColl) 
	{
		if(m_bBaricateBreak)
			return;
		
		if(refColl.gameObject.CompareTag(CommonString.Tag_Monster_Forward) == true)
		{
			_HitMonsterForward(refColl.gameObject);
			if(m_bBreakAble)
				_OnBreak();
		}
	}
	
	
	public override void OnTriggerEnter  (Collider refColl)	
	{
		if(m_bBaricateBreak)
			return;
		
		if(refColl.CompareTag(CommonString.Tag_PC_Trigger) == true)
		{
			DDPlayerCharacter refTarget = refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter;
			bool change_state = DDPartySystem.system.bChangingCharacter;
			
			// While the party is swapping characters, only fellow characters are processed.
			if(refTarget.fellowCharacter == false && change_state == true)
				return;
			
			// Whirlwinding skips only the damage; the effect, sound and breaking still happen.
			if(refTarget.m_bActiveWhirlWind==false)
			{
				refTarget.Hitted(m_iFinalDamage);
			}
			
			m_BreakEffect.Play();
			SoundListener.Play2D(m_BreakSnd);
			
			if(m_bBreakAble)
				_OnBreak();
		}
		else if(refColl.CompareTag(CommonString.Tag_Monster_Forward) == true)
		{
			_HitMonsterForward(refColl.gameObject);
			
			if(m_bBreakAble)
				_OnBreak();
		}
		else if(refColl.CompareTag(CommonString.Tag_Boss) == true)
		{
			m_BreakEffect.Play();
			SoundListener.Play2D(m_BreakSnd);
			
			if(m_bBreakAble)
				_OnBreak();
		}
	}
	
	void _HitMonsterForward(GameObject Obj)
	{
		if(m_bIsSpawning == false)
		{
			AttackData attData;
			attData.iDamage = m_iFinalDamage;
			attData.bCritical = false;
			attData.bMeleeAttack = true;
			attData.fAddKnockbackForce = 0;
			attData.bCharacterAttack = false;
			attData.bAddSkillGage = false;
			
			Obj.GetComponent<Monster>().Hit(attData);
			m_BreakEffect.Play();
			SoundListener.Play2D(m_BreakSnd);
		}
		else
		{
			Monster_Normal monster = Obj.GetComponent<Monster_Normal>();
			if(monster != null)
				monster.FlyMonster(transform.position);
		}
	}
	
	


}
