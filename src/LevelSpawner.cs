/*
 * Builds and recycles the track the runner moves along. The track is made of pooled level pieces
 * in forward, side, helical and boss view modes, joined by up or down bridges, and the spawner
 * fills those pieces with designed object layouts and timed traps. InitLevelSpawner must run
 * first: it records which view modes the stage list uses, creates hidden pools of level prefabs
 * for those modes only, loads the layout batches, and asks DDObjectSpawner to preload the props
 * the layouts and theme need. PlaceStartLevel then shows the opening pieces. After that,
 * PlaceLevel, ActiveNextLevel and the Place...LevelDesign methods append pieces at the newest road
 * end, and DeactiveFirstLevel retires the oldest piece. The placement methods share the ordered
 * list of active pieces and two anchors, the last placed root and its road end, which every
 * placement reads and updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers itself in st_LevelSpawner during InitLevelSpawner. Update drives helical rotation and
/// the trap timer each frame.
/// </summary>
public class LevelSpawner : MonoBehaviour {
  /// <summary>
  /// Instances created per pooled level type and per helical design. _SearchDeactiveLevel scans
  /// exactly this many entries, and the PVP start shows indices 0 to 3, so that path needs at least
  /// 4.
  /// </summary>
  const int m_iSizeOfPrefabs = 4;

  /// <summary>
  /// Optional. When it is assigned, InitLevelSpawner tells it the debug bridge direction once, at
  /// the end of setup.
  /// </summary>
  public DebugMessageOutput m_DebugMessage;

  // 트랩을 생성시키는 주기
  public float                  m_fRespawnTrapTime = 15;
  // 트랩을 하나씩 생성시키는 주기
  float                         m_fRespawnTrapAccureTime = 0;
  /// <summary>
  /// Climbs by one per timer check, up to 3, and scales the wait threshold. It goes back to 0 only
  /// when time-out mode is off.
  /// </summary>
  int                           m_iRespawnTrapCount = 0;
  // 트랩을 재생성 시켜도 되는 상태인지 체크
  bool                          m_bReadyRespawnTrap = false;

  /// <summary>
  /// Backing field for m_bHelicalRotate. Write through the property so the burglar's rotate flag
  /// stays in step.
  /// </summary>
  bool                          _bHelicalRotate = false;
  /// <summary>
  /// Helical travel since the last completed piece, in LevelData.st_fDistanceY units.
  /// _HelicalUpdate wraps it once it reaches one st_fDistanceY.
  /// </summary>
  float                         m_fHelicalDownDistance = 0;

  /// <summary>
  /// Base gap between successive traps. _GetTrapZInterval adds a uniform jitter of up to plus or
  /// minus m_fRespawnTrap_Z_Tolerance, then multiplies by a per-mode rate.
  /// </summary>
  float                         m_fRespawnTrap_Z_Interval = 2;
  float                         m_fRespawnTrap_Z_Tolerance = 1;

  /// <summary>
  /// Traps per respawn. In boss mode the forward count is effectively doubled, because each forward
  /// trap gets a partner on the other side.
  /// </summary>
  public int                    m_iNumberOfTrap_Forward = 5;
  public int                    m_iNumberOfTrap_Side = 3;
  public int                    m_iNumberOfTrap_Helical = 2;

  /// <summary>
  /// Multipliers on the jittered gap. With base 2 and tolerance 1, forward gaps fall in 1.5 to 4.5,
  /// side gaps in 2 to 6 and helical gaps in 0.5 to 1.5.
  /// </summary>
  public float                  m_fTrapIntervalRate_Forward = 1.5f;
  public float                  m_fTrapIntervalRate_Side = 2f;
  public float                  m_fTrapIntervalRate_Helical = .5f;

  /// <summary>
  /// Local-space point on the newest helical piece where helical trap offsets start.
  /// RespawnTrapHelical converts it to world space with that piece's matrix.
  /// </summary>
  readonly Vector3              m_vTrapStartLocalRotation = new Vector3(-.626f, -1.532f, -3.1f);

  /// <summary>
  /// Maps numeric target IDs from the stage list to the object type to preload. InitTargetItemData
  /// fills it and _LoadTargetObject reads it.
  /// </summary>
  Dictionary<int, DDOBJECT_TYPE__>
                                m_TargetItemType_Dic = new Dictionary<int, DDOBJECT_TYPE__>();

  /// <summary>
  /// Helical pieces on the track, in placement order. PlaceLevel appends to it, DeactiveFirstLevel
  /// removes from it, and rotation start and stop walk it.
  /// </summary>
  List<LevelData>               m_List_HelicalActiveLevel = new List<LevelData>();
  /// <summary>
  /// Rolling stones registered by other code. This class only adds, removes and clears them.
  /// </summary>
  List<RollingStone>            m_List_HelicalActiveRollStone = new List<RollingStone>();

  // 현재 배치된 디자인도 번호
  int                           m_iForwardLevelDesignNumber = -1;
  /// <summary>
  /// These cursors start at -1 so the first increment selects index 0. Reaching the array length
  /// reshuffles the array and wraps the cursor to 0.
  /// </summary>
  int                           m_iSideLevelPlaceNumber = -1;
  int                           m_iBossLevelPlaceNumber = -1;
  int                           m_iBridgeDownLevelPlaceNumber = -1;
  int                           m_iBridgeUpLevelPlaceNumber = -1;

  /// <summary>
  /// Shuffled layout batches per mode, loaded from Resources by _LoadLevelDesign. An empty folder
  /// gives a zero-length array, and a mode missing from the stage list leaves the field null.
  /// </summary>
  DDLevelBatch[]                m_List_ForwardLevelDesign;
  /// <summary>
  /// A forward layout is spread over this many consecutive PlaceFowardLevelDesign calls. Side
  /// layouts use 4 calls and boss layouts use 2.
  /// </summary>
  int                           m_iForwardLvDesignDivideCount = 2;
  /// <summary>
  /// Cursor into m_List_Arr_HelicalLevel. It starts at 0 because index 0 stays out of the shuffle,
  /// so the first forced pick returns 1.
  /// </summary>
  int                           m_iHelicalLevelPlaceNumber = 0;
  DDLevelBatch[]                m_List_SideLevelDesign;
  int                           m_iSideLvDesignDivideCount = 4;
  DDLevelBatch[]                m_List_BossLevelDesign;
  int                           m_iBossLvDesginDivideCount = 2;
  DDLevelBatch[]                m_List_BridgeDownLevelDesign;
  DDLevelBatch[]                m_List_BridgeUpLevelDesign;

  /// <summary>
  /// One pooled array of m_iSizeOfPrefabs pieces per helical design prefab. Index 0 holds the
  /// design used to open a helical stage.
  /// </summary>
  List<DDLevel[]>               m_List_Arr_HelicalLevel = new List<DDLevel[]>();
  // Forward, Side, Boss 는 각각 배치 속도가 다른 경우가 있어서 나누도록 한다.
  int                           m_iCallPlaceForwardLvCount = 0;
  /// <summary>
  /// Slices of the current layout already placed for each mode. When a count reaches its divide
  /// count, the next call picks a new layout.
  /// </summary>
  int                           m_iCallPlaceSideLvCount = 0;
  int                           m_iCallPlaceBossLvCount = 0;
  /// <summary>
  /// The layout being sliced and the anchor captured when it was chosen. Later slices reuse both,
  /// so the whole layout stays fixed to the piece it started on.
  /// </summary>
  DDLevelBatch                  m_ForwardLevelBatch;
  Vector3                       m_ForwardLevelPos;
  DDLevelBatch                  m_SideLevelBatch;
  Vector3                       m_SideLevelPos;
  DDLevelBatch                  m_BossLevelBatch;
  Vector3                       m_BossLevelPos;

  /// <summary>
  /// Allocated for every mode but filled only for modes the stage uses, so entries for unused modes
  /// stay null.
  /// </summary>
  DDLevel[] m_Arr_FowardLevel;
  DDLevel[] m_Arr_SideLevel;
  DDLevel[] m_Arr_BossLevel;
  DDLevel[] m_Arr_SideBG1Level;
  DDLevel[] m_Arr_SideBG2Level;
  /// <summary>
  /// Single shared instances for transition pieces. _SearchDeactiveLevel returns these directly,
  /// without checking whether they are already shown.
  /// </summary>
  DDLevel   m_Helical_InLevel;
  DDLevel   m_Helical_OutLevel;
  DDLevel   m_Boss_InLevel;
  DDLevel   m_Boss_OutLevel;
  DDLevel   m_Bridge_DownLevel;
  DDLevel   m_Bridge_UpLevel;

  
  /// <summary>
  /// Main-track pieces on screen, oldest at index 0 and newest last. Several methods index Count-1
  /// or Count-2, so they need one or two entries.
  /// </summary>
  List<DDLevel> m_List_ActiveDDLevels = new List<DDLevel>();
  /// <summary>
  /// Side background layers, each with its own chain and anchor, kept apart from the main track.
  /// </summary>
  List<DDLevel> m_List_ActiveDDBG1Levels = new List<DDLevel>();
  List<DDLevel> m_List_ActiveDDBG2Levels = new List<DDLevel>();
  /// <summary>
  /// Resource names per LEVEL__ value. _InitLevelName builds them before any pool is created.
  /// </summary>
  string[] m_Arr_strLevelPrefabName;
  /// <summary>
  /// View-mode list that CheckViewMode reads in place of the stage list in PVP.
  /// </summary>
  List<StageViewInfo> m_PVPViewInfo = new List<StageViewInfo>();

  /// <summary>
  /// Root of the most recently placed main-track piece. Layout batches are positioned here.
  /// </summary>
  Transform m_LastLevelCreatePoint;
  /// <summary>
  /// Road end of the newest main-track piece. The next piece goes here, and its local z is passed
  /// to divided layouts.
  /// </summary>
  Transform m_NextLevelCreatePoint ;
  /// <summary>
  /// Where the next background piece of each layer goes. These anchors are reset from a bridge's
  /// background points when the track enters side mode.
  /// </summary>
  Transform m_NextBG1CreatePoint ;
  Transform m_NextBG2CreatePoint ;

  /// <summary>
  /// Six slots indexed by (int)VIEWMODE__. A slot is true for each mode found in the relevant stage
  /// list.
  /// </summary>
  bool[] m_bViewModeActiveArr;

  // 다음 다리를 업 or 다운 셋중 하나로 선택하기 위해서
  bool m_bSelectUpDownLevel = false;

  //===================================================================
  //
  // Side Properties
  //
  //===================================================================
  Vector3               m_vSidePivot = new Vector3(-1.283401f, 2.923424f, 0.8471079f);

  //===================================================================
  //
  // Helical Properties
  //
  //===================================================================
  Vector3               m_vHelicalPivot = new Vector3(-2.981589f, -2.52721f, -1.848892f);


  // 헬리컬 레벨에 붙을 한개의 레벨
  List<Transform>       m_List_AttachedLevel = new List<Transform>();

  /// <summary>
  /// Set at the start of InitLevelSpawner and handed out by GetLevelSpawner.
  /// </summary>
  protected static LevelSpawner  st_LevelSpawner       = null;
  //===================================================================
  //
  // Override
  //
  //===================================================================
  void Update()
  {
    // PVP skips both helical rotation and trap timing.
    if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_)
      return;

    _HelicalUpdate();

    // The trap timer runs only in time-out mode. Leaving that mode clears readiness and the ramp
    // counter but keeps the accumulated time.
    if (MonoSingleton<DDGameManager>.instance.timeOutMode == true)
      _CheckRespawnTrapTime();
    else
    {
      m_bReadyRespawnTrap = false;
      m_iRespawnTrapCount = 0;
    }
  }
  //===================================================================
  //
  // Private
  //
  //===================================================================
  // 트랩 재생성 시간 체크
  void _CheckRespawnTrapTime()
  {
    //--------------------------------
    // 이미 모든 트랩이 생성가능이면 반환해준다.
    //
    if (m_bReadyRespawnTrap == true)
      return;

    //--------------------------------
    // 주기적으로 체크
    //
    m_fRespawnTrapAccureTime += Time.deltaTime;

   
    // 서서히 생성
    if (m_iRespawnTrapCount < 3) 
      ++m_iRespawnTrapCount;
   
    // The counter rises on every call until it reaches 3. With the default 15, the threshold is 5
    // after the first call, 10 after the second and 15 from the third on, so in practice a full
    // m_fRespawnTrapTime must accumulate.
    float rtTime          = m_fRespawnTrapTime / 3 * m_iRespawnTrapCount;

    // Once the flag is set, the early return stops accumulation until _RespawnTrap consumes the
    // flag. The timer then restarts from 0.
    if (m_fRespawnTrapAccureTime > rtTime)
    {
      m_fRespawnTrapAccureTime      = 0;
      m_bReadyRespawnTrap           = true;
    }
  }

  /// <summary>
  /// Called after each layout placement. It drops one batch of traps for the given mode when the
  /// timer has marked them ready.
  /// </summary>
  void _RespawnTrap(VIEWMODE__ viewMode)
  {
    // 튜토리얼 중에는 트랩이 나오지 않음.
    if (MonoSingleton<DDGameManager>.instance.m_bTutorial == true)
      return;

    // The flag is consumed before the game-mode check, so outside time attack a ready flag is
    // simply discarded.
    if (!m_bReadyRespawnTrap)
      return;
 
    // 불필요 하게 트랩을 생성하는 것 방지
    m_bReadyRespawnTrap = false;

    // 시간 트랙터 모드에서만 나온다.
    if (MonoSingleton<DDGame>.instance.m_GameMode != DDGAMEMODE.TIMEATTACK_)
      return;

    switch(viewMode)
    {
    // 숲모드에서 보스모드로 갔다가 다시 포워드 모드를 타도 배치가능
    case VIEWMODE__.FOWARD_:
    // Boss reuses the forward routine. That routine widens the x range for boss and adds a second
    // trap per step.
    case VIEWMODE__.BOSS_:
      RespawnTrapForward(viewMode);
      break;
    case VIEWMODE__.SIDE_:
      RespawnTrapSide();
      break;
    case VIEWMODE__.HELICAL_:
      RespawnTrapHelical();
      break;
    }
  }

  /// <summary>
  /// Gap = (base plus a random offset) times the mode rate. For example, an offset of -0.4 gives
  /// 1.6, which becomes 2.4 forward, 3.2 side or 0.8 helical. Modes not listed keep the unscaled
  /// value.
  /// </summary>
  float _GetTrapZInterval(VIEWMODE__ viewMode)
  {
    float rt = m_fRespawnTrap_Z_Interval 
      + UnityEngine.Random.Range(-m_fRespawnTrap_Z_Tolerance, m_fRespawnTrap_Z_Tolerance);

    switch (viewMode)
    {
    case VIEWMODE__.FOWARD_:
    case VIEWMODE__.BOSS_:
      rt *= m_fTrapIntervalRate_Forward;
      break;
    case VIEWMODE__.SIDE_:
      rt *= m_fTrapIntervalRate_Side;
      break;
    case VIEWMODE__.HELICAL_:
      rt *= m_fTrapIntervalRate_Helical;
      break;
    }

    return rt;
  }

  // 포워드(보스) 구간에 트랩을 다시 배치한다.
  void RespawnTrapForward(VIEWMODE__ viewMode)
  {
    // Scatters m_iNumberOfTrap_Forward traps ahead of the newest road end. Each trap gets a random
    // x and a z further out than the previous trap.
    float fmaxLengthX;

    // Boss 모드에서는 길이가 보통 모드보다 더 길다!
    if (viewMode == VIEWMODE__.FOWARD_)
      fmaxLengthX = DDPartySystem.system.m_fFowardSideMaxDistance;
    else
      fmaxLengthX = DDPartySystem.system.m_fBossSideMaxDistance;

    // Needs at least one active main-track piece.
    Transform levelTransform      = GetLastLevelSpawnPoint();

    Vector3 spawnPos = Vector3.zero;

    // 버섯의 반지름(직경의 절반) 20170830 수정 
    float trapHalfSize = D_Trap.trapHalfSize;

    // 버섯을 배치할 공간 = map 넓이 - 버섯 크기
    fmaxLengthX -= trapHalfSize * .5f;

    // x is drawn from plus or minus (half-width minus trapHalfSize/2). z accumulates, so with five
    // gaps averaging 3 the last trap sits about 15 units past the road end.
    for (int i = 0, count = m_iNumberOfTrap_Forward; i < count; ++i)
    {
      // 배치할 X 좌표
      spawnPos.x = UnityEngine.Random.Range(-fmaxLengthX, fmaxLengthX);
      spawnPos.z += _GetTrapZInterval(viewMode);

      DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.D_TRAP_, levelTransform, spawnPos, viewMode);

      // Boss Mode 면 한개 더 생성
      if (viewMode == VIEWMODE__.BOSS_)
      {
        // The partner goes on the opposite side of x = 0. An x of exactly 0 sends the partner to
        // the positive side.
        if (spawnPos.x > 0.0f)
          spawnPos.x = UnityEngine.Random.Range(-fmaxLengthX, 0);
        else
          spawnPos.x = UnityEngine.Random.Range(0, fmaxLengthX);

        // The jitter is added to the shared running z, so it also shifts every later trap in this
        // loop.
        spawnPos.z += UnityEngine.Random.Range(-m_fRespawnTrap_Z_Tolerance, m_fRespawnTrap_Z_Tolerance);

        DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.D_TRAP_, levelTransform, spawnPos, viewMode);
      }
  
        
    }
  }

  // 사이드 구간에 트랩을 다시 배치한다.
  void RespawnTrapSide()
  {
    // Needs at least one active main-track piece. Traps are placed relative to its road end.
    Transform levelTransform      = GetLastLevelSpawnPoint();
 
    const float     yOffset       = 2.95f;
    Vector3 spawnPos = Vector3.zero;

    // Side traps sit on a fixed line at x -1.2 and y 2.95 and differ only in z, with each gap
    // between 2 and 6.
    spawnPos.x = -1.2f;
    spawnPos.y = yOffset;

    for (int i = 0; i < m_iNumberOfTrap_Side; ++i) 
    {
      // 배치할 X 좌표
      spawnPos.z += _GetTrapZInterval(VIEWMODE__.SIDE_);

      DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.D_TRAP_, levelTransform, spawnPos, VIEWMODE__.SIDE_);
    }
  }

  // 나선형 구간에 트랩을 다시 배치한다.
  void RespawnTrapHelical()
  {
    // Running count of quarter turns. Each trap adds 0.5 to 1.5 to it, moving that trap that many
    // quarter turns around the piece's axis.
    float spawnAddY = 0;

    // Needs a registered helical piece; the List indexer throws on an empty list.
    Transform levelTransform      = GetLastHelicalTransform();

    Vector3 spawnPos = levelTransform.localToWorldMatrix.MultiplyPoint(m_vTrapStartLocalRotation);

    for (int i = 0; i < m_iNumberOfTrap_Helical; ++i) 
    {
      // 버섯을 넣을 위치 설정
      // 나선형에서 배치시킬 버섯 회전각도
      spawnAddY += _GetTrapZInterval(VIEWMODE__.HELICAL_);

      // The horizontal offset turns -90 degrees per unit of spawnAddY around the vertical axis.
      // For example, spawnAddY 1.2 turns the start offset by -108 degrees.
      Vector3 offset    = spawnPos - levelTransform.position;
      offset            = Quaternion.Euler(0.0f, -360.0f * spawnAddY * 0.25f, 0.0f) * offset;
      // Height replaces the start point's own y at 0.25 times st_fDistanceY per unit. Four units,
      // one full turn, therefore span one st_fDistanceY.
      offset.y          = LevelData.st_fDistanceY * spawnAddY * 0.25f;

      Transform tempTrans  
        = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.D_TRAP_, levelTransform, offset, VIEWMODE__.HELICAL_).transform;

      //----------------------------------------
      //
      // 버섯 회전 시킴
      //
      Vector3 halfVec = tempTrans.position - levelTransform.position;
      // Dropping y leaves the horizontal vector from the piece's axis to the trap.
      halfVec.y       = 0;

      // Looking at position minus that vector turns the trap to face the axis horizontally.
      tempTrans.LookAt(tempTrans.position - halfVec);

      // A turn of -350.54 degrees about local x equals a tilt of +9.46 degrees.
      tempTrans.Rotate(new Vector3(-350.54f, 0.0f, 0.0f));
    }
  }


  //===================================================================
  //
  // Public
  //
  //===================================================================
  public static LevelSpawner GetLevelSpawner()
  {
    // Returns null until InitLevelSpawner has run.
    return st_LevelSpawner;
  }

  /// <summary>
  /// Dictionary.Add throws on a key that is already present, so this must run only once per
  /// instance. Two IDs map to COLLECT_MAGICMINERAL_, so either ID preloads that type.
  /// </summary>
  void InitTargetItemData()
  {
    // 감옥
    m_TargetItemType_Dic.Add(60015, DDOBJECT_TYPE__.PRISON_);
    // 포로
    m_TargetItemType_Dic.Add(60016, DDOBJECT_TYPE__.PRISONER_);
    // 보물상자
    m_TargetItemType_Dic.Add(60017, DDOBJECT_TYPE__.TREASURE_CHEST_);
    // 더미
    m_TargetItemType_Dic.Add(60018, DDOBJECT_TYPE__.COLLECT_DUMMY_);
    // 벌레
    m_TargetItemType_Dic.Add(60019, DDOBJECT_TYPE__.COLLECT_BUG_);
    // 과일
    m_TargetItemType_Dic.Add(60020, DDOBJECT_TYPE__.COLLECT_FRUIT_);
    // 햄
    m_TargetItemType_Dic.Add(60021, DDOBJECT_TYPE__.COLLECT_HAM_);
    // 마력석
    m_TargetItemType_Dic.Add(60022, DDOBJECT_TYPE__.COLLECT_MAGICMINERAL_);
    // 음식바구니
    m_TargetItemType_Dic.Add(60023, DDOBJECT_TYPE__.COLLECT_PICNICBASKET_);
    // 재료 생성기(광석)
    m_TargetItemType_Dic.Add(60024, DDOBJECT_TYPE__.GENERATOR_MINERALROCK_);
    // 재료 생성기(버섯)
    m_TargetItemType_Dic.Add(60025, DDOBJECT_TYPE__.GENERATOR_TREE_);
    // 몬스터 메달
    m_TargetItemType_Dic.Add(60026, DDOBJECT_TYPE__.COLLECT_MONSTERMEDAL_);
    // 마력물
    m_TargetItemType_Dic.Add(60027, DDOBJECT_TYPE__.COLLECT_MAGICMINERAL_);
  }

  void _LoadPVPStageInfo()
  {
  }

  /// <summary>
  /// 레벨 스포너 설정.
  /// 안드로이드 메모리 부족 때문에 프리팹은 ViewMode에 맞는 것만 로드한다.
  /// </summary>
  public void InitLevelSpawner()
  {
    // Set first so GetLevelSpawner works for anything called during the rest of setup.
    st_LevelSpawner     = this;

    // Prefab names must exist before _InitLevelPrefabs reads them through _CreateDDLevel.
    _InitLevelName();

    // The ID table is filled only in time attack, so _LoadTargetObject preloads nothing in other
    // modes.
    if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.TIMEATTACK_)
      InitTargetItemData();

    // pvp 모드에선 스테이지 뷰모드의 정보가 다르다.
    if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_) 
    {
      // pvp 스테이지 정보가 로딩 되어 있지 않으면 로드
      _LoadPVPStageInfo();
    }


    // Builds the mode table that every later step checks through IsUsingViewMode.
    CheckViewMode();
    _InitLevelPrefabs();
    // Layouts load before the scan below reads their place points. The pools created above supply
    // the helical layouts that the scan also reads.
    _LoadLevelDesign();
    _LoadLevelProp();
    _LoadLevelPropFromLevelDesignData();
    _LoadTargetMonster();
    _LoadTargetObject();

    if (m_DebugMessage != null)
      m_DebugMessage.ChangeNextUpDownLevel(m_bSelectUpDownLevel);
  }

  /// <summary>
  /// Preloads the object type of every boss named in the stage list. A bossID of 0 means that entry
  /// has no boss.
  /// </summary>
  void _LoadTargetMonster()
  {
    List<StageViewInfo> StageInfoList = MonoSingleton<DDGameManager>.instance.m_stageInfoList;
    for (int i = 0; i < StageInfoList.Count; i++)
    {
      int bossID = StageInfoList[i].bossID;
      if (bossID == 0)
        continue;

      DDMONSTER_TYPE_ monsterType =  Singleton<DDGameDataParser>.instance.GetMonsterType(bossID);
      DDOBJECT_TYPE__ objectType =  DDObjectSpawner.ChangeObjTypeToMonsterType(monsterType);

      DDObjectSpawner.GetSpawner().LoadObject(objectType);
    }
  }

  // 이번 게임에 필요한 목표 아이템 로딩
  void _LoadTargetObject()
  {
    // Preloads targets only for collect or rescue missions whose non-zero ID appears in the table.
    // IDs not in the table are skipped.
    List<StageViewInfo> StageInfoList = MonoSingleton<DDGameManager>.instance.m_stageInfoList;
    for (int i = 0; i < StageInfoList.Count; i++)
    {
      if (StageInfoList[i].missionType != DD_Stage_Mission_Type_.Collect_ &&
          StageInfoList[i].missionType != DD_Stage_Mission_Type_.Resque_)
          continue;

      int targetID = StageInfoList[i].targetID;
      if (targetID == 0)
        continue;

      if (!m_TargetItemType_Dic.ContainsKey(targetID))
        continue;

      DDObjectSpawner.GetSpawner().LoadObject(m_TargetItemType_Dic[targetID]);
    }
  }


  /// <summary>
  /// 배치될 가능성이 있는 포워드레벨 디자인에서 사용되는 아이템과 버섯을 로드한다.
  /// </summary>
  void _LoadLevelPropFromLevelDesignData()
  {
    // Collects the distinct object types of every place point in the layouts in use. Each type is
    // then requested once, in a single LoadObjects call.
    HashSet<DDOBJECT_TYPE__> hashset = new HashSet<DDOBJECT_TYPE__>();

    // 포워드 구간에서 사용하는 프랍 로드
    if (IsUsingViewMode(VIEWMODE__.FOWARD_))
    {
      // In the tutorial the forward layouts live on TutorialManager, because _LoadLevelDesign
      // hands them over and nulls its own array.
      if (MonoSingleton<DDGameManager>.instance.m_bTutorial == true)
      {
        if (MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch != null)
        {
          for (int j = 0; j < MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch.Length; j++)
          {
            if (MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch[j] == null)
              continue;

            PlacePoint[] placePoints        = MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch[j].placePointArr;
 
            for (int k = 0; k < placePoints.Length; k++)
              hashset.Add(placePoints[k].m_PlaceObjectType);
          }
        }
      }
      else
      {
        if (m_List_ForwardLevelDesign != null)
        {
          for (int j = 0; j < m_List_ForwardLevelDesign.Length; j++)
          {
            if (m_List_ForwardLevelDesign[j] == null)
              continue;

            PlacePoint[] placePoints      = m_List_ForwardLevelDesign[j].placePointArr;
          
            for (int k = 0; k < placePoints.Length; k++)
              hashset.Add(placePoints[k].m_PlaceObjectType);
          }
        }
      }
    }

    // 사이드 구간에서 사용하는 프랍 로드
    if (IsUsingViewMode(VIEWMODE__.SIDE_))
    { 
      if (m_List_SideLevelDesign != null) 
      {
        for (int j = 0; j < m_List_SideLevelDesign.Length; j++)
        {
          if (m_List_SideLevelDesign[j] == null)
            continue;

          PlacePoint[] placePoints        = m_List_SideLevelDesign[j].placePointArr;

          for (int k = 0; k < placePoints.Length; k++)
            hashset.Add(placePoints[k].m_PlaceObjectType);
        }
      }
    }

    // 보스 구간에서 사용하는 아이템 로드
    if (IsUsingViewMode(VIEWMODE__.BOSS_))
    {
      if (m_List_BossLevelDesign != null) 
      {
        for (int j = 0; j < m_List_BossLevelDesign.Length; j++)
        {
          if (m_List_BossLevelDesign[j] == null)
            continue;

          PlacePoint[] placePoints        = m_List_BossLevelDesign[j].placePointArr;

          for (int k = 0; k < placePoints.Length; k++)
            hashset.Add(placePoints[k].m_PlaceObjectType);
        }
      }
    }

    // 나선형 구간에서 사용하는 아이템 로드
    if (IsUsingViewMode(VIEWMODE__.HELICAL_))
    {
      // Helical layouts come from each pooled piece's LevelData batch. Pieces lacking data, a
      // batch or place points are skipped.
      if (m_List_Arr_HelicalLevel != null)
      {
        for (int j = 0; j < m_List_Arr_HelicalLevel.Count; j++)
        {
          if (m_List_Arr_HelicalLevel[j] == null)
            continue;

          DDLevel[] DDLevelHelical = m_List_Arr_HelicalLevel[j];
          for (int k = 0; k < DDLevelHelical.Length; k++)
          {
            if (DDLevelHelical[k].LvData == null)
              continue;

            if (DDLevelHelical[k].LvData.m_LevelBatch == null)
              continue;
 
            if (DDLevelHelical[k].LvData.m_LevelBatch.placePointArr == null)
              continue;

            PlacePoint[] placePoints        = DDLevelHelical[k].LvData.m_LevelBatch.placePointArr;

            for (int l = 0; l < placePoints.Length; l++)
              hashset.Add(placePoints[l].m_PlaceObjectType);
          }
        }
      }
    }

    // hashset to array
    int size = hashset.Count;
    // Copies the set into an array for the spawner's batch loader.
    var arr_objType = new DDOBJECT_TYPE__[size];

    int i1 = 0;
    foreach (var curr in hashset)
    {
      arr_objType[i1] = curr;
      ++i1;
    }

    hashset.Clear();
    DDObjectSpawner.GetSpawner().LoadObjects(arr_objType);
  } // LoadLevelPropFromLevelDesignData()



  void _LoadLevelProp()
  {
    // Common items and projectiles are always preloaded. The props below depend on the theme and
    // on which view modes the stage uses.
    DDObjectSpawner objSpawner = DDObjectSpawner.GetSpawner();

    // Death버섯 로드
     objSpawner.LoadObject(DDOBJECT_TYPE__.D_TRAP_, "Prefabs/DynamicLoad/Prop/Common_DeathTrap", 10);

    // Item 로드
    objSpawner.LoadObject(DDOBJECT_TYPE__.COIN_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.COIN_GOLD_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.COIN_POUCH_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.COIN_SILVER_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.HEALPOTION_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.SPEEDPOTION_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.SHIELDITEM_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.MAGNETITEM_);

    // Bullet 로드
    objSpawner.LoadObject(DDOBJECT_TYPE__.BOW_ARROW_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.BOW_ARROW_BIG_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.PENENTRATE_ARROW_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.GRENADE_ARROW_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.HUNGERING_ARROW_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.GUIDED_ARROW_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.BULLET_THIEF_NORMAL1_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.PET_SPEAR_);

    objSpawner.LoadObject(DDOBJECT_TYPE__.BOW_ARROW_TRAIL_);
    objSpawner.LoadObject(DDOBJECT_TYPE__.THIEF_TRAIL_);

    // 궁수의 활배치
    objSpawner.LoadObject(
      DDOBJECT_TYPE__.Archer_Weapon_01, 
      "Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_01",
      5);

    // 궁수의 활배치
    objSpawner.LoadObject(
      DDOBJECT_TYPE__.Archer_Weapon_02, 
      "Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_02",
      5);

    // 궁수의 활배치
    objSpawner.LoadObject(
      DDOBJECT_TYPE__.Archer_Weapon_03, 
      "Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_03",
      5);

    // 궁수의 활배치
    objSpawner.LoadObject(
      DDOBJECT_TYPE__.Archer_Weapon_04, 
      "Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_04",
      5);

    // 궁수의 활배치
    objSpawner.LoadObject(
      DDOBJECT_TYPE__.Archer_Weapon_05, 
      "Prefabs/DynamicLoad/Bullet/Archer_Weapon_Arrow_05",
      5);

    // 테마모델에 해당하는것만 로드한다.
    LEVELTHEME__ eTheme           = MonoSingleton<ThemeInfo>.instance.theme;

    // Several types appear in more than one branch, so a stage using forward or boss together with
    // helical requests them twice. A theme outside these three cases preloads no props.
    switch (eTheme)
    {
    case LEVELTHEME__.Catacomb:

      // 포워드 모드
      if ( IsUsingViewMode(VIEWMODE__.FOWARD_) || IsUsingViewMode(VIEWMODE__.BOSS_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_BaricateSmall", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Baricate_Helical", 5);
      }

      // 사이드 모드
      if ( IsUsingViewMode(VIEWMODE__.SIDE_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALLISTA_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Ballista", 10);
        objSpawner.LoadObject(DDOBJECT_TYPE__.CAPTAPULT_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Captapult", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALISTA_SPEAR_TRAIL_);
      }

      // 나선형 모드
      if (IsUsingViewMode(VIEWMODE__.HELICAL_))
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.STONESPRING_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Spring", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Baricate_Helical", 5);

        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Catacomb/Catacomb_BaricateSmall", 5);
      }
      break;

    case LEVELTHEME__.Forest:

      if ( IsUsingViewMode(VIEWMODE__.FOWARD_) || IsUsingViewMode(VIEWMODE__.BOSS_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Forest/Forest_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Forest/Forest_BaricateSmall", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Baricate_Helical", 5);
      }

      // 사이드 모드
      if ( IsUsingViewMode(VIEWMODE__.SIDE_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALLISTA_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Ballista", 10);
        objSpawner.LoadObject(DDOBJECT_TYPE__.CAPTAPULT_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Captapult", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALISTA_SPEAR_TRAIL_);
      }

      // 나선형 모드
      if ( IsUsingViewMode(VIEWMODE__.HELICAL_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Forest/Forest_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.STONESPRING_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Spring", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Baricate_Helical", 5);

        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Forest/Forest_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Forest/Forest_BaricateSmall", 5);
      }
      break;

    case LEVELTHEME__.Town:

      if ( IsUsingViewMode(VIEWMODE__.FOWARD_) || IsUsingViewMode(VIEWMODE__.BOSS_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Town/Town_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Town/Town_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Town/Town_BaricateSmall", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Town/Town_Baricate_Helical", 5);
      }

      // 사이드 모드
      if ( IsUsingViewMode(VIEWMODE__.SIDE_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALLISTA_, "Prefabs/DynamicLoad/Prop/Town/Town_Ballista", 10);
        objSpawner.LoadObject(DDOBJECT_TYPE__.CAPTAPULT_, "Prefabs/DynamicLoad/Prop/Town/Town_Captapult", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BALISTA_SPEAR_TRAIL_);
      }

      // 나선형 모드
      if ( IsUsingViewMode(VIEWMODE__.HELICAL_) )
      {
        objSpawner.LoadObject(DDOBJECT_TYPE__.ROLLINGSTONE_, "Prefabs/DynamicLoad/Prop/Town/Town_RollingStone", 3);
        objSpawner.LoadObject(DDOBJECT_TYPE__.STONESPRING_, "Prefabs/DynamicLoad/Prop/Town/Town_Spring", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_, "Prefabs/DynamicLoad/Prop/Town/Town_Baricate", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_SMALL_, "Prefabs/DynamicLoad/Prop/Town/Town_BaricateSmall", 5);
        objSpawner.LoadObject(DDOBJECT_TYPE__.BARICATE_HELICAL_, "Prefabs/DynamicLoad/Prop/Town/Town_Baricate_Helical", 5);
      }
      break;
    }
  }

  /// <summary>
  /// 메인 레벨 시작지점에 시작 포워드 레벨 세팅
  /// </summary>
  public void PlaceStartLevel()
  {
    // PVP builds a looping boss track. Every other mode opens with the view mode of the first
    // stage entry.
    if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_)
    {
      _PlaceStartPVPLevel();
      return;
    }

    _PlaceStartLevel();
  }

  //=======================================================================
  //
  // Helical Functions
  //
  //=======================================================================
  public void AddHelicalLevel(LevelData level)
  {
    // PlaceLevel calls this for each helical piece, so the list order matches placement order.
    m_List_HelicalActiveLevel.Add(level);
  }

  public void AddHelicalRollStone(RollingStone stone)
  {
    m_List_HelicalActiveRollStone.Add(stone);
  }

  public void RemoveActiveHelicalLevel(LevelData target)
  {
    m_List_HelicalActiveLevel.Remove(target);
  }

  public void RemoveActiveRollStone(RollingStone target)
  {
    m_List_HelicalActiveRollStone.Remove(target);
  }

  /// <summary>
  /// Returns the newest registered helical piece; the list must not be empty.
  /// </summary>
  public Transform GetLastHelicalTransform()
  {
    GameObject lastHelicalLevel = m_List_HelicalActiveLevel[m_List_HelicalActiveLevel.Count - 1].gameObject;
    return lastHelicalLevel.transform;
  }

  /// <summary>
  /// Empties both helical lists without touching the pieces or stones themselves.
  /// </summary>
  public void ClearHelicalControlList()
  {
    m_List_HelicalActiveLevel.Clear();
    m_List_HelicalActiveRollStone.Clear();
  }

  /// <summary>
  /// The setter is protected. It also copies the value to the burglar when one exists.
  /// </summary>
  public bool m_bHelicalRotate
  {
    get
    {
      return _bHelicalRotate;
    }
    protected set
    {
      _bHelicalRotate = value;

      // 도둑도 함께 회전 시킴.
      if (Burglar.burglar != null)
        Burglar.burglar.bRotateHelical = value;
    }
  }

  // 헤리컬 구간은 타이밍이 너무 중요해서 불가피 하게 흐르던 시간을 정지 시킴.
  public void StopHelicalObjectRotate()
  {
    // Stops every registered piece and clears the shared flag, which also halts accumulation in
    // _HelicalUpdate.
    for (int i = 0; i < m_List_HelicalActiveLevel.Count; i++)
      m_List_HelicalActiveLevel[i].bRotate = false;

    m_bHelicalRotate        = false;
  }

  // 헤리컬 구간은 타이밍이 너무 중요해서 불가피 하게 흐르던 시간을 재개 시킴.
  public void PlayHelicalObjectRotate()
  {
    // Restarts every registered piece and sets the shared flag, so _HelicalUpdate accumulates
    // travel again.
    for (int i = 0; i < m_List_HelicalActiveLevel.Count; i++)
      m_List_HelicalActiveLevel[i].bRotate = true;

    m_bHelicalRotate         = true;
  }

  /// <summary>
  /// 헬리컬 구간이 끝나는 부분에서 호출됨
  /// </summary>
  public void EndHelical()
  {
    // 헬리컬 전체 회전 아웃
    HelicalOut_DettachParent();

    // 헬리컬 이미지 다리 체크
    SetBridge_MeshRenderer(true);

    // 다음 레벨 배치와 애니시작
    ActiveNextLevel();
  }

  /// <summary>
  /// 나선형 모드가 종료될때 나선형 모드용으로 사용하던 애니메이션 정지
  /// </summary>
  public void HelicalOut_DettachParent()
  {
    // Unparents every piece that AttachActiveLevel chained, so moving one piece no longer carries
    // the others. The list is emptied for the next helical run.
    for (int i = 0; i < m_List_AttachedLevel.Count; ++i)
      m_List_AttachedLevel[i].parent = null;

    m_List_AttachedLevel.Clear();
  }

  /// <summary>
  /// Needs at least two active pieces. It starts rotation on the newest two and resets accumulated
  /// travel to 0.
  /// </summary>
  public void StartHelicalAni()
  {
    m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1].LvData.bRotate = true;
    m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 2].LvData.bRotate = true;

    m_bHelicalRotate = true;
    m_fHelicalDownDistance = 0;
  }

  /// <summary>
  /// Returns design 0 while ViewModeManager reports a pending view change; otherwise it advances
  /// the design cycle.
  /// </summary>
  int _GetHelicalLevelNumber()
  {
    if (ViewModeManager.GetManager().IsNextViewChange() == true)
      return 0;    //주의.. 나선형 구간으로... 가는게 아니라 나선형 구간에 들어갔다는 이야기임.!!!!!!

    return _GetForceHelicalLevelNumber();
  }
  /// <summary>
  /// Cycles through 1 to Count-1. With three designs it returns 1, then 2, then reshuffles indices
  /// 1 and 2 and returns 1 again. Index 0 is never returned here.
  /// </summary>
  int _GetForceHelicalLevelNumber()
  {
    ++m_iHelicalLevelPlaceNumber;
    if (m_iHelicalLevelPlaceNumber >= m_List_Arr_HelicalLevel.Count)
    {
      _ShuffleList(m_List_Arr_HelicalLevel);
      m_iHelicalLevelPlaceNumber = 1;
    }

    return m_iHelicalLevelPlaceNumber;
  }

  /// <summary>
  /// Each frame adds smoothDeltaTime times 0.25 times st_fDistanceY times the speed scale. At scale
  /// 1, one piece's worth of travel therefore takes 4 seconds.
  /// </summary>
  void _HelicalUpdate()
  {
    // 나선형 구간이 아니면 무시
    if (!m_bHelicalRotate)
      return;

    // 회전을 계속 시킨다.
    m_fHelicalDownDistance  += Time.smoothDeltaTime * .25f * LevelData.st_fDistanceY * ViewModeManager.fHelicalRotateSpeedScale;
 
    // 계속 회전 시키다가 한레벨이 지나면...
    if (m_fHelicalDownDistance >= LevelData.st_fDistanceY)
    {
        // The remainder is kept. If the helical state has not raised m_bAniStopFlag, rotation
        // continues, and another full piece must pass before the end is checked again.
        m_fHelicalDownDistance -= LevelData.st_fDistanceY;

        // 현재 나선형 객체가 회전을 종료해도 되는지 체크
        if (!ViewModeManager.GetManager().m_State_Helical.m_bAniStopFlag)
          return;

      // 한레벨이 지났음을 알림.
      // 회전 퍼진 객체 스탑
      StopHelicalObjectRotate();

      // 회전 끝난 부분 마무리
      for (int i = 0; i < m_List_HelicalActiveLevel.Count; ++i)
        m_List_HelicalActiveLevel[i].transform.localRotation = Quaternion.identity;

        // The loop above resets each piece's rotation to identity, so pieces are straight before
        // EndHelical detaches them and places the next section.
        EndHelical();

        // 도둑도 회전을 정지 시킴
        Burglar.burglar.bRotateHelical = true;
        // StopHelicalObjectRotate set the burglar's rotate flag to false through the property. The
        // line above sets it back to true, and this line marks the helical end for the burglar.
        Burglar.burglar.m_bHelicalEnd  = true;

        // 헬리컬 누적 거리 0
        m_fHelicalDownDistance = 0;
    }
  }

  /// <summary>
  /// 마지막으로 활성화된 레벨 오브젝트를 반환한다.
  /// </summary>
  public GameObject GetLastActiveLevel()
  {
    // Root of the newest main-track piece; the active list must not be empty.
    return m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1].Obj;
  }

  /// <summary>
  /// 한 스테이지의 어떤 구간이든 다음 구간을 생성시킬 때 오브젝트를 배치해야 할 시작지점을 뽑아낸다.
  /// </summary>
  public Transform GetLastLevelSpawnPoint()
  {
    // Road end of the newest main-track piece. Traps use it as their reference point.
    return m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1].LvData.m_RoadEnd;
  }

  /// <summary>
  /// PlaceLevel calls this when a bridge leads into side mode. The background chains then restart
  /// from the bridge's anchors.
  /// </summary>
  public void SetBGPoint(Transform BGPoint1, Transform BGPoint2)
  {
    m_NextBG1CreatePoint = BGPoint1;
    m_NextBG2CreatePoint = BGPoint2;
  }

  /// <summary>
  /// Lets other code read or replace the forward layout set. Cursor and slice counters are not
  /// reset here.
  /// </summary>
  public DDLevelBatch[] forwardLevelDesign
  {
    get { return m_List_ForwardLevelDesign; }
    set { m_List_ForwardLevelDesign = value; }
  }

  /// <summary>
  /// 레벨 디자인이 어떻게 배치되어 있는지 정보를 가진 오브젝트를 배치한다.
  /// </summary>
  /// <param name="strResourceFolder">레벨디자인 프리팹이 저장되어 있는 폴더 경로</param>
  /// <returns></returns>
  DDLevelBatch[] _CreateLvDesignObject(string strResourceFolder)
  {

	// Instantiates every prefab in the folder as a hidden child of the spawner and returns their
	// DDLevelBatch components in shuffled order. A slot is null where the prefab lacks the
	// component.
	Debug.Log("uuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuuu  " + strResourceFolder);
    UnityEngine.Object[] loadObjectList = Resources.LoadAll(strResourceFolder);
    DDLevelBatch[] retBatch = new DDLevelBatch[loadObjectList.Length];

    if (loadObjectList.Length != 0)
    {
      for (int i = 0; i < loadObjectList.Length; i++)
      {
        GameObject obj          = (Instantiate(loadObjectList[i]) as GameObject);
        // Switching on and then off makes each copy active once, so Awake runs, while keeping it
        // hidden until it is placed.
        obj.SetActive(true);
        obj.SetActive(false);

        retBatch[i]             = obj.GetComponent<DDLevelBatch>();
        obj.transform.parent    = transform;
      }
    }

    _ShuffleList(retBatch);

    return retBatch;
  }

  /// <summary>
  /// LevelDesign 오브젝트를 생성한다.
  /// </summary>
  void _LoadLevelDesign()
  {
    // 튜토리얼 중이면 튜토리얼 레벨 디자인 로드
    bool bTutorial = MonoSingleton<DDGameManager>.instance.m_bTutorial;
    // Each stage entry supplies its folder through prefabFolderPath. A later entry of the same
    // mode replaces the array from an earlier one.
    if (bTutorial == false)
    {
      List<StageViewInfo> infoList = MonoSingleton<DDGameManager>.instance.m_stageInfoList;

      string strFolderPath_Prefix = "Prefabs/LevelDesign/{0}/";
      for (int i = 0; i < infoList.Count; i++)
      {
        VIEWMODE__ viewMode = infoList[i].viewMode;
        switch(viewMode)
        {
        case VIEWMODE__.FOWARD_:
          m_List_ForwardLevelDesign = _CreateLvDesignObject(
            GString.Append(strFolderPath_Prefix, MonoSingleton<DDGameManager>.instance.m_stageInfoList[i].prefabFolderPath));
          break;

        case VIEWMODE__.SIDE_:
          m_List_SideLevelDesign = _CreateLvDesignObject(
            GString.Append(strFolderPath_Prefix, MonoSingleton<DDGameManager>.instance.m_stageInfoList[i].prefabFolderPath));
          break;

        case VIEWMODE__.BOSS_:
          m_List_BossLevelDesign = _CreateLvDesignObject(
            GString.Append(strFolderPath_Prefix, MonoSingleton<DDGameManager>.instance.m_stageInfoList[i].prefabFolderPath));
          break;
        }
      }
    }
    else
    {
      // Tutorial forward layouts go to TutorialManager and this array is nulled, so
      // PlaceFowardLevelDesign returns early during the tutorial.
      m_List_ForwardLevelDesign = _CreateLvDesignObject("Prefabs/LevelDesign/Tutorial/Forward/");
      MonoSingleton<TutorialManager>.instance.m_ForwardLevelBatch = m_List_ForwardLevelDesign;
      m_List_ForwardLevelDesign = null;

      m_List_SideLevelDesign = _CreateLvDesignObject("Prefabs/LevelDesign/Tutorial/Side/");
    }

    // Bridge layouts load in every mode, because every transition places a bridge.
    m_List_BridgeUpLevelDesign = _CreateLvDesignObject("Prefabs/LevelDesign/BridgeUp/");
    m_List_BridgeDownLevelDesign = _CreateLvDesignObject("Prefabs/LevelDesign/BridgeDown/");
  }

  /// <summary>
  /// 배열 인자들을 섞는다.
  /// </summary>
  /// <param name="batch"></param>
  void _ShuffleList(DDLevelBatch[] batch)
  {
    // Swaps each slot with a random slot at or after it (Range's int maximum is exclusive), so
    // every order is equally likely. Empty and single-element arrays are unchanged.
    int size = batch.Length;

    for (int i = 0; i < size; ++i)
    {
      DDLevelBatch temp   = batch[i];
      int j               = UnityEngine.Random.Range(i, size);

      batch[i]            = batch[j];
      batch[j]            = temp;
    }
  }

  /// <summary>
  /// Same shuffle starting at index 1, so the design at index 0 stays first.
  /// </summary>
  void _ShuffleList(List<DDLevel[]> list)
  {
    int size = list.Count;

    // 설치 부분 링크부분(첫레벨) skip
    for (int i = 1; i < size; ++i)
    {
      DDLevel[] temp     = list[i];
      int j               = UnityEngine.Random.Range(i, size);

      list[i]            = list[j];
      list[j]            = temp;
    }
  }


  /// <summary>
  /// Up 다리에 붙여질 Level Design을 배치한다.
  /// </summary>
  public void PlaceBridgeUpLevelDesign()
  {
    // Advances the shuffled cursor and places the whole layout at m_LastLevelCreatePoint, which
    // must already be the bridge root. ActiveNextLevel places the bridge first for this reason.
    if (m_List_BridgeUpLevelDesign == null)
      return;

    ++m_iBridgeUpLevelPlaceNumber;
    if (m_iBridgeUpLevelPlaceNumber >= m_List_BridgeUpLevelDesign.Length)
    {
      _ShuffleList(m_List_BridgeUpLevelDesign);
      m_iBridgeUpLevelPlaceNumber = 0;
    }

    int designNumber = m_iBridgeUpLevelPlaceNumber;

    DDLevelBatch    batch = m_List_BridgeUpLevelDesign[designNumber];
    batch.transform.position = m_LastLevelCreatePoint.position;
    batch.PlaceLevelObject(null);
  }

  /// <summary>
  /// Down다리에 붙여질 Level Design을 배치한다.
  /// </summary>
  public void PlaceBridgeDownLevelDesign()
  {
    // Same cycle as the up bridge, over the down-bridge layouts.
    if (m_List_BridgeDownLevelDesign == null)
      return;

    ++m_iBridgeDownLevelPlaceNumber;
    if (m_iBridgeDownLevelPlaceNumber >= m_List_BridgeDownLevelDesign.Length)
    {
      _ShuffleList(m_List_BridgeDownLevelDesign);
      m_iBridgeDownLevelPlaceNumber = 0;
    }

    int designNumber = m_iBridgeDownLevelPlaceNumber;

    DDLevelBatch    batch = m_List_BridgeDownLevelDesign[designNumber];
    batch.transform.position = m_LastLevelCreatePoint.position;
    batch.PlaceLevelObject(null);
  }

  /// <summary>
  /// 한번, Forward Level Spawn 호출이 있을 때마다 호출 수를 늘려서 정해진 수만큼 호출되었는지 확인해준다.
  /// </summary>
  /// <returns>정해진 수만큼 호출되었으면 true</returns>
  bool _CountPlaceForwardLvCall()
  {
    // With divide count 2, a count of 0 returns true and a new layout is picked. A count of 1
    // returns false. A count of 2 resets to 0 and returns true. The caller increments the count
    // after placing.
    if (m_iCallPlaceForwardLvCount != 0)
    {
      if (m_iCallPlaceForwardLvCount == m_iForwardLvDesignDivideCount)
      {
        m_iCallPlaceForwardLvCount = 0;
        return true;
      }

      return false;
    }

    return true;
  }

  /// <summary>
  /// Forward 모드 시작 시, 호출 수의 카운팅을 초기화한다.
  /// </summary>
  void _ResetForwardLevelData()
  {
    // Called by ActiveNextLevel on entering forward mode, so a new forward section always starts a
    // new layout.
    m_iCallPlaceForwardLvCount = 0;
  }

  /// <summary>
  /// Forward Level에 붙여질 Level Design을 배치한다.
  /// </summary>
  public void PlaceFowardLevelDesign()
  {
    // Returns without placing when there are no forward layouts, which includes the tutorial.
    if (m_List_ForwardLevelDesign == null || m_List_ForwardLevelDesign.Length == 0)
      return;

    if (_CountPlaceForwardLvCall())
    {
      ++m_iForwardLevelDesignNumber;

      if (m_iForwardLevelDesignNumber >= m_List_ForwardLevelDesign.Length)
      {
        _ShuffleList(m_List_ForwardLevelDesign);
        m_iForwardLevelDesignNumber = 0;
      }

      int designNumber = m_iForwardLevelDesignNumber;

      // The anchor is captured once per layout. Later slices return to this position even after
      // newer pieces have been placed.
      DDLevelBatch batch = m_List_ForwardLevelDesign[designNumber];
      m_ForwardLevelBatch = batch;
      m_ForwardLevelPos = m_LastLevelCreatePoint.position;
    }

    // Passes the slice count, the 0-based index of this slice and the next road end's local z.
    // With divide count 2, the slices are 0 and 1.
    m_ForwardLevelBatch.transform.position = m_ForwardLevelPos;
    m_ForwardLevelBatch.PlaceLevelObject_Divide(null, m_iForwardLvDesignDivideCount, m_iCallPlaceForwardLvCount, m_NextLevelCreatePoint.localPosition.z);
    m_iCallPlaceForwardLvCount++;
    
    // Each slice placement is also a chance to drop traps if the timer is ready.
    _RespawnTrap(VIEWMODE__.FOWARD_);

    // 튜토리얼 몬스터 재배치 허용
    if (MonoSingleton<TutorialManager>.isCreated == true)
      MonoSingleton<TutorialManager>.instance.m_IsInitMonster = false;
  }

  /// <summary>
  /// 한번, Side Level Spawn 호출이 있을 때마다 호출 수를 늘려서 정해진 수만큼 호출되었는지 확인해준다.
  /// </summary>
  /// <returns>정해진 수만큼 호출되었으면 true</returns>
  bool _CountPlaceSideLvCall()
  {
    // Same rule as the forward counter, with divide count 4: a new layout is picked on calls 1, 5,
    // 9 and so on.
    if (m_iCallPlaceSideLvCount != 0)
    {
      if (m_iCallPlaceSideLvCount == m_iSideLvDesignDivideCount)
      {
        m_iCallPlaceSideLvCount = 0;
        return true;
      }

      return false;
    }

    return true;
  }

  /// <summary>
  /// Side 모드 시작 시, 호출 수의 카운팅을 초기화한다.
  /// </summary>
  void _ResetSideLevelData()
  {
    // Called by ActiveNextLevel on entering side mode.
    m_iCallPlaceSideLvCount = 0;
  }

  /// <summary>
  /// Side Level에 붙여질 Level Design을 배치한다.
  /// </summary>
  public void PlaceSideLevelDesign()
  {
    // Same flow as the forward version: pick a layout on a new cycle, place its next slice, count
    // it, then try traps.
    if (m_List_SideLevelDesign == null || m_List_SideLevelDesign.Length == 0)
      return;

    if (_CountPlaceSideLvCall())
    {
      ++m_iSideLevelPlaceNumber;

      if (m_iSideLevelPlaceNumber >= m_List_SideLevelDesign.Length)
      {
        _ShuffleList(m_List_SideLevelDesign);
        m_iSideLevelPlaceNumber = 0;
      }

      int designNumber = m_iSideLevelPlaceNumber;

      DDLevelBatch batch = m_List_SideLevelDesign[designNumber];
      m_SideLevelBatch = batch;
      m_SideLevelPos = m_LastLevelCreatePoint.position;
    }

    m_SideLevelBatch.transform.position = m_SideLevelPos;
    m_SideLevelBatch.PlaceLevelObject_Divide(null, m_iSideLvDesignDivideCount, m_iCallPlaceSideLvCount, m_NextLevelCreatePoint.localPosition.z);
    m_iCallPlaceSideLvCount++;

    _RespawnTrap(VIEWMODE__.SIDE_);
  }

  /// <summary>
  /// 한번, Boss Level Spawn 호출이 있을 때마다 호출 수를 늘려서 정해진 수만큼 호출되었는지 확인해준다.
  /// </summary>
  /// <returns>정해진 수만큼 호출되었으면 true</returns>
  bool _CountPlaceBossLvCall()
  {
    // Same rule as the forward counter, with divide count 2.
    if (m_iCallPlaceBossLvCount != 0)
    {
      if (m_iCallPlaceBossLvCount == m_iBossLvDesginDivideCount)
      {
        m_iCallPlaceBossLvCount = 0;
        return true;
      }

      return false;
    }

    return true;
  }

  /// <summary>
  /// Boss 모드 시작 시, 호출 수의 카운팅을 초기화한다.
  /// </summary>
  void _ResetBossLevelData()
  {
    // Called by ActiveNextLevel on entering boss mode.
    m_iCallPlaceBossLvCount = 0;
  }

  /// <summary>
  /// Boss Level에 붙여질 Level Design을 배치한다.
  /// </summary>
  public void PlaceBossLevelDesign()
  {
    if (m_List_BossLevelDesign == null || m_List_BossLevelDesign.Length == 0)
      return;

    if (_CountPlaceBossLvCall())
    {
      ++m_iBossLevelPlaceNumber;

      if (m_iBossLevelPlaceNumber >= m_List_BossLevelDesign.Length)
      {
        _ShuffleList(m_List_BossLevelDesign);
        m_iBossLevelPlaceNumber = 0;
      }

      int designNumber = m_iBossLevelPlaceNumber;

      DDLevelBatch batch = m_List_BossLevelDesign[designNumber];
      m_BossLevelBatch = batch;
      m_BossLevelPos = m_LastLevelCreatePoint.position;
    }

    m_BossLevelBatch.transform.position = m_BossLevelPos;
    // Here traps are tried before the counter moves. The slice index passed is the same either
    // way.
    m_BossLevelBatch.PlaceLevelObject_Divide(null, m_iBossLvDesginDivideCount, m_iCallPlaceBossLvCount, m_NextLevelCreatePoint.localPosition.z);

    _RespawnTrap(VIEWMODE__.BOSS_);

    m_iCallPlaceBossLvCount++;    
  }

  /// <summary>
  /// Places the newest active piece's own batch onto its main object, so that piece must carry
  /// LevelData with a batch.
  /// </summary>
  public void PlaceHelicalLevelDesign()
  {
    DDLevel topLvData = m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1];
    topLvData.LvData.m_LevelBatch.PlaceLevelObject(topLvData.LvData.m_MainObject);

    // Skips traps while only one helical piece is registered, as at the very start of a helical
    // stage.
    if (m_List_HelicalActiveLevel.Count != 1)
      _RespawnTrap(VIEWMODE__.HELICAL_);
  }

  /// <summary>
  /// boolean Table형식이지만 C#에서는 배열에 참조잠금을 하지 않음으로 Array를 노출시키지 않고 사용!!
  /// </summary>
  /// <param name="viewMode"></param>
  /// <returns></returns>
  public bool IsUsingViewMode(VIEWMODE__ viewMode)
  {
    // Needs the table built by CheckViewMode. It indexes by enum value, so the value must be below
    // 6.
    return m_bViewModeActiveArr[(int)viewMode];
  }

/// <summary>
/// 지금 메모리에 올려야 할 ViewMode 테이블 초기값 셋팅.
/// </summary>
  void CheckViewMode()
  {
    // Each stage entry sets its mode's slot. Duplicate entries are harmless, and modes not listed
    // stay false.
    m_bViewModeActiveArr      = new bool[6];

    // pvp 모드에선 스테이지 뷰모드의 정보가 다르다.
    List<StageViewInfo> infoList =
      (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_) ? m_PVPViewInfo : MonoSingleton<DDGameManager>.instance.m_stageInfoList;

    for (int i = 0; i < infoList.Count; i++)
    {
      VIEWMODE__ viewMode = infoList[i].viewMode;
      m_bViewModeActiveArr[(int)viewMode] = true;
    }
  }

  // 게임의 LevelData, DDLevel이 될 Prefab을 로드해놓는다.
  void _InitLevelPrefabs()
  {
    // Arrays exist for every mode so _SearchDeactiveLevel can index them, but only the modes in
    // use get instances.
    m_Arr_FowardLevel = new DDLevel[m_iSizeOfPrefabs];
    m_Arr_SideLevel = new DDLevel[m_iSizeOfPrefabs];
    m_Arr_BossLevel = new DDLevel[m_iSizeOfPrefabs];
    m_Arr_SideBG1Level = new DDLevel[m_iSizeOfPrefabs];
    m_Arr_SideBG2Level = new DDLevel[m_iSizeOfPrefabs];

    // 포워드 모드일 경우.
    if (IsUsingViewMode(VIEWMODE__.FOWARD_))
    {
      for (int i = 0; i < m_iSizeOfPrefabs; i++)
        m_Arr_FowardLevel[i] = _CreateDDLevel(LEVEL__.FOWARD_);
    }

    // 사이드 모드일 경우
    if (IsUsingViewMode(VIEWMODE__.SIDE_))
    {
      // 레벨 그래픽 이미지
      for (int i = 0; i < m_iSizeOfPrefabs; i++)
      {
        m_Arr_SideLevel[i] = _CreateDDLevel(LEVEL__.SIDE_);
        m_Arr_SideBG1Level[i] = _CreateDDLevel(LEVEL__.SIDE_BG1_);
        m_Arr_SideBG2Level[i] = _CreateDDLevel(LEVEL__.SIDE_BG2_);
      }
    }

    // 보스 모드일 경우.
    if (IsUsingViewMode(VIEWMODE__.BOSS_))
    {
      // 보스 입장 로비
      for (int i = 0; i < m_iSizeOfPrefabs; i++)
        m_Arr_BossLevel[i] = _CreateDDLevel(LEVEL__.BOSS_);

      // 입장 레벨
      m_Boss_InLevel = _CreateDDLevel(LEVEL__.BOSS_IN_);

      // 퇴장 레벨
      m_Boss_OutLevel = _CreateDDLevel(LEVEL__.BOSS_OUT_);
    }

    // 다리 아래면
    m_Bridge_DownLevel = _CreateDDLevel(LEVEL__.BRIDGE_DOWN_);

    // 다리 윗면
    m_Bridge_UpLevel = _CreateDDLevel(LEVEL__.BRIDGE_UP_);

    // 헬리컬(나선철) 레벨 생성
    if (IsUsingViewMode(VIEWMODE__.HELICAL_))
      _InitHelicalLevelPrefabs();
  }

  /// <summary>
  /// 헬리컬 테마 레벨을 prefab을 로드하여 생성한다.
  /// </summary>
  void _InitHelicalLevelPrefabs()
  {
    // 기본 레벨
    m_Helical_InLevel = _CreateDDLevel(LEVEL__.HC_IN_);
    // Uses the folder of the last helical stage entry. Outside the tutorial, no helical entry
    // means no helical designs are loaded.
    m_Helical_OutLevel = _CreateDDLevel(LEVEL__.HC_OUT_);

    string strFolderPath = string.Empty;
    for (int i = 0; i < MonoSingleton<DDGameManager>.instance.m_stageInfoList.Count; i++)
    {
      if (MonoSingleton<DDGameManager>.instance.m_stageInfoList[i].viewMode == VIEWMODE__.HELICAL_)
      {
        strFolderPath = MonoSingleton<DDGameManager>.instance.m_stageInfoList[i].prefabFolderPath;
      }
    }

    // 오브젝트 로드
    if (strFolderPath.CompareTo(string.Empty) == 0 && MonoSingleton<DDGameManager>.instance.m_bTutorial == false)
      return;

    // Each design prefab yields m_iSizeOfPrefabs pieces, so three prefabs give 12 hidden
    // instances.
    strFolderPath = (!MonoSingleton<DDGameManager>.instance.m_bTutorial) ? GString.Append("Prefabs/LevelDesign/{0}/", strFolderPath) : "Prefabs/LevelDesign/Tutorial/Helical/";

    UnityEngine.Object[] objList = Resources.LoadAll(strFolderPath);
    foreach (var prefab in objList)
    {
      //골목 디자인도..4개씩 셋팅된다.
      DDLevel[]   createLvArr = new DDLevel[m_iSizeOfPrefabs];

      for (int i = 0; i < m_iSizeOfPrefabs; ++i)
        createLvArr[i]        = _CreateDDLevel(LEVEL__.HELICAL_, prefab);

      m_List_Arr_HelicalLevel.Add(createLvArr);
    }

    // The shuffle leaves the first loaded design at index 0, where the helical start expects it.
    _ShuffleList(m_List_Arr_HelicalLevel);
  }

  /// <summary>
  /// Retires the oldest main-track piece, so the list must not be empty. A helical piece first has
  /// its rotating main object returned to local zero, so it is straight when reused, and it also
  /// leaves the helical list.
  /// </summary>
  public void DeactiveFirstLevel()
  {
    // 헬리컬 구간이라면
    if (m_List_ActiveDDLevels[0].LevelType == LEVEL__.HELICAL_)
    {
      m_List_ActiveDDLevels[0].LvData.m_MainObject.localPosition = Vector3.zero;
      m_List_ActiveDDLevels[0].LvData.m_MainObject.localRotation = Quaternion.identity;

      RemoveActiveHelicalLevel(m_List_ActiveDDLevels[0].LvData);
    }

    m_List_ActiveDDLevels[0].Obj.SetActive(false);
    m_List_ActiveDDLevels.RemoveAt(0);
  }

  /// <summary>
  /// PVP recycling. The oldest piece is flagged and dropped from the list while still visible.
  /// PlaceLevel(BOSS_) then finds it by that flag and moves it to the far end, so the four boss
  /// pieces loop.
  /// </summary>
  public void NextLevel_PVPMode()
  {
    // 한바퀴 돌아가도 상관없는 플래그를 세팅.
    m_List_ActiveDDLevels[0].LvData.pvpModeSpawnFlag = true;

    m_List_ActiveDDLevels.RemoveAt(0);

    PlaceLevel(LEVEL__.BOSS_);
  }

  /// <summary>
  /// Hides and drops the oldest piece of background layer 1; the list must not be empty.
  /// </summary>
  public void DeactiveFirstBG1()
  {
    m_List_ActiveDDBG1Levels[0].Obj.SetActive(false);
    m_List_ActiveDDBG1Levels.RemoveAt(0);
  }

  public void DeactiveFirstBG2()
  {
    m_List_ActiveDDBG2Levels[0].Obj.SetActive(false);
    m_List_ActiveDDBG2Levels.RemoveAt(0);
  }

  /// <summary>
  /// Hides all background pieces, for example when leaving side mode. Their create points are left
  /// as they were.
  /// </summary>
  public void ClearBG()
  {
    for (int i = 0; i < m_List_ActiveDDBG1Levels.Count; i++)
    {
      m_List_ActiveDDBG1Levels[i].Obj.SetActive(false);
    }
    m_List_ActiveDDBG1Levels.Clear();

    for (int i = 0; i < m_List_ActiveDDBG2Levels.Count; i++)
    {
      m_List_ActiveDDBG2Levels[i].Obj.SetActive(false);
    }
    m_List_ActiveDDBG2Levels.Clear();
  }

  /// <summary>
  /// Loads the named resource through DDAssetBundle and builds one hidden pooled piece from it.
  /// </summary>
  DDLevel _CreateDDLevel(LEVEL__ Level)
   {
      string str = m_Arr_strLevelPrefabName[(int)Level];
	  Debug.Log(str + " uuuuuuuuuuuuuuuu");
      UnityEngine.Object obj = DDAssetBundle.Load(str);

      return _CreateDDLevel(Level, obj);
   }

  /// <summary>
  /// Created at the origin with no rotation, so a fresh piece's m_RoadEnd world position equals its
  /// offset from the root; the start methods depend on this. The piece is hidden and parented to
  /// the spawner.
  /// </summary>
  DDLevel _CreateDDLevel(LEVEL__ Level, UnityEngine.Object targetObj)
  {
    DDLevel rLevel                  = new DDLevel();

    rLevel.LevelType                = Level;
    rLevel.Obj                      = (GameObject)Instantiate(targetObj, Vector3.zero, Quaternion.identity);
    rLevel.LvData                   = rLevel.Obj.GetComponent<LevelData>();
    rLevel.Animation                = null;

    rLevel.Obj.SetActive(false);
    rLevel.Obj.transform.parent     = transform;

    return rLevel;
  }

  /// <summary>
  /// For example, Forest with FOWARD_ gives Prefabs/Level/Forest/Forest_Lv_Foward. A theme outside
  /// the three cases leaves the theme folder out. HELICAL_ gets no name because helical pieces come
  /// from design prefabs.
  /// </summary>
  void _InitLevelName()
  {
    m_Arr_strLevelPrefabName = new string[12];

    // 기본 경로 (제목에 들어가는 이름을 붙여서 만들어 준다.)
    string strPath = @"Prefabs/Level/";
    string strFoldName = string.Empty;

    // 테마 설정
    LEVELTHEME__ eTheme = MonoSingleton<ThemeInfo>.instance.theme;
    switch (eTheme)
    {
    case LEVELTHEME__.Catacomb:
      strFoldName = "Catacomb/Catacomb_";
      break;

    case LEVELTHEME__.Forest:
      strFoldName = "Forest/Forest_";
      break;

    case LEVELTHEME__.Town:
      strFoldName = "Town/Town_";
      break;
    }

    strPath += strFoldName;

    // 이미지
    m_Arr_strLevelPrefabName[(int)LEVEL__.HC_IN_] = strPath + "Lv_Helical_In";
    m_Arr_strLevelPrefabName[(int)LEVEL__.HC_OUT_] = strPath + "Lv_Helical_Out";
    m_Arr_strLevelPrefabName[(int)LEVEL__.SIDE_BG1_] = strPath + "Lv_SideBg1";
    m_Arr_strLevelPrefabName[(int)LEVEL__.SIDE_BG2_] = strPath + "Lv_SideBg2";

    // 어둠의 룬 버섯이 없는 길
    m_Arr_strLevelPrefabName[(int)LEVEL__.FOWARD_] =  strPath + "Lv_Foward";
    m_Arr_strLevelPrefabName[(int)LEVEL__.SIDE_] = strPath + "Lv_Side";
    m_Arr_strLevelPrefabName[(int)LEVEL__.BOSS_] = strPath + "Lv_Boss";

    // PVP swaps the boss piece for its own prefab; the entry and exit pieces keep the theme's.
    if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_)
      m_Arr_strLevelPrefabName[(int)LEVEL__.BOSS_] = "Prefabs/Level/PVP/Lv_Test";

    m_Arr_strLevelPrefabName[(int)LEVEL__.BOSS_IN_] = strPath + "Lv_Boss_In";
    m_Arr_strLevelPrefabName[(int)LEVEL__.BOSS_OUT_] = strPath + "Lv_Boss_Out";

    m_Arr_strLevelPrefabName[(int)LEVEL__.BRIDGE_DOWN_] = strPath + "Lv_Bridge_Down";
    m_Arr_strLevelPrefabName[(int)LEVEL__.BRIDGE_UP_] = strPath + "Lv_Bridge_Up";
  }
  
  // 레벨 배치 담당
  void _PlaceStartLevel()
  {
    // Needs a non-empty stage list. The first entry's mode picks the opening.
    VIEWMODE__ StartMode = MonoSingleton<DDGameManager>.instance.m_stageInfoList[0].viewMode;

    switch(StartMode)
    {
    case VIEWMODE__.FOWARD_:
      _PlaceStartForwardLevel();
      break;

    case VIEWMODE__.SIDE_:
      _PlaceStartSideLevel();
      break;

    case VIEWMODE__.HELICAL_:
      _PlaceStartHelicalLevel();
      break;

    case VIEWMODE__.BOSS_:
      _PlaceStartBossLevel();
      break;
    }
  }

  // 스테이지 시작부분 셋팅
  void _PlaceStartForwardLevel()
  {
    // Moving the first piece by minus its road end puts that road end at the world origin. The
    // second piece is still at the origin where it was created, so it continues the road from
    // there.
    DDLevel firstLv = m_Arr_FowardLevel[0];

    firstLv.Obj.transform.position = -(firstLv.LvData.m_RoadEnd.position);
    firstLv.Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(firstLv);

    // 앞부분에 안보이는 곳에 다음 레벨 처리
    m_Arr_FowardLevel[1].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_FowardLevel[1]);

    m_LastLevelCreatePoint = m_Arr_FowardLevel[1].Obj.transform;
    m_NextLevelCreatePoint = m_Arr_FowardLevel[1].LvData.m_RoadEnd;

    // Camera 초기 포즈 Animation 세팅
    CameraControll.GetCamControl().TargetCamera.animation.Play("Foward_Idle");
  }

  /// <summary>
  /// Same layout as the forward start, shifted by -m_vSidePivot, plus two background layers.
  /// </summary>
  void _PlaceStartSideLevel()
  {
    DDLevel firstLv = m_Arr_SideLevel[0];

    firstLv.Obj.transform.position = -(firstLv.LvData.m_RoadEnd.position) - m_vSidePivot;
    firstLv.Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(firstLv);

    m_Arr_SideLevel[1].Obj.SetActive(true);
    m_Arr_SideLevel[1].Obj.transform.position = -m_vSidePivot;
    m_List_ActiveDDLevels.Add(m_Arr_SideLevel[1]);

    m_LastLevelCreatePoint = m_Arr_SideLevel[1].Obj.transform;
    m_NextLevelCreatePoint = m_Arr_SideLevel[1].LvData.m_RoadEnd;

    // 배경 레벨 초기 배치
    PlaceLevel(LEVEL__.SIDE_BG1_, new Vector3(-7f, 0f, -22.03722f) - m_vSidePivot, Quaternion.identity);
    // Each background layer gets an explicit first piece and then one more piece chained from that
    // piece's road end.
    PlaceLevel(LEVEL__.SIDE_BG1_);

    PlaceLevel(LEVEL__.SIDE_BG2_, new Vector3(-14f, -0.664020540f, -30.06725f) - m_vSidePivot, Quaternion.identity);
    PlaceLevel(LEVEL__.SIDE_BG2_);

    // Camera 초기 포즈 Animation 세팅
    CameraControll.GetCamControl().TargetCamera.animation.Play("Side_Idle");

    // 카메라 초기 xPos 셋팅
    CameraControll.GetCamControl().SetOriginXPos(1.2834f);
  }

  /// <summary>
  /// Opens with two pieces of design 0, the design the list shuffle never moves, and starts them
  /// rotating. It then adds a third piece through the normal design cycle.
  /// </summary>
  void _PlaceStartHelicalLevel()
  {
    // 초기값 강제 지정
    DDLevel firstLv = m_List_Arr_HelicalLevel[0][0];

    PlaceLevel(LEVEL__.HELICAL_, -(firstLv.LvData.m_RoadEnd.position) + m_vHelicalPivot, Quaternion.identity, 0);
    PlaceHelicalLevelDesign();
    PlaceLevel(LEVEL__.HELICAL_, m_vHelicalPivot, Quaternion.identity, 0);
    PlaceHelicalLevelDesign();

    StartHelicalAni();

    PlaceLevel(LEVEL__.HELICAL_);
    PlaceHelicalLevelDesign();

    // 도둑 축 갱신해줌.
    if (Burglar.burglar != null)
      Burglar.burglar.UpdateRotateAxis();

    // Camera 초기 포즈 Animation 세팅
    CameraControll.GetCamControl().TargetCamera.animation.Play("Helical_Idle");

    // 카메라 초기 xPos 셋팅
    CameraControll.GetCamControl().SetOriginXPos(-2.087074f);
  }

  /// <summary>
  /// Chains three boss pieces road end to road end, starting with the first road end at the origin.
  /// </summary>
  void _PlaceStartBossLevel()
  {
    DDLevel firstLv = m_Arr_BossLevel[0];

    firstLv.Obj.transform.position = -(firstLv.LvData.m_RoadEnd.position);
    firstLv.Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(firstLv);

    m_Arr_BossLevel[1].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_BossLevel[1]);
    m_Arr_BossLevel[1].Obj.transform.position = firstLv.LvData.m_RoadEnd.position;
    m_Arr_BossLevel[2].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_BossLevel[2]);
    m_Arr_BossLevel[2].Obj.transform.position = m_Arr_BossLevel[1].LvData.m_RoadEnd.position;

    m_LastLevelCreatePoint = m_Arr_BossLevel[2].Obj.transform;
    m_NextLevelCreatePoint = m_Arr_BossLevel[2].LvData.m_RoadEnd;

    // Camera 초기 포즈 Animation 세팅
    CameraControll.GetCamControl().TargetCamera.animation.Play("Boss_Idle");
  }

  /// <summary>
  /// Chains four boss pieces, so the pool size must be at least 4. NextLevel_PVPMode then recycles
  /// them.
  /// </summary>
  void _PlaceStartPVPLevel()
  {
    DDLevel firstLv = m_Arr_BossLevel[0];

    firstLv.Obj.transform.position = -(firstLv.LvData.m_RoadEnd.position);
    firstLv.Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(firstLv);

    m_Arr_BossLevel[1].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_BossLevel[1]);
    m_Arr_BossLevel[1].Obj.transform.position = firstLv.LvData.m_RoadEnd.position;

    m_Arr_BossLevel[2].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_BossLevel[2]);
    m_Arr_BossLevel[2].Obj.transform.position = m_Arr_BossLevel[1].LvData.m_RoadEnd.position;

    m_Arr_BossLevel[3].Obj.SetActive(true);
    m_List_ActiveDDLevels.Add(m_Arr_BossLevel[3]);
    m_Arr_BossLevel[3].Obj.transform.position = m_Arr_BossLevel[2].LvData.m_RoadEnd.position;

    m_LastLevelCreatePoint = m_Arr_BossLevel[3].Obj.transform;
    m_NextLevelCreatePoint = m_Arr_BossLevel[3].LvData.m_RoadEnd;

    // Camera 초기 포즈 Animation 세팅
    CameraControll.GetCamControl().TargetCamera.animation.Play("Foward_Idle");
  }

/// <summary>
/// Pooled types (numeric value up to BOSS_) return the first hidden instance, or in PVP the first
/// instance flagged for reuse. Other types return their single instance. When no instance
/// qualifies, a UnityException is logged and m_Arr_FowardLevel[0] is returned instead.
/// </summary>
DDLevel _SearchDeactiveLevel(LEVEL__ LevelType, int iLevelNumber)
{
    try  
    {
       if((int)LevelType <= (int)LEVEL__.BOSS_)
       {
          DDLevel[] Arr_CurrModeLevel = null;
          // 게임 시작시 만들어 놓은 레벨중 비활성화된 오브젝트 찾기
          switch (LevelType) 
             {
             case LEVEL__.FOWARD_:
                Arr_CurrModeLevel = m_Arr_FowardLevel;
                break;
             case LEVEL__.SIDE_:
                Arr_CurrModeLevel = m_Arr_SideLevel;
                break;
             case LEVEL__.SIDE_BG1_:
                Arr_CurrModeLevel = m_Arr_SideBG1Level;
                break;
             case LEVEL__.SIDE_BG2_:
                Arr_CurrModeLevel = m_Arr_SideBG2Level;
                break;
             case LEVEL__.HELICAL_:
                // iLevelNumber matters only here, where it selects which helical design's pool to
                // search.
                Arr_CurrModeLevel = m_List_Arr_HelicalLevel[iLevelNumber];
                break;
             case LEVEL__.BOSS_:
                Arr_CurrModeLevel = m_Arr_BossLevel;
                break;
             }

        for (int i = 0; i < m_iSizeOfPrefabs; i++)
        {
          if (MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.PVP_)
          {
            if (Arr_CurrModeLevel[i].LvData.pvpModeSpawnFlag)
              return Arr_CurrModeLevel[i];
          }
          else
          {
            if (Arr_CurrModeLevel[i].Obj.activeSelf == false)
              return Arr_CurrModeLevel[i];
          }

          // Thrown after the last slot has been checked, so every one of the m_iSizeOfPrefabs
          // entries is tried first.
          if (i == (m_iSizeOfPrefabs - 1))
            throw new UnityException("Can't Find Deactive Level Prefabs");
        }
       }
      else
      {
            switch(LevelType)
            {
            case LEVEL__.HC_IN_:
              return m_Helical_InLevel;

            case LEVEL__.HC_OUT_:
             return m_Helical_OutLevel;

            case LEVEL__.BOSS_IN_:
              return m_Boss_InLevel;

            case LEVEL__.BOSS_OUT_:
              return m_Boss_OutLevel;

            case LEVEL__.BRIDGE_UP_:
              return m_Bridge_UpLevel;

            case LEVEL__.BRIDGE_DOWN_:
              return m_Bridge_DownLevel;
            }
       }
   }
   catch (UnityException ex)
    {
       CLogger.Log(ex.Message +": " + LevelType.ToString(), null);      
    }

   return m_Arr_FowardLevel[0];
}  

  /// <summary>
  /// 일반 배치(맵돌리기 포함... 배경...아웃짐)
  /// </summary>
  public void PlaceLevel(LEVEL__ LevelType)
  {
    // 배경 이미지
    if (LevelType == LEVEL__.SIDE_BG1_)
    {
      // Background layer 1 takes the main track's rotation; layer 2 takes its own anchor's
      // rotation.
      PlaceLevel(LevelType, m_NextBG1CreatePoint.position, m_NextLevelCreatePoint.rotation);
    }
    else if (LevelType == LEVEL__.SIDE_BG2_)
    {
      PlaceLevel(LevelType, m_NextBG2CreatePoint.position, m_NextBG2CreatePoint.rotation);
    }
    else
    {
      // 그외
      PlaceLevel(LevelType, m_NextLevelCreatePoint.position, m_NextLevelCreatePoint.rotation);
    }
    


    // 만약 헬리컬 모드라면...
    if ( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_ )
    {
      // During helical mode, a newly placed helical piece starts rotating at once. For background
      // types, this checks the newest main-track piece instead.
      DDLevel currlv = m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1];

      if (currlv.LevelType == LEVEL__.HELICAL_)
        currlv.LvData.bRotate = true;
  }
  }

  /// <summary>
  /// 다리 방향에 맞게 다음 레벨을 배치한다.
  /// </summary>
  public void ActiveNextLevel()
  {
    // Builds a mode transition: a bridge with its layout, then the entry pieces for the next view
    // mode.
    ViewModeManager lv_Viewmanager = ViewModeManager.GetManager();
    VIEWMODE__ NextViewMode = lv_Viewmanager.GetNextViewMode();

    int randValue = 0;
    // The bridge direction is random unless debug auto-change is disabled; then
    // m_bSelectUpDownLevel decides.
    if (lv_Viewmanager.m_bAutoChangeDisable_Debug == false)
      randValue = UnityEngine.Random.Range(0, 2);
    else
      randValue = m_bSelectUpDownLevel == true ? 1 : 0;

    if (randValue == 1)
    {
      // The bridge is placed before its layout, so m_LastLevelCreatePoint points at the bridge
      // root.
      PlaceLevel(LEVEL__.BRIDGE_UP_);
      PlaceBridgeUpLevelDesign();
    }
    else // (randValue == 0)
    {
      PlaceLevel(LEVEL__.BRIDGE_DOWN_);
      PlaceBridgeDownLevelDesign();
    }

    switch( NextViewMode )
    {
    case VIEWMODE__.FOWARD_:
      _ResetForwardLevelData();
      PlaceLevel(LEVEL__.FOWARD_);
      break;

    case VIEWMODE__.SIDE_:
      _ResetSideLevelData();
      PlaceLevel(LEVEL__.SIDE_);
      break;

    // 아래쪽으로 가는 나선형 구간이므로 DOWN, UP 순서가 반대이다.
    case VIEWMODE__.HELICAL_:
      // Places the entry piece, then a helical piece numbered the normal way (0 while a view
      // change is pending), then a piece with a freshly cycled design.
      PlaceLevel(LEVEL__.HC_IN_);
      PlaceLevel(LEVEL__.HELICAL_);
      PlaceHelicalLevelDesign();
      
      int levelNum = _GetForceHelicalLevelNumber();
      PlaceLevel(LEVEL__.HELICAL_, m_NextLevelCreatePoint.position, m_NextLevelCreatePoint.rotation, levelNum);
      PlaceHelicalLevelDesign();
      break;

    case VIEWMODE__.BOSS_:
      // Places the entry piece and the first boss piece; later boss pieces come from PlaceLevel
      // calls elsewhere.
      _ResetBossLevelData();
      PlaceLevel(LEVEL__.BOSS_IN_);
      PlaceLevel(LEVEL__.BOSS_);
      break;
    }
  }

  public void SetBridge_MeshRenderer(bool bActive)
  {
    // Toggles only the renderer on the down bridge's root; the bridge itself stays active.
    MeshRenderer renderer = m_Bridge_DownLevel.Obj.GetComponent<MeshRenderer>();
    renderer.enabled = bActive;
  }


  /// <summary>
  /// 재활용시 나선 배경이나 다리와 붙이고 다시 분리하기적절한 코드 위치가 여기이다.
  /// </summary>
  public void AttachActiveLevel()
  {   
    // 헬리컬 객체들 체인식으로 붙인다.
    Transform parentTransform = m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 2].LvData.m_MainObject;

    // 예외처리
    if (parentTransform == null)
      parentTransform = m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 2].Obj.transform;

    // Parents the newest piece to the previous piece's main object, or to its root when the main
    // object is null, so turning one piece carries the next. This needs two active pieces, and
    // recording each child lets HelicalOut_DettachParent undo it.
    Transform childTransform             = m_List_ActiveDDLevels[m_List_ActiveDDLevels.Count - 1].Obj.transform;

    childTransform.parent = parentTransform;

    m_List_AttachedLevel.Add(childTransform);
  }

  //-----------------------------------------------------
  //
  // 기본 배치 (맵돌리기 포함)
  //
  //-----------------------------------------------------

  public void PlaceLevel(LEVEL__ LevelType, Vector3 vPos, Quaternion qtRotate, int iLevelNumber)
  {
    // Reuses a pooled piece and clears its PVP reuse flag and trigger state. It then positions and
    // shows the piece and updates the chain that its type belongs to.
    DDLevel placeLvD = _SearchDeactiveLevel(LevelType, iLevelNumber);

    // 한바퀴 돌아가도 상관없는 플래그 초기화
    placeLvD.LvData.pvpModeSpawnFlag = false;

    // 다음 레벨을 때면 다시 초기화
    if (placeLvD.LvData.nextLevelTrigger != null)
      placeLvD.LvData.nextLevelTrigger.ResetSpawnFlag();

    placeLvD.Obj.transform.position = vPos;
    placeLvD.Obj.transform.rotation = qtRotate;
    placeLvD.Obj.SetActive(true);

    if(LevelType == LEVEL__.SIDE_BG1_)
    {
      m_List_ActiveDDBG1Levels.Add( placeLvD );
      m_NextBG1CreatePoint = placeLvD.LvData.m_RoadEnd;
    }
    else if (LevelType == LEVEL__.SIDE_BG2_)
    {
      m_List_ActiveDDBG2Levels.Add(placeLvD);
      m_NextBG2CreatePoint = placeLvD.LvData.m_RoadEnd;
    }
    else
    {
      m_List_ActiveDDLevels.Add(placeLvD);
      m_NextLevelCreatePoint = placeLvD.LvData.m_RoadEnd;
      m_LastLevelCreatePoint = placeLvD.Obj.transform;
    }

    // Up 다리 혹은 Down 다리 이면서 다리가 연결된 후라면..
    if ((LevelType == LEVEL__.BRIDGE_UP_ || LevelType == LEVEL__.BRIDGE_DOWN_))
    {
      // Runs only for a bridge that leads into side mode from another mode. The background chains
      // restart from the bridge's anchors so they sit behind it.
      if (ViewModeManager.GetManager().GetNextViewMode() == VIEWMODE__.SIDE_ &&
          ViewModeManager.GetManager().GetCurrentViewMode() != VIEWMODE__.SIDE_)
      {
        // 다리가 배경 레벨랑 먼저 덮어쓰는 문제점을 생각해 다리 뒤에 배치시킨다.
        SetBGPoint(placeLvD.LvData.m_BG1Point, placeLvD.LvData.m_BG2Point);
      }
    }



    // Forward, boss and bridge pieces publish their x as the party and camera centre. Other types
    // leave the centre unchanged.
    float placedPosX = placeLvD.Obj.transform.position.x;
    DDPartySystem partySystem = DDPartySystem.system;

    // 헬리컬이면 나선형이 돌때 연결되는 부분이 중앙에 있는지 체크해야하므로 배열저장
    if (LevelType == LEVEL__.HELICAL_)
      AddHelicalLevel(placeLvD.LvData);

    switch (LevelType)
    {
    case LEVEL__.FOWARD_:
        partySystem.m_State_Foward.m_fXCenterPoint = placedPosX;
        CameraControll.GetCamControl().ChangeXCenter(placedPosX);
        break;

    case LEVEL__.BOSS_:
        partySystem.m_State_Boss.m_fXCenterPoint   = placedPosX;
        CameraControll.GetCamControl().ChangeXCenter(placedPosX);
        break;

    // 다리는 중심이 따로 없다...지만 그냥 적용
    // 그리고 위 다운 다리 -> 사이드 다운 다리밖에 없으므로...
    case LEVEL__.BRIDGE_DOWN_:
        partySystem.m_State_Bridge_Down.m_fXCenterPoint  = placedPosX;
        CameraControll.GetCamControl().ChangeXCenter(placedPosX);
        break;

    case LEVEL__.BRIDGE_UP_:
        partySystem.m_State_Bridge_Up.m_fXCenterPoint    = placedPosX;
        CameraControll.GetCamControl().ChangeXCenter(placedPosX);
        break;
    }
  }

  /// <summary>
  /// Only sets the flag that ActiveNextLevel reads when debug auto-change is disabled.
  /// </summary>
  public void RandomBridgeDirection()
  {
    int random = UnityEngine.Random.Range(0, 2);
    m_bSelectUpDownLevel = random == 1 ? true : false;
  }

  /// <summary>
  /// Helical placements without an explicit number go through _GetHelicalLevelNumber. All other
  /// types pass 0, which only helical lookup uses.
  /// </summary>
  public void PlaceLevel(LEVEL__ LevelType, Vector3 vPos, Quaternion qtRotate)
  {
    int levelNum = 0;
    if (LevelType == LEVEL__.HELICAL_)
      levelNum = _GetHelicalLevelNumber();
 
    PlaceLevel(LevelType, vPos, qtRotate, levelNum);
  }

  /// <summary>
  /// Places the object with the helical view mode, then unparents it so it becomes a scene root and
  /// moves independently of any level transform.
  /// </summary>
  public DDObject SpawnBurglar(DDOBJECT_TYPE__ objType, Transform spawnPoint)
  {
    DDObject obj = DDObjectSpawner.PlaceObject(objType, spawnPoint, VIEWMODE__.HELICAL_);
    obj.transform.parent = null;
    return obj;
  }
}
