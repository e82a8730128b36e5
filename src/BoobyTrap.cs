/*
 * Trap that, when placed, parents itself under the spawner's last helical section, remembers the
 * current Burglar and plays its idle animation and install effect. The first player-character
 * trigger contact hits that character with the Burglar's Attack stat, then plays the explosion and
 * deactivates; m_bFire blocks further contacts until the next placement.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BoobyTrap : DDObject
{
	public AudioClip 	m_ExpSnd;
	
	Burglar 			m_Burglar;
	bool 				m_bFire;
	
	public GameObject 	m_Body;
	
	public string 		m_strExplosionEffName 	= "Ef_Explosion";
	DDEffectCaller 		m_ExpEffCaller 			= new DDEffectCaller();
	
	public string 		m_strPlaceEffName 		= "Ef_DarkmageFireballExplosion";
	DDEffectCaller 		m_InstallEffCaller 		= new DDEffectCaller();
	
	
	public override void InitObject()
	{
		m_ExpEffCaller.InitEffectCaller( m_strExplosionEffName, EFFECTCALLTYPE_.ROOT_, null );
		m_InstallEffCaller.InitEffectCaller( m_strPlaceEffName, EFFECTCALLTYPE_.ROOT_, null );
	}
	
	void OnDestroy()
	{
		if( m_ExpEffCaller != null )
		{
			m_ExpEffCaller.UnloadEffect();
		}
		
		if( m_InstallEffCaller != null )
		{
			m_InstallEffCaller.UnloadEffect();
		}
	}
	
	public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
	{
		base.PlaceObj(refTransform, vOffset, DeactiveMode);
		transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();

		
		// Damage is read from this Burglar's stats when the trap fires, not when it is placed.
		m_Burglar = Burglar.burglar;
		m_bFire = false;
		animation.Play("BoobyTrapIdle");
		
		m_InstallEffCaller.Play(transform.position);
	}
	
	void OnTriggerEnter(Collider refColl)
	{
		if(m_bFire)
			return;
		
		if(refColl.CompareTag(CommonString.Tag_PC_Trigger) == true)
		{
			_Attack(refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter);
			_OnExplosionAct();
		}
	}
	
	void _Attack(DDPlayerCharacter character)
	{
		character.Hitted(m_Burglar.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack));
	}
	
	void _OnExplosionAct()
	{
		animation.Stop();
		// Set before deactivating so that triggers arriving later are ignored.
		m_bFire = true;
		
		m_ExpEffCaller.Play(transform.position);
		if(m_ExpSnd != null)
		{
			SoundListener.Play2D(m_ExpSnd);
		}
		
		_OnDeactive();
	}
}
