using UnityEngine;

// The game's own DDWeapon (missing from the first commit), written from its callers: the weapon
// kind of equipment, which a character swings on every melee attack and skill hit. It may carry a
// second model (m_subWeapon, such as a shield) that the UI relayers with it.
public class DDWeapon : DDEquip
{
	public GameObject m_subWeapon;

	public AudioClip m_SwingSnd;
	public AudioClip m_HitSnd;
	public AudioClip m_SkillSnd;

	// Swings made since the weapon was created.
	[System.NonSerialized]
	public int m_iSwingCount = 0;

	/// <summary>
	/// One swing. A plain attack plays the swing sound, a landed one (bHit) the hit sound, a skill
	/// swing (bSkill) the skill sound; bMute swings silently, for the rapid swings of a skill.
	/// </summary>
	public void OnMeleeAttack(bool bHit = false, bool bSkill = false, bool bMute = false)
	{
		m_iSwingCount++;

		if (bMute)
		{
			return;
		}

		SoundListener.Play2D(bSkill ? m_SkillSnd : (bHit ? m_HitSnd : m_SwingSnd));
	}
}
