/*
 * Holds one player's runtime state as a persistent singleton: currencies, owned characters and
 * their deploy order, the active pet, quest lists and an account snapshot saved to PlayerPrefs.
 * Characters enter through LoadPlayerData, which builds each one, files it as deployed or not
 * deployed, and equips it through setPlayerData and LoadSkill. UnBattlePlayer, ToBattlePlayer and
 * SwitchBattlePlayer then move ids between the tables and reorder them, and RemoveAllPlayer tears
 * everything down. Currency changes funnel through UpdateResources, which SubtractResources reuses
 * after reading the current total. VerifyPurchase gates a purchase callback behind
 * CheckAvailablePurchase and an optional confirmation box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Plain holder for one boss-mode stage; the four rankReward arrays are parallel, so index r
/// describes the same reward in each.
/// </summary>
public class BossModeData
{
    /// <summary>
    /// Sets the length of all four rankReward arrays. Changing it resizes them only for instances
    /// created afterwards.
    /// </summary>
    public static readonly int maxRankReward = 3;

    public int id;
    public int regionID;
    public string levelPrefabPath;
    /// <summary>
    /// ObscuredInt keeps the value encoded in memory and converts implicitly to and from int, so it
    /// is read and assigned like a plain int.
    /// </summary>
    public ObscuredInt monsterLevel;
    public int monsterRageRate;

    public int bossID;
    public string bossName;
    public int[] bossProperty = new int[20];

    public int[]    rankRewardID = new int[maxRankReward];
    public int[]    rankRewardStack = new int[maxRankReward];
    public string[] rankRewardName = new string[maxRankReward];
    public string[] rankRewardIcon = new string[maxRankReward];
}

/// <summary>
/// Before/after snapshot of level and experience for a level-up display; DDPlayer keeps one
/// instance and exposes it through levelUpData and isCharacterLevelUp.
/// </summary>
public class UILevelUpData
{
    public bool isLevelUp;

    public int    lastLevel;
    public int    currentLevel;    
    public float  lastExpValue;
    public float  currentExpValue;
}

///
/// 플레어이 기본 정보 을 정의한다.
///
public class DDPlayer : MonoSingleton<DDPlayer>
{    
    /// <summary>
    /// Orders quest ids ascending. Explicit comparisons are used because returning _a - _b on uint
    /// would wrap, so 1 - 2 would become 4294967295 instead of a negative value.
    /// </summary>
    private class Compare_QuestSortId : IComparer<uint>
    {
        public int Compare(uint _a, uint _b)
        {
            if (_a < _b)
                return -1;
            else if (_a > _b)
                return 1;

            return 0;
        }
    }
    //---------------------------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();  

        // Keeps this object across scene loads, together with every character and ability parented
        // under it by LoadPlayerData, InitAllUserParent and LoadSkill.
        DontDestroyOnLoad(this);

        LoadFriendshipData();

        // Parks the root at x = -1000. Children with a zero local position, as InitAllUserParent
        // sets, sit there too, away from the scene origin.
        gameObject.transform.position = new Vector3(-1000.0f, 0.0f, 0.0f);
    }

    private void LoadFriendshipData()
    {        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

    }

    /// <summary>
    /// Pairs with OnDisable, so the battery zone is set up each time the component is enabled and
    /// removed each time it is disabled.
    /// </summary>
    void OnEnable()
    {     
        SetFreeBatteryZone();
    }

    void OnDisable()
    {
        RemoveBatteryZone();
    }

    //---------------------------------------------------------------------------------------------------    
    public int coin
    {
        // Reads the stored coin total through an int cast, so the value is cast every time it is
        // read.
        get { return (int)m_PlayerInfo.coin; }
    }

    public int cash
    {
        get { return (int)m_PlayerInfo.cash; }
    }

    /// <summary>
    /// The test is inclusive, so an exact amount is enough: coin 100 and iCoin 100 gives true.
    /// </summary>
    public bool IsPossiblePurchaseByCoin(int iCoin)
    {
        return (coin >= iCoin);
    }

    public bool IsPossiblePurchaseByCash(int iCash)
    {
        return (cash >= iCash);
    }

    //---------------------------------------------------------------------------------------------------
    public int bossModeBossID
    {
        get { return m_iBossModeBossID; }
        set { m_iBossModeBossID = value; }
    }

    public int bossModeBossStartHP
    {
        // The HP values are kept as ObscuredInt and converted back to int on each read.
        get { return (int)m_iBossModeBossStartHP; }
        set { m_iBossModeBossStartHP = value; }
    }

    public int bossModeBossMaxHP
    {
        get { return (int)m_iBossModeBossMaxHP; }
        set { m_iBossModeBossMaxHP = value; }
    }

    //---------------------------------------------------------------------------------------------------
    public void OnPlayerLevelUp(int iUpLevel)
    {
    }

    /// <summary>
    /// Returns progress through the current level as a fraction. For example, with lastReqExp 100,
    /// reqExp 300 and exp 200, the result is (200 - 100) / (300 - 100) = 0.5.
    /// </summary>
    public float GetExpValue()
    {
        // At the parser's maximum level the bar is always full, whatever the stored experience is.
        if (Singleton<DDGameDataParser>.instance.GetPlayerMaxLevel() == m_PlayerInfo.level)
            return 1;

        int exp = (int)m_PlayerInfo.exp - (int)m_PlayerInfo.lastReqExp;
        float fExp = (float)exp;

        int maxNextLevelExp = (int)m_PlayerInfo.reqExp - (int)m_PlayerInfo.lastReqExp;
        float fMaxNextLevelExp = (float)maxNextLevelExp;

        // When the span between thresholds is about zero, for example reqExp 100 and lastReqExp
        // 100, the whole reqExp becomes the divisor, so exp 50 gives (50 - 100) / 100 = -0.5.
        if (fMaxNextLevelExp <= 0.01f)
            fMaxNextLevelExp = (int)m_PlayerInfo.reqExp;

        return fExp / fMaxNextLevelExp;
    }

    public bool isCharacterLevelUp
    {
        get { return m_PlayerLevelUpData.isLevelUp; }
    }

    public UILevelUpData levelUpData
    {
        get { return m_PlayerLevelUpData; }
    }

    public int boostItemID
    {
        get { return m_iBoostItemID; }
        set { m_iBoostItemID = value; }
    }
    //---------------------------------------------------------------------------------------------------    
    public bool  m_bFriendUse = false;
    private int  m_iBossModeBossID         =  0;
    private ObscuredInt m_iBossModeBossStartHP = 0;
    private ObscuredInt m_iBossModeBossMaxHP   = 0;

    private int m_iBoostItemID          = 0;
    public DDPlayerCharacter m_FriendCharacter = null;
    public DDPet m_Pet = null;
    public int petId = 0;
    public DDPlayerInfo m_PlayerInfo = new DDPlayerInfo();
    public GameResultData m_GameResultData = new GameResultData();
    private UILevelUpData m_PlayerLevelUpData = new UILevelUpData();
    public DDGAMERESULT_GRADE m_iLastStageGrade = DDGAMERESULT_GRADE.Grade_Max_;

    private CAccountInfo m_AccountInfo = new CAccountInfo();
    /// <summary>
    /// Fixed-length array with one element per selectable slot.
    /// </summary>
    public DDPlayerCharacter[] m_SelectCharacterList = new DDPlayerCharacter[(int)DDDEFINE.SELECT_CHARACTER_MAX];
    /// <summary>
    /// Deployed characters keyed by character id. m_charSlotNumber holds their order.
    /// LoadPlayerData keys this table by chr_id but the slot list by PID, while the move methods
    /// use one pid for both, so the two only stay in step when chr_id equals PID.
    /// </summary>
    public Dictionary<uint, DDPlayerCharacter> m_HoldsCharacterList = new Dictionary<uint, DDPlayerCharacter>();
    /// <summary>
    /// Loaded characters that are not deployed. ToBattlePlayer and UnBattlePlayer move entries
    /// between this table and m_HoldsCharacterList.
    /// </summary>
    private Dictionary<uint, DDPlayerCharacter> m_HoldsCharacterListNoUser = new Dictionary<uint, DDPlayerCharacter>();//不是用户的
    /// <summary>
    /// Every loaded character, deployed or not. It is filled only by LoadPlayerData and cleared
    /// only by RemoveAllPlayer, so deploy moves leave it unchanged.
    /// </summary>
    public Dictionary<uint, DDPlayerCharacter> m_HoldsCharacterListAll = new Dictionary<uint, DDPlayerCharacter>();
    List<MakeCharData> m_CharacterDataList = new List<MakeCharData>();

    public List<uint> m_charSlotNumber = new List<uint>(); // 출전중인 친구들 (브라우니, 편집된 순서) 
    public List<uint> m_charSlotNumberNoUser = new List<uint>(); //편집하지 않은 친구들
    /// <summary>
    /// Reordered by SwitchBattlePlayer but left alone by ToBattlePlayer and UnBattlePlayer.
    /// </summary>
    public List<uint> m_charSlotNumberAll = new List<uint>(); // 편집된 젤 마지막에 저장
    /// <summary>
    /// Shop entries for buyable characters keyed by item_id, filled by LoadBuyCharacterInfo.
    /// </summary>
    public Dictionary<int, DDBuyCharacterInfo> m_BuyCharInfo_List = new Dictionary<int, DDBuyCharacterInfo>();

    #region Quest_Refectoring
    /// <summary>
    /// A value type: changing a field of an entry read from DD_Quest_Data changes only the copy
    /// until it is stored back under its key.
    /// </summary>
    public struct DD_QUEST_INFO
    {
        public bool IsCleared;
        public UI_Quest.QuestTap Type;
        public bool IsReward;
    }


    /// <summary>
    /// Quest id lists. The properties below return these same list objects, so callers change them
    /// in place.
    /// </summary>
    private List<uint> m_Clear_Quest_List = new List<uint>();
    private Dictionary<uint, DD_QUEST_INFO> m_Quest_Data = new Dictionary<uint, DD_QUEST_INFO>();
    private List<uint> m_Event_Quest_List = new List<uint>();
    private List<uint> m_Battle_Quest_List = new List<uint>();
    private List<uint> m_Collection_Quest_List = new List<uint>();
    private List<uint> m_Community_Quest_List = new List<uint>();
    #endregion

    public int m_iMaxFriendship = 1500;

    private int m_iTotalTicket = 0;
    private int m_iTotalFriendship = 0;
    /// <summary>
    /// Last mail counts restored from PlayerPrefs by LoadLastMailCount, with 0 when no value is
    /// stored.
    /// </summary>
    private int m_iLastPointMailCount = 0;
    private int m_iLastGiftMailCount = 0;

    private string m_strBatteryADColonyZoneKey = "WatchVideo_GetFreeBattery";

    #region 계정 관련

    /// <summary>
    /// With bUpdated false, refreshes the snapshot from m_PlayerInfo and the lead character first.
    /// With true, the current snapshot is saved as it is, including values set earlier by
    /// UpdateCoin or UpdateCash. In both cases it is written to PlayerPrefs, which reaches disk on
    /// PlayerPrefs.Save, as in OnApplicationQuit.
    /// </summary>
    public void UpdateAccountInfo(bool bUpdated = false)
    {
        if (bUpdated == false)
        {
            m_AccountInfo.coin  = (long)m_PlayerInfo.coin;
            m_AccountInfo.level = (int)m_PlayerInfo.level;
            m_AccountInfo.cash  = (long)m_PlayerInfo.cash;

            // A null or empty m_charSlotNumber gives leader id 0. The first deployed slot is taken
            // as the leader, and a leader id of 0 stores leader level 0.
            m_AccountInfo.leader_id = (uint)(m_charSlotNumber == null || m_charSlotNumber.Count == 0 ? 0 : m_charSlotNumber[0]);
            if (m_AccountInfo.leader_id != 0)
            {
                // The leader is looked up only among deployed characters, so an id missing there
                // also gives level 0.
                DDPlayerCharacter charInfo = GetCharacter(m_AccountInfo.leader_id);

                if(charInfo != null)
                {
                    m_AccountInfo.leader_level = charInfo.m_iLevel;
                }
                else
                {
                    m_AccountInfo.leader_level = 0;
                }
            }
            else
            {
                m_AccountInfo.leader_level = 0;
            }
        }

        // usingFacebook is always false, so the guest GUID picks the key.
        string accountGUID = MonoSingleton<DDPlayer>.instance.usingFacebook == true ? MonoSingleton<DDGame>.instance.facebookGUID : MonoSingleton<DDGame>.instance.guestGUID;
        PlayerPrefs.SetString(GetAccountInfoKey(accountGUID), DDUtility.StructToString<CAccountInfo>(m_AccountInfo));
    }

    /// <summary>
    /// Builds the PlayerPrefs key from a fixed prefix plus the GUID. The same GUID always gives the
    /// same key, which is how UpdateAccountInfo and GetAccountInfo meet.
    /// </summary>
    public string GetAccountInfoKey(string strAccountGUID)
    {
        return string.Format("账号信息{0}", strAccountGUID);
    }

    /// <summary>
    /// Returns null when nothing was ever saved under this GUID. Otherwise it rebuilds the snapshot
    /// from the stored string.
    /// </summary>
    public CAccountInfo GetAccountInfo(string strAccountGUID)
    {
        string strKey = GetAccountInfoKey(strAccountGUID);
        if (PlayerPrefs.HasKey(strKey) == false)
            return null;

        return (CAccountInfo)DDUtility.ByteToStruct(PlayerPrefs.GetString(strKey));
    }

    #endregion

    #region 파일 연동

    void OnApplicationQuit()
    {
        // Flushes every pending PlayerPrefs write, including account info, coin totals and the
        // facebook flag, when the application exits.
        PlayerPrefs.Save();
    }
    #endregion
    //---------------------------------------------------------------------------------------------------
    public bool usingFacebook
    {
        // Always false, regardless of the value ApplyUseFacebook stores.
        get { return false; }
    }

    /// <summary>
    /// Stores 1 for true and 0 for false under "UseFaceBook". This class never reads the key back.
    /// </summary>
    public void ApplyUseFacebook(bool bUse)
    {
        if (bUse == false)
            PlayerPrefs.SetInt("UseFaceBook" , 0);
        else
            PlayerPrefs.SetInt("UseFaceBook" , 1);
    }
    //---------------------------------------------------------------------------------------------------
    //  캐릭터 관련 
    public void UpdatePlayerInfoUI()
    {
    }
    //---------------------------------------------------------------------------------------------------
    public DDPlayerCharacter GetCharacter(uint iCharacterNumber)
    {
        if (m_HoldsCharacterList.ContainsKey(iCharacterNumber) == false)
            return null;

        return m_HoldsCharacterList[iCharacterNumber];
    }

    //---------------------------------------------------------------------------------------------------
    public DDPlayerCharacter GetCharacterUnUser(uint iCharacterNumber)
    {
        if (m_HoldsCharacterListNoUser.ContainsKey(iCharacterNumber) == false)
            return null;

        return m_HoldsCharacterListNoUser[iCharacterNumber];
    }

    public DDPlayerCharacter GetCharacterAll(uint iCharacterNumber)
    {
        if (m_HoldsCharacterListAll.ContainsKey(iCharacterNumber) == false)
            return null;

        return m_HoldsCharacterListAll[iCharacterNumber];
    }
    //---------------------------------------------------------------------------------------------------
    public bool IsCharacterHold(uint iCharNumber)
    {
        // True only for deployed characters, so an owned character that is not deployed gives
        // false.
        return m_HoldsCharacterList.ContainsKey(iCharNumber);
    }
    //---------------------------------------------------------------------------------------------------
    public void InitAllUserParent()
    {
        //다시 되돌리자
        foreach(var i in m_HoldsCharacterList.Keys)
        {
            GameObject player = m_HoldsCharacterList[i].gameObject;
            player.transform.parent = gameObject.transform;
            player.SetActive(true);
            player.transform.localPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// Destroys through the All table because it holds each loaded character once, then empties all
    /// six tables. The pet is destroyed and petId reset so SetCharacterRoot does not create it
    /// again.
    /// </summary>
    public void RemoveAllPlayer()
    {
        foreach (var i in m_HoldsCharacterListAll.Keys)
        {
            Destroy(m_HoldsCharacterListAll[i].gameObject);
        }
        m_HoldsCharacterListAll.Clear();
        m_HoldsCharacterList.Clear();
        m_HoldsCharacterListNoUser.Clear();
        m_charSlotNumber.Clear();
        m_charSlotNumberNoUser.Clear();
        m_charSlotNumberAll.Clear();

        petId = 0;
        if (m_Pet != null)
        {
            Destroy(m_Pet.gameObject);
            m_Pet = null;
        }
    }
    public Dictionary<uint, DDPlayerCharacter> characterList
    {
        get { return m_HoldsCharacterList; }
    }
    //---------------------------------------------------------------------------------------------------
    public void AddCharacter(uint chr_id, string prefab)
    {
        CHR_INFO charInfo = new CHR_INFO();

        charInfo.level  = 1;
        charInfo.exp    = 0;
        charInfo.chr_id = chr_id;

        DDPlayerCharacter pPlayer = null;
    }
    //---------------------------------------------------------------------------------------------------
    public DDPlayerCharacter LoadPlayerData(uint chr_id, PlayerModel pk_in, int type)
    {
        DDPlayerCharacter player = Singleton<DDGameDataParser>.instance.CreatePlayerObjectData(chr_id, pk_in);
        // Every loaded character gets grade 6 before setPlayerData computes its stats.
        player.m_CharacterInfo.grade = 6;
        player.transform.parent = MonoSingleton<DDPlayer>.instance.gameObject.transform;
        
        if(type == 0)
        {
            m_charSlotNumber.Add(pk_in.PID);
            Debug.Log(chr_id);
            m_HoldsCharacterList.Add(chr_id, player);
        }
        else
        {
            m_charSlotNumberNoUser.Add(pk_in.PID);
            m_HoldsCharacterListNoUser.Add(chr_id, player);

        }

        m_HoldsCharacterListAll.Add(chr_id, player);
        m_charSlotNumberAll.Add(pk_in.PID);

        // Runs after the tables are filled, so the character is already listed while its equipment
        // and skill are attached.
        setPlayerData(pk_in, player);
        
        return player;
    }
    //---------------------------------------------------------------------------------------------------
    public void SwitchBattlePlayer(uint pid1, uint pid2)
    {
        int index1 = -1;
        int index2 = -1;
        for(int i = 0; i < m_charSlotNumber.Count; ++i)
        {
            uint pid = m_charSlotNumber[i];
            if(pid == pid1)
            {
                index1 = i;
            }
            else if(pid == pid2)
            {
                index2 = i;
            }
        }

        if(index1 != -1 && index2 != -1)
        {
            uint original = m_charSlotNumber[index1];
            m_charSlotNumber[index1] = m_charSlotNumber[index2];
            m_charSlotNumber[index2] = original;
        }
        index1 = -1;
        index2 = -1;
        for (int i = 0; i < m_charSlotNumberAll.Count; ++i)
        {
            uint pid = m_charSlotNumberAll[i];
            if (pid == pid1)
            {
                index1 = i;
            }
            else if (pid == pid2)
            {
                index2 = i;
            }
        }

        if (index1 != -1 && index2 != -1)
        {
            uint original = m_charSlotNumberAll[index1];
            m_charSlotNumberAll[index1] = m_charSlotNumberAll[index2];
            m_charSlotNumberAll[index2] = original;
        }

    }
    //---------------------------------------------------------------------------------------------------
    public void UnBattlePlayer(uint pid)
    {
        if (m_HoldsCharacterList.ContainsKey(pid))
        {
            DDPlayerCharacter unBattle = m_HoldsCharacterList[pid];

            m_HoldsCharacterListNoUser.Add(pid, unBattle);
            m_HoldsCharacterList.Remove(pid);

            m_charSlotNumberNoUser.Add(pid);
            m_charSlotNumber.Remove(pid);
        }
        else
            CLogger.LogError("本来这个人物就没出战" + pid);
    }

    /// <summary>
    /// The reverse of UnBattlePlayer. index -1 appends the pid to the deploy order, and any other
    /// index inserts there (valid from 0 to Count, otherwise List.Insert throws). Returns the moved
    /// character, or null after logging when the pid is not waiting.
    /// </summary>
    public DDPlayerCharacter ToBattlePlayer(int index, uint pid)
    {
        if(m_HoldsCharacterListNoUser.ContainsKey(pid))
        {
            DDPlayerCharacter battle = m_HoldsCharacterListNoUser[pid];

            m_HoldsCharacterList.Add(pid, battle);
            m_HoldsCharacterListNoUser.Remove(pid);

            if(index == -1)
                m_charSlotNumber.Add(pid);
            else
                m_charSlotNumber.Insert(index, pid);

            m_charSlotNumberNoUser.Remove(pid);

            return battle;
        }
        else
        {
            CLogger.LogError("出战id不在未出战表里面" + pid);
            return null;
        }
    }

    /// <summary>
    /// Hides every character that is not deployed at battle start; InitAllUserParent reactivates
    /// only the deployed ones.
    /// </summary>
    public void StartBattleGame()
    {
        foreach(var i in m_HoldsCharacterListNoUser)
        {
            i.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies database stats, then mounts each slot whose id is nonzero. Prefab entries 0, 1 and 2
    /// of strAnotherEquipPrefab serve weapon, head and body, and each item is also stored in
    /// IEquipList at its part index. The weapon skill is loaded last.
    /// </summary>
    private void setPlayerData(PlayerModel pk_in, DDPlayerCharacter player)
    {
        Singleton<DDGameDataParser>.instance.setPlayerDBData(pk_in, player);
        player.Purchase();
        player.UpdateStats_OnlyCharacter();

        if (pk_in.WeaponID != 0)
        {
            IEquip weapon = Singleton<DDGameDataParser>.instance.CreateEquipmentNew(pk_in.WeaponID, 1, 0, 0, 0, pk_in.strAnotherEquipPrefab[0], "" + pk_in.WeaponID, DDEQUIPPART_.WEAPON_);
            weapon.Mount(player);
            player.IEquipList[(int)DDEQUIPPART_.WEAPON_] = weapon;
        }
        if (pk_in.HeadID != 0)
        {
            IEquip head = Singleton<DDGameDataParser>.instance.CreateEquipmentNew(pk_in.HeadID, 1, 0, 0, 0, pk_in.strAnotherEquipPrefab[1], "" + pk_in.HeadID, DDEQUIPPART_.HEAD_);
            head.Mount(player);
            player.IEquipList[(int)DDEQUIPPART_.HEAD_] = head;
        }
        if (pk_in.BodyID != 0)
        {
            IEquip body = Singleton<DDGameDataParser>.instance.CreateEquipmentNew(pk_in.BodyID, 1, 0, 0, 0, pk_in.strAnotherEquipPrefab[2], "" + pk_in.BodyID, DDEQUIPPART_.BODY_);
            body.Mount(player);
            player.IEquipList[(int)DDEQUIPPART_.BODY_] = body;
        }

        // The character's own weapon skill (none for a character without one).
        if (player.m_CharacterInfo.weaponSkillNumber != 0)
            LoadSkill(player, player.m_CharacterInfo.weaponSkillNumber);
    }

    /// <summary>
    /// Creates the ability at level 1 under the character. When it is a weapon skill, it is also
    /// wired as the character's and the equip system's weapon skill, SetSkill runs again after that
    /// wiring, and the gauge maximum is taken from m_iSkillGage. Any other ability is only set as a
    /// skill.
    /// </summary>
    public DDAbility LoadSkill(DDPlayerCharacter character, int iSkillID)
    {
        DDAbility ability = Singleton<DDGameDataParser>.instance.CreateAbility(iSkillID, 1);
        ability.transform.parent = character.transform;
        character.SetSkill(ability);

        Ability_WeaponSkill abilityDD = ability as Ability_WeaponSkill;
        if (abilityDD != null)
        {
            character.m_SpecifyWeaponSkill = abilityDD;
            character.m_SpecifyWeaponSkill.m_Player = character;
            character.m_EquipSystem.m_SpecifyWeaponAbility = abilityDD;
            character.SetSkill(ability);

            abilityDD.m_Player = character;
            character.SetMaxGage(character.m_SpecifyWeaponSkill.m_iSkillGage);
        }

        return ability;
    }

    //캐릭터 비쥬얼 프리뷰....
    public void LoadCharacterInfo(PlayerModel pk_in)
    {
        // Only sets the load flag; the model passed in is not read.
        GameStart.LoadGame = true;       // 프리뷰 할 동안 LOAD MASK를 per frame 실행을 막는다
    }

    /// <summary>
    /// Expects data.ID to be a deployed character, since GetCharacter searches only that table. The
    /// weapon is always mounted, while head and body are mounted only for nonzero ids.
    /// </summary>
    private void _EquipPreviewItem(MakeCharData data)
    {
        DDPlayerCharacter player = GetCharacter((uint)data.ID);

        //가지고 있는 상품이면 프리뷰를 할 필요가 없다..이펙트 보호차원
        if (player.isPurchased == true)
            return;

        IEquip equip = Singleton<DDGameDataParser>.instance.CreateEquipment(data.WeaponID, 1, 0, 0, -1);
        equip.Mount(player);

        if(data.HeadID != 0)
        {
            IEquip head = Singleton<DDGameDataParser>.instance.CreateEquipment(data.HeadID, 1, 0, 0, -1);
            head.Mount(player);
        }

        if(data.BodyID != 0)
        {
            IEquip head = Singleton<DDGameDataParser>.instance.CreateEquipment(data.BodyID, 1, 0, 0, -1);
            head.Mount(player);
        }
    }

    /// <summary>
    /// The count is also the index that the next appended deploy slot will get.
    /// </summary>
    public int getNowSlotIndex()
    {
        return m_charSlotNumber.Count;
    }

    /// <summary>
    /// Reads the first SELECT_CHARACTER_MAX entries of m_charSlotNumber, so the list must be at
    /// least that long. Id 0 counts as an empty slot, and position i becomes the CharacterRoot
    /// slot. The pet is created on demand only when petId is set.
    /// </summary>
    public void SetCharacterRoot()
    {
        uint id = 0;
        for (int i = 0; i < DDDEFINE.SELECT_CHARACTER_MAX; ++i)
        {
            id = m_charSlotNumber[i];
            if (id == 0)
            {
                continue;
            }

            MonoSingleton<CharacterRoot>.instance.SetCharacter(i, m_HoldsCharacterList[id]);
        }

        if(petId != 0)
        {
            if(m_Pet == null)
                m_Pet = Singleton<DDGameDataParser>.instance.CreatePet(petId);
            m_Pet.ShowInLobby();
        }
    }

    /// <summary>
    /// petId is recorded first, even for 0. Mounting the same pet returns early. A different old
    /// pet is detached and left active, not destroyed, before the new one is created; id 0 leaves
    /// no pet.
    /// </summary>
    public void MountPet(int iPetID)
    {
        petId = iPetID;

        if (m_Pet != null)
        {
            if (m_Pet.m_PetInfo.globalID == iPetID)
                return;

            m_Pet.gameObject.transform.parent = null;
            m_Pet.gameObject.SetActive(true);
            m_Pet = null;
        }

        if(iPetID == 0)
        {
            return;
        }
        
        m_Pet = Singleton<DDGameDataParser>.instance.CreatePet(iPetID);
        m_Pet.ShowInLobby();
        m_Pet.gameObject.SetActive(true);
    }

    /// <summary>
    /// "PlayerLevel" maps to PlayerLevel and an empty code to None; anything else gives
    /// LOCKCODE_MAX_. A null code throws, because CompareTo is called on it.
    /// </summary>
    private DDLOCKCODE_ GetLockCode(string strCode)
    {
        if (strCode.CompareTo("PlayerLevel") == 0)
            return DDLOCKCODE_.PlayerLevel;
        else if (strCode.CompareTo(string.Empty) == 0)
            return DDLOCKCODE_.None;

        return DDLOCKCODE_.LOCKCODE_MAX_;
    }

    /// <summary>
    /// The first pass creates one entry per character shop row keyed by item_id. The second pass
    /// fills names from the PC item list. Calling it again without clearing throws on Add, and a PC
    /// item missing from the shop throws KeyNotFoundException at the indexer.
    /// </summary>
    public void LoadBuyCharacterInfo()
    {
        SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT * FROM Item_Shop WHERE shop_code='Character'");
        while (query.Step())
        {
            string strItemCode = query.GetString(query.GetOrdinal("rg_item_code"));
            DDBuyCharacterInfo info = new DDBuyCharacterInfo();
            info.id = query.GetInt32(query.GetOrdinal("item_id"));
            info.lockCode = GetLockCode(query.GetString(query.GetOrdinal("lock_code")));
            info.unlockCount = query.GetInt32(query.GetOrdinal("unlock"));
            info.buyCoin = 123;
            info.buyCash = 123;
            info.characterName = string.Empty;

            m_BuyCharInfo_List.Add(info.id, info);
        }
        query.Close();

        query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary("SELECT * FROM Item_ItemList WHERE category='PC'");
        while (query.Step())
        {
            int iID = query.GetInt32(query.GetOrdinal("item_id"));
            m_BuyCharInfo_List[iID].characterName = query.GetString(query.GetOrdinal("name"));
        }
        query.Close();
    }

    public void LoadData()
    {
        LoadLastMailCount();
    }

    /// <summary>
    /// Notifies DDGame only once it exists, so the token can be set before the game singleton is
    /// created.
    /// </summary>
    public void UpdatePlayToekn(int iToken)
    {
        m_PlayerInfo.playToken = iToken;
        if (MonoSingleton<DDGame>.isCreated == true)
            MonoSingleton<DDGame>.instance.UpdateTicketChargeData();
    }

    /// <summary>
    /// Same as UpdatePlayToekn, but also stores the time the token was spawned.
    /// </summary>
    public void UpdatePlayToken(int iToken, long tokenSpawnTime)
    {
        m_PlayerInfo.playToken = iToken;
        m_PlayerInfo.tokenSpawnTime = tokenSpawnTime;
        if (MonoSingleton<DDGame>.isCreated == true)
            MonoSingleton<DDGame>.instance.UpdateTicketChargeData();
    }

    /// <summary>
    /// The order matters: AccureAchievementCoin must see the old total before it is overwritten, or
    /// every gain would measure as zero.
    /// </summary>
    public void UpdateCoin(int iCoin)
    {
        AccureAchievementCoin(iCoin);                       //업적 관련 코인.
        m_PlayerInfo.coin = (long)iCoin;
        m_AccountInfo.coin = iCoin;
    }

    /// <summary>
    /// Each value is a new absolute total, not a change. Currency types without a case, such as
    /// Cash, are ignored.
    /// </summary>
    public void UpdateResources(CurrencyType currency, int iValue)
    {
        switch (currency)
        {
            case CurrencyType.Energy:
                UpdatePlayToekn(iValue);
                break;
            case CurrencyType.Gems:
                UpdateCash(iValue);
                break;
            case CurrencyType.Gold:
                UpdateCoin(iValue);
                break;
            case CurrencyType.Friendship:
                UpdateFriendship(iValue);
                break;
        }
    }

    /// <summary>
    /// Reads the current total, subtracts and writes the result back. For example, gold 500 minus
    /// 120 becomes UpdateCoin(380). Nothing here prevents a negative total, as in 100 - 120 = -20.
    /// For Cash, the total starts at 0 and UpdateResources ignores it.
    /// </summary>
    public void SubtractResources(CurrencyType currency, int iValue)
    {
        long currencyValue = 0;
        switch (currency)
        {
            case CurrencyType.Energy:
                currencyValue = m_PlayerInfo.playToken;
                break;
            case CurrencyType.Gems:
                currencyValue = (long)m_PlayerInfo.cash;
                break;
            case CurrencyType.Gold:
                currencyValue = (long)m_PlayerInfo.coin;
                break;
            case CurrencyType.Friendship:
                currencyValue = m_PlayerInfo.friendShip;
                break;
        }

        currencyValue -= iValue;
        UpdateResources(currency, (int)currencyValue);
    }

    /// <summary>
    /// 현재 가지고 있던 코인 양을 이전에 비교하여 획득 했다고 판단된다면 해당 코인 양 만큼 누적 코인 획득횟수를 증가.
    /// </summary>
    private void AccureAchievementCoin(int iCoin)
    {
        long currentCoin = (long)m_PlayerInfo.coin;
        //새로 주울 코인 수. 
        int iCoinDelta = iCoin - (int)currentCoin;

        if (iCoinDelta <= 0)
            return;

        int totalCoin = PlayerPrefs.GetInt("TotalGetCoin", 0);
        totalCoin += iCoinDelta;

        PlayerPrefs.SetInt("TotalGetCoin", totalCoin);
    }
    /// <summary>
    /// Updates both the live value and the account snapshot; it is persisted only when
    /// UpdateAccountInfo runs.
    /// </summary>
    public void UpdateCash(int iCash)
    {
        m_PlayerInfo.cash = (long)iCash;
        m_AccountInfo.cash = iCash;
    }
    #region Quest_Refectoring

    public List<uint> ClearQuestList
    {
        get { return m_Clear_Quest_List; }
    }


    public Dictionary<uint, DD_QUEST_INFO> DD_Quest_Data
    {
        get { return m_Quest_Data; }
    }

    public List<uint> EventQuestList
    {
        get { return m_Event_Quest_List; }
    }

    public List<uint> BattleQuestList
    {
        get { return m_Battle_Quest_List; }
    }

    public List<uint> CollectionQuestList
    {
        get { return m_Collection_Quest_List; }
    }

    public List<uint> CommunityQuestList
    {
        get { return m_Community_Quest_List; }
    }

    #endregion 

    /// <summary>
    /// Unlike coin and cash, friendship is not mirrored into the account snapshot.
    /// </summary>
    public void UpdateFriendship(int iFriendship)
    {
        m_PlayerInfo.friendShip = iFriendship;
    }

    public int totalMailTicket
    {
        get { return m_iTotalTicket; }
    }

    public int totalMailFriendship
    {
        get { return m_iTotalFriendship; }
    }

    private void LoadLastMailCount()
    {
        m_iLastPointMailCount = PlayerPrefs.GetInt("pointMailCount", 0);
        m_iLastGiftMailCount = PlayerPrefs.GetInt("giftMailCount", 0);
    }

    /// <summary>
    /// The callback receives either a texture with an empty error, or a null texture with the
    /// download error.
    /// </summary>
    public delegate void OnGetFriendPicture(GetPictureResult result);
    
    
    public void GetFriendImage(string FriendId, string Url, OnGetFriendPicture endDelegate)
    {
        // Runs as a coroutine on this object, so deactivating or destroying the GameObject stops a
        // download in progress.
        StartCoroutine(GetFriendPictureProcess(FriendId, Url, endDelegate));
    }

    IEnumerator GetFriendPictureProcess(string FriendId, string _Url, OnGetFriendPicture _delegate)
    {
        Texture2D return_Texture = new Texture2D(80, 80);
        GetPictureResult result = new GetPictureResult();

        // When the cache marker exists, the image is read from FriendId.png in the same folder and
        // delivered in the same frame, without yielding. Downloaded images are not written to this
        // cache here.
        if(System.IO.File.Exists(string.Format("{0}/{1}.txt",Application.temporaryCachePath, FriendId)))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(string.Format("{0}/{1}.png", Application.temporaryCachePath, FriendId));
            return_Texture.LoadImage(bytes);
            result.Texture = return_Texture;            
            result.error = string.Empty;
            _delegate(result);                   
        }
        else
        {

            // The using block disposes the request after the callback has run.
            using (WWW www = new WWW(_Url))
            {
                yield return www;

                if (www.error != null)
                {
                    CLogger.Log("_Url Download Error = " + www.error);

                    result.error = www.error;
                    result.Texture = null;
                    _delegate(result);
                }
                else
                {
                    result.error = string.Empty;
                    result.Texture = www.texture;
                    _delegate(result);
                }
            }
        }
    }


    public static bool IsInventoryFull()
    {
        bool IsFull = false;

        // Full only on exact equality between item count and capacity.
        if (MonoSingleton<DDInventory>.instance.capacity == MonoSingleton<DDInventory>.instance.itemCount)
        {
            IsFull = true;
        }

        return IsFull;
    }

    /// <summary>
    /// Inclusive test against a float price, so 99 against 99.5 is false while 100 against 99.5 is
    /// true. Cash always passes, and unlisted currencies fail.
    /// </summary>
    public bool IsResourcesEnough(CurrencyType currency, float fPrice)
    {
        switch(currency)
        {
            case CurrencyType.Cash:
                return true;
            case CurrencyType.Energy:
                return (int)m_PlayerInfo.playToken >= fPrice;
            case CurrencyType.Friendship:
                return (int)m_PlayerInfo.friendShip >= fPrice;
            case CurrencyType.Gems:
                return (long)m_PlayerInfo.cash >= fPrice;
            case CurrencyType.Gold:
                return (long)m_PlayerInfo.coin >= fPrice;
        }
        return false;
    }

    /// <summary>
    /// Same currency mapping as IsResourcesEnough; Cash and unlisted types report 0.
    /// </summary>
    public int GetCurrencyValue(CurrencyType currency)
    {
        switch(currency)
        {
            case CurrencyType.Cash:
                return 0;
            case CurrencyType.Energy:
                return (int)m_PlayerInfo.playToken;
            case CurrencyType.Friendship:
                return (int)m_PlayerInfo.friendShip;
            case CurrencyType.Gems:
                long cash = (long)m_PlayerInfo.cash;
                return (int)cash;
            case CurrencyType.Gold:
                long coin = (long)m_PlayerInfo.coin;
                return (int)coin;
        }
        return 0;
    }

    public bool CheckAvailablePurchase(uint iPaymentID, float fPrice)
    {
        // The payment id doubles as a CurrencyType value. The method returns the IsResourcesEnough
        // result for that currency and price.
        CurrencyType currency = (CurrencyType)(int)iPaymentID;
        EventDelegate.Callback currencyDelegate;
        bool bResource = IsResourcesEnough(currency, fPrice);
        switch (currency)
        {
            case CurrencyType.Gold:
                currencyDelegate = MonoSingleton<MessageBoxController>.instance.m_CashShopUI.UpdateGoldItem;
                break;
            case CurrencyType.Gems:
                currencyDelegate = MonoSingleton<MessageBoxController>.instance.m_CashShopUI.UpdateCrystalItem;
                break;
            case CurrencyType.Energy:
                currencyDelegate = MonoSingleton<MessageBoxController>.instance.m_CashShopUI.UpdateTicketItem;
                break;
            default:
                currencyDelegate = null;
                break;
        }
        string strCurrencyName = Singleton<DDGameDataParser>.instance.GetCurrencyName(currency);

        if (bResource == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns silently when funds are short. Without confirmation the callback runs at once;
    /// otherwise the message box is given the callback. In the format, {0} is the price, {1} the
    /// product, {2} the currency name, {3} the sku and {4} the action, which is cleared to empty
    /// first.
    /// </summary>
    public void VerifyPurchase(uint iPaymentID, EventDelegate.Callback callBack, string strProductName, float fPrice, UISprite refProductIcon,
                                    bool bConfirmMessage = true, string strAction = "buy", string strSku = "$PC_DISABLE", bool bToRemove = false)
    {
        CurrencyType currency = (CurrencyType)(int)iPaymentID;
        string strCurrencyName = Singleton<DDGameDataParser>.instance.GetCurrencyName(currency);

        if (CheckAvailablePurchase(iPaymentID, fPrice) == false)
            return;

        if (bConfirmMessage == false)
        {
            callBack();
            return;
        }
        string goldFormat = "你想要花{4}{3}购买\n{1} ?";
        string currFormat = fPrice != 1 ? "你想要花{4}{0}{2}购买\n{1} ?" : "你想要花{4}{0}{2}购买\n{1} ?";

        // Cash uses the sku-based wording, and every other currency uses the price and currency
        // name.
        string strConfirmFormat = currency == CurrencyType.Cash ? goldFormat : currFormat;

        //FIX : remove / consume / equip 은 to가 빠져야함
        if (bToRemove == true)
            strConfirmFormat = strConfirmFormat.Replace(" to", string.Empty);

        string confirmText = "购买";
        strAction = string.Empty;
        confirmText = Char.ToUpper(confirmText[0]) + confirmText.Substring(1);
        string strDescText = currency == CurrencyType.Cash ? "确认在游戏中购买" : "确认购买";

        MonoSingleton<MessageBoxController>.instance.MessageBox(MESSAGE_KIND.CASH_CHARGE, callBack,
                string.Format(strConfirmFormat, fPrice, strProductName, strCurrencyName, strSku, strAction), 0, refProductIcon, confirmText, strDescText);
    }

    public void SetFreeBatteryZone()
    {
    }
    

    /// <summary>
    /// Only a successful reward shows a popup; failures are dropped.
    /// </summary>
    void OnV4VCBatteryResult(bool bSuccess, string strName, int iAmount)
    {
        if (bSuccess == true)
        {
            StartCoroutine(PopupBatteryResult(iAmount));
        }
    }

    IEnumerator PopupBatteryResult(int iAmount)
    {
        // Waits one frame before the alert opens.
        yield return null;

        // An amount of exactly 1 takes the singular wording.
        MonoSingleton<MessageBoxController>.instance.AlertPop(iAmount == 1 ? string.Format("Thanks for watching the video.\nYou earned {0} battery!", iAmount) : string.Format("Thanks for watching the video.\nYou earned {0} batteries!", iAmount), null, "Watch Video", null, 0f, false);
    }

    public void RemoveBatteryZone()
    {
    }
    //---------------------------------------------------------------------------------------------------
    public struct MakeCharData
    {
        public int ID;
        public int HeadID;
        public int BodyID;
        public int WeaponID;
    }

    //---------------------------------------------------------------------------------------------------    
}
/// <summary>
/// Fixed 5 by 10 float table read as data[row, column]; rows 0 and 3 are all zeros.
/// </summary>
public static class ParachuteData
{
    public static float[,] data = new float[5, 10]
    {
    { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f }, {3, 0.33333333333f, 0f, 1.66666666666f, 0f, 0f, 0f, 0f, 0f, 0f},
        {0.83333333333f, 1.5f, 0.83333333333f, 0.83333333333f, 1, 1, 0f, 0f, 0f, 0f}, { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f },
        { 1.33333333333f, 0.33333333333f, 0f, 0f, 0f, 0f, 0.33333333333f, 2.66666666667f, 0.433333333333f, 1.5f }
    };
}
