global using EquipEnum;

namespace EquipEnum
{
	/// <summary>
	/// Character stats and passive slots; every table indexed by it (DDCharStats, final, buff and
	/// passive stats) has 47 slots, so STATS_MAX_ (47) is "no stat". Hp, MeleeAttack, SkillAttack
	/// match DDEQUIPSTAT_, and 0 to 3 grow with level. 0 to 9 take buffs as a percentage except
	/// Defence, Critical and Dodge. Passives from vampiric up are chances (GetPassiveState rolls
	/// them) except createshield and createspeed; the ones below it are plain values. Slots 21 to
	/// 23 are read by number (monstermoderate, monsterimmobilize and Besta durations), and so are
	/// slot 29 (tag cooldown cut) and 30 (flat atk/crit/hp bonus), which have no name.
	/// The global using lets every file name it without the namespace, as most files do.
	/// </summary>
	public enum DDSTAT_ : int
	{
		Hp = 0,
		MeleeAttack = 1,
		SkillAttack = 2,
		Defence = 3,
		Critical = 4,
		Dodge = 5,
		Fatal = 6,
		Recovery = 7,
		SkillDelay = 8,
		GoldGain = 9,
		MagnetRange = 10,
		Vamplic = 11,

		magnetic = 12,
		poisoning = 13,
		energy = 14,
		heal = 15,
		skillcd = 16,
		speedpotion = 17,

		vampiric = 18,
		sputtering = 19,
		harmreduction = 20,
		monstermoderate = 21,
		monsterimmobilize = 22,
		Besta = 23,
		replyenergy = 24,
		revive = 25,
		speeddead = 26,
		speedstart = 27,
		twobigkill = 28,
		clampundeath = 31,
		createshield = 32,
		createspeed = 33,

		goldadd = 34,
		scoreadd = 35,
		expadd = 36,
		hpadd = 37,
		attackadd = 38,

		STATS_MAX_ = 47,
	}
}
