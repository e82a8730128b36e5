/*
 * Rolling hazard whose damage, set at each placement, is 80 raised by the spawn rate as a
 * percentage. In helical view it sinks while orbiting the spawner's last helical pivot; otherwise
 * it travels toward negative z. Trigger contacts hit player characters, break barricades and
 * damage Monster_Wanted monsters; in helical view, collisions with forward monsters damage them.
 */
using UnityEngine;

public class RollingStone : DDObject
{
	AttackData		m_attData;
	
	int			m_iFinalDamage;
	AudioSource 	m_Source;
	
	bool 			m_bPCHit;
	
	int				m_iDamage = 80;
	
	void Awake()
	{
		m_attData.bCritical = false;
		m_attData.bMeleeAttack = true;
		m_attData.fAddKnockbackForce = 0;
		// Replaced by m_iFinalDamage before each trigger hit on a monster.
		m_attData.iDamage = 30;
		m_Source = GetComponent<AudioSource>();
	}
	
	void OnEnable()
	{
		if(m_Source == null)
			return;
		
		// The preference holds boolean text; when it is unset the volume stays at 1, and only a
		// stored false mutes the sound.
		string effect = PlayerPrefs.GetString("EFFECT");
		if(effect != string.Empty && bool.Parse(effect) == false)
			m_Source.volume = 0;
		else
			m_Source.volume = 1;
	}
	
	void OnTriggerEnter(Collider refColl)
	{
		if(refColl.CompareTag(CommonString.Tag_PC_Trigger) == true)
		{
			DDPlayerCharacter refTarget = refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter;
			
			// A non-fellow character is hit once per placement; fellow characters are hit on every
			// contact.
			if(m_bPCHit == false && refTarget.fellowCharacter == false)
			{
				refTarget.Hitted(m_iFinalDamage);
				m_bPCHit = true;
			}
			else if(refTarget.fellowCharacter == true)
			{
				refTarget.Hitted(m_iFinalDamage);
			}
		}
		else if(refColl.gameObject.CompareTag(CommonString.Tag_Baricate) == true)
		{
			refColl.gameObject.GetComponent<Baricate>().Break();
		}
		else if(refColl.CompareTag(CommonString.Tag_Monster_Forward) == true)
		{
			Monster_Wanted monster = refColl.gameObject.GetComponent<Monster_Wanted>();
			
			if(monster != null)
			{
				m_attData.iDamage = m_iFinalDamage;
				monster.Hit(m_attData);
			}
		}
	}
	
	void OnCollisionEnter(Collision refColl)
	{	
		if(refColl.gameObject.CompareTag(CommonString.Tag_Monster_Forward) == true)
		{
			if(ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
			{		
				
				AttackData attData;
				
				attData.iDamage = m_iFinalDamage;
				attData.bCritical = false;
				attData.bMeleeAttack = true;
				attData.fAddKnockbackForce = 0;
				attData.bCharacterAttack = false;
				attData.bAddSkillGage = false;
				
				Monster_Normal monster = refColl.gameObject.GetComponent<Monster_Normal>();
				
				if(monster != null)
				{
					monster.Hit(attData);
					// Only Monster_Normal gets its death direction set to the front.
					monster.m_State_Dead.SetHitDirFront(true);
				}
				else
				{
					Monster	_monster = refColl.gameObject.GetComponent<Monster>();
					if(_monster != null)
						_monster.Hit(attData);
				}
			}
		}
	}
	
	protected override void _OnDeactive()
	{
		base._OnDeactive();
		
		// Only helical placements are removed from the spawner's rolling-stone list.
		if(m_DeactiveMode == VIEWMODE__.HELICAL_)
			LevelSpawner.GetLevelSpawner().RemoveActiveRollStone(this);
	}
	
	public override void PlaceObj(UnityEngine.Transform refTransform, UnityEngine.Vector3 vOffset,VIEWMODE__ deactiveMode)
	{
		base.PlaceObj(refTransform,vOffset,deactiveMode);

		audio.Play();
		
		if(ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
		{
			LevelSpawner.GetLevelSpawner().AddHelicalRollStone(this);
		}
		
		// Example: a spawn rate of 50 gives 80 * 1.5 = 120; a rate of 0 keeps 80.
		m_iFinalDamage = (int)(m_iDamage * (1.0f + DDObjectSpawner.spawnRate * 0.01f));
		
		
		// Re-arms the single hit on a non-fellow character.
		m_bPCHit = false;
	}
	
	protected override void Update () 
	{
		base.Update();
		
		if(ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
		{
			// Per second this moves 2.7 units down and turns 150 degrees about the vertical axis
			// through the pivot, scaled by the smoothed frame time.
			transform.localPosition += new Vector3 (0.0f, -2.7f, 0.0f) * Time.smoothDeltaTime;
			Vector3 vPivot = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform().position;
			transform.RotateAround(vPivot, new Vector3 (0.0f, 1.0f, 0.0f), 150.0f * Time.smoothDeltaTime);
		}
		else
		{
			transform.position += new Vector3 (0.0f, 0.0f, -5.0f) * Time.smoothDeltaTime;
		}
	}
		
}
