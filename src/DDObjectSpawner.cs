using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 사용상의 주의점 : OnDisable 등에서 Destory를 시키면 안되며, 오브젝트의 소유주인 ObjectPool 매니저에서 비활성화 처리를 해줘야 합니다.
/// ObjectPool 을 사용하지 않을 경우에는 오브젝트 소유주 스크립트에서 Destroy 처리 및 참조 없게 처리해 줘야 하며,
/// solo instance 와 같이 다른 곳에서 참조하고 있는 경우에는 명시적으로 대입을 해줘야 합니다.
/// </summary>
public class DDObjectSpawner : MonoBehaviour {

	/// <summary>
	/// Single live spawner; the constructor sets it, and Close() clears it, so every static Place
	/// method depends on one spawner existing.
	/// </summary>
	static DDObjectSpawner st_Spawner;

	/// <summary>
	/// One pool slot per object type, indexed by the enum value; a slot stays null until that type
	/// is loaded, and placing an unloaded type fails on the null slot.
	/// </summary>
	DDObjectPool[]	m_ObjectPoolList=new DDObjectPool[ (int)(DDOBJECT_TYPE__.OBJECT_MAX_) ];

	int				m_iMonsterSpawnLevel = 1;

	List<int>		m_iMonsterStatsRateList = new List<int>();

	// 생성자로 객체를 쉽게 만들 수 없으므로, 싱글톤 인스턴스를 갱신합니다.
	DDObjectSpawner()
	{
		// Runs on whatever instance Unity constructs, so the last spawner created wins the static
		// reference.
		st_Spawner=this;
	}

	public static DDObjectSpawner GetSpawner()
	{
		return st_Spawner;
	}

	void Awake()
	{
	}

	/// <summary>
	/// Clears the static reference first, then closes and drops every loaded pool; after this every
	/// static Place call either returns null or fails.
	/// </summary>
	public void Close()
	{
		st_Spawner=null;

		if( m_ObjectPoolList==null ) return;

		for( int i=0; i<m_ObjectPoolList.Length; i++ )
		{
			if( m_ObjectPoolList[i]==null ) continue;

			m_ObjectPoolList[i].Close();

			m_ObjectPoolList[i]=null;
		}
	}

	void OnApplicationQuit()
	{
		Close();
	}

	/// <summary>
	/// Skips OBJECT_MAX_ and types that already have a pool, so calling this again with overlapping
	/// types creates no duplicate pools.
	/// </summary>
	public void LoadObjects( DDOBJECT_TYPE__[] objectTypeArr )
	{
		if( objectTypeArr==null ) return;

		for( int i=0; i<objectTypeArr.Length; i++ )
		{
			if( objectTypeArr[i]==DDOBJECT_TYPE__.OBJECT_MAX_ )
			{
				continue;
			}

			if( m_ObjectPoolList[(int)objectTypeArr[i]]!=null )
			{
				continue;
			}

			m_ObjectPoolList[(int)objectTypeArr[i]]=new DDObjectPool( objectTypeArr[i] );
		}
	}

	/// <summary>
	/// 오브젝트 타입만으로 로드 시킵니다.
	/// </summary>
	/// <param name="type">Type.</param>
	public void LoadObject( DDOBJECT_TYPE__ type )
	{
		if( type==DDOBJECT_TYPE__.OBJECT_MAX_ ) return;

		if( m_ObjectPoolList[(int)type]!=null ) return;
		
		m_ObjectPoolList[(int)type]=new DDObjectPool( type );
	}

	/// <summary>
	/// 오브젝트 타입과 리소스 경로, 풀의 크기만으로 로드 시킵니다.
	/// </summary>
	/// 
	public void LoadObject( DDOBJECT_TYPE__ type, string strPath, int iPoolSize )
	{
		// Unlike the single-argument overload, this does not reject OBJECT_MAX_, which would index
		// past the end of the pool array.
		if( m_ObjectPoolList[(int)type]!=null ) return;

		m_ObjectPoolList[(int)type]=new DDObjectPool( type, strPath, iPoolSize );
	}



	/// <summary>
	/// 게임 초기화시 호출
	/// </summary>
	public void InitObjectSpawner()
	{
		_LoadSpawnLevel();
	}



	/// <summary>
	/// Placed at the boss spawn point, then moved on X to the boss state's center point; the Y and
	/// Z of the spawn point are kept.
	/// </summary>
	public static DDObject PlaceBossOgreType( DDOBJECT_TYPE__ type )
	{
		DDObject obj = st_Spawner.m_ObjectPoolList[ (int)type ].PlaceObject( ChaseXZNode.GetChaseNode().m_BossSpawnPoint, Vector3.zero, VIEWMODE__.BOSS_ );

		Vector3 spawnPosition = ChaseXZNode.GetChaseNode().m_BossSpawnPoint.position;
		spawnPosition.x = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;

		obj.transform.position = spawnPosition;
		obj.m_ObjType = type;

		DDPlayerShader.self.setBattleShader( obj.gameObject );

		return obj;
	}

	public static DDObject PlaceBossSpectorType( DDOBJECT_TYPE__ type )
	{
		DDObject obj = st_Spawner.m_ObjectPoolList[ (int)type ].PlaceObject( ChaseXZNode.GetChaseNode().m_BossSpawnPoint, Vector3.zero, VIEWMODE__.BOSS_ );

		Vector3 spawnPosition = ChaseXZNode.GetChaseNode().m_BossSpawnPoint.position;
		spawnPosition.x = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;

		obj.transform.position = spawnPosition;
		obj.m_ObjType = type;
		
		DDPlayerShader.self.setBattleShader( obj.gameObject );

		return obj;
	}

	/// <summary>
	/// Same as the ogre placement, except the rotation is also reset to identity.
	/// </summary>
	public static DDObject PlaceBossTrollType( DDOBJECT_TYPE__ type )
	{
		DDObject obj = st_Spawner.m_ObjectPoolList[ (int)type ].PlaceObject( ChaseXZNode.GetChaseNode().m_BossSpawnPoint, Vector3.zero, VIEWMODE__.BOSS_ );

		Vector3 spawnPosition = ChaseXZNode.GetChaseNode().m_BossSpawnPoint.position;
		spawnPosition.x = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;

		obj.transform.position = spawnPosition;
		obj.transform.rotation = Quaternion.identity;
		obj.m_ObjType = type;
		
		DDPlayerShader.self.setBattleShader( obj.gameObject );

		return obj;
	}



	/// <summary>
	/// 가장 베이직한 오브젝트 구입하는 함수입니다. 
	/// Monster를 제외한 아이템 이펙트와 같이 월드가 변경되도 유지되는 오브젝트를 생성할 시에는 모두
	/// 이 방식으로 생성합니다. 생성된 오브젝트를 어떻게 컨트롤 할 것인지 위치 조정 등은 모두 spawn 한 오브젝트 생성자가
	/// 컨트롤 해야 합니다. 이 스크립트는 단지 오브젝트만 갈아치우는 기능만 수행합니다.
	/// </summary>
	/// <param name="ObjType">오브젝트 타입.</param>
	/// <param name="refTransfrom">참조 트랜스폼. 보통은 오브젝트 매니저의 트랜스폼을 참조 transform으로 넣어줍니다.</param>
	/// <param name="deactiveMode">활성시 뷰 모드</param>
	/// <returns>DDObject 생성된 오브젝트를 조정할 수 있는 조작스크립트를 반환합니다.</returns>
	public static DDObject PlaceObject( DDOBJECT_TYPE__ ObjType, Transform refTransfrom, VIEWMODE__ deactiveMode )
	{
		// Returns null when there is no spawner, so callers must check; a loaded pool is still
		// assumed for ObjType.
		if( st_Spawner==null ) return null;

		DDObject obj =st_Spawner.m_ObjectPoolList[ (int)ObjType ].PlaceObject(refTransfrom,Vector3.zero,deactiveMode);
		obj.m_ObjType=ObjType;

		DDPlayerShader.self.setBattleShader( obj.gameObject );

		return obj;
	}

	public static DDObject PlaceObject( DDOBJECT_TYPE__ ObjType, Transform refTransfrom, Vector3 vOffset, VIEWMODE__ deactiveMode )
	{
		if( st_Spawner==null ) return null;

		// The offset goes to the pool, and an object left with no parent is put under
		// "MainBattleObject" if that object exists in the scene.
		DDObject obj =st_Spawner.m_ObjectPoolList[ (int)ObjType ].PlaceObject(refTransfrom,vOffset,deactiveMode);
		obj.m_ObjType=ObjType;

		if( obj.transform.parent==null )
		{
			GameObject MainBattleObject=GameObject.Find( "MainBattleObject" );
			if( MainBattleObject!=null )
			{
				obj.transform.parent=MainBattleObject.transform;
			}
		}
		
		DDPlayerShader.self.setBattleShader( obj.gameObject );
		
		return obj;
	}

	//
	// getter/setter
	//
	public static int monsterSpawnLevel
	{
		// PVP always uses level 1 and the tutorial always uses level 20; only other modes read the
		// stored level.
		get
		{
			if( DDGame.instance.m_GameMode == DDGAMEMODE.PVP_ ) return 1;
			if( DDGameManager.instance.m_bTutorial ) return 20;
			return st_Spawner.m_iMonsterSpawnLevel; 
		}
		
		// The setter writes the stored level even in PVP or the tutorial, where the getter ignores
		// it.
		set{ st_Spawner.m_iMonsterSpawnLevel = value; }
	}


	/// <summary>
	/// 0 in PVP, 2000 in the tutorial, otherwise 1.
	/// </summary>
	public static int spawnRate
	{
		get
		{
			if( DDGame.instance.m_GameMode == DDGAMEMODE.PVP_ ) return 0;
			if( DDGameManager.instance.m_bTutorial ) return 2000;
			return 1;
		}
	}

	/// <summary>
	/// Level is 1-based: level 1 reads entry 0; a level of 0 or one above the list count is out of
	/// range.
	/// </summary>
	public int GetSpawnRate(int iLevel) {

		int spawn = st_Spawner.m_iMonsterStatsRateList[ iLevel - 1 ];

		return spawn;
	}

	// 현재 stage로부터 몬스터 레벨과 오브젝트 스폰 밸런스를 조절합니다.
	// 오브젝트 밸런스는 현재 몬스터 레벨별로 기본 확률이 주어지며,
	// 흠집, 특화, 버프사용, 플레이어 레벨에 따라..
	// 오브젝트 밸런스는 플레이어 레벨, 난이도에 따라 다르게 설정됩니다.
	// 몬스터 레벨은 정해진 시간 또는 정해진 점수에 따라 레벨이 업그레이드 됩니다.
	void _LoadSpawnLevel()
	{
		// Every game init resets the spawn level to 1.
		m_iMonsterSpawnLevel = 1;
		return;
	}

	/// <summary>
	/// 몬스터의 경우 레벨을 조정해야 하기 때문에 추가 인자가 필요합니다. 그렇기 때문에
	/// 추가인자를 넣을 수 있게 추가적인 함수를 구성합니다.
	/// </summary>
	/// <returns>The monster.</returns>
	/// <param name="monType">Mon type.</param>
	/// <param name="refTransform">Ref transform.</param>
	/// <param name="vOffset">V offset.</param>
	/// <param name="deactiveMode">Deactive mode.</param>
	public static DDObject PlaceMonster(	DDMONSTER_TYPE_ monType, 
	                                    	Transform refTransform, 
	                                    	Vector3	vOffset, 
	                                    	VIEWMODE__ deactiveMode  )
	{
		// An unmapped monster type gives OBJECT_MAX_, which indexes past the pool array.
		DDOBJECT_TYPE__ objType = ChangeObjTypeToMonsterType( monType );

		// vOffset is not passed on; monsters are always placed with a zero offset.
		DDObject obj =st_Spawner.m_ObjectPoolList[ (int)objType ].PlaceObject(refTransform,Vector3.zero,deactiveMode);
		obj.m_MonsterType=monType;

		DDPlayerShader.self.setBattleShader( obj.gameObject );
		
		return obj;
	}

	public static DDOBJECT_TYPE__ ChangeObjTypeToMonsterType( DDMONSTER_TYPE_ monType )
	{
		// Default for any monster type not listed below.
		DDOBJECT_TYPE__ objType=DDOBJECT_TYPE__.OBJECT_MAX_;
		switch( monType )
		{
		case DDMONSTER_TYPE_.Orc:			objType=DDOBJECT_TYPE__.ORC_;			break;
		case DDMONSTER_TYPE_.OrcSpear:		objType=DDOBJECT_TYPE__.ORC_SPEAR_;		break;
		case DDMONSTER_TYPE_.Imp:			objType=DDOBJECT_TYPE__.IMP_;			break;
		case DDMONSTER_TYPE_.Darkmage:		objType=DDOBJECT_TYPE__.DARKMAGE_;		break;
		case DDMONSTER_TYPE_.Burglar:		objType=DDOBJECT_TYPE__.BURGLAR_;		break;
		case DDMONSTER_TYPE_.Ogre:			objType=DDOBJECT_TYPE__.BOSS_OGRE_;		break;
		case DDMONSTER_TYPE_.Goblin:		objType=DDOBJECT_TYPE__.GOBLIN_;		break;
		case DDMONSTER_TYPE_.GoblinArcher:	objType=DDOBJECT_TYPE__.GOBLIN_ARCHER_;	break;
		case DDMONSTER_TYPE_.BoxerBee:		objType=DDOBJECT_TYPE__.BOXERBEE_;		break;
		case DDMONSTER_TYPE_.Wyvern:		objType=DDOBJECT_TYPE__.WYVERN_;		break;
		case DDMONSTER_TYPE_.GoblinBurglar:	objType=DDOBJECT_TYPE__.GOBLIN_BURGLAR_;break;
		case DDMONSTER_TYPE_.Troll:			objType=DDOBJECT_TYPE__.BOSS_TROLL_;	break;
		case DDMONSTER_TYPE_.SkeletonWanted:objType=DDOBJECT_TYPE__.SKELETONWANTED;break;
		case DDMONSTER_TYPE_.GoblinWanted:objType=DDOBJECT_TYPE__.GOBLINWANTED;break;
		case DDMONSTER_TYPE_.Skeleton:objType=DDOBJECT_TYPE__.SKELETON_;break;
		case DDMONSTER_TYPE_.SkeletonArcher:objType=DDOBJECT_TYPE__.SKELETON_ARCHER_;break;
		case DDMONSTER_TYPE_.Bat:objType=DDOBJECT_TYPE__.BAT_;break;
		case DDMONSTER_TYPE_.Gargoyle:objType=DDOBJECT_TYPE__.GARGOYLE_;break;
		case DDMONSTER_TYPE_.SkeletonBurglar:objType=DDOBJECT_TYPE__.SKELETON_BURGLAR_;break;
		case DDMONSTER_TYPE_.Spector:objType=DDOBJECT_TYPE__.BOSS_SPECTOR_;break;
		case DDMONSTER_TYPE_.OrcWanted:objType=DDOBJECT_TYPE__.ORC_WANTED_;break;
		case DDMONSTER_TYPE_.Orc_V2:objType=DDOBJECT_TYPE__.ORC_V2;break;
		case DDMONSTER_TYPE_.Goblin_V2:objType=DDOBJECT_TYPE__.GOBLIN_V2;break;
		case DDMONSTER_TYPE_.Skeleton_V2:objType=DDOBJECT_TYPE__.SKELETON_V2;break;
		case DDMONSTER_TYPE_.Imp_V2:objType=DDOBJECT_TYPE__.IMP_V2;break;
		case DDMONSTER_TYPE_.BoxerBee_V2:objType=DDOBJECT_TYPE__.BOXERBEE_V2;break;
		case DDMONSTER_TYPE_.Bat_V2:objType=DDOBJECT_TYPE__.BAT_V2;break;
		case DDMONSTER_TYPE_.Cyclops:objType=DDOBJECT_TYPE__.CYCLOPS;break;
		case DDMONSTER_TYPE_.Cyclops_V2:objType=DDOBJECT_TYPE__.CYCLOPS_V2;break;
		case DDMONSTER_TYPE_.Werewolf:objType=DDOBJECT_TYPE__.WEREWOLF;break;
		case DDMONSTER_TYPE_.Werewolf_V2:objType=DDOBJECT_TYPE__.WEREWOLF_V2;break;
		case DDMONSTER_TYPE_.SlimeHuman:objType=DDOBJECT_TYPE__.SLIMEHUMAN;break;
		case DDMONSTER_TYPE_.SlimeHuman_V2:objType=DDOBJECT_TYPE__.SLIMEHUMAN_V2;break;
		case DDMONSTER_TYPE_.Darkmage_V2:objType=DDOBJECT_TYPE__.DARKMAGE_V2;break;
		case DDMONSTER_TYPE_.DarkWitch:objType=DDOBJECT_TYPE__.DARKWITCH;break;
		case DDMONSTER_TYPE_.DarkWitch_V2:objType=DDOBJECT_TYPE__.DARKWITCH_V2;break;
		case DDMONSTER_TYPE_.Demon:objType=DDOBJECT_TYPE__.DEMON;break;
		case DDMONSTER_TYPE_.Demon_V2:objType=DDOBJECT_TYPE__.DEMON_V2;break;
		case DDMONSTER_TYPE_.Griffon:objType=DDOBJECT_TYPE__.GRIFFON;break;
		case DDMONSTER_TYPE_.Griffon_V2:objType=DDOBJECT_TYPE__.GRIFFON_V2;break;
		case DDMONSTER_TYPE_.Gargoyle_V2:objType=DDOBJECT_TYPE__.GARGOYLE_V2;break;
		case DDMONSTER_TYPE_.UndeadMage:objType=DDOBJECT_TYPE__.UNDEADMAGE;break;
		case DDMONSTER_TYPE_.UndeadMage_V2:objType=DDOBJECT_TYPE__.UNDEADMAGE_V2;break;
		case DDMONSTER_TYPE_.Wyvern_V2:objType=DDOBJECT_TYPE__.WYVERN_V2;break;
		case DDMONSTER_TYPE_.Orc_Wanted_V2:objType=DDOBJECT_TYPE__.ORC_WANTED_V2;break;
		case DDMONSTER_TYPE_.Goblin_Wanted_V2:objType=DDOBJECT_TYPE__.GOBLIN_WANTED_V2;break;
		case DDMONSTER_TYPE_.Skeleton_Wanted_V2:objType=DDOBJECT_TYPE__.SKELETON_WANTED_V2;break;
		case DDMONSTER_TYPE_.Burglar_V2:objType=DDOBJECT_TYPE__.BURGLAR_V2;break;
		case DDMONSTER_TYPE_.Burglar_V3:objType=DDOBJECT_TYPE__.BURGLAR_V3;break;
		case DDMONSTER_TYPE_.GoblinRobber_V2:objType=DDOBJECT_TYPE__.GOBLIN_BURGLAR_V2;break;
		case DDMONSTER_TYPE_.GoblinRobber_V3:objType=DDOBJECT_TYPE__.GOBLIN_BURGLAR_V3;break;
		case DDMONSTER_TYPE_.Unknown_V2:objType=DDOBJECT_TYPE__.SKELETON_BURGLAR_V2;break;
		case DDMONSTER_TYPE_.Unknown_V3:objType=DDOBJECT_TYPE__.SKELETON_BURGLAR_V3;break;
		case DDMONSTER_TYPE_.Raid_Ogre:objType=DDOBJECT_TYPE__.RAID_OGRE;break;
		case DDMONSTER_TYPE_.Raid_Spector:objType=DDOBJECT_TYPE__.RAID_SPECTOR;break;
		case DDMONSTER_TYPE_.Raid_Troll:objType=DDOBJECT_TYPE__.RAID_TROLL;break;
		case DDMONSTER_TYPE_.Mino : objType = DDOBJECT_TYPE__.BOSS_MINO; break;
		case DDMONSTER_TYPE_.Wood : objType = DDOBJECT_TYPE__.BOSS_WOOD;break;
		case DDMONSTER_TYPE_.Ghostknight : objType = DDOBJECT_TYPE__.BOSS_GHOSTKNIGHT;break;
		}
		return objType;
	}
};
