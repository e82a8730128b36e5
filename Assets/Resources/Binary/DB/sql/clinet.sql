-- The game's Reference database ("clinet"), as SQL text. The build turns it into
-- Assets/Resources/Binary/DB/clinet.bytes with the sqlite3 tool (Game.csproj, target MakeGameDb).
-- Its tables are those the scripts query (src/), with a few rows each; ids agree across tables.
-- Enum columns hold the enum's number: CurrencyType (1 Cash, 2 Gold, 3 Gems, 4 Energy,
-- 5 Friendship), DDSTAT_ (47 = none), DDMONSTER_TYPE_.

-- Items: the currencies are the items numbered by their CurrencyType; PC items are characters.
CREATE TABLE Item_ItemList (item_id INTEGER PRIMARY KEY, category TEXT, type TEXT, name TEXT, icon_name TEXT);
INSERT INTO Item_ItemList VALUES
	(1, 'Resource', 'Cash', 'Cash', 'UI_Icon_Cash'),
	(2, 'Resource', 'Gold', 'Gold', 'UI_Icon_Gold'),
	(3, 'Resource', 'Gem', 'Crystal', 'UI_Icon_Crystal'),
	(4, 'Resource', 'PlayToken', 'Battery', 'UI_Icon_Battery'),
	(5, 'Resource', 'FriendShip', 'Friendship', 'UI_Icon_Friendship'),
	(6, 'Gacha', 'Ticket', 'Gacha Ticket', 'UI_Icon_GachaTicket'),
	(501, 'PC', 'Character', 'Crusader', 'Icon_Knight'),
	(502, 'PC', 'Character', 'Rogue', 'Icon_Thief'),
	(503, 'PC', 'Character', 'Hunter', 'Icon_Elf'),
	(504, 'PC', 'Character', 'Smith', 'Icon_Dwarf'),
	(505, 'PC', 'Character', 'Sage', 'Icon_Magician');

CREATE TABLE Item_Shop (item_id INTEGER, shop_code TEXT, rg_item_code TEXT, lock_code TEXT, unlock INTEGER, description TEXT);
INSERT INTO Item_Shop VALUES
	(501, 'Character', 'chr_501', '', 0, 'A knight of the holy order.'),
	(502, 'Character', 'chr_502', '', 0, 'A quick thief.'),
	(503, 'Character', 'chr_503', '', 0, 'An elf hunter with a bow.'),
	(504, 'Character', 'chr_504', 'PlayerLevel', 10, 'A dwarf with a hammer.'),
	(505, 'Character', 'chr_505', 'PlayerLevel', 20, 'A mage of fire.');

-- Characters. class is Knight, Elf, Thief, Dwarf or Magician; grade 1 to 6; skill_id is the
-- character's own skill and weapon_skill_id its weapon skill (Skill_SkillList); weapon_id the
-- default weapon (Item_Equipment). The prefab is Prefabs/Character/<name>.
CREATE TABLE Character_ChrList (item_id INTEGER PRIMARY KEY, name TEXT, alias TEXT, class TEXT, grade INTEGER,
	prefab_path TEXT, icon_path TEXT, skill_id INTEGER, weapon_skill_id INTEGER, double_jump REAL,
	head_id INTEGER, body_id INTEGER, weapon_id INTEGER,
	hp INTEGER, melee_attack INTEGER, skill_attack INTEGER, defence INTEGER, critical INTEGER, dodge INTEGER,
	fatal INTEGER, recovery INTEGER, skill_delay INTEGER, gold_gain INTEGER, magnet_range INTEGER, story TEXT);
INSERT INTO Character_ChrList VALUES
	(501, 'Crusader', 'Crusader', 'Knight', 3, 'Prefabs/Character/Knight', 'Icon_Knight', 20101, 10101, 2.0,
		0, 0, 30101, 1000, 100, 80, 20, 5, 3, 10, 5, 0, 0, 0, 'He swore to guard the town.'),
	(502, 'Rogue', 'Rogue', 'Thief', 3, 'Prefabs/Character/Thief', 'Icon_Thief', 20201, 10301, 2.5,
		0, 0, 30201, 800, 110, 70, 10, 12, 8, 15, 5, 0, 0, 0, 'She steals from thieves.'),
	(503, 'Hunter', 'Hunter', 'Elf', 3, 'Prefabs/Character/Elf', 'Icon_Elf', 20302, 10203, 2.2,
		0, 0, 30301, 850, 95, 100, 12, 8, 6, 12, 5, 0, 0, 0, 'He hunts in the forest.'),
	(504, 'Smith', 'Smith', 'Dwarf', 2, 'Prefabs/Character/Dwarf', 'Icon_Dwarf', 20401, 10401, 1.8,
		0, 0, 30401, 1200, 90, 60, 30, 3, 2, 8, 8, 0, 0, 0, 'He forges by day and fights by night.'),
	(505, 'Sage', 'Sage', 'Magician', 2, 'Prefabs/Character/Magician', 'Icon_Magician', 20502, 10501, 2.0,
		0, 0, 30501, 700, 80, 130, 8, 6, 4, 10, 6, 0, 0, 0, 'She reads the stars.');

-- The icon and name shown for the character that starts a run.
CREATE TABLE Role (id INTEGER PRIMARY KEY, name TEXT, icon_sprite_name TEXT);
INSERT INTO Role VALUES
	(501, 'Crusader', 'Role_Knight'), (502, 'Rogue', 'Role_Thief'), (503, 'Hunter', 'Role_Elf'),
	(504, 'Smith', 'Role_Dwarf'), (505, 'Sage', 'Role_Magician');

-- Character levels per grade: grade g goes to level 15 * g. req_exp is the total exp at which the
-- next level starts; stat_up_rate the percent the first four stats grow at that level.
CREATE TABLE Character_Level (grade INTEGER, level INTEGER, req_exp INTEGER, stat_up_rate INTEGER);
WITH RECURSIVE g(grade) AS (SELECT 1 UNION ALL SELECT grade + 1 FROM g WHERE grade < 6),
	l(level) AS (SELECT 1 UNION ALL SELECT level + 1 FROM l WHERE level < 90)
INSERT INTO Character_Level SELECT grade, level, 100 * level * level, 5 * (level - 1) FROM g, l WHERE level <= 15 * grade;

CREATE TABLE Player_Level (level INTEGER PRIMARY KEY, req_exp INTEGER);
WITH RECURSIVE l(level) AS (SELECT 1 UNION ALL SELECT level + 1 FROM l WHERE level < 50)
INSERT INTO Player_Level SELECT level, 200 * level * level FROM l;

-- Equipment. equip_slot is Head, Body, Face or Weapon; class a character class or Common; set_id
-- an Item_Equip_Set row (0 for none). Weapons sit on Prefabs/Equip/Weapon (a DDWeapon), the other
-- parts on Prefabs/Equip/Head and Prefabs/Equip/Body (a DDEquip).
CREATE TABLE Item_Equipment (item_id INTEGER PRIMARY KEY, name TEXT, class TEXT, equip_slot TEXT, grade INTEGER,
	set_id INTEGER, max_mastery INTEGER, icon_name TEXT, prefab_path TEXT, hp INTEGER, melee_attack INTEGER, skill_attack INTEGER);
INSERT INTO Item_Equipment VALUES
	(30101, 'Training Sword', 'Knight', 'Weapon', 1, 0, 100, 'Icon_Sword01', 'Prefabs/Equip/Weapon', 0, 20, 5),
	(30201, 'Training Dagger', 'Thief', 'Weapon', 1, 0, 100, 'Icon_Dagger01', 'Prefabs/Equip/Weapon', 0, 22, 4),
	(30301, 'Training Bow', 'Elf', 'Weapon', 1, 0, 100, 'Icon_Bow01', 'Prefabs/Equip/Weapon', 0, 18, 8),
	(30401, 'Training Hammer', 'Dwarf', 'Weapon', 1, 0, 100, 'Icon_Hammer01', 'Prefabs/Equip/Weapon', 10, 20, 3),
	(30501, 'Training Staff', 'Magician', 'Weapon', 1, 0, 100, 'Icon_Staff01', 'Prefabs/Equip/Weapon', 0, 12, 15),
	(31101, 'Iron Helm', 'Knight', 'Head', 1, 0, 100, 'Icon_Helm01', 'Prefabs/Equip/Head', 50, 0, 0),
	(31201, 'Cloth Hood', 'Thief', 'Head', 1, 0, 100, 'Icon_Hood01', 'Prefabs/Equip/Head', 40, 2, 0),
	(31301, 'Leaf Cap', 'Elf', 'Head', 1, 0, 100, 'Icon_Cap01', 'Prefabs/Equip/Head', 40, 0, 2),
	(31401, 'Miner Helm', 'Dwarf', 'Head', 1, 0, 100, 'Icon_Helm02', 'Prefabs/Equip/Head', 60, 0, 0),
	(31501, 'Pointed Hat', 'Magician', 'Head', 1, 0, 100, 'Icon_Hat01', 'Prefabs/Equip/Head', 30, 0, 4),
	(32001, 'Leather Armor', 'Common', 'Body', 1, 0, 100, 'Icon_Armor01', 'Prefabs/Equip/Body', 80, 0, 0),
	(32131, 'Steel Sword', 'Knight', 'Weapon', 2, 0, 200, 'Icon_Sword02', 'Prefabs/Equip/Weapon', 0, 45, 10),
	(33131, 'Knight Sword', 'Knight', 'Weapon', 3, 0, 300, 'Icon_Sword03', 'Prefabs/Equip/Weapon', 0, 70, 15),
	(35111, 'Crusader Armor', 'Knight', 'Body', 5, 1, 500, 'Icon_Armor05', 'Prefabs/Equip/Body', 300, 0, 0),
	(35121, 'Crusader Helm', 'Knight', 'Head', 5, 1, 500, 'Icon_Helm05', 'Prefabs/Equip/Head', 200, 10, 0),
	(35131, 'Crusader Sword', 'Knight', 'Weapon', 5, 1, 500, 'Icon_Sword05', 'Prefabs/Equip/Weapon', 0, 120, 30),
	(35211, 'Rogue Hood', 'Thief', 'Head', 5, 2, 500, 'Icon_Hood05', 'Prefabs/Equip/Head', 150, 15, 0),
	(35221, 'Rogue Vest', 'Thief', 'Body', 5, 2, 500, 'Icon_Vest05', 'Prefabs/Equip/Body', 250, 0, 0),
	(35231, 'Rogue Dagger', 'Thief', 'Weapon', 5, 2, 500, 'Icon_Dagger05', 'Prefabs/Equip/Weapon', 0, 130, 20),
	(35311, 'Hunter Cap', 'Elf', 'Head', 4, 0, 400, 'Icon_Cap04', 'Prefabs/Equip/Head', 120, 0, 10),
	(35321, 'Hunter Coat', 'Elf', 'Body', 4, 0, 400, 'Icon_Coat04', 'Prefabs/Equip/Body', 200, 0, 0),
	(35331, 'Hunter Bow', 'Elf', 'Weapon', 4, 0, 400, 'Icon_Bow04', 'Prefabs/Equip/Weapon', 0, 100, 40),
	(36131, 'Holy Sword', 'Knight', 'Weapon', 6, 0, 600, 'Icon_Sword06', 'Prefabs/Equip/Weapon', 0, 150, 40);

CREATE TABLE Item_Equip_Set (set_id INTEGER PRIMARY KEY, skill_id INTEGER, name TEXT, ability_grade INTEGER,
	head_icon_name TEXT, head_name TEXT, body_icon_name TEXT, body_name TEXT, weapon_icon_name TEXT, weapon_name TEXT);
INSERT INTO Item_Equip_Set VALUES
	(1, 40001, 'Crusader Set', 3, 'Icon_Helm05', 'Crusader Helm', 'Icon_Armor05', 'Crusader Armor', 'Icon_Sword05', 'Crusader Sword'),
	(2, 40002, 'Rogue Set', 2, 'Icon_Hood05', 'Rogue Hood', 'Icon_Vest05', 'Rogue Vest', 'Icon_Dagger05', 'Rogue Dagger');

-- Equipment levels per grade: grade g goes to level 5 * (g + 1). use_coin is the price of one
-- enchant material, paid in currency.
CREATE TABLE Item_Level (grade INTEGER, level INTEGER, req_exp INTEGER, stat_up_rate INTEGER, use_coin INTEGER, currency INTEGER);
WITH RECURSIVE g(grade) AS (SELECT 1 UNION ALL SELECT grade + 1 FROM g WHERE grade < 6),
	l(level) AS (SELECT 1 UNION ALL SELECT level + 1 FROM l WHERE level < 35)
INSERT INTO Item_Level SELECT grade, level, 50 * grade * level * level, 10 * (level - 1), 100 * grade, 2 FROM g, l WHERE level <= 5 * (grade + 1);

-- The exp one piece of each grade gives as an enchant material.
CREATE TABLE Item_Grade (grade INTEGER PRIMARY KEY, material_exp INTEGER);
INSERT INTO Item_Grade VALUES (1, 50), (2, 100), (3, 200), (4, 400), (5, 800), (6, 1600);

-- Skills and abilities. type is Ability or Skill; stat_type a DDSTAT_ number (47: none);
-- star1_stat to star5_stat the stat value at levels 1 to 5. Stat abilities sit on
-- Prefabs/Ability/Ability_Stat, the ranged classes' attacks on Prefabs/Ability/Ability_RangeAttack_<Arrow or
-- Magic>, every other ability on the prefab of its class (Prefabs/Ability/Ability_<Class>).
CREATE TABLE Skill_SkillList (skill_id INTEGER PRIMARY KEY, name TEXT, type TEXT, prefab_path TEXT, icon_sprite_name TEXT,
	tooltip TEXT, priority INTEGER, show_icon INTEGER, rage_skill INTEGER, skill_type_id INTEGER, stat_type INTEGER,
	party_stat INTEGER, star1_stat REAL, star2_stat REAL, star3_stat REAL, star4_stat REAL, star5_stat REAL);
INSERT INTO Skill_SkillList VALUES
	(20101, 'Valor', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Skill_Valor', 'Melee attack +{0}%', 1, 1, 0, 1, 1, 0, 10, 15, 20, 25, 30),
	(20201, 'Keen Eye', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Skill_KeenEye', 'Critical +{0}', 1, 1, 0, 1, 4, 0, 5, 7, 9, 11, 13),
	(20301, 'Focus', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Skill_Focus', 'Skill attack +{0}%', 1, 1, 0, 1, 2, 0, 10, 15, 20, 25, 30),
	(20401, 'Iron Body', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Skill_IronBody', 'Hp +{0}%', 1, 1, 0, 1, 0, 0, 10, 15, 20, 25, 30),
	(20501, 'Wisdom', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Skill_Wisdom', 'Party skill attack +{0}%', 1, 1, 0, 1, 2, 1, 5, 8, 11, 14, 17),
	(10101, 'Holy Slash', 'Skill', 'Prefabs/Ability/Ability_SonicBlade', 'Skill_HolySlash', 'A holy slash for {0}% damage', 5, 1, 1, 2, 47, 0, 150, 175, 200, 225, 250),
	(10203, 'Arrow Rain', 'Skill', 'Prefabs/Ability/Ability_FireRain', 'Skill_ArrowRain', 'A rain of arrows for {0}% damage', 5, 1, 1, 2, 47, 0, 120, 140, 160, 180, 200),
	(10301, 'Shadow Blade', 'Skill', 'Prefabs/Ability/Ability_TheBackstabbing', 'Skill_ShadowBlade', 'A blade from the shadows for {0}% damage', 5, 1, 1, 2, 47, 0, 130, 150, 170, 190, 210),
	(40001, 'Crusader Oath', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Set_Crusader', 'Melee attack +{0}%', 2, 1, 0, 3, 1, 0, 10, 20, 30, 40, 50),
	(40002, 'Rogue Luck', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Set_Rogue', 'Critical +{0}', 2, 1, 0, 3, 4, 0, 5, 10, 15, 20, 25),
	(50001, 'Sharp Edge', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Effect_Sharp', 'Critical +{0}', 3, 1, 0, 4, 4, 0, 3, 4, 5, 6, 7);

-- The ranged classes' own skill, their attack: the Hunter's arrows, the Sage's magic.
INSERT INTO Skill_SkillList VALUES
	(20302, 'Bow Shot', 'Ability', 'Prefabs/Ability/Ability_RangeAttack_Arrow', 'Skill_BowShot', 'Shoots arrows', 1, 1, 0, 1, 47, 0, 0, 0, 0, 0, 0),
	(20502, 'Magic Bolt', 'Ability', 'Prefabs/Ability/Ability_RangeAttack_Magic', 'Skill_MagicBolt', 'Casts magic bolts', 1, 1, 0, 1, 47, 0, 0, 0, 0, 0, 0);

-- Weapon skills: the Smith's and the Sage's, and those no character's row names yet.
INSERT INTO Skill_SkillList VALUES
	(10401, 'Giant Growth', 'Skill', 'Prefabs/Ability/Ability_GiantGrowth', 'Skill_GiantGrowth', 'Grows a giant and strikes for {0}% damage', 5, 1, 1, 2, 47, 0, 150, 175, 200, 225, 250),
	(10501, 'Meteor', 'Skill', 'Prefabs/Ability/Ability_NewMeteor', 'Skill_Meteor', 'Calls meteors for {0}% damage', 5, 1, 1, 2, 47, 0, 150, 175, 200, 225, 250),
	(10102, 'Crit or Damage', 'Skill', 'Prefabs/Ability/Ability_CritOrDamage', 'Skill_CritOrDamage', 'Each blow crits or deals {0}% more', 5, 1, 1, 2, 47, 0, 12, 14, 16, 18, 20),
	(10202, 'Hunger Arrow', 'Skill', 'Prefabs/Ability/Ability_HungerArrow', 'Skill_HungerArrow', 'Seeking arrows for {0}% damage', 5, 1, 1, 2, 47, 0, 120, 140, 160, 180, 200),
	(10204, 'Shooting Spree', 'Skill', 'Prefabs/Ability/Ability_ShootingSpree', 'Skill_ShootingSpree', 'A spree of arrows for {0}% damage', 5, 1, 1, 2, 47, 0, 120, 140, 160, 180, 200),
	(10302, 'Throw Knife', 'Skill', 'Prefabs/Ability/Ability_ThrowKnife', 'Skill_ThrowKnife', 'A storm of knives for {0}% damage', 5, 1, 1, 2, 47, 0, 100, 120, 140, 160, 180),
	(10502, 'Rage Storm', 'Skill', 'Prefabs/Ability/Ability_RageStorm', 'Skill_RageStorm', 'A storm of lightning for {0}% damage', 5, 1, 1, 2, 47, 0, 100, 120, 140, 160, 180),
	(10503, 'Wind Blade', 'Skill', 'Prefabs/Ability/Ability_WindBlade', 'Skill_WindBlade', 'Tornadoes for {0}% damage', 5, 1, 1, 2, 47, 0, 40, 50, 60, 70, 80),
	(10504, 'Summon Familiar', 'Skill', 'Prefabs/Ability/Ability_SummonFamiliar', 'Skill_SummonFamiliar', 'Familiars strike for {0}% damage', 5, 1, 1, 2, 47, 0, 100, 120, 140, 160, 180);

-- Equipment effects that answer the party's events (CreateEquipment's effect).
INSERT INTO Skill_SkillList VALUES
	(50002, 'Aim Under', 'Ability', 'Prefabs/Ability/Ability_AimUnder', 'Effect_AimUnder', 'Critical range +10%', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50003, 'Backstab', 'Ability', 'Prefabs/Ability/Ability_Backstabbing', 'Effect_Backstab', 'Blows while dashing deal 150%', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50004, 'Charge', 'Ability', 'Prefabs/Ability/Ability_Charge', 'Effect_Charge', 'A blow as invincibility ends charges on', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50005, 'Dodge', 'Ability', 'Prefabs/Ability/Ability_Dodge', 'Effect_Dodge', 'Dodges a hit every 5 s', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50006, 'Double Jump', 'Ability', 'Prefabs/Ability/Ability_DoubleJump', 'Effect_DoubleJump', 'Jumps again in the air', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50007, 'Expose', 'Ability', 'Prefabs/Ability/Ability_Expose', 'Effect_Expose', 'Critical +30% every 3 s', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50008, 'Kick Off', 'Ability', 'Prefabs/Ability/Ability_KickOff', 'Effect_KickOff', 'Blows deal 50% more', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50009, 'Lightning', 'Ability', 'Prefabs/Ability/Ability_Lightning', 'Effect_Lightning', 'Blows call chain lightning', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50010, 'Lucky', 'Ability', 'Prefabs/Ability/Ability_Lucky', 'Effect_Lucky', 'Heals, draws coins or shields by luck', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50011, 'Quick Firing', 'Ability', 'Prefabs/Ability/Ability_QuickFiring', 'Effect_QuickFiring', 'Shoots 15% faster', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50012, 'Smash', 'Ability', 'Prefabs/Ability/Ability_Smash', 'Effect_Smash', 'A dash ends in a smash every 3 s', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50013, 'Super Armor', 'Ability', 'Prefabs/Ability/Ability_SuperArmor', 'Effect_SuperArmor', 'Hits do not slow, every 5 s', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0),
	(50014, 'Whirlwind', 'Ability', 'Prefabs/Ability/Ability_WhirlWind', 'Effect_Whirlwind', 'Whirls on dash, combo end and landing', 3, 1, 0, 4, 47, 0, 0, 0, 0, 0, 0);

-- Class skills (DDPlayerCharacter.m_ClassSkillList): twelve steps, the same for every class, each a
-- stat skill of Skill_SkillList (skill_type_id 5). A character has learned the steps whose
-- require_level its level reaches; pick_step is the slot a step's skill is picked for (steps 1-4,
-- 5-8 and 9-12: UI_SelectClassSkill).
INSERT INTO Skill_SkillList VALUES
	(21001, 'Toughness I', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Hp', 'Hp +{0}%', 1, 1, 0, 5, 0, 0, 5, 5, 5, 5, 5),
	(21002, 'Might I', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Might', 'Melee attack +{0}%', 1, 1, 0, 5, 1, 0, 5, 5, 5, 5, 5),
	(21003, 'Insight I', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Insight', 'Skill attack +{0}%', 1, 1, 0, 5, 2, 0, 5, 5, 5, 5, 5),
	(21004, 'Precision I', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Precision', 'Critical +{0}', 1, 1, 0, 5, 4, 0, 5, 5, 5, 5, 5),
	(21005, 'Toughness II', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Hp', 'Hp +{0}%', 1, 1, 0, 5, 0, 0, 10, 10, 10, 10, 10),
	(21006, 'Might II', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Might', 'Melee attack +{0}%', 1, 1, 0, 5, 1, 0, 10, 10, 10, 10, 10),
	(21007, 'Insight II', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Insight', 'Skill attack +{0}%', 1, 1, 0, 5, 2, 0, 10, 10, 10, 10, 10),
	(21008, 'Precision II', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Precision', 'Critical +{0}', 1, 1, 0, 5, 4, 0, 10, 10, 10, 10, 10),
	(21009, 'Toughness III', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Hp', 'Hp +{0}%', 1, 1, 0, 5, 0, 0, 15, 15, 15, 15, 15),
	(21010, 'Might III', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Might', 'Melee attack +{0}%', 1, 1, 0, 5, 1, 0, 15, 15, 15, 15, 15),
	(21011, 'Insight III', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Insight', 'Skill attack +{0}%', 1, 1, 0, 5, 2, 0, 15, 15, 15, 15, 15),
	(21012, 'Precision III', 'Ability', 'Prefabs/Ability/Ability_Stat', 'Class_Precision', 'Critical +{0}', 1, 1, 0, 5, 4, 0, 15, 15, 15, 15, 15);
CREATE TABLE Skill_ClassSkill (step INTEGER PRIMARY KEY, pick_step INTEGER, skill_id INTEGER, require_level INTEGER);
WITH RECURSIVE s(step) AS (SELECT 1 UNION ALL SELECT step + 1 FROM s WHERE step < 12)
INSERT INTO Skill_ClassSkill SELECT step, (step - 1) / 4, 21000 + step, 5 * step - 4 FROM s;

-- The weapon skill a character gets with its own weapon; weapon_id is unique.
CREATE TABLE Skill_SpecifyWeaponSkill (weapon_skill_id INTEGER PRIMARY KEY, skill_id INTEGER, minor_skill_id INTEGER,
	character_id INTEGER, weapon_id INTEGER, get_weapon_tooltip TEXT, skill_name TEXT, skill_icon_name TEXT, skill_tooltip TEXT,
	character_name TEXT, weapon_name TEXT, weapon_icon_name TEXT, character_icon_name TEXT);
INSERT INTO Skill_SpecifyWeaponSkill VALUES
	(1, 10101, 0, 501, 35131, 'Wear the Crusader Sword', 'Holy Slash', 'Skill_HolySlash', 'A holy slash', 'Crusader', 'Crusader Sword', 'Icon_Sword05', 'Icon_Knight'),
	(2, 10301, 0, 502, 35231, 'Wear the Rogue Dagger', 'Shadow Blade', 'Skill_ShadowBlade', 'A blade from the shadows', 'Rogue', 'Rogue Dagger', 'Icon_Dagger05', 'Icon_Thief'),
	(3, 10203, 0, 503, 35331, 'Wear the Hunter Bow', 'Arrow Rain', 'Skill_ArrowRain', 'A rain of arrows', 'Hunter', 'Hunter Bow', 'Icon_Bow04', 'Icon_Elf');

-- Passives bought before a run (UIGame.BattleBuyItem). stat is the DDSTAT_ slot (30: a flat bonus
-- to the stat category names: atk, crit or hp); start_type a DDPlayerCharacter.PassiveStartType
-- name (NIL and InBattle: on for the whole run); probability in percent; count the charges.
CREATE TABLE Skill_PassiveSkill (skill_id INTEGER PRIMARY KEY, stat INTEGER, value REAL, category TEXT, start_type TEXT,
	probability REAL, count INTEGER);
INSERT INTO Skill_PassiveSkill VALUES
	(1, 27, 1, '', 'NIL', 100, 1),
	(2, 25, 1, '', 'Death', 100, 1),
	(3, 30, 50, 'atk', 'NIL', 100, 1),
	(4, 18, 10, '', 'Attack', 30, 5),
	(5, 32, 10000, '', 'NIL', 100, 1),
	(6, 26, 1, '', 'Death', 100, 1);

-- Themes: region 1 Town, 2 Forest, 3 Catacomb (LEVELTHEME__ + 1).
CREATE TABLE Stage_Region (region_id INTEGER PRIMARY KEY, name TEXT, description TEXT, active_story INTEGER);
INSERT INTO Stage_Region VALUES
	(1, 'Town', 'The town at the foot of the castle.', 0),
	(2, 'Forest', 'The dark forest beyond the walls.', 15),
	(3, 'Catacomb', 'The catacombs under the old church.', 30);

-- Stages: 45 per difficulty, 15 per theme; stage_number counts within the theme over the three
-- difficulties (1 to 45). A stage opens once the story level reaches active_story. Stage 136 is the
-- defence stage, whose views take their monster values from stages 137 to 139.
CREATE TABLE Main (stage_id INTEGER PRIMARY KEY, region_id INTEGER, stage_number INTEGER, name TEXT, active_story INTEGER,
	target_desc TEXT, s_cond1 INTEGER, s_cond2 INTEGER, s_desc1 TEXT, s_desc2 TEXT, clear_time INTEGER);
WITH RECURSIVE n(s) AS (SELECT 1 UNION ALL SELECT s + 1 FROM n WHERE s < 135)
INSERT INTO Main SELECT s, ((s - 1) % 45) / 15 + 1, (s - 1) % 15 + 1 + 15 * ((s - 1) / 45),
	'Stage ' || s, s - 1, 'Defeat the boss', 1, 2, 'Clear in time', 'Take no hit', 120 + 10 * ((s - 1) % 15) FROM n;
INSERT INTO Main VALUES (136, 1, 46, 'Defence', 135, 'Hold the gate', 1, 3, 'Clear in time', 'Keep the gate', 600);

CREATE TABLE Stage_StageList (stage_id INTEGER PRIMARY KEY, name TEXT, mission_type TEXT, target_desc TEXT,
	reward_gold INTEGER, clear_time INTEGER, region_id INTEGER);
INSERT INTO Stage_StageList SELECT stage_id, name, 'Boss', target_desc, 100 + 10 * stage_id, clear_time, region_id FROM Main;

-- The views of each stage in play order: a forward hunt, then the theme's boss.
CREATE TABLE Stage (stage_id INTEGER, view_code TEXT, prefab_folder TEXT, boss_id INTEGER, target_id INTEGER,
	target_name TEXT, target_icon TEXT, monster_attack_rate INTEGER, goal_quantity INTEGER, mission_desc TEXT,
	mission_type TEXT, collect_allocate_type TEXT, collect_drop_rate INTEGER, max_boss_gold_drop INTEGER,
	Property0 INTEGER DEFAULT 0, Property1 INTEGER DEFAULT 0, Property2 INTEGER DEFAULT 0, Property3 INTEGER DEFAULT 0,
	Property4 INTEGER DEFAULT 0, Property5 INTEGER DEFAULT 0, Property6 INTEGER DEFAULT 0, Property7 INTEGER DEFAULT 0,
	Property8 INTEGER DEFAULT 0, Property9 INTEGER DEFAULT 0, Property10 INTEGER DEFAULT 0, Property11 INTEGER DEFAULT 0,
	Property12 INTEGER DEFAULT 0, Property13 INTEGER DEFAULT 0, Property14 INTEGER DEFAULT 0, Property15 INTEGER DEFAULT 0,
	Property16 INTEGER DEFAULT 0, Property17 INTEGER DEFAULT 0, Property18 INTEGER DEFAULT 0, Property19 INTEGER DEFAULT 0);
CREATE TABLE Theme_Monster (region_id INTEGER, hunt_id INTEGER, hunt_name TEXT, hunt_icon TEXT, boss_id INTEGER, boss_name TEXT, boss_icon TEXT);
INSERT INTO Theme_Monster VALUES
	(1, 110001, 'Orc', 'wanted_Orc01', 110006, 'Ogre', 'wanted_Ogre01'),
	(2, 110007, 'Goblin', 'wanted_Goblin01', 110012, 'Troll', 'wanted_Troll01'),
	(3, 110014, 'Skeleton', 'wanted_Skeleton01', 110017, 'Specter', 'wanted_Specter01');
INSERT INTO Stage (stage_id, view_code, prefab_folder, boss_id, target_id, target_name, target_icon, monster_attack_rate,
	goal_quantity, mission_desc, mission_type, collect_allocate_type, collect_drop_rate, max_boss_gold_drop, Property0, Property1)
SELECT stage_id, view_code, folder, boss, target, tname, ticon, 100, goal, descr, mission, 'Monster', 0, gold, p0, p1 FROM (
	SELECT m.stage_id, 1 AS v, 'Forward' AS view_code, r.name || '/Forward' AS folder, 0 AS boss, t.hunt_id AS target,
		t.hunt_name AS tname, t.hunt_icon AS ticon, 10 AS goal, 'Hunt 10 ' || t.hunt_name AS descr, 'Hunt' AS mission, 0 AS gold, 0 AS p0, 0 AS p1
	FROM Main m JOIN Theme_Monster t ON t.region_id = m.region_id JOIN Stage_Region r ON r.region_id = m.region_id
	UNION ALL
	SELECT m.stage_id, 2, 'Boss', r.name || '/Boss', t.boss_id, t.boss_id, t.boss_name, t.boss_icon, 1, 'Defeat the ' || t.boss_name,
		'Boss', 500 + 10 * m.stage_id, 150, 100
	FROM Main m JOIN Theme_Monster t ON t.region_id = m.region_id JOIN Stage_Region r ON r.region_id = m.region_id
	ORDER BY 1, 2);
DROP TABLE Theme_Monster;
-- Stage 2 ends in a side view against the dark mage, wanted there. Its properties: the mage's summon
-- and fire-wall chances (percent), imps per summon, fire wall on (1), cast times, idle rate and idle
-- time (hundredths).
UPDATE Stage SET view_code = 'Side', prefab_folder = 'Town/Side', boss_id = 110004, target_id = 110004, target_name = 'Dark Mage',
	target_icon = 'wanted_DarkMage01', mission_desc = 'Defeat the Dark Mage', mission_type = 'Wanted', max_boss_gold_drop = 0,
	Property0 = 40, Property1 = 40, Property2 = 3, Property3 = 1, Property4 = 200, Property5 = 50, Property6 = 100, Property7 = 300
	WHERE stage_id = 2 AND view_code = 'Boss';
-- Stage 4 ends in a helical view after the burglar, wanted there. Its properties: the time between
-- its booby traps and the time it takes to set one (hundredths of a second).
UPDATE Stage SET view_code = 'Helical', prefab_folder = 'Town/Helical', boss_id = 110005, target_id = 110005, target_name = 'Burglar',
	target_icon = 'wanted_Burglar01', mission_desc = 'Catch the Burglar', mission_type = 'Wanted', max_boss_gold_drop = 0,
	Property0 = 500, Property1 = 100
	WHERE stage_id = 4 AND view_code = 'Boss';
-- The troll's properties: attack delays (hundredths of a second), rage below 30% HP, throws, bats
-- and swings per attack (normal, rage), and rock, bat and swing speed rates (hundredths).
UPDATE Stage SET Property0 = 300, Property1 = 200, Property2 = 30, Property3 = 3, Property4 = 5, Property5 = 5, Property6 = 7,
	Property7 = 2, Property8 = 3, Property9 = 100, Property10 = 100, Property11 = 100 WHERE boss_id = 110012;
-- The ogre's properties: its attack pattern (2: blocks, then by chance hammers), the time between
-- its blocks (hundredths of a second), its run speed while it sets them (percent), the chance of
-- hammers after them (percent), the least and most blocks, the hammers a throw and its melee loops.
UPDATE Stage SET Property0 = 2, Property1 = 150, Property2 = 80, Property3 = 50, Property4 = 3, Property5 = 5, Property6 = 3,
	Property7 = 1 WHERE boss_id = 110006;

CREATE TABLE Stage_ViewList (stage_id INTEGER, target_icon TEXT);
INSERT INTO Stage_ViewList SELECT stage_id, target_icon FROM Stage ORDER BY rowid;

-- Monster values per stage; DDGameDataParser.StageMonsterData holds one row, column by column, and
-- a monster reads <data_type>_hp and <data_type>_atk from it.
CREATE TABLE Stage_MonsterData (stage_id INTEGER PRIMARY KEY, monster_level INTEGER, gold_rate INTEGER, exp_rate INTEGER,
	normal_hp INTEGER, normal_atk INTEGER, wanted_hp INTEGER, wanted_atk INTEGER, boss_hp INTEGER, boss_atk INTEGER,
	raid_hp INTEGER, raid_atk INTEGER);
WITH RECURSIVE n(s) AS (SELECT 1 UNION ALL SELECT s + 1 FROM n WHERE s < 139)
INSERT INTO Stage_MonsterData SELECT s, 1 + s / 5, 100, 100, 100 + 10 * s, 10 + s, 500 + 30 * s, 20 + 2 * s,
	2000 + 100 * s, 30 + 3 * s, 20000 + 500 * s, 80 + 5 * s FROM n;

-- Monsters. type is the DDMONSTER_TYPE_ number; grade_type Normal, Boss or RaidBoss; data_type
-- the prefix of the monster's Stage_MonsterData columns.
CREATE TABLE Monster_MonsterList (monster_id INTEGER PRIMARY KEY, type INTEGER, name TEXT, icon_name TEXT, grade_type TEXT,
	data_type TEXT, hp INTEGER, attack INTEGER);
INSERT INTO Monster_MonsterList VALUES
	(110001, 0, 'Orc', 'wanted_Orc01', 'Normal', 'normal', 100, 10),
	(110002, 1, 'Orc Spearman', 'wanted_OrcSpear01', 'Normal', 'normal', 120, 12),
	(110003, 2, 'Imp', 'wanted_Imp01', 'Normal', 'normal', 80, 8),
	(110004, 3, 'Dark Mage', 'wanted_DarkMage01', 'Boss', 'boss', 3000, 40),
	(110005, 4, 'Burglar', 'wanted_Burglar01', 'Boss', 'boss', 2000, 30),
	(110006, 5, 'Ogre', 'wanted_Ogre01', 'Boss', 'boss', 2500, 35),
	(110007, 6, 'Goblin', 'wanted_Goblin01', 'Normal', 'normal', 90, 9),
	(110008, 7, 'Goblin Archer', 'wanted_GoblinArcher01', 'Normal', 'normal', 70, 11),
	(110012, 11, 'Troll', 'wanted_Troll01', 'Boss', 'boss', 4000, 45),
	(110013, 12, 'Skeleton Chief', 'wanted_SkeletonChief01', 'Normal', 'wanted', 600, 25),
	(110014, 14, 'Skeleton', 'wanted_Skeleton01', 'Normal', 'normal', 110, 12),
	(110015, 17, 'Gargoyle', 'wanted_Gagoyle01', 'Normal', 'normal', 700, 25),
	(110016, 18, 'Ghost', 'wanted_Ghost03', 'Normal', 'wanted', 400, 20),
	(110017, 19, 'Specter', 'wanted_Specter01', 'Boss', 'boss', 5000, 50),
	(110023, 46, 'Skeleton Archer', 'wanted_SkeletonArcher01', 'Normal', 'wanted', 500, 22),
	(110053, 53, 'Raid Ogre', 'wanted_Ogre02', 'RaidBoss', 'raid', 20000, 80);

-- The boss mode (one boss stage).
CREATE TABLE BossMode (id INTEGER PRIMARY KEY, region_id INTEGER, level_prefab_path TEXT, monster_level INTEGER,
	monster_rage_rate INTEGER, boss_id INTEGER, boss_name TEXT,
	Property0 INTEGER DEFAULT 0, Property1 INTEGER DEFAULT 0, Property2 INTEGER DEFAULT 0, Property3 INTEGER DEFAULT 0,
	Property4 INTEGER DEFAULT 0, Property5 INTEGER DEFAULT 0, Property6 INTEGER DEFAULT 0, Property7 INTEGER DEFAULT 0,
	Property8 INTEGER DEFAULT 0, Property9 INTEGER DEFAULT 0, Property10 INTEGER DEFAULT 0, Property11 INTEGER DEFAULT 0,
	Property12 INTEGER DEFAULT 0, Property13 INTEGER DEFAULT 0, Property14 INTEGER DEFAULT 0, Property15 INTEGER DEFAULT 0,
	Property16 INTEGER DEFAULT 0, Property17 INTEGER DEFAULT 0, Property18 INTEGER DEFAULT 0, Property19 INTEGER DEFAULT 0,
	reward_id1 INTEGER, reward_stack1 INTEGER, reward_name1 TEXT, reward_icon1 TEXT,
	reward_id2 INTEGER, reward_stack2 INTEGER, reward_name2 TEXT, reward_icon2 TEXT,
	reward_id3 INTEGER, reward_stack3 INTEGER, reward_name3 TEXT, reward_icon3 TEXT);
INSERT INTO BossMode (id, region_id, level_prefab_path, monster_level, monster_rage_rate, boss_id, boss_name, Property0, Property1,
	reward_id1, reward_stack1, reward_name1, reward_icon1, reward_id2, reward_stack2, reward_name2, reward_icon2,
	reward_id3, reward_stack3, reward_name3, reward_icon3)
VALUES (1, 1, 'Town/Boss', 20, 100, 110053, 'Raid Ogre', 150, 100,
	3, 30, 'Crystal', 'UI_Icon_Crystal', 2, 5000, 'Gold', 'UI_Icon_Gold', 2, 1000, 'Gold', 'UI_Icon_Gold');

-- Quests; reward_item is an Item_ItemList id.
CREATE TABLE Quest_QuestList (quest_id INTEGER PRIMARY KEY, quest_icon TEXT, title TEXT, desc TEXT, reward_item INTEGER,
	item_cnt INTEGER, last_goal INTEGER);
INSERT INTO Quest_QuestList VALUES
	(1, 'Quest_Stage', 'First steps', 'Clear 3 stages.', 2, 500, 3),
	(2, 'Quest_Coin', 'Coin collector', 'Collect 1000 coins.', 3, 10, 1000),
	(3, 'Quest_Play', 'Regular', 'Play 5 runs.', 5, 5, 5),
	(4, 'Quest_Boss', 'Ogre hunter', 'Defeat the Ogre.', 2, 1000, 1);

-- Drop rates per view mode, one row per drop item in DDOBJECT_TYPE__ order (coin, heal, speed,
-- shield, magnet).
CREATE TABLE DropItem (view_code TEXT, item_rate INTEGER);
INSERT INTO DropItem VALUES
	('Forward', 70), ('Forward', 10), ('Forward', 8), ('Forward', 6), ('Forward', 6),
	('Side', 70), ('Side', 10), ('Side', 8), ('Side', 6), ('Side', 6),
	('Helical', 60), ('Helical', 15), ('Helical', 10), ('Helical', 8), ('Helical', 7),
	('Boss', 80), ('Boss', 10), ('Boss', 0), ('Boss', 10), ('Boss', 0);

-- System parameters, four text columns each.
CREATE TABLE System_Parameter (code TEXT PRIMARY KEY, param1 TEXT, param2 TEXT, param3 TEXT, param4 TEXT);
INSERT INTO System_Parameter VALUES
	('PartyFriendship', '600', '10', '20', ''),
	('IngameContinue', '3', '10', '', '');

-- PVP formations (GameDataEditor.PVPFormation: 1 Default, 2 Attack, 3 Defence); the scales per
-- party order.
CREATE TABLE PVPMode_Formation (id INTEGER PRIMARY KEY, att_scale_1 REAL, att_scale_2 REAL, att_scale_3 REAL,
	hp_scale_1 REAL, hp_scale_2 REAL, hp_scale_3 REAL);
INSERT INTO PVPMode_Formation VALUES
	(1, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0),
	(2, 1.3, 1.1, 1.0, 0.8, 0.9, 1.0),
	(3, 0.8, 0.9, 1.0, 1.3, 1.2, 1.0);

-- Pets: global_id is the id the lobby mounts, pet_id the number in the collection. class is
-- Attacker or Helper; upgrade_type stat, act_cycle or any; the descriptions take {0} the stat and
-- {1} the cycle. Pets sit on Prefabs/Pet/Pet.
CREATE TABLE Pet_PetList (global_id INTEGER PRIMARY KEY, pet_id INTEGER, name TEXT, grade INTEGER, class TEXT,
	icon_sprite_name TEXT, prefab_path TEXT, ground_type INTEGER, upgrade_type TEXT, stat INTEGER, act_cycle REAL,
	stat_up_rate INTEGER, act_cycle_up_rate INTEGER, catch_desc TEXT, attack_desc TEXT, combo_attack_desc TEXT);
INSERT INTO Pet_PetList VALUES
	(1001, 1, 'Owl', 1, 'Attacker', 'Pet_Owl', 'Prefabs/Pet/Pet', 0, 'stat', 50, 3.0, 10, 5,
		'Found in the town.', 'Strikes for {0} every {1} s', 'Combo strike for {0}'),
	(1002, 2, 'Fox', 1, 'Helper', 'Pet_Fox', 'Prefabs/Pet/Pet', 1, 'act_cycle', 30, 5.0, 10, 5,
		'Found in the forest.', 'Picks up coins every {1} s', 'Heals {0}'),
	(1003, 3, 'Drake', 2, 'Attacker', 'Pet_Drake', 'Prefabs/Pet/Pet', 0, 'any', 80, 4.0, 10, 5,
		'Found in the catacombs.', 'Breathes fire for {0} every {1} s', 'Fire storm for {0}');

-- The price of raising a pet of a grade from a level (1 to 8) to the next.
CREATE TABLE Pet_Upgrade (grade INTEGER, level INTEGER, cost INTEGER, currency INTEGER);
WITH RECURSIVE g(grade) AS (SELECT 1 UNION ALL SELECT grade + 1 FROM g WHERE grade < 2),
	l(level) AS (SELECT 1 UNION ALL SELECT level + 1 FROM l WHERE level < 8)
INSERT INTO Pet_Upgrade SELECT grade, level, 1000 * grade * level, grade + 1 FROM g, l;
