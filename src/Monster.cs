/*
 * Defines the game's monsters, barricades and two spawn triggers. Monsters take hits, flash, get
 * pulled, die and drop coins and mission items. Barricades damage the party or monsters on contact
 * and then break. The triggers spawn a spear or a rolling stone when a PC_TRIGGER collider enters
 * them. Monsters and barricades join a static list in PlaceObj and leave it when deactivated
 * (monsters also leave it on death), and the static nearest and range queries scan only those
 * lists. A hit goes through Hit, which randomizes and overrides the damage, calls the subclass's
 * _ProcessHit, then shows a color flash and floating text based on m_iActualDamage.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Holds four monster stats as ObscuredInt, indexed by casting DDMONSTERSTAT_ to int; values
/// convert to and from int implicitly. The array exists only after the bool constructor runs, so a
/// default MonsterStats has a null array and any Get, Set or Add on it throws, as does an enum
/// value of 4 or more.
/// </summary>
public struct MonsterStats
{
	private ObscuredInt[] m_iStats;

    /// <summary>
    /// Every call allocates a fresh four-slot array with all stats at zero. Copying the struct
    /// copies only the array reference, so copies share storage and see each other's changes.
    /// </summary>
    public MonsterStats(bool bZero)
	{
		m_iStats = new ObscuredInt[4];
	}

    public void SetStat(DDMONSTERSTAT_ stat, int value)
	{
		m_iStats[(int)stat] = value;
	}
    public int GetStat(DDMONSTERSTAT_ stat)
	{
		return m_iStats[(int)stat];
	}
    public void AddStat(DDMONSTERSTAT_ stat, int value)
	{
		// Reads the slot, adds and writes it back; for example Hp 100 with value -30 leaves 70.
		// int addition is unchecked by default, so overflow wraps.
		m_iStats[(int)stat] += value;
	}
}
/// <summary>
/// Per-type monster record that UpdateMonsterStats copies out of the parser's monsterInfoList;
/// originalStats and stats are separate MonsterStats, and ApplyStat writes only stats.
/// </summary>
public struct MonsterInfo
{
    public int id;
    public string name;

    public MonsterStats originalStats;
    public MonsterStats stats;
    public int level;
    public int rate;
    public string type;
    public string datatype;

    public string iconName;

    /// <summary>
    /// Builds an empty record with blank strings and two independent zeroed stat arrays, so it can
    /// be filled later without null checks.
    /// </summary>
    public MonsterInfo(bool bTrue)
    {
    	id = 0;
	    name = string.Empty;
	    iconName = string.Empty;
		
		originalStats = new MonsterStats( true );
	    stats = new MonsterStats( true );

	    level = 0;
	    rate = 0;
	    type = string.Empty;
	    datatype = string.Empty;
    }

	/// <summary>
	/// Reads base Hp and Attack for this record's datatype: the keys are datatype plus "_hp" and
	/// "_atk", mapped through getMonstDataStr to the key used in StageMonsterData. Only Hp and
	/// Attack are written; the other two slots keep what they held, and the writes land in the
	/// array shared by every copy of this struct.
	/// </summary>
	public void ApplyStat()
	{
		// 기초 능력치 설정
		string hp   = datatype + "_hp";
		int initialHp = Singleton<DDGameDataParser>.instance.StageMonsterData[Singleton<DDGameDataParser>.instance.getMonstDataStr(hp)];
		string attack = datatype + "_atk";
		int initialAttack = Singleton<DDGameDataParser>.instance.StageMonsterData[Singleton<DDGameDataParser>.instance.getMonstDataStr(attack)];

		stats.SetStat( DDMONSTERSTAT_.Hp, initialHp );
		stats.SetStat( DDMONSTERSTAT_.Attack, initialAttack );
	}
}
// base객체를 상속한 몬스터 제네릭 클래스
public abstract class Monster : DDObject
{
#region Variable
    // Static변수 -----------------

    private const float m_fPullTime = 0.5f; // 전투력 향상에 따른 Pull시간을 줄임
    /// <summary>
    /// Called by Hit once m_attData holds the final damage; Hit then reads m_iActualDamage, which
    /// only GetHitDamage writes in this class, to decide on flash and floating text.
    /// </summary>
    protected abstract void _ProcessHit();
    
    /// <summary>
    /// Every placed, living monster: PlaceObj adds it, and the death setter and _OnDeactive remove
    /// it. GetNearestMonster and GetRangeMonster scan only this list. List.Remove on an absent
    /// entry just returns false, so removing twice does nothing more.
    /// </summary>
    private static List<Monster> st_ActiveMonsterList = 
        new List<Monster>();
    /// <summary>
    /// Floating damage text colors: white for normal hits, pale yellow for critical ones.
    /// </summary>
    public static Color st_vDamageTextColor = new Color(1.0f,1.0f,1.0f,1.0f);
    public static Color st_vCritDamageTextColor = new Color(1.0f,1.0f,0.65f,1.0f);
    /// <summary>
    /// m_bBoss selects the boss level, boss gold rules and the boss coin cap; m_bBigMonster keeps
    /// coroutines and animation running through GameOver and Regame, and gives GetRangeMonster one
    /// extra unit of radius (1.5 instead of 0.5).
    /// </summary>
    public bool m_bBoss = false;
    public bool m_bBigMonster = false;

    // Public변수 -----------------

    private bool t_bDead = false;
    /// <summary>
    /// Whether this boss may drop gold; PlaceObj recomputes it only for bosses, so non-bosses keep
    /// the previous value, true by default.
    /// </summary>
    protected bool m_bBossGoldDrop = true;


    /// <summary>
    /// Setting true runs the death effects: integration points by m_type (Normal 10, Boss 50,
    /// RaidBoss 100, other types none), removal from the active list, 10 skill gauge for the active
    /// character when the last hit was a character attack allowed to add gauge, and
    /// DDGameManager.OnMonsterDeath. The setter does not compare against the old value, so each
    /// assignment of true repeats all of them; setting false only stores the flag.
    /// </summary>
    protected bool m_bDead
    {
        get
        {
            return t_bDead;
        }
        set
        {
            t_bDead = value;
            if (t_bDead)
            {
                if (m_type == "Normal")
                {
                    GameManager.getInstance().AddIntegration(10);
                }
                else if (m_type == "Boss")
                {
                    GameManager.getInstance().AddIntegration(50);
                }
                else if (m_type == "RaidBoss")
                {
                    GameManager.getInstance().AddIntegration(100);
                }
            	// Removal comes before OnMonsterDeath, so anything that call does already sees the
            	// active list without this monster.
            	st_ActiveMonsterList.Remove( this );
                
                if (DDPartySystem.system != null)
                {
                    // m_attData is the last hit stored by Hit, so the killing blow decides the
                    // bonus; barricade attacks have bCharacterAttack false from
                    // Baricate.InitObject and never add gauge.
                    if (m_attData.bCharacterAttack && m_attData.bAddSkillGage)
                    {
                        DDPartySystem.system.activeCharacter.AddSkillGage(10);
                    }
                }

                MonoSingleton<DDGameManager>.instance.OnMonsterDeath(this);
            }
        }
    }

    private bool m_Critical = false;
    public bool Critical
    {
        get { return m_Critical; }
        set { m_Critical = value; }
    }
    public string m_type;
    protected bool m_bGameOver = false;
    public AttackData m_attData;
    public bool m_bZombieMode = false;
    /// <summary>
    /// Generation counter for hit flashes: each _SetHitColor run takes the next value and stops
    /// once a newer run has raised it, so only the latest flash keeps writing the color.
    /// </summary>
    private int m_iSetHitColorCallCount;
    protected int m_iActualDamage;
    /// <summary>
    /// Coins dropped so far in this spawn, reset to 0 in PlaceObj and never allowed past
    /// m_iMaxDropCoin.
    /// </summary>
    protected int m_iDropCoinCount;
    /// <summary>
    /// Coin cap per spawn: non-bosses keep the initial 100, while PlaceObj loads the stage's
    /// maxBossGoldDrop for bosses.
    /// </summary>
    private int m_iMaxDropCoin = 100;
    // Protected변수 -----------------

    public MonsterInfo m_MonsterInfo;


    /// <summary>
    /// One material per SkinnedMeshRenderer child, collected in InitObject; SetMaterialColor needs
    /// it filled.
    /// </summary>
    private Material[] m_Material_Arr;

    /// <summary>
    /// Set after the first collect-item roll in this spawn, so _CheckDropMissionCollectItem rolls
    /// at most once per life; PlaceObj resets it.
    /// </summary>
    private bool m_bDropMissionItem;
#endregion
    //------------------------------------------------
    //------------------------------------------------
    public bool bossGoldDrop
    {
        get { return m_bBossGoldDrop; }
    }

    public static List<Monster> ActiveMonsterList
    {
        get { return st_ActiveMonsterList; }

    }
    public int hp
    {
    	get	{ return m_iCurrentHp; }
    }

    /// <summary>
    /// Current HP, set to the Hp stat in UpdateMonsterStats; the hp property converts it to int on
    /// read.
    /// </summary>
    public ObscuredInt m_iCurrentHp = 0;
    //----------------

    //------------------------------------------------
    public bool bGameOver
    {
        get
        {
            return m_bGameOver;
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void GameOver(bool bGameClear)
    {
    	// Dead monsters ignore game over. bGameClear picks the discouraged clip, otherwise the
    	// happy one; if the clip is missing the current animation keeps playing. Big monsters keep
    	// their coroutines (pulls, flashes) running, while others have all of them stopped.
    	if( m_bDead == true )
        {
            return;
        }
        string strAniName = bGameClear ? "Common_discouraged" : "Happy";
        AnimationClip gameOverClip = animation.GetClip(strAniName);
        if (gameOverClip != null)
        {
            animation.Stop();
            animation.CrossFade(strAniName, 0.5f);
        }
        if( !m_bBigMonster )
        {
            StopAllCoroutines();
        }
        m_bGameOver = true;
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void Regame()
    {
    	// Clears the game-over flag for living monsters and restarts the default animation only
    	// for non-big monsters, matching GameOver, which leaves big monsters' animation alone.
    	if( m_bDead == true )
        {
            return;
        }
        m_bGameOver = false;
        if( !m_bBigMonster )
        {
            animation.Play();
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    public bool IsDead()
    {
        return m_bDead;
    }
    //------------------------------------------------
    //------------------------------------------------
    public void SetDead(bool bDead)
    {
        // Goes through the m_bDead setter, so passing true runs the death effects. The tutorial
        // check runs for either value: if the tutorial manager exists and flags the last boss, any
        // SetDead call ends the tutorial and records two analytics events.
        m_bDead = bDead;

        if (MonoSingleton<TutorialManager>.isCreated
            && MonoSingleton<TutorialManager>.instance.m_bTutorialLastBoss)
        {
            MonoSingleton<TutorialManager>.instance.m_bTutorialFinalFlag = true;
            MonoSingleton<TutorialManager>.instance.EndTutorial();

            BehaviorStatisticsManager.GetInstance().AddEvent("完成教程", "完成教程");
            BehaviorStatisticsManager.GetInstance().TDOnEvent("引导");
        }
    }

    public bool isHitCharacterAttack
    {
        get { return m_attData.bCharacterAttack; }
    }
    //------------------------------------------------
    //------------------------------------------------
    public float GetHitKnockbackForceRate()
    {
        // Returns 1 minus the attack's extra knockback: fAddKnockbackForce 0.3 gives 0.7, and
        // values above 1 give a negative rate.
        float fKnockback = 1f;
        fKnockback -=  m_attData.fAddKnockbackForce;
        return fKnockback;
    }
    //------------------------------------------------
    //------------------------------------------------
    public bool IsHitMeleeAttack()
    {
        return m_attData.bMeleeAttack;
    }
    //------------------------------------------------
    //------------------------------------------------
    public bool IsHitCritical()
    {
        return m_attData.bCritical;
    }
    //------------------------------------------------
    //------------------------------------------------
    public abstract Transform GetHitEffectPoint();
    public abstract Vector3 floatingTextOffset
    {
        get;
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual int GetHitDamage()
    {
        // Takes the randomized damage from the last Hit, clamps negatives to 0 and stores it as
        // m_iActualDamage, which Hit and actualDamage then report.
        int iDamage = m_attData.iDamage;
        // 방어력 힘 체력 AC 다 잊고
        if (iDamage < 0)
        {
            iDamage = 0;
        }
        m_iActualDamage = iDamage;
        return iDamage;
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void SetBossProperty(int[] property)
    {
        // The base version only writes a log line and ignores property.
        CLogger.SpeakShort("Call SetBossProperty. - Empty Func");
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void OnViewChange()
    {
    }
    //------------------------------------------------
    //------------------------------------------------
    public int Hit(AttackData attData)
    {
        // A damage of 0 is replaced by the active character's MeleeAttack stat, which needs
        // DDPartySystem.system to be set.
        if (attData.iDamage == 0)
        {
            attData.iDamage = DDPartySystem.system.activeCharacter.m_CharacterInfo.stats.GetStat(DDSTAT_.MeleeAttack);
        }
        m_attData = attData;

		// Spreads damage by plus or minus m_fDamageRandomRange and truncates to int: damage 100
		// with range 0.1 picks a float in 90..110, so the result is 90 to 110, with 110 only when
		// Range returns its maximum.
		float fMinAttack = m_attData.iDamage * (1f - MonoSingleton<DDGame>.instance.m_fDamageRandomRange);
		float fMaxAttack = m_attData.iDamage * (1f + MonoSingleton<DDGame>.instance.m_fDamageRandomRange);
		m_attData.iDamage = (int)UnityEngine.Random.Range( fMinAttack, fMaxAttack );

        // The mode overrides apply in order and later ones win: one-shot sets 99999999,
        // only-critical forces the critical flag, monster-ultimate then sets 1 even in one-shot
        // mode, and zombie mode sets 0 over everything.
        if (MonoSingleton<DDGameManager>.instance.m_bOneShotMode)
        {
            m_attData.iDamage = 99999999;
        }

        if (MonoSingleton<DDGameManager>.instance.m_bOnlyCritical)
        {
            m_attData.bCritical = true;
        }

        if (MonoSingleton<DDGameManager>.instance.m_bMonsterUltimate)
        {
            m_attData.iDamage = 1;
        }

        if (m_bZombieMode)
        {
            m_attData.iDamage = 0;
        }
        _ProcessHit();
        // No flash or text when the final damage is 0, as in zombie mode. The material is set to
        // white before the flash starts; critical text is 1.5 times larger and passes 1 instead of
        // 0.65 as the last SetText argument.
        if( m_iActualDamage != 0 )
        {
            SetMaterialColor("_Color", Color.white);
            SetHitColor();
            UI_FloatingCombatText.GetFloatingCombatText().SetText(transform.position + floatingTextOffset, m_iActualDamage, m_attData.bCritical ? st_vCritDamageTextColor : st_vDamageTextColor, m_attData.bCritical ? Vector3.one * 1.5f : Vector3.one
                , m_attData.bCritical ? 1f : 0.65f);
        }
        return m_iActualDamage;
    }

    //------------------------------------------------

    public void SetHitColor()
    {
        // Coroutines cannot start on an inactive GameObject, so inactive monsters skip the flash.
        // Melee hits flash for 0.5 s and other hits for 0.2 s.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if( m_attData.bMeleeAttack )
        {
            StartCoroutine(_SetHitColor(0.5f, Color.red));
        }
        else
        {
            StartCoroutine(_SetHitColor(0.2f, Color.red));
        }
    }
	public IEnumerator _SetHitColor( float fTime, Color finalColor )
	{
        // Waits one frame, then fades the material from finalColor to white over fTime with fT
        // raised to 1.5. For example, with fTime 0.5, at 0.25 s fT is about 0.35, so the color is
        // still mostly red. A newer call raises the counter, and this loop then exits after its
        // current write.
        ++m_iSetHitColorCallCount;
        int iCount = m_iSetHitColorCallCount;
		yield return null;
		float fDTime = 0.0f;
		while( fDTime < fTime )
		{
			fDTime += Time.deltaTime;

			float fT = fDTime / fTime;
			fT = Mathf.Pow(fT, 1.5f);

			SetMaterialColor("_Color", Color.Lerp(finalColor, Color.white, fT));

            if (m_iSetHitColorCallCount != iCount)
            {
                break;
            }

			yield return null;
		}
	}
    //------------------------------------------------
    //------------------------------------------------
    public int actualDamage
    {
        get
        {
            return m_iActualDamage;
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void UpdateMonsterStats()
    {
		// Copies this type's MonsterInfo by m_MonsterType. Because MonsterStats keeps its values
		// in an array, the copy's stats share storage with the list entry, so ApplyStat below
		// writes into that entry too.
		m_MonsterInfo = Singleton<DDGameDataParser>.instance.monsterInfoList[(int)m_MonsterType];

        // In boss game mode a boss takes the game's boss level; every other case takes the
        // spawner's current spawn level.
        if (m_bBoss && MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.BOSS_)
        {
            m_MonsterInfo.level = MonoSingleton<DDGame>.instance.m_iBossLevel;
        }
        else
        {
            m_MonsterInfo.level = DDObjectSpawner.monsterSpawnLevel;
        }

		m_MonsterInfo.rate = 1;
		m_MonsterInfo.ApplyStat();

		// 최종 능력치 보정
        m_iCurrentHp = m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
		m_type = m_MonsterInfo.type;
    }
    //------------------------------------------------
    //------------------------------------------------
    public virtual void PullTarget(Vector3 vPos, Vector3 vDir)
    {
        // Pulling is skipped in the helical view and for objects inactive in the hierarchy, where
        // a coroutine could not start.
        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
        {
            return;
        }

        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        StartCoroutine(_PullTarget(vPos, vDir));
    }
    //------------------------------------------------
    //------------------------------------------------
    protected IEnumerator _PullTarget(Vector3 vPos, Vector3 vDir)
    {
        // Moves the monster over m_fPullTime (0.5 s) by the per-frame increase of fT = sqrt(t /
        // 0.5), clamped to 1. The increments add up to exactly 1 because the last iteration runs
        // with t at or past 0.5, and half the travel is done by 0.125 s. The direction is
        // recomputed each frame as 0.7 toward vPos plus 1.3 along vDir, times 1.5, so with a unit
        // vDir pointing at vPos the whole pull is 3 units.
        float fDTime = 0.0f;
        float fLastfT = 0.0f;

        do
        {
            fDTime += Time.deltaTime;
            float fT = fDTime / m_fPullTime;
            fT = Mathf.Pow(fT, 0.5f);
            fT = Mathf.Clamp01(fT);

            float fMove = fT - fLastfT;

            Vector3 vPullAmount = ((vPos - transform.position).normalized) * (float)0.7f;
            vPullAmount += vDir * (float)1.3f;
            vPullAmount *= 1.5f;
            transform.Translate(vPullAmount * fMove, Space.World);

            fLastfT = fT;
            yield return null;
        } while (fDTime < m_fPullTime);
    }
    //------------------------------------------------
    //------------------------------------------------
    public void SetMaterialColor(string strColorName, Color color)
    {
        // Does nothing on inactive objects; otherwise sets the named color on every material
        // gathered by InitObject, which must have run first or the array is null.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        for (int icounter = 0; icounter < m_Material_Arr.Length; ++icounter)
        {
        	m_Material_Arr[icounter].SetColor(strColorName, color);
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    public override void InitObject()
    {
		base.InitObject();
        // Renderer.material returns this renderer's own material instance, so color changes affect
        // only this monster and not others sharing the asset.
        SkinnedMeshRenderer[] smr_Arr = GetComponentsInChildren<SkinnedMeshRenderer>();
        m_Material_Arr = new Material[smr_Arr.Length];
        for (int icounter = 0; icounter < m_Material_Arr.Length; ++icounter)
        {
            m_Material_Arr[icounter] = smr_Arr[icounter].material;
        }
    }

public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
{
	// Order matters: the monster is marked alive and registered before UpdateMonsterStats sets
	// m_type and HP for this spawn, and the material goes back to white to clear any flash left
	// from a previous life. Assigning false to m_bDead runs none of the death effects.
	base.PlaceObj(refTransform, vOffset, deactiveMode);
    SetMaterialColor("_Color", Color.white);
	m_bZombieMode = false;

	m_bDead = false;
	st_ActiveMonsterList.Add( this );

	UpdateMonsterStats();
    m_bGameOver = false;

	// A boss drops gold only in stage mode when the mission type is Boss_ or the value 0.
	if( m_bBoss )
	{
        if ((MonoSingleton<DDGameManager>.instance.currentStageMissionType == DD_Stage_Mission_Type_.Boss_ 
                || ( int )MonoSingleton<DDGameManager>.instance.currentStageMissionType == 0)
                && MonoSingleton<DDGame>.instance.m_GameMode == DDGAMEMODE.STAGE_)
        {
            m_bBossGoldDrop = true;
        }
        else
        {
            m_bBossGoldDrop = false;
        }
	}

	// The coin budget restarts with each spawn; bosses take their cap from the current stage info.
	m_iDropCoinCount = 0;
	if( m_bBoss )
	{
		m_iMaxDropCoin = MonoSingleton<DDGameManager>.instance.currentStageViewInfo.maxBossGoldDrop;
	}

    m_bDropMissionItem = false;
}
    //------------------------------------------------

    protected int GetDropCoinCount(int iDamage)
    {
		// Turns damage into coins in proportion to max HP: with Hp 500, cap 100 and damage 50 the
		// share is 0.1, giving 10 coins. The result is trimmed so the running total never passes
		// m_iMaxDropCoin, floored at 0, and added to the total, so each call spends budget.
		float fDropRate = ( float )iDamage / ( float )m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Hp);
		int iCoin = Mathf.RoundToInt(fDropRate * m_iMaxDropCoin);
		if( iCoin + m_iDropCoinCount > m_iMaxDropCoin )
		{
			iCoin = m_iMaxDropCoin - m_iDropCoinCount;
		}

		if( iCoin < 0 )
		{
			iCoin = 0;
		}

		m_iDropCoinCount += iCoin;

		return iCoin;
    }

    //------------------------------------------------

    public bool AddDropOneCoin()
    {
		// Spends one coin of the budget if any is left; false means the cap is reached.
		if( m_iDropCoinCount >= m_iMaxDropCoin )
		{
			return false;
		}

		++m_iDropCoinCount;
		return true;
    }

    /// <summary>
    /// Largest number of coin pieces one drop may have before CalcurateDropCoinType stops breaking
    /// larger coins into smaller ones.
    /// </summary>
    public static int m_iMaxDropCoinByType = 5;
    /// <summary>
    /// Spawn offsets for dropped items: one unit up in forward, boss and side views, none in
    /// helical.
    /// </summary>
    private static Vector3 m_vCoinOffset = new Vector3(0f, 1f, 0f);
    private static Vector3 m_vHalfCoinOffset = new Vector3(0f, 0f, 0f);
    //------------------------------------------------
    public DropCoinByType GetDropCoinType()
    {
        // Calls GetHitDamage, which also rewrites m_iActualDamage, and spends budget through
        // GetDropCoinCount.
        return CalcurateDropCoinType( GetDropCoinCount(GetHitDamage()) );
    }
    //------------------------------------------------
    public DropCoinByType GetDropCoinTypeDead()
    {
    	// A damage of 10000 means that, whenever the Hp stat is at most 10000, the share covers
    	// the full remaining budget, so a dead monster drops everything left.
    	return CalcurateDropCoinType( GetDropCoinCount(10000) );
    }
    //------------------------------------------------
    public static DropCoinByType CalcurateDropCoinType(int iCoin)
    {
		// Splits a coin count greedily by the unit values in coinGetData, largest first. With
		// units pouch 100, gold 10, silver 5 and bronze 1, 37 coins become 3 gold, 1 silver and 2
		// bronze; those 6 pieces exceed 5, so they are returned as they are. Any remainder smaller
		// than one bronze unit is not represented, and a count of 0 returns all zeros.
		DropCoinByType coinTypeData = MonoSingleton<DDGameManager>.instance.coinGetData;
		DropCoinByType data;
		
		data = new DropCoinByType();
		if( iCoin == 0 )
		{
			return data;
		}

		data.pouch = iCoin / coinTypeData.pouch;	iCoin -= data.pouch * (coinTypeData.pouch);
		data.gold = iCoin / coinTypeData.gold;		iCoin -= data.gold * (coinTypeData.gold);
		data.silver = iCoin / coinTypeData.silver;	iCoin -= data.silver * (coinTypeData.silver);
		data.bronze = iCoin / coinTypeData.bronze;

		if( data.pouch + data.gold + data.silver + data.bronze > m_iMaxDropCoinByType )
		{
			return data;
		}

		// When the piece count is still within the limit, one pouch is broken into gold, silver
		// and bronze pieces, and the count is checked again.
		if( data.pouch != 0 )
		{
			int iGold				= (coinTypeData.pouch / (coinTypeData.gold));
			int iRestGold			= (coinTypeData.pouch % (iGold));
			int iSilver				= (iRestGold / coinTypeData.silver);
			int iRestSilver			= (iRestGold % coinTypeData.silver);
			int iBronze				= (iRestSilver / coinTypeData.bronze);

			data.pouch--;
			data.gold += iGold;
			data.silver += iSilver;
			data.bronze += iBronze;

			if( data.pouch + data.gold + data.silver + data.bronze > m_iMaxDropCoinByType )
			{
				return data;
			}
		}

		// Breaks one gold into silver and bronze; with gold 10 and silver 5 that is two silver and
		// no bronze.
		if( data.gold != 0 )
		{
			int iSilverByGold	= (coinTypeData.gold / (coinTypeData.silver));
			int iRestSilver		= (coinTypeData.gold % iSilverByGold);
			int iBronzeByGold	= (iRestSilver / coinTypeData.bronze);

			data.gold--;
			data.silver += iSilverByGold;
			data.bronze += iBronzeByGold;

			if( data.pouch + data.gold + data.silver + data.bronze > m_iMaxDropCoinByType )
			{
				return data;
			}
		}

		// Last step: one silver becomes silver divided by bronze bronze pieces, with no further
		// piece-count check.
		if( data.silver != 0 )
		{
			data.silver--;
			data.bronze += ( coinTypeData.silver / coinTypeData.bronze );
		}
		
		return data;
    }

    //------------------------------------------------
    protected bool _CheckDropMissionCollectItem()
    {
        // Rolls at most once per spawn, only for character melee hits, and only when the stage
        // allocates collect items to monsters. Random.Range(0, 100) with ints returns 0 to 99, so
        // collectDropRate 30 gives a 30 percent chance. The once-flag is set even when the roll
        // fails, and true means a roll was made, not that an item dropped.
        if (m_bDropMissionItem)
        {
            return false;
        }

		if (m_attData.bCharacterAttack == false
			|| m_attData.bMeleeAttack == false)
		{
			return false;
		}
		
		if (MonoSingleton<DDGameManager>.instance.currentStageViewInfo.collectAllocateType == DD_Collect_Allocate_Type_.Monster_)
		{
			int iRate = MonoSingleton<DDGameManager>.instance.currentStageViewInfo.collectDropRate;
			if (UnityEngine.Random.Range(0, 100) < iRate)
			{
                DDItem coinItem = DropItem(MonoSingleton<DDGameManager>.instance.currentCollectObjType);

                // The pet receives the dropped item reference, which DropItem returns as null
                // while the tutorial blocks drops.
                if (MonoSingleton<DDPlayer>.instance.m_Pet != null 
                        && MonoSingleton<DDGame>.instance.canUsePet)
                {
                    MonoSingleton<DDPlayer>.instance.m_Pet.OnMonsterKill_DropItem(coinItem);
                }
			}
            m_bDropMissionItem = true;
			return true;
		}

        return false;
    }

    //------------------------------------------------
    public DDItem DropItem(DDOBJECT_TYPE__ itemType)
    {
        // While a tutorial is running without monster item drops enabled, nothing drops; otherwise
        // the item drops at this monster's position, thrown harder for melee hits.
        if (MonoSingleton<TutorialManager>.isCreated &&
            MonoSingleton<TutorialManager>.instance.m_bTutorialMonsterItemDrop == false)
        {
            return null;
        }
        return DropItem(itemType, transform.position, m_attData.bMeleeAttack);
    }

    //------------------------------------------------
    public static DDItem DropItem(DDOBJECT_TYPE__ itemType, Vector3 vPos, bool bMeleeAttack)
    {
		DDItem resultItem = null;

        // OBJECT_MAX_ means no item. Each view mode uses its own dropper call, and modes not
        // listed return null. Melee hits and an active dash scale the throw; a melee hit during a
        // dash in forward view gives 1.25 × 1.5 = 1.875.
        if (itemType == DDOBJECT_TYPE__.OBJECT_MAX_)
        {
            return resultItem;   
        }
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
				resultItem =
					MonoSingleton<ItemDropper>.instance.DropItem_Bounce_ZPower(itemType, vPos + m_vCoinOffset, 0.7f, DDPartySystem.system.transform.position.y, (bMeleeAttack ? 1.25f : 1f) * ( DDPartySystem.system.activeCharacter.isActiveDash ? 1.5f : 1f ));
                break;
            case VIEWMODE__.SIDE_:
				// The third argument shrinks as the drop point rises above the side-view ground:
				// 1.0 at ground level, 0.8 one unit above it.
				resultItem =
                    MonoSingleton<ItemDropper>.instance.DropItem_Side(itemType, vPos + m_vCoinOffset, (0.8f - ((vPos.y - DDPartySystem.system.m_State_Side.m_fGroundHeight) * (0.2f))) + 0.2f, 1, DDPartySystem.system.m_State_Side.m_fGroundHeight, ( bMeleeAttack ? 1.315f : 1f ) * ( DDPartySystem.system.activeCharacter.isActiveDash ? 1.72f : 1f ));
                break;

            case VIEWMODE__.HELICAL_:
                resultItem = 
                    MonoSingleton<ItemDropper>.instance.DropItem_Drag(itemType, vPos + m_vHalfCoinOffset, 2.5f * ( DDPartySystem.system.activeCharacter.isActiveDash ? 1.15f : 1f ));

                break;
        }
		return resultItem;
	}
    //------------------------------------------------
    //------------------------------------------------
    protected override void _OnDeactive ()
    {
        // Deactivation also unregisters the monster, which covers monsters removed without dying.
        base._OnDeactive ();
        st_ActiveMonsterList.Remove( this );
    }
    //----------------
    //------------------------------------------------
    public static Monster GetNearestMonster( float fRange, Vector3 vPoint, float fMinDistance )
    {
		// Compares squared distances, so fRange 10 accepts monsters with fDistance below 100,
		// meaning closer than 10 units. The starting best of 100000 also excludes anything farther
		// than about 316 units. Dead monsters, monsters not at least fMinDistance ahead in z and,
		// in helical view, monsters outside the chase node's window are skipped.
		List<Monster> list = ActiveMonsterList;
		float fShortestDistance = 100000f;
		float fTargetDistance = fRange * fRange;

		Vector3 vHeroPos = vPoint;
		Monster monster = null;
        VIEWMODE__ currentViewMode = ViewModeManager.GetManager().GetCurrentViewMode();

        // In helical view the z reference is the active character's, and the minimum lead is
        // forced to 0.1 whatever the caller passed.
        if (currentViewMode  == VIEWMODE__.HELICAL_)
        {
            vHeroPos.z = DDPartySystem.system.activeCharacter.transform.position.z;
            fMinDistance = 0.1f;
        }

        Vector3 vchasePos = ChaseXZNode.GetChaseNode().transform.position;
		for( int icounter = 0; icounter < list.Count; ++icounter )
		{
            if (list[icounter].IsDead ())
            {
                continue;
            }
            
            Vector3 vMonsterPos = list[icounter].transform.position;

            if (vMonsterPos.z < vHeroPos.z + fMinDistance)
            {
                continue;
            }
            // 왼쪽 화면 밖에 있는 몬스터는 공격할 수 없다!
            if (currentViewMode == VIEWMODE__.HELICAL_
                    && (vchasePos.y + 5.5f < vMonsterPos.y || vchasePos.y + 0.3f > vMonsterPos.y || vchasePos.x > vMonsterPos.x))
            {
                continue;
            }


			Vector3 vdir = vMonsterPos - vHeroPos;
			float fDistance = vdir.sqrMagnitude;

			if( fTargetDistance > fDistance && fShortestDistance > fDistance )
			{
				fShortestDistance = fDistance;
				monster = list[icounter];
			}
		}
		return monster;
	}
    //----------------
    //------------------------------------------------
    public static Monster GetNearestMonster( float fRange, Vector3 vPoint )
    {
        // Uses a default minimum lead of 0.1 units in z.
        return GetNearestMonster(fRange, vPoint, 0.1f);
    }


    //------------------------------------------------

	static List<Monster> st_TempRangeList = new List<Monster>();
	/// <summary>
	/// Returns every active monster within fRange plus 0.5, or plus 1.5 for big monsters, boundary
	/// included; fRange 3 gives squared limits 12.25 and 20.25. There is no direction or death
	/// check here, since dead monsters leave the list in the death setter. The shared static list
	/// is cleared on each call and copied into a new array, so callers may keep the result.
	/// </summary>
	public static Monster[] GetRangeMonster(float fRange, Vector3 point)
	{
		//------------------------------------------------
		// 초기화
		//------------------------------------------------
		st_TempRangeList.Clear();

		//------------------------------------------------
		List<Monster> list = ActiveMonsterList;
		float fShortestDistance = (fRange + 0.5f) * (fRange + 0.5f); // 반지름계산법
        float fTargetBigDistance = (fRange + 1.5f) * (fRange + 1.5f); // 반지름계산법
		
		Vector3 vHeroPos = point;
		for( int icounter = 0; icounter < list.Count; ++icounter )
		{
			Vector3 vMonsterPos = list[icounter].transform.position;
			
			Vector3 vdir = vMonsterPos - vHeroPos;
			float fDistance = vdir.sqrMagnitude;

            float fTarget = list[icounter].m_bBigMonster? fTargetBigDistance : fShortestDistance;
            if (fTarget >= fDistance)
            {					
				st_TempRangeList.Add( list[icounter] );
			}
		}
		return st_TempRangeList.ToArray();
	}
}

//------------------------------------------------
public class Trigger_MonsterShoot : DDObject
{
    /// <summary>
    /// Selects the spear's anchor: CHASE_X_HERO_ places it at offset (0, 0, 25) from this trigger
    /// and TRIGGERPOS_ at that offset from the party, each turned 180 degrees about y.
    /// </summary>
    public RESPAWNTYPE_ m_SpawnType;

    void OnTriggerEnter(Collider refColl)
    {
        if( refColl.CompareTag( "PC_TRIGGER" ) )
        {
            switch( m_SpawnType )
            {
                case RESPAWNTYPE_.CHASE_X_HERO_:
                    DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ORC_SPEAR_, transform, new Vector3(0, 0, 25), DDPartySystem.FSM.GetCurrentStateFlag()).transform.Rotate( new Vector3( 0f, 180f, 0f ) );
                    break;
                case RESPAWNTYPE_.TRIGGERPOS_:
                    DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ORC_SPEAR_, DDPartySystem.system.transform, new Vector3(0, 0, 25), DDPartySystem.FSM.GetCurrentStateFlag()).transform.Rotate( new Vector3( 0f, 180f, 0f ) );
                    break;
            }
            // Deactivates after any PC_TRIGGER contact, so each placement fires at most once.
            _OnDeactive();
        }
    }
}

//------------------------------------------------
public class Trigger_RollingStone : DDObject
{
    /// <summary>
    /// Selects the stone's anchor: in helical view both types use _CreateHelicalRollingStone;
    /// otherwise CHASE_X_HERO_ places it at offset (0, 0, 25) from the party and TRIGGERPOS_ at
    /// that offset from this trigger.
    /// </summary>
    public RESPAWNTYPE_ m_SpawnType;

    void _CreateHelicalRollingStone()
    {
        // The helical stone uses a fixed offset from this trigger, copies the party's rotation and
        // then turns 180 degrees about y.
        DDObject obj = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ROLLINGSTONE_, transform, new Vector3(-5.147529f, 2.605487f, -4.150627f), DDPartySystem.FSM.GetCurrentStateFlag());
        obj.transform.rotation = DDPartySystem.system.transform.rotation;
        obj.transform.Rotate(new Vector3(0f, 1f, 0f), 180f);
    }

    // 플레이어에 의해 트리거 되는 이벤트는 모두 PC_Trigger태그 사용!!
    void OnTriggerEnter(Collider refColl)
    {
        if( refColl.CompareTag( "PC_TRIGGER" ) )
        {
            switch( m_SpawnType )
            {
                case RESPAWNTYPE_.CHASE_X_HERO_:
                    {
                        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
                        {
                            _CreateHelicalRollingStone();
                        }
                        else
                        {
                            DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ROLLINGSTONE_, DDPartySystem.system.transform, new Vector3(0, 0, 25), DDPartySystem.FSM.GetCurrentStateFlag());
                        }
                    }
                    break;
                case RESPAWNTYPE_.TRIGGERPOS_:
                    {
                        if (ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_)
                        {
                            _CreateHelicalRollingStone();
                        }
                        else
                        {
                            DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.ROLLINGSTONE_, transform, new Vector3(0, 0, 25), DDPartySystem.FSM.GetCurrentStateFlag());
                        }
                    }
                    break;
            }
            // Deactivates after any PC_TRIGGER contact, so each placement fires at most once.
            _OnDeactive();
        }
    }
}
// DDObject 를 베이스로한 클래스
public class Baricate : DDObject
{
    // Const 변수 -----------------

    private const int m_iDamage = 60;

	// Private변수 -----------------
	
	bool _bBaricateBreak = false;
	
    // Public변수 -----------------    
    // 기본 경계물 작동 요소

    public bool m_bIsSmall;
    /// <summary>
    /// Effect names that InitObject loads: the break effect and the small effect played on weak
    /// hits.
    /// </summary>
    public string m_BaricateBreakEffectName = "Ef_WoodHit2";
    public string m_BaricateBreakSmallEffectName = "Ef_WoodHit3";
    /// <summary>
    /// Attack sent to monsters that run into this barricade; InitObject makes it non-critical melee
    /// with no extra knockback and not a character attack, and its damage is filled in just before
    /// each hit.
    /// </summary>
    public AttackData m_AttackData;    
    // Protected변수 -----------------    
    // 기본 경계물 작동 요소

    protected int m_iFinalDamage;
    protected DDEffectCaller m_BreakEffect;
    DDEffectCaller m_BreakSmallEffect;
    
    //------------------------------------------------
    //------------------------------------------------
    // 사운드 설정
    public AudioClip m_BreakSnd;
    public AudioClip m_RangeAttackHitSnd;

    
    //------------------------------------------------
    //------------------------------------------------
    // Static변수 -----------------
    
    private static List<Baricate> st_BaricateList = new List<Baricate>();

    /// <summary>
    /// Overriding this to return true keeps GetNearestBaricate from choosing the barricade.
    /// </summary>
    public virtual bool bossBarcate
    {
        get { return false; }
    }

    /// <summary>
    /// True from the first _OnBreak until the next PlaceObj; OnTriggerEnter, Break and
    /// GetNearestBaricate skip broken barricades.
    /// </summary>
    public bool m_bBaricateBreak
    {
        get	{ return _bBaricateBreak;	}
        set	{ _bBaricateBreak = value; 	}
    }
    //------------------------------------------------
    //------------------------------------------------
    public static List<Baricate> activeBaricateList
    {
        get
        {
            return st_BaricateList;
        }
    }
    
	static List<Baricate> st_TempRangeBaricate = new List<Baricate>();
    /// <summary>
    /// Works like GetRangeMonster with only the 0.5 pad; broken barricades have already left
    /// st_BaricateList.
    /// </summary>
    public static Baricate[] GetRangeBaricate(float fRange, Vector3 point)
    {
		st_TempRangeBaricate.Clear();

		List<Baricate> list = st_BaricateList;
		float fShortestDistance = (fRange + 0.5f) * (fRange + 0.5f); // 반지름계산법
		
		Vector3 vHeroPos = point;
		for( int icounter = 0; icounter < list.Count; ++icounter )
		{
			Vector3 vMonsterPos = list[icounter].transform.position;
			
			Vector3 vdir = vMonsterPos - vHeroPos;
			float fDistance = vdir.sqrMagnitude;

            if (fShortestDistance >= fDistance)
            {					
				st_TempRangeBaricate.Add( list[icounter] );
			}
		}
		return st_TempRangeBaricate.ToArray();
    }

    //------------------------------------------------
    //------------------------------------------------
    public static Baricate GetNearestBaricate( float fRange, Transform point, float fMinDistance)
    {
		// Same rules as GetNearestMonster, but broken and boss barricades are skipped and the
		// reference point comes from a Transform.
		List<Baricate> list = st_BaricateList;
		float fShortestDistance = 100000f;
		float fTargetDistance = fRange * fRange;
		
        Vector3 vHeroPos = point.position;
		Baricate target = null;
        VIEWMODE__ currentViewMode = ViewModeManager.GetManager().GetCurrentViewMode();

        if (currentViewMode == VIEWMODE__.HELICAL_)
        {
            vHeroPos.z = DDPartySystem.system.activeCharacter.transform.position.z;
            fMinDistance = 0.1f;
        }

        Vector3 vchasePos = ChaseXZNode.GetChaseNode().transform.position;
		for( int icounter = 0; icounter < list.Count; ++icounter )
		{
            Vector3 vCurPos = list[icounter].transform.position;

            if (list[icounter].m_bBaricateBreak)
            {
                continue;
            }

            if (list[icounter].bossBarcate)
            {
                continue;
            }

            if (vCurPos.z < vHeroPos.z + fMinDistance)
            {
                continue;
            }

            // 왼쪽 화면 밖에 있는 몬스터는 공격할 수 없다!
            if (currentViewMode == VIEWMODE__.HELICAL_
                && (vchasePos.y + 5.5f < vCurPos.y
                    || vchasePos.y + 0.3f > vCurPos.y
                    || vchasePos.x > vCurPos.x))
            {
                continue;
            }

			Vector3 vPos = vCurPos - vHeroPos;
			float fDistance = vPos.sqrMagnitude;
			
			if( fTargetDistance > fDistance && fShortestDistance > fDistance )
			{
				fShortestDistance = fDistance;
				target = list[icounter];
			}
		}
		return target;
	}

	
    //------------------------------------------------
    //------------------------------------------------
    public virtual void OnTriggerEnter(Collider refColl)
    {
        // Only an unbroken barricade reacts. With a party collider, during a character change only
        // a fellow character counts; the player takes 10 percent of their Hp stat (Hp 500 gives
        // 50) unless whirlwinding, and the barricade always breaks.
        if(m_bBaricateBreak == false)
        {
            if(refColl.CompareTag("PC_TRIGGER"))
            {
                // Any PC_TRIGGER collider reaching here must carry a DDPlayerAttackCollider with a
                // target character.
                DDPlayerCharacter player = refColl.GetComponent<DDPlayerAttackCollider>().targetCharacter;
                if( (player.fellowCharacter == false) && DDPartySystem.system.bChangingCharacter )
                {
                    return;
                }
                m_iFinalDamage = (int)(player.m_CharacterInfo.stats.GetStat(DDSTAT_.Hp)*0.1);
                if (false == player.m_bActiveWhirlWind)
                {
                    player.Hitted(m_iFinalDamage);
                }
                
                _OnBreak();
            }
            //------------------------------------------------
            else if (refColl.gameObject.CompareTag("MONSTER_FORWARD"))
            {
                // A forward monster is damaged with m_iFinalDamage. A normal monster already hit
                // or dead breaks the barricade, one in any other state only triggers the weak-hit
                // effect, and any other monster type breaks it. The barricade reacts before
                // monster.Hit runs.
                m_AttackData.iDamage = m_iFinalDamage;
                Monster monster = refColl.gameObject.GetComponent<Monster>();
                Monster_Normal nor = monster as Monster_Normal;
                if (nor != null)
                {
                    if (nor.GetFSM().currentState != null
                        && ((nor.GetFSM().currentStateFlag == MONSTERFWDSTATE_.HITTED_) || (nor.GetFSM().currentStateFlag == MONSTERFWDSTATE_.DEAD_)))
                    {
                        _OnBreak();
                    }
                    else
                    {
                        _OnHit();
                    }
                }
                else
                {
                    _OnBreak();
                }
                monster.Hit(m_AttackData);
            }
            else if(refColl.gameObject.CompareTag("BOSS"))
            {
                // Bosses break it without being damaged.
                _OnBreak();
            }
        }
    }
#region AutoGeneratedFunction
#endregion

    //------------------------------------------------
    //------------------------------------------------
    private void _OnHit()
    {
        Hitted_WeakAttack();

		AnimationClip demageClip = animation.GetClip("BaricateHit");
		if( demageClip != null )
		{
			animation.Play("BaricateHit");
		}
    }
    //------------------------------------------------
    //------------------------------------------------
    public override void InitObject()
    {
		base.InitObject();
		
        // Both effect callers are created here, so _OnBreak and Hitted_WeakAttack need InitObject
        // to have run.
        m_BreakEffect = new DDEffectCaller();
        m_BreakEffect.InitEffectCaller(m_BaricateBreakEffectName, EFFECTCALLTYPE_.ROOT_, transform, false);
        
        
        m_BreakSmallEffect = new DDEffectCaller();
        m_BreakSmallEffect.InitEffectCaller(m_BaricateBreakSmallEffectName, EFFECTCALLTYPE_.ROOT_, transform, false);
        
        m_AttackData.bCritical = false;
        m_AttackData.bMeleeAttack = true;
        m_AttackData.fAddKnockbackForce = 0;
        m_AttackData.bCharacterAttack = false;
    }
    //------------------------------------------------
    protected virtual void OnDestroy()
    {
        // Unloads the effects only if InitObject created them.
        if (m_BreakEffect != null )
        {
            m_BreakEffect.UnloadEffect();
        }

        if (m_BreakSmallEffect != null)
        {
            m_BreakSmallEffect.UnloadEffect();
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    protected virtual void _OnBreak()
    {
        // The Break animation plays only when the clip exists. Removing the barricade from the
        // list hides it from range and nearest queries even before it is deactivated.
        if( animation != null && animation.GetClip("Break") != null )
        {
            animation.Play("Break");
        }
		m_BreakEffect.Play();
		m_bBaricateBreak = true;
        st_BaricateList.Remove( this );
        SoundListener.Play2D(m_BreakSnd);
    }
    //------------------------------------------------
    //------------------------------------------------
    public void Hitted_WeakAttack()
    {
        m_BreakSmallEffect.Play();

        SoundListener.Play2D(m_RangeAttackHitSnd);
    }
    //------------------------------------------------
    //------------------------------------------------
    public void Break()
    {
        // Guarded entry, so the break effect and sound play only once per placement.
        if( m_bBaricateBreak == false )
        {
            _OnBreak();
        }
    }
    //------------------------------------------------
    //------------------------------------------------
    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
		base.PlaceObj(refTransform, vOffset, deactiveMode);
        st_BaricateList.Add( this );

        if( animation != null )
        {
            Debug.Log(name);
        }
        m_bBaricateBreak = false;

        // Damage is 60 × (1 + spawnRate / 100), truncated to int, so spawnRate 50 gives 90.
        float fFinalDamage = m_iDamage * (1.0f + ((float)DDObjectSpawner.spawnRate * 0.01f));
        m_iFinalDamage = (int)fFinalDamage;
        
        // Paired with RemoveBaricate_FallTrigger in _OnDeactive, so each placement registers once
        // and unregisters once.
        DDObject.AddBaricate_FallTrigger(this.gameObject); // 영역밖 처리시 용
    }

    //------------------------------------------------
    //------------------------------------------------
    protected override void _OnDeactive()
    {
        base._OnDeactive();
        // Unregisters even if the barricade never broke, so deactivated barricades never stay in
        // the query list.
        st_BaricateList.Remove( this );
        DDObject.RemoveBaricate_FallTrigger(this.gameObject); // 영역밖 처리시 용
    }

}
