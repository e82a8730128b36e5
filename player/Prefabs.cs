using System;
using UnityEngine;

/// <summary>
/// What the game's prefabs under Resources hold, built as the prefab would hold them: characters,
/// equipment, abilities, pets, effects, level pieces, items, props, bullets, monsters and the UI
/// pieces the game loads by path. Each is registered by its path and built when first loaded.
/// </summary>
public static class Prefabs
{
	public static T Add<T>(GameObject parent, string strName) where T : Component
	{
		return Scenes.Child(parent, strName).AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string strName) { return Scenes.Child(parent, strName); }

	static readonly Type[] st_SceneWidgetTypes =
	{
		typeof(GameObject), typeof(Transform), typeof(UILabel), typeof(UISprite), typeof(UITexture), typeof(UISlider),
		typeof(UIProgressBar), typeof(Animation), typeof(AudioSource), typeof(Camera), typeof(ParticleSystem),
		typeof(TweenColor), typeof(TweenScale), typeof(TweenPosition), typeof(TweenAlpha), typeof(UIPanel), typeof(DoubleLabels),
		typeof(UITweener),
	};

	/// <summary>
	/// Gives each unset scene reference of a script (widgets, pivots, sounds, cameras, effects, tweens)
	/// an object of its own under the script's object, as the scene wires them; each such object also
	/// carries an Animation, which the scripts play on most of them. A tween named only by its base
	/// type is a scale tween, the plainest one. Returns the component.
	/// </summary>
	public static T Wire<T>(T c) where T : Component
	{
		foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
		{
			Type t = f.FieldType;
			bool bArray = t.IsArray;
			Type e = bArray ? t.GetElementType() : t;
			if (Array.IndexOf(st_SceneWidgetTypes, e) < 0) continue;
			object v = f.GetValue(c);
			if (bArray ? (v != null && ((Array)v).Length > 0) : (v as UnityEngine.Object) != null) continue;
			if (bArray)
			{
				Array arr = Array.CreateInstance(e, 1);
				arr.SetValue(_MakeWidget(c.gameObject, f.Name, e), 0);
				f.SetValue(c, arr);
			}
			else
			{
				f.SetValue(c, _MakeWidget(c.gameObject, f.Name, e));
			}
		}
		return c;
	}

	static object _MakeWidget(GameObject parent, string strName, Type t)
	{
		GameObject go = Child(parent, strName);
		// Its own clip, which scripts time themselves by; a blank clip lasts 0 seconds.
		go.AddComponent<Animation>().clip = new AnimationClip { name = strName };
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		if (t == typeof(Animation)) return go.GetComponent<Animation>();
		Component c = go.AddComponent(t == typeof(UITweener) ? typeof(TweenScale) : t);
		return c is DoubleLabels ? Wire(c) : c;
	}

	/// <summary>A prefab whose root carries the script T (with its scene references wired).</summary>
	public static void Prefab<T>(string strPath, Action<T> setUp = null) where T : Component
	{
		Engine.RegisterPrefab(strPath, go =>
		{
			go.AddComponent<Animation>();
			go.AddComponent<BoxCollider>();
			go.AddComponent<Rigidbody>();
			T c = Wire(go.AddComponent<T>());
			setUp?.Invoke(c);
		});
	}

	// The effects the game plays by name; each prefab's root is a particle system.
	static readonly string[] st_Effects =
	{
		"Ef_Angry","Ef_BasicHit","Ef_BossDestroy","Ef_CageHit","Ef_CartoonSmoke","Ef_ChangeAttack","Ef_ChangeAttack1",
		"Ef_CharacterChangeSmoke","Ef_ChargeBall","Ef_Congratu","Ef_CritHit","Ef_Critical","Ef_DarkSlash",
		"Ef_DarkmageFireballExplosion","Ef_DashLine","Ef_Explosion","Ef_EyeShine","Ef_Fatal","Ef_FiniSh","Ef_FireWall",
		"Ef_Fireball","Ef_FrontRushWarning","Ef_HammerHit","Ef_HammerImpact","Ef_HpUp","Ef_IceSummon","Ef_Leaf","Ef_Lucky",
		"Ef_MageDead","Ef_MagicSummon","Ef_Magnet","Ef_Magnet1","Ef_Meteor","Ef_MonsterSlash","Ef_PlayerHit","Ef_Poong",
		"Ef_PowerHit","Ef_RearDashLine","Ef_RushWarning","Ef_ShotArow","Ef_ShotFire","Ef_SkillReady","Ef_SkillUse",
		"Ef_Slash1Skill","Ef_Slash2Skill","Ef_Slash3Skill","Ef_Slash3Skill_Final","Ef_SlashHit","Ef_SlashHitLarge",
		"Ef_SlashHitSmall","Ef_Smoke","Ef_SpeedUp","Ef_StoneDestroy","Ef_SuperArmor","Ef_Tired","Ef_Tonado","Ef_Touch",
		"Ef_Unbeatable","Ef_Unbeatable2","Ef_Whilrwind","Ef_Wing","Ef_WoodHit2","Ef_WoodHit3","Ef_dashpotionicon",
		"Ef_healthpotionicon","Ef_magneticon","Ef_sheildicon","Ef_summons",
	};

	public static void Register()
	{
		foreach (string e in st_Effects)
			Engine.RegisterPrefab("Prefabs/DynamicLoad/Effect/" + e, go => go.AddComponent<ParticleSystem>());
		// The dark mage's fireball, and the fire wall it leaves, are effects that carry their scripts.
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Effect/Ef_Fireball", go => { go.AddComponent<ParticleSystem>(); go.AddComponent<DarkMage_Fireball>(); });
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Effect/Ef_FireWall", go => { go.AddComponent<ParticleSystem>(); go.AddComponent<DarkMage_FireWall>(); });
		// A monster's slash carries the trigger that hits the hero, on only while the swing lasts.
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Effect/Ef_MonsterSlash", go =>
		{
			go.AddComponent<ParticleSystem>();
			MonsterAttackCollider attack = go.AddComponent<MonsterAttackCollider>();
			BoxCollider box = go.AddComponent<BoxCollider>();
			// The swing's reach around the monster.
			box.size = new Vector3(3f, 2f, 8f);
			box.enabled = false;
			attack.m_Collider = box;
		});
		foreach (string strClass in new[] { "Knight", "Thief", "Elf", "Dwarf", "Magician" })
		{
			Engine.RegisterPrefab("Prefabs/Character/" + strClass, go =>
			{
				go.AddComponent<Animation>();
				GameObject itemTrigger = Child(go, "ItemTrigger");
				itemTrigger.tag = "PC_ITEMTRIGGER";
				DDPlayerCharacter player = go.AddComponent<DDPlayerCharacter>();
				player.m_ItemTrigger = itemTrigger.AddComponent<BoxCollider>();
				player.m_AbilContainer = new DDAbilityContainer();
				// Its own attack trigger (off; PVP turns it on), with the collider that touches items under it.
				GameObject attack = Child(go, "AttackCollider");
				attack.SetActive(false);
				attack.tag = "PC_TRIGGER";
				attack.AddComponent<BoxCollider>();
				Child(attack, "ItemCollider").AddComponent<BoxCollider>();
				player.m_AttackCollider = attack.AddComponent<DDPlayerAttackCollider>();
				// The whirlwind's trigger, on only while a whirlwind turns.
				player.m_WhirlWindTrigger = Add<DDPlayerAttackCollider>(go, "WhirlWindTrigger");
				player.m_WhirlWindTrigger.gameObject.AddComponent<BoxCollider>().size = new Vector3(3f, 2f, 3f);
				player.m_WhirlWindTrigger.gameObject.SetActive(false);
				Wire(player);
				// The shield's effect shows only while a shield item is on.
				player.m_ShieldEfMR.gameObject.SetActive(false);
			});
		}
		Ability<Ability_Stat>("Ability_Stat", null);
		Ability<Ability_WeaponSkill>("Ability_WeaponSkill", null);
		Abilities();
		Engine.RegisterPrefab("Prefabs/Equip/Weapon", go => go.AddComponent<DDWeapon>());
		Engine.RegisterPrefab("Prefabs/Equip/Head", go => go.AddComponent<DDEquip>());
		Engine.RegisterPrefab("Prefabs/Equip/Body", go => go.AddComponent<DDEquip>());
		// The tutorial's fixed gear: a set's head and body share one prefab; its weapon has its own.
		foreach (string strSet in new[] { "Knight_Rare2", "Thief_Rare1", "Archer_rare1" })
			Engine.RegisterPrefab("prefabs/TutorialEquip/" + strSet, go => go.AddComponent<DDEquip>());
		foreach (string strWeapon in new[] { "Knight_Rare2_Weapon", "Thief_rare1_weapon", "archer_rare1_bow" })
			Engine.RegisterPrefab("prefabs/TutorialEquip/" + strWeapon, go => go.AddComponent<DDWeapon>());
		Engine.RegisterPrefab("Prefabs/Pet/Pet", go =>
		{
			DDPet pet = go.AddComponent<DDPet>();
			pet.m_Body = Child(go, "Body");
			pet.m_Body.AddComponent<Animation>();
			pet.m_FlyAniPivot = Child(go, "Fly").AddComponent<Animation>();
		});
		Levels.Register();
		int[] coinValue = { 1, 5, 10, 30 };
		string[] coinName = { "Bronze", "Silver", "Gold", "Pouch" };
		for (int i = 0; i < coinName.Length; i++)
		{
			int iValue = coinValue[i];
			Engine.RegisterPrefab("Prefabs/DynamicLoad/Item/Coin_" + coinName[i], go =>
			{
				go.AddComponent<BoxCollider>();
				Wire(go.AddComponent<Coin>()).m_iGetCoin = iValue;
			});
		}
		Prefab<HealPotion>("Prefabs/DynamicLoad/Item/HealPotion");
		Prefab<SpeedPotion>("Prefabs/DynamicLoad/Item/SpeedPotion");
		Prefab<ShieldItem>("Prefabs/DynamicLoad/Item/ShieldItem");
		Prefab<MagnetItem>("Prefabs/DynamicLoad/Item/MagnetItem");
		Prefab<D_Trap>("Prefabs/DynamicLoad/Prop/Common_DeathTrap");
		foreach (string strTheme in new[] { "Town", "Forest", "Catacomb" })
		{
			Prefab<RollingStone>("Prefabs/DynamicLoad/Prop/" + strTheme + "/" + strTheme + "_RollingStone");
			foreach (string b in new[] { "Baricate", "BaricateSmall", "Baricate_Helical" })
				Prefab<Baricate>("Prefabs/DynamicLoad/Prop/" + strTheme + "/" + strTheme + "_" + b);
		}
		for (int i = 1; i <= 5; i++)
			Prefab<DDPlayerBullet>("Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_0" + i);
		// The party's bullets fly far enough to reach a boss held ten ahead.
		foreach (string b in new[] { "Bow_Arrow", "Bow_Arrow_Big", "Penetrate_Arrow", "Grenade_Arrow", "Hungering_Arrow", "Guided_Arrow", "Thief_Knife", "Pet_Spear" })
			Prefab<DDPlayerBullet>("Prefabs/DynamicLoad/Bullet/" + b, bullet => bullet.m_fRange = 15f);
		foreach (string b in new[] { "Spear_Monster", "Spear_Monster_2" })
			Prefab<MonsterBullet>("Prefabs/DynamicLoad/Bullet/" + b);
		foreach (string t in new[] { "Bow_Arrow_Trail", "Thief_Trail", "Balista_Spear_Trail" })
			Engine.RegisterPrefab("Prefabs/DynamicLoad/Bullet/" + t, go => { go.AddComponent<TrailRenderer>(); go.AddComponent<DDTrail>(); });
		// A hit monster's hit clip ends in its event, which sends it back to its idle and its attacks;
		// its attack's ready clip times each back step it takes before it charges.
		foreach (string strMonster in new[] { "Orc", "Skeleton", "Goblin" })
			Monster<Monster_Normal>(strMonster, (DDMONSTER_TYPE_)Enum.Parse(typeof(DDMONSTER_TYPE_), strMonster), mon =>
			{
				EventClip(mon.animation, "Hit", WrapMode.Once, null, "AniEvent_EndHitted");
				EventClip(mon.animation, "Common_AttackReady", WrapMode.Once, null);
			});
		// The tutorial's targets.
		Monster<Monster_Wanted>("SkeletonArcher", DDMONSTER_TYPE_.Skeleton_Wanted_V2);
		// The catacomb's boss: its rush and whirlwind swing attack parts, and the ice missiles it
		// holds at their points until it shoots them.
		Monster<Boss_Spector>("Spector", DDMONSTER_TYPE_.Spector, spector =>
		{
			spector.m_State_MeleeRush.m_BossAttackCollider = BossAttackPart(spector, "MeleeRushAttack");
			spector.m_State_Whirlwind.m_BossAttackCollider = BossAttackPart(spector, "WhirlwindAttack");
			spector.m_State_IceMissile.m_MissilePointList = new Transform[3];
			spector.m_State_IceMissile.m_MissileBulletList = new MonsterBullet[3];
			for (int i = 0; i < 3; i++)
			{
				spector.m_State_IceMissile.m_MissilePointList[i] = Child(spector.gameObject, "MissilePoint" + i).transform;
				GameObject missile = Child(spector.gameObject, "IceMissile" + i);
				missile.AddComponent<BoxCollider>();
				missile.AddComponent<Rigidbody>();
				spector.m_State_IceMissile.m_MissileBulletList[i] = missile.AddComponent<MonsterBullet>();
				missile.SetActive(false);
			}
			// Its block spawn: the ready clip's end turns to the spawn clip, which places the block.
			EventClip(spector.animation, "ReadyBlockSpawn", WrapMode.Once, null, "AniEvent_ReadyBlockSpawnEnd");
			EventClip(spector.animation, "Spawn", WrapMode.Once, "AniEvent_BlockSpawn");
			// Its ice burst, whose blocks it lays before the clip ends.
			EventClip(spector.animation, "Burst", WrapMode.Once, null);
		});
		// The side and helical views' props (the tutorial's town); the catapult's own script is
		// not among src/, so a plain DDObject stands for it.
		Prefab<StoneSpring>("Prefabs/DynamicLoad/Prop/Town/Town_Spring");
		Prefab<DDObject>("Prefabs/DynamicLoad/Prop/Town/Town_Captapult");
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Prop/Town/Town_Ballista", go =>
		{
			go.AddComponent<Animation>();
			go.AddComponent<BoxCollider>();
			go.tag = "INSTALLWEAPON";
			Balista balista = go.AddComponent<Balista>();
			balista.m_Spear = Wire(Add<BalistaSpear>(go, "Spear"));
			balista.m_Spear.gameObject.AddComponent<BoxCollider>();
			// Its spear reaches the dark mage ahead of the party in the side view.
			balista.m_Spear.m_fRange = 15f;
			Wire(balista);
		});
		Prefab<UI_FloatingCombatText>("Prefabs/UI/DamageText");
		Engine.RegisterPrefab("Prefabs/UI/HitDamage", go => { go.AddComponent<UILabel>(); go.AddComponent<TweenPosition>(); });
		Prefab<Button_LobbyShop>("Prefabs/UI/Lobby/Button_LobbyShopItem");
		Prefab<Baricate_Boss>("Prefabs/DynamicLoad/Prop/Town/Ogre_Baricate");
		Prefab<Baricate_Boss>("Prefabs/DynamicLoad/Prop/Catacomb/Spector_Baricate");
		// The town's ogre: its front rush swings the weapon part; its range attack's clip, a round
		// a hammer, throws one of the hammers it holds at the middle and ends the attack at the end
		// once all are thrown; its melee's ready clip plays the swish.
		Monster<Boss_Ogre>("Ogre", DDMONSTER_TYPE_.Ogre, ogre =>
		{
			ogre.m_OgreHammerList = new OgreHammer[3];
			for (int i = 0; i < ogre.m_OgreHammerList.Length; i++)
			{
				ogre.m_OgreHammerList[i] = Add<OgreHammer>(ogre.gameObject, "Hammer" + i);
				ogre.m_OgreHammerList[i].gameObject.SetActive(false);
			}
			// The hand it throws them from, up at its shoulder.
			ogre.m_RightHandNode.localPosition = new Vector3(1f, 3f, 0f);
			ogre.m_WeaponCollider = BossAttackPart(ogre, "WeaponCollider").gameObject;
			// Its melee comes up to the hero, within its hammer's reach.
			ogre.m_State_MeleeAttack.m_fZDistanceToHero = 1f;
			EventClip(ogre.animation, "RangeAttack", WrapMode.Loop, "AniEvent_ShootHammer", "AniEvent_EndShootHammer");
			EventClip(ogre.animation, "MeleeAttackReady", WrapMode.Loop, "AniEvent_HammerSwishSndPlay");
		});
		// The forest's troll, a body three deep, which the hero's blows reach as it swings its hammer
		// from its melee distance; and the rocks it throws and bats: the goblin rock is a monster
		// bullet, which the hero bats back at the troll, a ball two wide.
		Monster<Boss_Troll>("Troll", DDMONSTER_TYPE_.Troll, troll => troll.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 3f));
		Prefab<BossRock>("Prefabs/DynamicLoad/Bullet/TrollRock");
		Prefab<BossRock>("Prefabs/DynamicLoad/Bullet/GoblinRock", rock => { rock.m_bMonsterBullet = true; rock.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f); });
		// The dark mage of the side view: a wanted boss of its stage though not a Boss script, hit
		// through its main collider once it has appeared; and its town imps.
		// The tutorial's gargoyle, which its side step takes for a dark mage, is one too.
		Action<DarkMage> darkMage = mage =>
		{
			mage.m_bBoss = true;
			mage.gameObject.tag = "DARKMAGE";
			mage.m_MainCollider = mage.collider;
			mage.m_State_Cast_Horizontal.m_strFireballEffName = "Ef_FireWall";
			mage.m_State_Cast_Horizontal.m_strExplosiveEffName = "Ef_Explosion";
		};
		Monster("DarkMage", DDMONSTER_TYPE_.Darkmage, darkMage);
		Monster("Gargoyle", DDMONSTER_TYPE_.Gargoyle, darkMage);
		Monster<Familiar>("Imp", DDMONSTER_TYPE_.Imp, imp =>
		{
			imp.gameObject.tag = "MONSTER_SIDE";
			imp.m_MeshRenderer = Child(imp.gameObject, "Body").AddComponent<SkinnedMeshRenderer>();
			GameObject bullet = Child(imp.gameObject, "Bullet");
			bullet.AddComponent<BoxCollider>();
			bullet.AddComponent<Rigidbody>();
			imp.m_Bullet = bullet.AddComponent<MonsterBullet>();
			bullet.SetActive(false);
		});
		// The burglar of the helical view, a wanted boss of its stage though not a Boss script, and
		// the booby traps it sets.
		// The tutorial's ghost, which its spiral spawns as its burglar, is one too.
		Action<Burglar> burglarSetUp = burglar =>
		{
			burglar.m_bBoss = true;
			burglar.gameObject.tag = "BURGLAR";
		};
		Monster("Burglar", DDMONSTER_TYPE_.Burglar, burglarSetUp);
		Monster("Ghost", DDMONSTER_TYPE_.SkeletonBurglar, burglarSetUp);
		Prefab<BoobyTrap>("Prefabs/DynamicLoad/Prop/BoobyTrap");
	}

	static AbilityInfo On(ABILITY_EVENT_ e, ABIL_EVENT_CHAR_STATE_ state = ABIL_EVENT_CHAR_STATE_.ACTIVE_)
	{
		return new AbilityInfo { m_Event = e, m_EventType = state };
	}

	/// <summary>An ability's prefab: its script, with the events its handlers _OnEvent0, 1 ... answer, in order.</summary>
	static void Ability<T>(string strName, Action<T> setUp, params AbilityInfo[] events) where T : DDAbility
	{
		Engine.RegisterPrefab("Prefabs/Ability/" + strName, go =>
		{
			T ability = go.AddComponent<T>();
			ability.m_AbilInfoList = events;
			setUp?.Invoke(ability);
		});
	}

	/// <summary>A bullet the game plays as an effect: it flies from where it is played, far enough to reach a boss held ten ahead.</summary>
	static void BulletEffect(string strName, Action<DDPlayerBullet> setUp = null)
	{
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Effect/" + strName, go =>
		{
			go.AddComponent<ParticleSystem>();
			go.AddComponent<BoxCollider>();
			DDPlayerBullet bullet = go.AddComponent<DDPlayerBullet>();
			bullet.m_fRange = 15f;
			setUp?.Invoke(bullet);
		});
	}

	/// <summary>
	/// The abilities the skill data names: the ranged classes' attacks, the weapon skills and the
	/// abilities that answer the party's events, and the bullets and effects they load by name.
	/// </summary>
	static void Abilities()
	{
		var ACTIVE = ABIL_EVENT_CHAR_STATE_.ACTIVE_;
		// The ranged attack shoots on the party's update (a fellow's on its move), and while a dash lasts and as it ends.
		AbilityInfo[] rangeEvents = { On(ABILITY_EVENT_.PASSIVE_UPDATE_), On(ABILITY_EVENT_.EVENT_MOVE_ENEMY, ACTIVE), On(ABILITY_EVENT_.NONE_),
			On(ABILITY_EVENT_.DASH_UPDATE_), On(ABILITY_EVENT_.DASH_END_) };
		// The Hunter's arrows; the Sage's magic flies as the slash effects. Their hits fill the skill gauge, as the melee blows do.
		Ability<Ability_RangeAttack>("Ability_RangeAttack_Arrow", a => { a.m_bIsBulletEffect = false; a.m_BulletObjectType = DDOBJECT_TYPE__.BOW_ARROW_; a.m_bAddSkillGage = true; }, rangeEvents);
		Ability<Ability_RangeAttack>("Ability_RangeAttack_Magic", a => a.m_bAddSkillGage = true, rangeEvents);
		foreach (string e in new[] { "Ef_Slash1Skill", "Ef_Slash2Skill", "Ef_Slash3Skill", "Ef_Slash3Skill_Final" })
			BulletEffect(e, b => b.m_bPenentrate = true);
		// A meteor, played five above the party, streaks straight down onto the road some ten ahead of
		// it, within its reach; its blast strikes the monsters in its way from some four ahead on.
		BulletEffect("Ef_Meteor", b =>
		{
			b.m_bPenentrate = true;
			b.m_bUseGravity = true;
			b.m_fSpeed = 30f;
			b.m_fForwardStartYForce = b.m_fBossStartYForce = -11f;
			b.m_fForwardGravityForce = b.m_fBossGravityForce = 0f;
			b.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		});
		// The wind blade's tornado stays a while, then comes back, striking what is around it.
		BulletEffect("Ef_Tonado", b =>
		{
			b.m_bPenentrate = true;
			b.gameObject.AddComponent<Trigger_PullMonster>();
			b.gameObject.AddComponent<DDBulletRangeDamage>().m_fRange = 2f;
		});
		// The weapon skills, fired by the skill button; they answer no event.
		Ability<Ability_SonicBlade>("Ability_SonicBlade", null);
		// The backstab holds the hero at a pivot three ahead, from which it dashes at the monsters round it.
		Ability<Ability_TheBackstabbing>("Ability_TheBackstabbing", a =>
		{
			a.m_bHoldPosition = true;
			a.m_fRange = 4f;
			for (int i = 0; i < a.m_vCharacteHoldOffset_Arr.Length; i++)
				a.m_vCharacteHoldOffset_Arr[i] = new Vector3(0f, 0f, 3f);
		});
		Ability<Ability_FireRain>("Ability_FireRain", a => a.m_strFireEffName = "Ef_ShotArow");
		Ability<Ability_HungerArrow>("Ability_HungerArrow", a => a.m_strFireEffName = "Ef_ShotArow");
		Ability<Ability_ShootingSpree>("Ability_ShootingSpree", a => a.m_strFireEffName = "Ef_ShotArow");
		Ability<Ability_ThrowKnife>("Ability_ThrowKnife", null);
		Ability<Ability_CritOrDamage>("Ability_CritOrDamage", null);
		Ability<Ability_NewMeteor>("Ability_NewMeteor", null);
		// The giant's blow: a trigger round the grown hero, on while the skill acts.
		Ability<Ability_GiantGrowth>("Ability_GiantGrowth", a =>
		{
			a.m_GrowthAttackCollider = Add<DDPlayerAttackCollider>(a.gameObject, "GrowthAttackCollider");
			a.m_GrowthAttackCollider.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			a.m_GrowthAttackCollider.gameObject.SetActive(false);
		});
		// Three familiars, each at its pivot beside the hero.
		Ability<Ability_SummonFamiliar>("Ability_SummonFamiliar", a =>
		{
			a.m_FamArr = new DDPCFamiliar[3];
			a.m_FamPivotArr = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				a.m_FamPivotArr[i] = Child(a.gameObject, "FamiliarPivot" + i).transform;
				a.m_FamPivotArr[i].localPosition = new Vector3(i - 1f, 2f, -1f);
				a.m_FamArr[i] = Add<DDPCFamiliar>(a.gameObject, "Familiar" + i);
				a.m_FamArr[i].gameObject.AddComponent<Animation>();
				a.m_FamArr[i].m_strSummonEffName = "Ef_summons";
				a.m_FamArr[i].m_strBodyCheckEffName = "Ef_PowerHit";
				a.m_FamArr[i].m_strExplosionEffName = "Ef_Explosion";
				a.m_FamArr[i].gameObject.SetActive(false);
			}
		});
		// The storm and the wind blade strike with a lightning of their own.
		Action<GameObject, Action<Ability_Lightning>> lightning = (go, set) =>
		{
			Ability_Lightning l = Add<Ability_Lightning>(go, "Lightning");
			l.m_AbilInfoList = new[] { On(ABILITY_EVENT_.NONE_) };
			l.m_strHitEffName = "Ef_SlashHitSmall";
			set(l);
		};
		Ability<Ability_RageStorm>("Ability_RageStorm", a => { a.m_strWhirlWindEffName = "Ef_Whilrwind"; lightning(a.gameObject, l => a.m_LightningAbility = l); });
		Ability<Ability_WindBlade>("Ability_WindBlade", a => lightning(a.gameObject, l => a.m_LightningAbility = l));
		// The abilities that answer the party's events.
		Ability<Ability_AimUnder>("Ability_AimUnder", null, On(ABILITY_EVENT_.RANGEATTACK_));
		Ability<Ability_Backstabbing>("Ability_Backstabbing", null, On(ABILITY_EVENT_.MELEEATTACK_));
		Ability<Ability_Charge>("Ability_Charge", null, On(ABILITY_EVENT_.MELEEATTACK_));
		Ability<Ability_Dodge>("Ability_Dodge", a => a.m_bPermanent = false, On(ABILITY_EVENT_.PASSIVE_UPDATE_), On(ABILITY_EVENT_.PASSIVE_UPDATE_));
		Ability<Ability_DoubleJump>("Ability_DoubleJump", null);
		Ability<Ability_Expose>("Ability_Expose", null, On(ABILITY_EVENT_.PASSIVE_UPDATE_), On(ABILITY_EVENT_.MELEEATTACK_));
		Ability<Ability_KickOff>("Ability_KickOff", null, On(ABILITY_EVENT_.MELEEATTACK_));
		Ability<Ability_Lightning>("Ability_Lightning", a => a.m_strHitEffName = "Ef_SlashHitSmall", On(ABILITY_EVENT_.MELEEATTACK_));
		Ability<Ability_Lucky>("Ability_Lucky", null, On(ABILITY_EVENT_.MONSTER_DEAD_), On(ABILITY_EVENT_.RANGEATTACK_HIT_), On(ABILITY_EVENT_.CRITICAL_RANGE_), On(ABILITY_EVENT_.HIT_));
		Ability<Ability_QuickFiring>("Ability_QuickFiring", null);
		Ability<Ability_Smash>("Ability_Smash", null, On(ABILITY_EVENT_.DASH_END_), On(ABILITY_EVENT_.PASSIVE_UPDATE_));
		Ability<Ability_SuperArmor>("Ability_SuperArmor", a => a.m_bPermanent = false, On(ABILITY_EVENT_.PASSIVE_UPDATE_), On(ABILITY_EVENT_.PASSIVE_UPDATE_));
		// The whirlwind turns as a dash starts, as the blows' combo ends and as the hero lands.
		Ability<Ability_WhirlWind>("Ability_WhirlWind", null, On(ABILITY_EVENT_.DASH_START_), On(ABILITY_EVENT_.END_COMBO_), On(ABILITY_EVENT_.LANDING_));
	}

	/// <summary>
	/// Adds a clip of a second to the animation, which calls the script's method strMiddle at its
	/// middle and strEnd at its end (either may be null), as the clip's animation events do.
	/// </summary>
	public static void EventClip(Animation ani, string strName, WrapMode wrapMode, string strMiddle, string strEnd = null)
	{
		AnimationClip clip = new AnimationClip { name = strName, length = 1f, wrapMode = wrapMode };
		if (strMiddle != null)
			clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = strMiddle });
		if (strEnd != null)
			clip.AddEvent(new AnimationEvent { time = 1f, functionName = strEnd });
		ani.AddClip(clip, strName);
	}

	/// <summary>A boss's attack part: a trigger tagged as the boss's, off until its attack.</summary>
	static BossAttackCollider BossAttackPart(Boss boss, string strName)
	{
		GameObject part = Child(boss.gameObject, strName);
		part.tag = "BOSS";
		part.AddComponent<BoxCollider>();
		BossAttackCollider attack = part.AddComponent<BossAttackCollider>();
		attack.m_Boss = boss;
		part.SetActive(false);
		return attack;
	}

	/// <summary>A monster's prefab: its script (scene references wired) on a body that animates and collides.</summary>
	static void Monster<T>(string strName, DDMONSTER_TYPE_ type, Action<T> setUp = null) where T : Monster
	{
		Engine.RegisterPrefab("Prefabs/DynamicLoad/Monster/" + strName, go =>
		{
			go.AddComponent<Animation>();
			go.AddComponent<BoxCollider>();
			// A blow's push brings it to rest a few steps on, within the party's reach.
			go.AddComponent<Rigidbody>().drag = 10f;
			go.AddComponent<AudioSource>();
			T mon = Wire(go.AddComponent<T>());
			mon.m_MonsterType = type;
			mon.m_bBoss = mon is Boss;
			go.tag = mon.m_bBoss ? "BOSS" : "MONSTER_FORWARD";
			setUp?.Invoke(mon);
		});
	}
}
