-- The pool sizes database ("ObjPSize"), as SQL text; the build makes ObjPSize.bytes from it.
-- ObjectPoolSize: the prefab and pool size of each pooled object (type is the DDOBJECT_TYPE__
-- name). EffectPoolSize: the pool size of each effect, learned as effects are first used.
CREATE TABLE ObjectPoolSize (type TEXT PRIMARY KEY, path TEXT, poolsize INTEGER);
INSERT INTO ObjectPoolSize VALUES
	('COIN_', 'Prefabs/DynamicLoad/Item/Coin_Bronze', 20),
	('HEALPOTION_', 'Prefabs/DynamicLoad/Item/HealPotion', 3),
	('SPEEDPOTION_', 'Prefabs/DynamicLoad/Item/SpeedPotion', 3),
	('SHIELDITEM_', 'Prefabs/DynamicLoad/Item/ShieldItem', 3),
	('MAGNETITEM_', 'Prefabs/DynamicLoad/Item/MagnetItem', 3),
	('COIN_SILVER_', 'Prefabs/DynamicLoad/Item/Coin_Silver', 10),
	('COIN_GOLD_', 'Prefabs/DynamicLoad/Item/Coin_Gold', 5),
	('COIN_POUCH_', 'Prefabs/DynamicLoad/Item/Coin_Pouch', 3),
	('ORC_', 'Prefabs/DynamicLoad/Monster/Orc', 10),
	('GOBLIN_', 'Prefabs/DynamicLoad/Monster/Goblin', 10),
	('SKELETON_', 'Prefabs/DynamicLoad/Monster/Skeleton', 10),
	('SKELETON_ARCHER_', 'Prefabs/DynamicLoad/Monster/SkeletonArcher', 5),
	('GARGOYLE_', 'Prefabs/DynamicLoad/Monster/Gargoyle', 3),
	('BAT_', 'Prefabs/DynamicLoad/Monster/Bat', 5),
	('BOSS_OGRE_', 'Prefabs/DynamicLoad/Monster/Ogre', 1),
	('BOSS_SPECTOR_', 'Prefabs/DynamicLoad/Monster/Spector', 1),
	('SPECTOR_BARICATE_CATACOMB_', 'Prefabs/DynamicLoad/Prop/Catacomb/Spector_Baricate', 5),
	('OGRE_BARICATE_TOWN_', 'Prefabs/DynamicLoad/Prop/Town/Ogre_Baricate', 5),
	('BOW_ARROW_', 'Prefabs/DynamicLoad/Bullet/Bow_Arrow', 5),
	('BOW_ARROW_BIG_', 'Prefabs/DynamicLoad/Bullet/Bow_Arrow_Big', 3),
	('PENENTRATE_ARROW_', 'Prefabs/DynamicLoad/Bullet/Penetrate_Arrow', 3),
	('GRENADE_ARROW_', 'Prefabs/DynamicLoad/Bullet/Grenade_Arrow', 3),
	('HUNGERING_ARROW_', 'Prefabs/DynamicLoad/Bullet/Hungering_Arrow', 3),
	('GUIDED_ARROW_', 'Prefabs/DynamicLoad/Bullet/Guided_Arrow', 3),
	('BULLET_THIEF_NORMAL1_', 'Prefabs/DynamicLoad/Bullet/Thief_Knife', 5),
	('PET_SPEAR_', 'Prefabs/DynamicLoad/Bullet/Pet_Spear', 3),
	('BOW_ARROW_TRAIL_', 'Prefabs/DynamicLoad/Bullet/Bow_Arrow_Trail', 5),
	('THIEF_TRAIL_', 'Prefabs/DynamicLoad/Bullet/Thief_Trail', 3),
	('BALISTA_SPEAR_TRAIL_', 'Prefabs/DynamicLoad/Bullet/Balista_Spear_Trail', 5),
	('SPEAR_MONSTER_', 'Prefabs/DynamicLoad/Bullet/Spear_Monster', 5),
	('SPEAR_MONSTER_2_', 'Prefabs/DynamicLoad/Bullet/Spear_Monster_2', 5);
CREATE TABLE EffectPoolSize (name TEXT PRIMARY KEY, poolsize INTEGER);
INSERT INTO EffectPoolSize VALUES ('Ef_Touch', 3), ('Ef_PlayerHit', 3), ('Ef_CritHit', 2);
