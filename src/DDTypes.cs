using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Tamper-protected array of 47 character stats indexed by DDSTAT_; the default struct has a null
/// array, so use the bool constructor.
/// </summary>
public struct DDCharStats
{
    ObscuredInt[] m_iStats;

    public DDCharStats(bool bZero)
    {
        // The argument is ignored; every slot starts at zero.
        m_iStats = new ObscuredInt[47];
    }

    public void SetStat(DDSTAT_ stat, int value)
    {
        m_iStats[(int)stat] = value;
    }

    public int GetStat(DDSTAT_ stat)
    {
        return m_iStats[(int)stat];
    }

    public void AddStat(DDSTAT_ stat, int value)
    {
        m_iStats[(int)stat] += value;
    }
}

public struct DDCharInfo
{
    public ObscuredInt grade;
    
    public string prefabPath;	// 캐릭	저장 경로
    public string iconPath;		// UI 아이콘 경로

    public string name;			// 한글 이름
    public string alias;		// 영문명
    public DDCharStats originalStats;		// 원본 스탯
    public DDCharStats originalLevelStats;	// 레벨반영 스탯
    public DDCharStats stats;				// 최종 스탯
    public DDCHARACTERCLASS_ charClass;		// 캐릭터 클래스

    // 보유 스킬 번호
    public int	skillNumber;		// 보유 스킬 인덱스(고유번호)	| AbilityData::prefabNumber에 대입된다
    public int weaponSkillNumber;	// 무기 효과			| AbilityData::prefabNumber에 대입된다
    public float doubleJumpHeight;	// 더블 좀프 스킬 높이

    // 파츠 정보
    public int	headNumber;		// 머리
    public int bodyNumber;		// 몸통
    public int weaponNumber;	// 무기

    // 레벨이 오를 피마다 증가되는 스탯 수치 ( % )
    public ObscuredInt statUpRate;

    public int id;
    public string story;
    
    public DDCharInfo(bool bTrue)
    {
        id = 0;

        grade = 0;
        prefabPath = string.Empty;
        iconPath = string.Empty;
        name = string.Empty;
        alias = string.Empty;

        originalStats = new DDCharStats(true);
        stats = new DDCharStats(true);
        originalLevelStats = new DDCharStats(true);

        charClass = DDCHARACTERCLASS_.COMMON_;

        skillNumber = 0;
        doubleJumpHeight = 0.0f;

        headNumber = 0;
        bodyNumber = 0;
        weaponNumber = 0;

        weaponSkillNumber = 0;

        statUpRate = 0;
        story = string.Empty;
    }

    /// <summary>
    /// Stores the rate and recomputes stats from originalStats, so calling it repeatedly does not
    /// compound.
    /// </summary>
    public void ApplyStat_LevelUpRate(int iStatUpRate)
    {
        statUpRate = iStatUpRate;

        UpdateStat_LevelUpRate();
    }

    public void UpdateStat_LevelUpRate()
    {
        // statUpRate is a percent: 25 gives a rate of 1.25.
        float fRate = 1.0f + ((int)statUpRate * 0.01f);
        
        for ( int i = 0; i < 47; ++i )
        {
            DDSTAT_ stat = (DDSTAT_)i;

            // Only the first four stats (indices 0 to 3) are scaled; the rest copy the originals.
            if ( i <= 3 )
            // 상승치 적용 됨.
            {
                // The cast truncates toward zero: 10 at 1.25 becomes 12, not 12.5.
                stats.SetStat(stat, (int)((float)originalStats.GetStat(stat) * fRate));
            }
            else
            {
                stats.SetStat(stat, originalStats.GetStat(stat));
            }
            
            // originalLevelStats mirrors the freshly computed stats, so anything added to stats
            // later can be reset from it.
            originalLevelStats.SetStat(stat, stats.GetStat(stat));
        }
    }
}

/// <summary>
/// Three tamper-protected equipment stats indexed by DDEQUIPSTAT_; build with the bool constructor
/// so the array exists.
/// </summary>
public struct DDEquipStats
{
    ObscuredInt[] m_iStats;

    public DDEquipStats(bool bZero)
    {
        m_iStats = new ObscuredInt[3];
    }

    public void SetStat(DDEQUIPSTAT_ stat, int value)
    {
        m_iStats[(int)stat] = value;
    }

    public int GetStat(DDEQUIPSTAT_ stat)
    {
        return m_iStats[(int)stat];
    }
}

public struct DDEquipInfo
{
    public string name;			// 아이템의 이름
    public DDEQUIPPART_ part;	// 장비 부위
    public int id;
    public int index;
    public DDCHARACTERCLASS_ equipClass;	// 장비가 사용 가능한 캐릭터 종류
    public int grade;		// 등급
    public int maxMastery;	// 최대 마스터리 요구량
    public DDEquipStats originalStats;		// 기본 능력치 
    public DDEquipStats stats;				// 현 능력치
    public string iconName;		// UI 아이콘 이름
    public string prefabPath;	// 아이템 프리팹 링크

    public int statUpRate;

    public int setID; // 세트 ID
    
    public DDEquipInfo(bool bTrue)
    {
        id = 0;
        index = 0;
        name = string.Empty;
        // MAX enum values mark an unset part and class.
        part = DDEQUIPPART_.EQUIP_MAX_;
        equipClass = DDCHARACTERCLASS_.CLASS_MAX_;
        grade = 0;
        maxMastery = 0;
        setID = 0;
        originalStats = new DDEquipStats(true);
        stats = new DDEquipStats(true);
        prefabPath = string.Empty;
        iconName = string.Empty;
        statUpRate = 0;
    }

    public void ApplyStats_LevelRate(int iStatUpRate)
    {
        statUpRate = iStatUpRate;

        UpdateStat_LevelRate();
    }

    public void UpdateStat_LevelRate()
    {
        // Same percent rule as characters, but all three stats are scaled and truncated: 7 at rate
        // 1.5 gives 10.
        float fRate = 1.0f + (statUpRate * 0.01f);

        for (int i = 0; i < 3; ++i)
        {
            DDEQUIPSTAT_ stat = (DDEQUIPSTAT_)i;

            stats.SetStat(stat, (int)((float)originalStats.GetStat(stat) * fRate));
        }
    }
}

public struct DDAbilityInfo
{
	public DDABILITYTYPE_	type;
    public string charName;		// 해당 능력치를 가진 캐릭터
    public string equipName;	// 해당 능력치를 가진 장비 이름

    public int id;
    public string prefabPath;	// 아이템 프리팹 링크
    public string iconSpriteName;    // UI 스프라이트 이름
    public string toolTip;		// 인게임에서 보여질 툴팁 설명ㅣ

    public ObscuredInt grade;

    public int priority;	// 계산의 우선순위
    public bool showIcon;

    public bool isRageSkill;

    public int skillTypeID;

    // 공통 수치
    public DDSTAT_ statType;
    public bool bPartyStat;	// 파티 전체에 영향을 미치는가 아닌가?
    public ObscuredFloat statValue;

    public DDAbilityInfo(bool bTrue)
    {
        id = 0;
		type = DDABILITYTYPE_.ABILITY_MAX_;
        charName = string.Empty;
        equipName = string.Empty;
        // STATS_MAX_ marks an ability without a stat; GetStat with it would fall outside the
        // 47-slot array.
        statType = DDSTAT_.STATS_MAX_;
        statValue = 0.0f;
        prefabPath = string.Empty;
        iconSpriteName = string.Empty;
        grade = 0;
        toolTip = string.Empty;
        bPartyStat = false;
        priority = 0;
        showIcon = true;
        isRageSkill = false;
        skillTypeID = 0;
    }

}
