using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DDPlayerCharacter : MonoBehaviour, IPrisonable
{
    /// <summary>
    /// Events that can arm a passive stat. Attack, Critical, BeKill and Death are matched in this
    /// class, in Attack, CheckCritical, Hitted and Dead; each match rolls the rule's Probability
    /// and, on success, queues its Stat with AddPassiveStart.
    /// </summary>
    public enum PassiveStartType
    {
        NIL,
        InBattle,
        EndBattle,
        Speed,
        Critical,
        BigKill,
        Attack,
        Death,
        BeKill
    }

    /// <summary>
    /// One trigger rule from PassiveStartCondition: when an event of StartType happens, the rule
    /// queues Stat so that the next CheckPassive on that stat may fire.
    /// </summary>
    public class PassiveStartClass
    {
        public DDSTAT_ Stat;

        public PassiveStartType StartType;

        /// <summary>
        /// Percent chance compared with Random.Range(0, 100), which yields 0 to 99, using &gt;=; so
        /// 0 still fires one roll in 100, 30 fires on 31 of 100 values, and 99 or more always
        /// fires.
        /// </summary>
        public int Probability;
    }

    /// <summary>
    /// Side in PVP mode; OnTriggerEnterPVP only damages a fighter whose team differs from the
    /// attacker's.
    /// </summary>
    public enum PVPTeam
    {
        Player,
        Enemy
    }

    /// <summary>
    /// Cached by the transform property on first read so later reads skip the component lookup.
    /// </summary>
    private Transform mTransform;

    private Animation mAnimation;

    public uint m_iCharID;

    /// <summary>
    /// Level and experience fields use the CodeStage ObscuredInt type, which converts implicitly to
    /// and from int, so the arithmetic and comparisons below read like plain ints.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iLevel = 0;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iExp = 0;

    /// <summary>
    /// Cumulative experience at which the current level ends; together with m_iLastReqExp, where it
    /// starts, it bounds the progress fraction in GetExpValue. Both are filled by
    /// ApplyStat_LevelRate from the data parser for the current grade and level.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iRequireExp = 0;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iLastReqExp = 0;

    public IEquip[] IEquipList = new IEquip[4];

    /// <summary>
    /// Holds the base stats read by GetStat in both stat rebuilds; ApplyStat_LevelRate scales them
    /// for the current level before a rebuild.
    /// </summary>
    public DDCharInfo m_CharacterInfo = new DDCharInfo(true);

    public bool IsLoadBigKill = false;

    /// <summary>
    /// Main ability of the character; when set, UpdateStats_OnlyCharacter lets it add its stats to
    /// the buff table.
    /// </summary>
    public DDAbility m_Skill = null;

    /// <summary>
    /// Weapon skill that UseWeaponSkill fires; while its activateSkill is true, gauge gain is
    /// blocked and the mission-complete pose is skipped, and Dead, EndGame and EndItemEffect stop
    /// it.
    /// </summary>
    public Ability_WeaponSkill m_SpecifyWeaponSkill = null;

    public int PassiveSkill1 = 0;
    public int PassiveSkill2 = 0;
    public int PassiveSkill3 = 0;

    /// <summary>
    /// Set only by Purchase; nothing in this class clears it.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bPurchased;

    private bool m_bFriendCharacter;

    /// <summary>
    /// Per pick slot (0 to 3), the 1-based step of the class skill chosen there, or 0 when the slot
    /// is empty; written by ActiveClassSkill.
    /// </summary>
    [NonSerialized]
    public int[] m_iActiveClassSkillNumber = new int[4];

    /// <summary>
    /// All class skills, indexed by step minus one; GetClassSkillStep and GetClassSkill convert
    /// between the two, and every entry must be non-null for the step search.
    /// </summary>
    [NonSerialized]
    public DDAbility[] m_ClassSkillList = new DDAbility[12];

    /// <summary>
    /// Abilities currently picked into the four slots; each is registered in m_AbilityManager
    /// through SetSkill and added to the stat rebuild, and empty slots are skipped there.
    /// </summary>
    [NonSerialized]
    public DDAbility[] m_ActiveClassSkill = new DDAbility[4];

    /// <summary>
    /// Passive abilities whose stats go into the rebuild; null entries are skipped.
    /// </summary>
    [NonSerialized]
    public List<DDAbility> PassiveSkill = new List<DDAbility>();

    [NonSerialized]
    public int m_iClassSkillStep;

    /// <summary>
    /// Final stat per DDSTAT_ index, rebuilt by UpdateStats_OnlyCharacter and topped up with party
    /// buffs by UpdateStats; GetFinalStat reads it. The loops here hard-code 47 entries, matching
    /// these array sizes.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] m_iFinalStats = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[47];

    /// <summary>
    /// Sum of buffs that equipment and abilities add through AddBuffStat during a rebuild;
    /// EmptyBuffStat zeroes it first. For the percentage stats it is a percent of the base, for the
    /// flat stats an amount added.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] m_iBuffStats = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[47];

    /// <summary>
    /// Magnitude of each passive stat. Its meaning depends on the reader: vampiric, harmreduction
    /// and replyenergy use it as a factor, createshield and createspeed as an interval in
    /// milliseconds, ToBesta reads slot 23 as milliseconds, and slot 30 is a flat bonus whose
    /// target PassiveCategoryData[30] picks.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] PassiveStatData = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[47];

    /// <summary>
    /// Only slot 30 is read here: "atk", "crit" or "hp" picks which stat GetFinalStat adds
    /// PassiveStatData[30] to.
    /// </summary>
    public string[] PassiveCategoryData = new string[47];

    /// <summary>
    /// Queue of stats armed by trigger events, one entry per trigger; duplicates are kept, and each
    /// match in CheckPassive removes one entry whether or not the roll then succeeds.
    /// </summary>
    private List<DDSTAT_> PassiveStart = new List<DDSTAT_>();

    /// <summary>
    /// Per-stat flag that lets CheckPassive roll without a queued trigger, keeping that passive
    /// armed while uses remain.
    /// </summary>
    public bool[] PassiveToStart = new bool[47];

    /// <summary>
    /// Trigger rules scanned by Attack, CheckCritical, Hitted and Dead; cleared by
    /// InitAllPassiveData.
    /// </summary>
    public List<PassiveStartClass> PassiveStartCondition = new List<PassiveStartClass>();

    /// <summary>
    /// Percent chance per stat, compared with a roll of 0 to 99 in CheckPassive.
    /// </summary>
    public float[] PassiveProbability = new float[47];

    /// <summary>
    /// Number of times each passive may fire per battle; InitBattlePlayerData copies it into
    /// nowPassiveNum.
    /// </summary>
    public int[] PassiveSum = new int[47];

    /// <summary>
    /// Uses left this battle; each successful CheckPassive spends one, and at 0 neither
    /// AddPassiveStart nor CheckPassive does anything for that stat.
    /// </summary>
    public int[] nowPassiveNum = new int[47];

    /// <summary>
    /// Filled by UpdateGameResult so the result screen can show the old and new level and
    /// experience fractions.
    /// </summary>
    private UILevelUpData m_LevelUpData = new UILevelUpData();

    private float m_fRangeFireRate = 1f;

    /// <summary>
    /// Current HP; OnGameStart, ReGame and InitFellowCharacter refill it from the final Hp stat,
    /// while InitHP uses the unbuffed base stat.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iCurrentHp = 0;

    /// <summary>
    /// Set by Dead and by PVP defeat, cleared by OnGameStart, ReGame and InitFellowCharacter;
    /// blocks weapon skill use, healing, vampiric recovery, further hits and PVP movement.
    /// </summary>
    private bool m_bDead;

    /// <summary>
    /// Set by OnGameStart; while true, Update runs PassiveSkillUpdate each frame. Nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool isStartGame;

    /// <summary>
    /// True while the speeddead passive's last dash runs in place of death; Hitted ignores damage
    /// and Dead returns early until SpeedEndToDead clears it and kills the character.
    /// </summary>
    public bool m_isDeadSpeed;

    public bool reduceHpFlag = false;

    public DDCHARACTERCLASS_ m_Class;

    public DDAbilityContainer m_AbilContainer;

    public Collider m_ItemTrigger;

    public AudioClip m_LandingSnd;

    public AudioClip m_JumpSnd;

    public Transform m_AttackEffectPoint;

    public Transform m_MuzzleEffectPoint;

    public AudioClip m_CriticalSnd;

    public AudioClip m_HittedSnd;

    public DDCharEquipSystem m_EquipSystem = new DDCharEquipSystem();

    private string m_strFatalMessageEffName = "Ef_Fatal";

    private DDEffectCaller m_FatalMessageEff = new DDEffectCaller();

    private DDEffectCaller m_CriticalEffCaller = new DDEffectCaller();

    private string m_strCritMessageEffName = "Ef_Critical";

    private DDEffectCaller m_CriticalMessageEff = new DDEffectCaller();

    private string m_strCriticalEffName = "Ef_CritHit";

    private DDEffectCaller m_HitEffCaller = new DDEffectCaller();

    /// <summary>
    /// Effect handed in by the caller of StartWhirlWind; EndWhirlWind stops it but does not unload
    /// it.
    /// </summary>
    private DDEffectCaller m_WhirlWindEffCaller;

    public string m_strUltiEffName = "Ef_Unbeatable";

    private DDEffectCaller m_UltiEffCaller = new DDEffectCaller();

    public string m_strChargeEffName = "Ef_Unbeatable2";

    private DDEffectCaller m_ChargeEffCaller = new DDEffectCaller();

    private AbilityManager m_AbilityManager = new AbilityManager();

    public string m_strMagnetEff = "Ef_Magnet";

    public string m_strSideMagnetEff = "Ef_Magnet1";

    private DDEffectCaller m_MagnetEffCaller = new DDEffectCaller();

    private DDEffectCaller m_SideMagnetEffCaller = new DDEffectCaller();

    public string m_strWingEff = "Ef_Wing";

    public Transform m_WingPivot;

    private DDEffectCaller m_WingEffCaller = new DDEffectCaller();

    public string m_strSuperArmorEffName = "Ef_SuperArmor";

    private DDEffectCaller m_SuperArmorEffCaller = new DDEffectCaller();

    public string m_strSmashEffName = "Ef_PowerHit";

    private DDEffectCaller m_SmashEffCaller = new DDEffectCaller();

    /// <summary>
    /// Seconds accumulated toward the next free shield and the next free dash in
    /// PassiveSkillUpdate; each resets to 0 when its item fires.
    /// </summary>
    private float createshieldtime = 0;
    private float speedpotiontime = 0;

    /// <summary>
    /// Crit-or-damage mode from SetCritOrDamage: on a swing with no rolled critical, with chance
    /// m_fCritOrDamageRate the hit becomes critical, otherwise the character loses
    /// m_fCOD_DamageRate of its current HP.
    /// </summary>
    private bool m_bCritOrDamage;

    private bool m_bAttackAble = true;

    /// <summary>
    /// Melee swings resolved since OnGameStart; Attack counts only swings that pass its early
    /// checks.
    /// </summary>
    private int m_iMeleeAttackCount;

    /// <summary>
    /// One-shot extra damage as a fraction of melee attack; the next Attack adds it and resets it
    /// to 0.
    /// </summary>
    private float m_fAddDamagePercentage;

    /// <summary>
    /// Ability to notify when the next smash lands; Attack calls its OnAbilityUse once and drops
    /// it.
    /// </summary>
    private DDAbility m_SmashAbility;

    /// <summary>
    /// Accumulates every SetAddCritical call; exposed as addCriticalPercetage and not reset by
    /// OnGameStart.
    /// </summary>
    private float m_fAddCritical;

    private float m_fAddRangeCritical;

    private float m_fCritOrDamageRate = 0.5f;

    private float m_fCOD_DamageRate = 0.12f;

    public Transform m_MissionEndActPivot;

    /// <summary>
    /// Damage multiplier for the next melee hit, where 1 means no smash. SetSmashDamage raises it,
    /// Attack applies it once and resets it to 1, and readySmashAttack is true while it is above 1.
    /// </summary>
    private float m_fIncreaseDamagePercentage = 1f;

    /// <summary>
    /// Seconds for the mission-complete slide into the pose pivot, and for the slide back out in
    /// _EndHoldPosition.
    /// </summary>
    private float m_fBeginHoldDuration = 0.3f;

    private float m_fEndHoldDuration = 0.22f;

    /// <summary>
    /// Parent of the character before the mission-complete pose, restored by _EndHoldPosition;
    /// m_trCharacterHoldPivot is the party's pivot the character is moved under meanwhile.
    /// </summary>
    private Transform m_CharacterParentTransform;

    private Transform m_trCharacterHoldPivot;

    public GameObject m_ShadowPivot;

    /// <summary>
    /// Length of the current invulnerability window; a negative value set by StartUltimate means
    /// the window lasts until EndUltimate.
    /// </summary>
    private float m_fUltimateMaxTime = 2f;

    private float m_fUltimateTime;

    private bool m_bUltimate;

    /// <summary>
    /// Local position where floating recovery text is placed.
    /// </summary>
    private Vector3 m_vHpPivot = new Vector3(-5164.364f, -267.4184f, 0f);

    private Color m_HpTextColor = new Color(0f, 1f, 0f);

    private DDEffectCaller m_HpUpEffectCaller = new DDEffectCaller();

    public Transform m_ItemIconPivot;

    public string m_strMagnetIconEffName = "Ef_magneticon";

    private DDEffectCaller m_MagnetIconEffCaller = new DDEffectCaller();

    public string m_strHealIconEffName = "Ef_healthpotionicon";

    private DDEffectCaller m_HealIconEffCaller = new DDEffectCaller();

    public string m_strShieldIconEffName = "Ef_sheildicon";

    private DDEffectCaller m_ShieldIconEffCaller = new DDEffectCaller();

    public Transform m_ShieldEfMR;

    public string m_strDashIconEffName = "Ef_dashpotionicon";

    private DDEffectCaller m_DashIconEffCaller = new DDEffectCaller();

    private AudioClip m_ShieldEndSnd;

    /// <summary>
    /// Whichever magnet effect, forward or side, is playing now, so it can be stopped without
    /// knowing the view mode.
    /// </summary>
    private DDEffectCaller m_PlayMagnetEff;

    /// <summary>
    /// True while the magnet item runs; GetMagnetRange quadruples the range meanwhile.
    /// </summary>
    private bool m_bMagnetItemActivate;

    public bool m_bSpeedEffect;

    /// <summary>
    /// Speed factor and recovery time handed to the view states' SpeedDown when a hit slows the
    /// character.
    /// </summary>
    public float m_fSlowSpeed = 0.2f;

    public float m_fSlowReturnTime = 2f;

    /// <summary>
    /// Number of dashes still running; overlapping UseSpeedItem calls stack, and the final dash end
    /// events fire only when it drops back to 0.
    /// </summary>
    private int m_iDashStack;

    private bool m_bOnDash;

    /// <summary>
    /// Generation counters: each new slow or damp coroutine increments its counter, and an older
    /// run sees a changed value and leaves the state to the newer one.
    /// </summary>
    private int m_iSlowFellowNumber;

    private int m_iReduceFellowDampNumber;

    /// <summary>
    /// One-shot dodge armed by SetDodge; the next hit that gets past shield and invulnerability is
    /// ignored and clears it.
    /// </summary>
    private bool m_bDodgeReady;

    private DDAbility m_DodgeAbility;

    /// <summary>
    /// While true, Hitted ignores damage like m_bUltimate but without a timer; set through
    /// forceUltimate and cleared by InitPlayer, OnGameStart and ReGame.
    /// </summary>
    private bool m_bForceUltimate;

    /// <summary>
    /// Multiplier on a companion's follow speed, swept from 1 to 0 and back to 1 by
    /// _ReduceFellowDamp after each of its attacks.
    /// </summary>
    private float m_fDampRate = 1f;

    private Vector3 m_vFloatingTextOffset = new Vector3(0f, 0.5f, 0f);

    private Color m_vHitTextColor = new Color(1f, 0f, 0f);

    private Vector3 m_vHitScale = new Vector3(1.5f, 1.5f, 1.5f);

    private DDEffectCaller m_LearEffectCaller = new DDEffectCaller();

    private Vector3 m_vLeafEffOffset = new Vector3(0f, 0.5f, 0f);

    public AudioClip m_DeadSnd;

    public GameObject m_BridgeDownParachute;

    /// <summary>
    /// ChasePosition on the parachute object, supplying the target position for the leaf effect and
    /// the z offset for bridge direction.
    /// </summary>
    private ChasePosition m_ParachuteNode;

    /// <summary>
    /// Whirlwind lengths in seconds; UpdateWhirlWind treats a run whose total equals
    /// m_fDashWhirlWindTime as a dash run and ends it with the end attack.
    /// </summary>
    private float m_fDashWhirlWindTime = 1f;

    private float m_fSmallWhirlWindTime = 0.3f;

    /// <summary>
    /// True during a whirlwind spin; Update advances it, and Hitted, Dead, ReGame, EndGame and
    /// OnChangeCharacter end it.
    /// </summary>
    [NonSerialized]
    public bool m_bActiveWhirlWind;

    private float m_fWWDeltaTime;

    private float m_fWhirlWindTime;

    public DDPlayerAttackCollider m_WhirlWindTrigger;

    /// <summary>
    /// Callback run once when a dash whirlwind ends on time; EndWhirlWind clears it on every call.
    /// </summary>
    private EventDelegate.Callback m_WhirlWindEndEvent;

    /// <summary>
    /// When true, a dash whirlwind that ends on time also triggers the party's tag attack collider.
    /// </summary>
    private bool m_bWhirlWindUseEndAttack;

    /// <summary>
    /// Skill gauge; AddSkillGage fills it up to m_iMaxGage and sets m_bUseSkillGage on overflow,
    /// and UseWeaponSkill and SkilGageReset empty it.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iSkillGage = 0;

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iMaxGage = 100;

    private bool m_bUseSkillGage;

    /// <summary>
    /// Companion data and mode flag set by SetFellow; many methods return early or skip party-wide
    /// events and UI when m_bFellow is true.
    /// </summary>
    private FellowData m_FellowData;

    private bool m_bFellow;

    public DDPlayerAttackCollider m_AttackCollider;

    public UILabel m_FellowNameLabel;

    public UITexture m_FellowIconSpr;

    public UIPanel m_FellowDataPanel;

    private Vector3 m_vFellowDataOffset = new Vector3(0f, 1f, 0f);

    /// <summary>
    /// Companion follow speed sways: m_fDampSwingTime runs between 0 and m_fDampSwing, a random 0.7
    /// to 1.5 picked on join, and m_bDampSwingAdd says which way it runs.
    /// </summary>
    private float m_fDampSwingTime;

    private Transform m_FellowChasingTransform;

    /// <summary>
    /// A waiting companion is deactivated once the party is more than 5 units past it along z.
    /// </summary>
    private float m_fFellowDisableDistance = -5f;

    private bool m_bDampSwingAdd = true;

    /// <summary>
    /// Whether a companion moves and can attack or be hit; cleared while it is stopped by a hit.
    /// </summary>
    private bool m_bFellow_Action;

    private float m_fDampSwing;

    private Vector3 m_vFellowDataActionOffset = new Vector3(0f, 0.2f, 0f);

    /// <summary>
    /// Escape jump state: m_vSpeed starts at m_vForwardStartSpeed and loses m_fGravity per second
    /// in y until the companion lands at m_fGroundHeight.
    /// </summary>
    private bool m_bEscapeMove;

    private Vector3 m_vSpeed;

    private float m_fGravity = 30f;

    private Vector3 m_vForwardStartSpeed = new Vector3(0f, 12f, 12f);

    private float m_fGroundHeight;

    private Vector3 m_vPos;

    /// <summary>
    /// True after landing while the companion waits to join; drives the distance check in
    /// _UpdateFellowCharacter.
    /// </summary>
    private bool m_bCheckJoinFellow;

    public PVPTeam pvpTeam;

    /// <summary>
    /// PVP data: m_PVPCharacterMeta supplies finalAtt, m_PVPPivot is the point the fighter lerps
    /// toward, and mbPVPChasing turns that chase off.
    /// </summary>
    private PVPCharacterMeta m_PVPCharacterMeta;

    private bool m_bPVPMode;

    private bool mbPVPChasing = true;

    private Transform m_PVPPivot;

    /// <summary>
    /// Indexed by the int value of the forward animation enum in PlayMoveAnimation, so only values
    /// 0 to 2 map to a clip name.
    /// </summary>
    private string[] m_strFowardAniArr = new string[3] { "Foward_Run", "Foward_Left", "Foward_Right" };

    /// <summary>
    /// Returns the party's active character, which may be a different instance from the one this is
    /// called on.
    /// </summary>
    public static DDPlayerCharacter GetPlayer()
    {
        return DDPartySystem.system.activeCharacter;
    }

    /// <summary>
    /// Hides Component.transform with a cached lookup; code in this class reading transform uses
    /// the cache.
    /// </summary>
    public Transform transform
    {
        get
        {
            if (this.mTransform == null)
            {
                this.mTransform = base.gameObject.transform;
            }
            return this.mTransform;
        }
    }

    /// <summary>
    /// Legacy Animation component, cached on first read; all clip playback below goes through it.
    /// </summary>
    public new Animation animation
    {
        get
        {
            if (this.mAnimation == null)
            {
                this.mAnimation = base.gameObject.animation;
            }
            return this.mAnimation;
        }
    }

    /// <summary>
    /// Returns the shared SoundListener's AudioSource, not a component on this object.
    /// </summary>
    public new AudioSource audio
    {
        get
        {
            return MonoSingleton<SoundListener>.instance.audio;
        }
    }

    public bool friendCharacter
    {
        get
        {
            return this.m_bFriendCharacter;
        }
        set
        {
            this.m_bFriendCharacter = value;
        }
    }

    public void Purchase()
    {
        this.m_bPurchased = true;
    }

    public bool isPurchased
    {
        get
        {
            return this.m_bPurchased;
        }
    }

    /// <summary>
    /// Linear search for a skill id, returning its 1-based step: a match at index 2 returns 3, and
    /// no match returns 0.
    /// </summary>
    public int GetClassSkillStep(int iSkillID)
    {
        for (int i = 0; i < this.m_ClassSkillList.Length; i++)
        {
            if (this.m_ClassSkillList[i].m_AbilityInfo.id == iSkillID)
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Inverse of GetClassSkillStep; a step of 0 indexes -1 and throws.
    /// </summary>
    public DDAbility GetClassSkill(int iStep)
    {
        return this.m_ClassSkillList[iStep - 1];
    }

    /// <summary>
    /// Swaps the class skill in pick slot iPickStep: the old one is removed from the ability
    /// manager and stats rebuilt, then step iStep, if not 0, is added and stats rebuilt again.
    /// Passing 0 just empties the slot.
    /// </summary>
    public void ActiveClassSkill(int iStep, int iPickStep)
    {
        this.m_iActiveClassSkillNumber[iPickStep] = iStep;
        if (this.m_ActiveClassSkill[iPickStep] != null)
        {
            this.m_AbilityManager.RemoveAbility(this.m_ActiveClassSkill[iPickStep]);
            this.m_ActiveClassSkill[iPickStep] = null;
            this.OnRemoveSkill();
        }
        if (iStep != 0)
        {
            this.m_ActiveClassSkill[iPickStep] = this.m_ClassSkillList[iStep - 1];
            this.SetSkill(this.m_ActiveClassSkill[iPickStep]);
        }
    }

    public void OnRemoveSkill()
    {
        this.UpdateStats_OnlyCharacter();
    }

    /// <summary>
    /// A null skill is ignored; otherwise the ability is registered and all stats are rebuilt so
    /// its buffs take effect at once.
    /// </summary>
    public void SetSkill(DDAbility skill)
    {
        if (skill == null)
        {
            return;
        }
        this.m_AbilityManager.AddAbility(skill);
        this.UpdateStats_OnlyCharacter();
    }

    /// <summary>
    /// Unregisters the ability without a stat rebuild; its buffs stay in m_iFinalStats until
    /// UpdateStats_OnlyCharacter runs again.
    /// </summary>
    public void RemoveSkill(DDAbility skill)
    {
        this.m_AbilityManager.RemoveAbility(skill);
    }

    /// <summary>
    /// Refills each passive's uses for a new battle from PassiveSum.
    /// </summary>
    public void InitBattlePlayerData()
    {
        for (int i = 0; i < PassiveSum.Length; i++)
        {
            this.nowPassiveNum[i] = this.PassiveSum[i];
        }
    }

    /// <summary>
    /// Resets every passive table and queue but not PassiveSum, so the refill at the start still
    /// uses the current counts.
    /// </summary>
    public void InitAllPassiveData()
    {
        InitBattlePlayerData();
        this.PassiveStart.Clear();
        this.PassiveStartCondition.Clear();
        for (int i = 0; i < this.PassiveStatData.Length; i++)
        {
            this.PassiveStatData[i] = 0f;
        }
        for (int i = 0; i < this.PassiveCategoryData.Length; i++)
        {
            this.PassiveCategoryData[i] = string.Empty;
        }
        for (int i = 0; i < this.PassiveToStart.Length; i++)
        {
            this.PassiveToStart[i] = false;
        }
        for (int i = 0; i < this.PassiveProbability.Length; i++)
        {
            this.PassiveProbability[i] = 0f;
        }
    }

    /// <summary>
    /// Queues a trigger for a stat with uses left; with none left the trigger is dropped.
    /// </summary>
    public void AddPassiveStart(DDSTAT_ data)
    {
        if (this.nowPassiveNum[(int)data] <= 0)
        {
            return;
        }
        this.PassiveStart.Add(data);
    }

    /// <summary>
    /// Rolls a passive: it needs uses left and either a queued trigger, which is taken off the
    /// queue, or the always-armed flag. With PassiveProbability 30, a roll of 0 to 99 fires on 0
    /// through 30 and spends one use; a failed roll still consumes the queued trigger.
    /// </summary>
    public bool CheckPassive(DDSTAT_ stat)
    {
        if (this.nowPassiveNum[(int)stat] <= 0)
        {
            return false;
        }

        bool activeOnStart = false;

        for (int iChild = 0; iChild < PassiveStart.Count; iChild++)
        {
            DDSTAT_ pStat = PassiveStart[iChild];

            if (pStat == stat)
            {
                activeOnStart = true;
                PassiveStart.RemoveAt(iChild);
                break;
            }
        }

        if (activeOnStart || this.PassiveToStart[(int)stat])
        {
            float fProbability = PassiveProbability[(int)stat];
            int randomInt = UnityEngine.Random.Range(0, 100);
            if ((float)fProbability >= (float)randomInt)
            {
                this.nowPassiveNum[(int)stat]--;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For stats at or after vampiric in enum order, apart from createshield and createspeed,
    /// returns 1 or 0 from a fresh CheckPassive, which can spend a use; for the others it returns
    /// PassiveStatData as is. Callers that need the size of a rolled passive read PassiveStatData
    /// after getting 1, as Attack and Hitted do.
    /// </summary>
    public float GetPassiveState(DDSTAT_ stat)
    {
        if ((int)stat >= (int)DDSTAT_.vampiric && stat != DDSTAT_.createshield && stat != DDSTAT_.createspeed)
        {
            if (CheckPassive(stat))
                return 1f;
            else
                return 0f;
        }
        else
            return PassiveStatData[(int)stat];

    }

    /// <summary>
    /// Returns a final stat as an int: the table value, times a party item rate for MeleeAttack and
    /// Hp on non-friend characters, plus the slot-30 passive bonus when its category matches. With
    /// a table attack of 200 and m_iItemAttackRate 110, the result is 200 × 1.1 = 220; a category
    /// of "atk" with PassiveStatData[30] of 15 makes it 235.
    /// </summary>
    public int GetFinalStat(DDSTAT_ stat)
    {
        // Companions borrow the active character's melee attack, at 30% for ELF_ and MAGE_, and
        // take their HP from the game manager's boss-mode value; their other stats fall through to
        // their own table.
        if (this.m_bFellow)
        {
            if (stat == DDSTAT_.MeleeAttack)
            {
                if (m_Class == DDCHARACTERCLASS_.ELF_ || m_Class == DDCHARACTERCLASS_.MAGE_)
                {
                    float fDamage = DDPartySystem.system.activeCharacter.GetFinalStat(stat);
                    fDamage *= 0.3f;
                    return (int)fDamage;
                }
                else
                {
                    return DDPartySystem.system.activeCharacter.GetFinalStat(stat);
                }
            }
            else if ((int)stat == (int)DDSTAT_.Hp)
            {
                return MonoSingleton<DDGameManager>.instance.bossModeFellowCharacterHP;
            }
        }

        float fPartyBuff = 1f;
        // The rates are percents, so 100 leaves the stat unchanged; every other stat keeps a
        // factor of 1.
        if (DDPartySystem.system != null && !this.m_bFriendCharacter)
        {
            if (stat == DDSTAT_.MeleeAttack)
            {
                fPartyBuff = (float)((int)DDPartySystem.system.m_iItemAttackRate) * 0.01f;
            }
            if ((int)stat == (int)DDSTAT_.Hp)
            {
                fPartyBuff = (float)((int)DDPartySystem.system.m_iItemHealthRate) * 0.01f;
            }
        }
        float fstat = this.m_iFinalStats[(int)stat] * fPartyBuff;

        if ((int)stat == (int)DDSTAT_.Hp || stat == DDSTAT_.MeleeAttack || stat == DDSTAT_.Critical)
        {
            float fPassiveStat = PassiveStatData[30];
            string strCategory = PassiveCategoryData[30];

            if (stat == DDSTAT_.MeleeAttack && strCategory == "atk")
            {
                fstat += fPassiveStat;
            }
            else if (stat == DDSTAT_.Critical && strCategory == "crit")
            {
                fstat += fPassiveStat;
            }
            else if ((int)stat == (int)DDSTAT_.Hp && strCategory == "hp")
            {
                fstat += fPassiveStat;
            }
        }

        // Truncates toward zero, so 219.9 becomes 219.
        return (int)fstat;
    }

    public float GetBuffStat(DDSTAT_ stat)
    {
        return this.m_iBuffStats[(int)stat];
    }

    /// <summary>
    /// Adds to, never replaces, the buff sum; contributors call this during a rebuild after
    /// EmptyBuffStat.
    /// </summary>
    public void AddBuffStat(DDSTAT_ type, float iValue)
    {
        this.m_iBuffStats[(int)type] += iValue;
    }

    public void EmptyBuffStat()
    {
        for (int i = 0; i < 47; i++)
        {
            this.m_iBuffStats[i] = 0f;
        }
    }

    public void EmptyFinalStat()
    {
        for (int i = 0; i < 47; i++)
        {
            this.m_iFinalStats[i] = 0f;
        }
    }

    /// <summary>
    /// Only logs the number of levels gained.
    /// </summary>
    public void OnCharacterLevelUp(int iLevelUp)
    {
        CLogger.Log(GString.Append("DDPlayerCharacter::UpdateGameResult] Name: {0} , LevelUp!!!: {1}", this.m_CharacterInfo.name,
                                                                                                     iLevelUp.ToString()), null);
    }

    public bool isCharacterLevelUp
    {
        get
        {
            return this.m_LevelUpData.isLevelUp;
        }
    }

    public UILevelUpData levelUpData
    {
        get
        {
            return this.m_LevelUpData;
        }
    }

    /// <summary>
    /// Applies a battle result. The level-rate call before the update fixes the old level's
    /// experience bounds so lastExpValue is the old progress fraction; the call after it updates
    /// bounds and base stats for the new level before the rebuild and the new fraction. Going from
    /// level 4 to 6 records lastLevel 4, currentLevel 6 and logs 2.
    /// </summary>
    public void UpdateGameResult(byte level, int exp)
    {
        if (this.m_iLevel != level)
        {
            this.m_LevelUpData.isLevelUp = true;
            this.m_LevelUpData.lastLevel = this.m_iLevel;
            this.m_LevelUpData.currentLevel = level;
            this.OnCharacterLevelUp((level - this.m_iLevel));
        }
        else
        {
            this.m_LevelUpData.isLevelUp = false;
        }

        this.ApplyStat_LevelRate();

        this.m_LevelUpData.lastExpValue = GetExpValue();

        this.m_iLevel = level;
        this.m_iExp = exp;

        this.ApplyStat_LevelRate();

        this.UpdateStats_OnlyCharacter();

        this.m_LevelUpData.currentExpValue = GetExpValue();
    }

    /// <summary>
    /// Rebuilds m_iFinalStats without party buffs: base stats at the current level rate, then buff
    /// sums from equipment, main skill, picked class skills, passive abilities, set and weapon
    /// abilities. Each contributor adds into m_iBuffStats, so their order does not change the sums.
    /// </summary>
    public void UpdateStats_OnlyCharacter()
    {
        this.m_CharacterInfo.UpdateStat_LevelUpRate();
        this.EmptyBuffStat();

        DDCharEquipSystem eqsystem = m_EquipSystem;
        eqsystem.AddStat();

        if (this.m_Skill != null)
        {
            this.m_Skill.ApplyAbilityStat();
        }

        for (int i = 0; i < this.m_ActiveClassSkill.Length; i++)
        {
            if (this.m_ActiveClassSkill[i] == null)
            {
                continue;
            }
            this.m_ActiveClassSkill[i].ApplyAbilityStat();
        }

        for (int i = 0; i < this.PassiveSkill.Count; i++)
        {
            if (this.PassiveSkill[i] == null)
            {
                continue;
            }
            this.PassiveSkill[i].ApplyAbilityStat();
        }

        if (this.m_EquipSystem.m_SetAbility != null)
        {
            this.m_EquipSystem.m_SetAbility.ApplyAbilityStat();
        }

        if (this.m_EquipSystem.m_SpecifyWeaponAbility != null)
        {
            this.m_EquipSystem.m_SpecifyWeaponAbility.ApplyAbilityStat();
        }

        float fBuff = 0f;
        float fBuffRate = 0f;
        float fStat = 0f;

        for (int i = 0; i < 47; i++)
        {
            fBuff = (float)this.m_iBuffStats[i];

            // Defence, Critical, Dodge and every index above 9 take flat buffs: base 10 with buff
            // 5 gives 15. The other indexes take percent buffs and are truncated: base 150 with
            // buff 20 gives 150 × 1.2 = 180.
            if (i == (int)DDSTAT_.Defence
                    || i == (int)DDSTAT_.Critical
                    || i == (int)DDSTAT_.Dodge
                    || i > 9)
            {
                this.m_iFinalStats[i] = this.m_CharacterInfo.stats.GetStat((DDSTAT_)i) + fBuff;
            }
            else
            {
                fBuffRate = 1f + (fBuff * 0.01f);
                fStat = this.m_CharacterInfo.stats.GetStat((DDSTAT_)i) * fBuffRate;
                this.m_iFinalStats[i] = (float)((int)fStat);
            }
        }

    }

    public float fireRate
    {
        get
        {
            return m_fRangeFireRate;
        }
        set
        {
            m_fRangeFireRate = value;
        }
    }

    /// <summary>
    /// Per-battle reset. Party buffs are applied first so current HP starts at the buffed maximum,
    /// which also becomes the recovery cap for sub characters; then timed states, gauge and
    /// one-shot modifiers are cleared and passive uses refilled.
    /// </summary>
    public void OnGameStart()
    {
        this.UpdateStats();
        this.m_iMeleeAttackCount = 0;
        this.m_iCurrentHp = this.GetFinalStat(DDSTAT_.Hp);
        Debug.Log(m_iCurrentHp + " m_iCurrentHp");
        m_iTargetRecoveryHp = m_iCurrentHp;
        this.m_bDead = false;
        this.m_isDeadSpeed = false;
        this.m_bDontSpeedDown = false;
        this.m_SuperArmorAbility = null;
        this.m_fIncreaseDamagePercentage = 1f;
        this.m_SmashAbility = null;
        this.m_fAddDamagePercentage = 0f;
        this.m_fAddRangeCritical = 0f;
        this.m_bDodgeReady = false;
        this.m_DodgeAbility = null;
        this.m_bOnDash = false;
        this.m_iDashStack = 0;
        this.m_bActiveWhirlWind = false;
        this.m_iSkillGage = 0;
        this.m_bUseSkillGage = false;
        this.m_bForceUltimate = false;
        this.m_bAttackAble = true;
        this.m_bCritOrDamage = false;
        this.isStartGame = true;
        InitBattlePlayerData();
    }

    /// <summary>
    /// Fills the gauge at once and marks it ready for the weapon skill.
    /// </summary>
    public void SkillGageFull()
    {
        m_iSkillGage = m_iMaxGage;
        m_bUseSkillGage = true;
        MonoSingleton<UI_SkillGage>.instance.UpdateGage();
    }

    /// <summary>
    /// Clears the final table and rebuilds it without party buffs.
    /// </summary>
    public void AccureStats()
    {
        this.EmptyFinalStat();
        this.UpdateStats_OnlyCharacter();
    }

    /// <summary>
    /// Layers party buffs over a rebuilt table. Defence, Critical and Dodge get the party value
    /// added to what is already there, so each call adds it again; every other index is recomputed
    /// as base × (1 + (party + buff) × 0.01) and truncated. Run it once after
    /// UpdateStats_OnlyCharacter, as OnGameStart does.
    /// </summary>
    public void UpdateStats()
    {
        float fPartyBuff = 0f;
        float fBuffRate = 0f;
        float fStat = 0f;
        for (int i = 0; i < 47; i++)
        {
            if (i == (int)DDSTAT_.Defence
                    || i == (int)DDSTAT_.Critical
                    || i == (int)DDSTAT_.Dodge)
            {
                fPartyBuff = DDPartySystem.system.GetPartyBuff((DDSTAT_)i);
                this.m_iFinalStats[i] += fPartyBuff;
            }
            else
            {
                fPartyBuff = DDPartySystem.system.GetPartyBuff((DDSTAT_)i) + (float)this.m_iBuffStats[i];
                fBuffRate = 1f + (fPartyBuff * 0.01f);

                fStat = this.m_CharacterInfo.stats.GetStat((DDSTAT_)i) * fBuffRate;

                this.m_iFinalStats[i] = (int)fStat;
            }
        }
    }

    /// <summary>
    /// Looks up the experience bounds and stat growth rate for the character's grade and current
    /// level, writing the bounds straight into the two ObscuredInt fields, then applies the rate to
    /// the base stats.
    /// </summary>
    public void ApplyStat_LevelRate()
    {
        int fStatLevelUpRate = 0;
        Singleton<DDGameDataParser>.instance.GetCharacter_ReqExqNStatUpRate(out m_iLastReqExp, out m_iRequireExp, out fStatLevelUpRate, (int)this.m_CharacterInfo.grade, this.m_iLevel);
        this.m_CharacterInfo.ApplyStat_LevelUpRate(fStatLevelUpRate);
    }

    public bool isDead
    {
        get
        {
            return this.m_bDead;
        }
    }

    public int iHP
    {
        get
        {
            return this.m_iCurrentHp;
        }
    }

    /// <summary>
    /// Write-only setter for current HP, with no clamping and no HP bar update.
    /// </summary>
    public int SetiHP
    {
        set
        {
            this.m_iCurrentHp = value;
        }
    }

    public void StartRecuceHp()
    {
        StartCoroutine("Reduce");
    }

    private IEnumerable ReduceHp()
    {
        yield return new WaitForSeconds(1f);
        if (reduceHpFlag)
        {
            if (m_iCurrentHp > 0)
            {
                m_iCurrentHp -= 10;
                yield return StartCoroutine("Reduce");
            }
            else
            {
                reduceHpFlag = false;
                StopAllCoroutines();
                yield return StartCoroutine(string.Empty);
            }
        }
        else
        {
            yield return StartCoroutine("Reduce");
        }
    }

    public AbilityManager abilityManager
    {
        get
        {
            return this.m_AbilityManager;
        }
    }

    /// <summary>
    /// One-time setup: keeps the character across scene loads, binds the ability manager, ability
    /// container and equipment to it, prepares the effect callers, and sets HP from the unbuffed
    /// base stat. OnGameStart later refills HP from the final stat.
    /// </summary>
    public void InitPlayer()
    {
        DontDestroyOnLoad(this);
        this.m_AbilityManager.InitAbilityManager(this, null);
        this.m_AbilContainer.Init(base.gameObject);
        this.m_EquipSystem.Init(this);
        _InitEffect();

        this.InitItemIconEffect();
        this.InitHP();
        this.m_bForceUltimate = false;
    }

    public void InitHP()
    {
        this.m_iCurrentHp = (int)this.m_CharacterInfo.stats.GetStat(DDSTAT_.Hp);
    }

    /// <summary>
    /// Prepares each effect caller with its effect name and attach mode; the leaf effect and
    /// parachute node are set up only when a parachute object is assigned, and the wing effect only
    /// when a wing pivot is.
    /// </summary>
    private void _InitEffect()
    {
        this.m_MagnetEffCaller.InitEffectCaller(this.m_strMagnetEff, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_SideMagnetEffCaller.InitEffectCaller(this.m_strSideMagnetEff, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_HitEffCaller.InitEffectCaller("Ef_PlayerHit", EFFECTCALLTYPE_.ATTACH_, this.m_AttackEffectPoint, false);
        this.m_CriticalEffCaller.InitEffectCaller(this.m_strCriticalEffName, EFFECTCALLTYPE_.ATTACH_, null, false);
        this.m_CriticalMessageEff.InitEffectCaller(this.m_strCritMessageEffName, EFFECTCALLTYPE_.ATTACH_, null, false);
        this.m_FatalMessageEff.InitEffectCaller(this.m_strFatalMessageEffName, EFFECTCALLTYPE_.ATTACH_, null, false);

        if (this.m_BridgeDownParachute != null)
        {
            this.m_LearEffectCaller.InitEffectCaller("Ef_Leaf", EFFECTCALLTYPE_.ROOT_, null);
            this.m_ParachuteNode = this.m_BridgeDownParachute.GetComponent<ChasePosition>();
        }

        this.m_UltiEffCaller.InitEffectCaller(this.m_strUltiEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_ChargeEffCaller.InitEffectCaller(this.m_strChargeEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_HpUpEffectCaller.InitEffectCaller("Ef_HpUp", EFFECTCALLTYPE_.ATTACH_, null);

        if (this.m_WingPivot != null)
        {
            this.m_WingEffCaller.InitEffectCaller(this.m_strWingEff, EFFECTCALLTYPE_.ATTACH_, this.m_WingPivot);
        }

        this.m_SmashEffCaller.InitEffectCaller(this.m_strSmashEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_SuperArmorEffCaller.InitEffectCaller(this.m_strSuperArmorEffName, EFFECTCALLTYPE_.ATTACH_, null);
    }

    /// <summary>
    /// True while a weapon skill is assigned and running.
    /// </summary>
    public bool activateWeaponSkill
    {
        get
        {
            if (this.m_SpecifyWeaponSkill == null)
            {
                return false;
            }
            else if (this.m_SpecifyWeaponSkill.activateSkill == false)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// True when no weapon skill is assigned, otherwise the weapon skill's own permission flag.
    /// </summary>
    public bool activeAnoterSkill
    {
        get
        {
            if (this.m_SpecifyWeaponSkill == null)
            {
                return true;
            }
            else
            {
                return this.m_SpecifyWeaponSkill.m_bActiveAnotherAbility;
            }
        }
    }

    /// <summary>
    /// Exactly one of three modes runs per frame: PVP, companion, or the normal player path.
    /// </summary>
    private void Update()
    {
        if (m_bPVPMode)
        {
            UpdatePVPMode();
            return;
        }

        if (m_bFellow)
        {
            this._UpdateFellowCharacter();
            return;
        }

        this._CheckUltimateTime();

        if (this.activateWeaponSkill == false && this.m_bOnDash && DDPartySystem.system != null)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.DASH_UPDATE_);  //Dash_Update 事件 Friend持续输出
        }
        // Passive timers and the immunity check start only after OnGameStart.
        if (isStartGame)
        {
            PassiveSkillUpdate();
        }

        if (this.m_bActiveWhirlWind)
        {
            this.UpdateWhirlWind();
        }
    }

    /// <summary>
    /// Frame-driven passives. createshield and createspeed hold an interval in milliseconds: with
    /// 5000, a shield appears after every 5 seconds of play. While immunity is not active, the
    /// Besta value is read through GetPassiveState each frame, and any value above 0 starts
    /// ToBesta.
    /// </summary>
    public void PassiveSkillUpdate()
    {
        float shield = GetPassiveState(DDSTAT_.createshield);
        if (shield > 0)
        {
            createshieldtime += Time.deltaTime;
            if (createshieldtime >= shield / 1000)
            {
                StartShieldItem();
                createshieldtime = 0;
            }
        }
        shield = GetPassiveState(DDSTAT_.createspeed);
        if (shield > 0)
        {
            speedpotiontime += Time.deltaTime;
            if (speedpotiontime >= shield / 1000)
            {
                UseSpeedItem();
                speedpotiontime = 0;
            }
        }
        if (!isBesta)
        {
            float besta = GetPassiveState(DDSTAT_.Besta);
            if (besta > 0)
            {
                ToBesta();
            }
        }
    }

    public bool attackAble
    {
        get
        {
            return this.m_bAttackAble;
        }
        set
        {
            this.m_bAttackAble = value;
        }
    }

    /// <summary>
    /// Fires the assigned weapon skill if every gate passes: tutorial permission, alive, animation
    /// under state control, full gauge except on stage IDs 1 and 2, not in a bridge view, no forced
    /// move, game in progress, no character change, and the skill not already running. Using it
    /// empties the gauge.
    /// </summary>
    public void UseWeaponSkill()
    {
        if (MonoSingleton<TutorialManager>.isCreated && !MonoSingleton<TutorialManager>.instance.m_bTutorialUseWeaponSkill)
        {
            return;
        }
        if (this.m_bDead)
        {
            return;
        }
        if (DDPartySystem.system.bIsStateControlAnimation == false)
        {
            return;
        }

        if (MonoSingleton<DDGame>.instance.m_iStageID != 1 && MonoSingleton<DDGame>.instance.m_iStageID != 2 && this.m_iMaxGage > this.m_iSkillGage)
        {

            return;
        }

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.BRIDGE_UP_:
            case VIEWMODE__.BRIDGE_DOWN_:
                return;
            default:
                break;
        }
        if (DDPartySystem.system.moveNode.bForceMoving == true)
        {
            return;
        }

        if(!MonoSingleton<DDGameManager>.instance.gameProgress){
            return;
        }

        if (DDPartySystem.system.bChangingCharacter == true)
        {
            return;
        }
        if (this.m_SpecifyWeaponSkill != null && this.m_SpecifyWeaponSkill.activateSkill == false)
        {
            this.m_SpecifyWeaponSkill.UseWeaponSkill();

            //Used Skill Gage
            this.m_iSkillGage = 0;
            this.m_bUseSkillGage = false;
            MonoSingleton<UI_SkillGage>.instance.UpdateGage();
        }
    }

    /// <summary>
    /// Turns crit-or-damage mode on or off; fRate is the critical chance and fDamageRate the share
    /// of current HP lost otherwise.
    /// </summary>
    public void SetCritOrDamage(bool bCritOrDamage, float fRate, float fDamageRate)
    {
        this.m_bCritOrDamage = bCritOrDamage;
        this.m_fCritOrDamageRate = fRate;
        this.m_fCOD_DamageRate = fDamageRate;
    }

    public int meleeAttackCount
    {
        get
        {
            return this.m_iMeleeAttackCount;
        }
    }

    /// <summary>
    /// Resolves one melee swing on target: rolls Attack triggers, builds damage, applies critical,
    /// fatal and smash multipliers and fDamageRate, runs vampiric and splash passives, hits the
    /// target, then fires events and effects. For a non-ELF_/MAGE_ with attack 100, extra 0.5, a
    /// critical, smash 1.5 and rate 0.8: 100 + 50 = 150, × 2 = 300, × 1.5 = 450, × 0.8 = 360.
    /// </summary>
    public void Attack(Monster target, float fDamageRate, bool bAddSkillGage)
    {
        if (!this.m_bAttackAble)
        {
            return;
        }
        if (this.m_bFellow && !this.m_bFellow_Action)
        {
            return;
        }
        if (target.IsDead())
        {
            return;
        }

        // Attack triggers are read from the active character's rules but queued on this instance.
        foreach (PassiveStartClass data in DDPartySystem.system.activeCharacter.PassiveStartCondition)
        {
            if (data.StartType == PassiveStartType.Attack)
            {
                int randomInt = UnityEngine.Random.Range(0, 100);
                if (data.Probability >= randomInt)
                {
                    AddPassiveStart(data.Stat);
                }
            }
        }

        int iDamage = 0;
        int iMeleeAttack = GetFinalStat(DDSTAT_.MeleeAttack);
        // ELF_ and MAGE_ add no base melee damage here, though the one-shot extra damage still
        // applies.
        if (this.m_CharacterInfo.charClass != DDCHARACTERCLASS_.ELF_ && this.m_CharacterInfo.charClass != DDCHARACTERCLASS_.MAGE_)
        {
            iDamage += iMeleeAttack;
        }

        float fAddDamage = (float)iMeleeAttack * this.m_fAddDamagePercentage;
        iDamage += (int)fAddDamage;
        this.m_fAddDamagePercentage = 0f;

        bool bCritical = false;
        target.Critical = bCritical;

        bool bFatal = false;

        // CheckCritical returns 0, 1 or 2, and fatal multiplies by 5. When neither is rolled, the
        // game manager's only-critical flag forces a critical, else crit-or-damage mode may.
        int iCriticalType = this.CheckCritical();
        if (iCriticalType == 1)
        {
            bCritical = true;
            target.Critical = bCritical;

            iDamage *= 2;

            if (!m_bFellow)
            {
                DDPartySystem.LaunchEvent(ABILITY_EVENT_.CRITICAL_MELEE_);
            }
        }
        else if (iCriticalType == 2)
        {
            bFatal = true;

            iDamage *= (2 * 2 + 1);

            if (!m_bFellow)
            {
                DDPartySystem.LaunchEvent(ABILITY_EVENT_.CRITICAL_MELEE_);
            }
        }
        else if (MonoSingleton<DDGameManager>.instance.m_bOnlyCritical)
        {
            bCritical = true;
            target.Critical = bCritical;
            iDamage *= 2;
        }
        else if (this.m_bCritOrDamage)
        {
            float fPer = UnityEngine.Random.Range(0f, 1f);
            if (fPer <= this.m_fCritOrDamageRate)
            {
                bCritical = true;
                target.Critical = bCritical;
                iDamage *= 2;
            }
            else
            {
                // Self-damage is a share of current HP, cut so that at least 1 HP remains: at 500
                // HP and rate 0.12 the character takes 60, and at 1 HP the share truncates to 0.
                float fHpDamage = this.m_iCurrentHp;
                fHpDamage *= this.m_fCOD_DamageRate;
                int iHittedDamage = (int)fHpDamage;
                if (this.m_iCurrentHp - iHittedDamage <= 0)
                {
                    iHittedDamage = this.m_iCurrentHp - 1;
                }

                this.Hitted(iHittedDamage);
            }
        }

        // A pending smash plays its effect and notifies its ability once; the multiplier itself is
        // applied and reset just below.
        if (this.m_fIncreaseDamagePercentage > 1f)
        {
            this.m_SmashEffCaller.Play(this.m_AttackEffectPoint);
            if (this.m_SmashAbility != null)
            {
                this.m_SmashAbility.OnAbilityUse();
                this.m_SmashAbility = null;
            }
        }

        float fSmashDamage = (float)iDamage * this.m_fIncreaseDamagePercentage;
        this.m_fIncreaseDamagePercentage = 1f;
        iDamage = (int)fSmashDamage;

        float damageEffect = (float)iDamage * fDamageRate;
        iDamage = (int)damageEffect;

        AttackData ad;
        ad.iDamage = iDamage;
        ad.bCritical = bCritical;
        ad.bMeleeAttack = true;
        ad.fAddKnockbackForce = 0f;
        ad.bCharacterAttack = true;
        ad.bAddSkillGage = true;
        // bAddSkillGage false marks the hit as not feeding the gauge, and the same flag goes to
        // the combo counter and the critical effects.
        if (!bAddSkillGage)
        {
            ad.bAddSkillGage = false;
        }

        //vampiric被动技能
        float fv = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.vampiric);
        // A vampiric roll heals a share of this character's maximum HP, not of the damage: maximum
        // HP 1000 with PassiveStatData 0.05 heals 50.
        if (fv > 0)
        {
            fv = DDPartySystem.system.activeCharacter.PassiveStatData[(int)DDSTAT_.vampiric];
            int ndamage = GetFinalStat(DDSTAT_.Hp);

            Debug.Log((int)(ndamage * fv) + "ccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccccc");
            _ProcessRecovery((int)(ndamage * fv), true);
        }

        // Splash is rolled through GetPassiveState like vampiric, so each swing can spend one of
        // its uses; the damage field of ad is reused for the splash targets.
        fv = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.sputtering);
        if (fv > 0)
        {
            Vector3 hitPos = target.gameObject.transform.position;
            List<Monster> mons = Monster.ActiveMonsterList;
            foreach (Monster mon in mons)
            {
                Vector3 monPos = mon.gameObject.transform.position;
                // Splash reaches monsters within a squared distance of 10 (about 3.16 units) for
                // 40% damage. The target itself is skipped, and the main hit keeps full damage.
                if (mon != target && (hitPos - monPos).sqrMagnitude < 10)
                {
                    ad.iDamage = (int)(iDamage * 0.4);
                    mon.Hit(ad);
                }
            }
            ad.iDamage = iDamage;
        }

        // Vampiric recovery from the Vamplic stat uses the damage the target reports back, not
        // iDamage.
        int iHitDamage = target.Hit(ad);
        this.OnVamp(iHitDamage);

        if (iDamage > 0 && !this.m_bFellow)
        {
            InGameUIController.controller.AddCombo(bAddSkillGage);
        }

        if (!this.m_bFellow)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.MELEEATTACK_);
            if (bCritical)
            {
                DDPartySystem.LaunchEvent(ABILITY_EVENT_.CRITICAL_MELEE_);
            }
        }
        this.m_EquipSystem.m_Weapon.OnMeleeAttack();

        if (bCritical)
        {
            this.OnCritical(target.GetHitEffectPoint(), target, bAddSkillGage);
        }

        if (bFatal)
        {
            this.OnFatal(target.GetHitEffectPoint(), target, bAddSkillGage);
        }

        // A companion's follow speed dips and recovers after each of its swings.
        if (this.m_bFellow)
        {
            StartCoroutine(this._ReduceFellowDamp(0.5f));
        }

        this.m_iMeleeAttackCount++;
    }

    public void SetAdditionalDamage(float fPercentage)
    {
        this.m_fAddDamagePercentage = fPercentage;
    }

    /// <summary>
    /// Smash bonuses stack additively: from 1, a 1.5 sets 1.5, and a further 1.3 adds 0.3, giving
    /// 1.8. Only the latest ability is kept for notification.
    /// </summary>
    public void SetSmashDamage(float fIncrease, DDAbility ability)
    {
        this.m_SmashAbility = ability;
        if (this.m_fIncreaseDamagePercentage == 1f)
        {
            this.m_fIncreaseDamagePercentage = fIncrease;
        }
        else
        {
            this.m_fIncreaseDamagePercentage += fIncrease - 1f;
        }
    }

    /// <summary>
    /// Never lowers the multiplier below 1: 1.8 minus 1.0 gives 1.
    /// </summary>
    public void RemoveSmashDamage(float fDecrease)
    {
        this.m_fIncreaseDamagePercentage -= fDecrease;
        if (this.m_fIncreaseDamagePercentage < 1f)
        {
            this.m_fIncreaseDamagePercentage = 1f;
        }
    }

    public bool readySmashAttack
    {
        get
        {
            return this.m_fIncreaseDamagePercentage > 1f;
        }
    }

    /// <summary>
    /// Builds ranged attack data from melee attack times fDamageRate, truncated; no critical roll
    /// is made here.
    /// </summary>
    public AttackData GetRangeAttackData(float fDamageRate)
    {
        AttackData ad;
        float fDamage = GetFinalStat(DDSTAT_.MeleeAttack);
        fDamage *= fDamageRate;
        ad.iDamage = (int)fDamage;
        ad.bCritical = false;
        ad.bMeleeAttack = false;
        ad.fAddKnockbackForce = 0f;
        ad.bCharacterAttack = true;
        ad.bAddSkillGage = true;

        return ad;
    }

    //Range Attack Call with Event
    public void CallMeleeAttack()
    {
        this.m_EquipSystem.m_Weapon.OnMeleeAttack();
    }

    /// <summary>
    /// Adds to the critical bonus and, when an ability is given, notifies it at once.
    /// </summary>
    public void SetAddCritical(float fAddCritical, DDAbility ability)
    {
        this.m_fAddCritical += fAddCritical;
        if (ability != null)
        {
            ability.OnAbilityUse();
        }
    }

    public float addCriticalPercetage
    {
        get
        {
            return this.m_fAddCritical;
        }
    }

    /// <summary>
    /// Rolls 0 to 9999 against the Critical and Fatal stats, so both are in hundredths of a
    /// percent. Fatal is tested first: with Critical 1500 and Fatal 200, rolls 0 to 200 return 2,
    /// 201 to 1500 return 1, and the rest 0. A roll of 0 passes even a stat of 0. A critical also
    /// rolls the active character's Critical triggers.
    /// </summary>
    public int CheckCritical()
    {
        int randomInt = UnityEngine.Random.Range(0, 10000);

        int iCriticalChance = this.GetFinalStat(DDSTAT_.Critical);
        int iFatalChance = this.GetFinalStat(DDSTAT_.Fatal);

        if (randomInt <= iFatalChance)
        {
            return 2;//Genius Damage
        }
        else if (randomInt <= iCriticalChance)
        {

            foreach (PassiveStartClass data in DDPartySystem.system.activeCharacter.PassiveStartCondition)
            {
                if (data.StartType == PassiveStartType.Critical)
                {
                    int new_randomInt = UnityEngine.Random.Range(0, 100);
                    if (data.Probability >= new_randomInt)
                    {
                        DDPartySystem.system.activeCharacter.AddPassiveStart(data.Stat);
                    }
                }
            }
            return 1;//Critical Damage
        }
        return 0;
    }

    public void SetAddCriticalRange(float fAddCritical)
    {
        this.m_fAddRangeCritical += fAddCritical;
    }

    /// <summary>
    /// Starts the mission-complete pose unless a character change is under way; stopping the named
    /// coroutine first keeps only one running, and tagging is disabled at once.
    /// </summary>
    public void OnMissionCompleteAct()
    {
        if (DDPartySystem.system.bChangingCharacter == true)
        {
            return;
        }

        //완료연출 시 캐릭터를 뒤로 빼주는 부분
        StopCoroutine("_OnMissionCompleteAct");
        DDPartySystem.system.tagEnable = false;
        StartCoroutine("_OnMissionCompleteAct");
    }

    /// <summary>
    /// After a one-second wait, ended early if the party is gone, the active character is dead or a
    /// weapon skill runs, this locks movement on the view's axis, moves the character under the
    /// party's hold pivot, eases it to the pose pivot over m_fBeginHoldDuration, waits out the clip
    /// minus both hold durations, replays the clip, eases back and restores control.
    /// </summary>
    private IEnumerator _OnMissionCompleteAct()
    {
        yield return new WaitForSeconds(1f);
        if (DDPartySystem.system == null)
        {
            yield break;
        }
        if (DDPartySystem.system.activeCharacter.isDead == true)
        {
            yield break;
        }
        if (this.m_SpecifyWeaponSkill != null && this.m_SpecifyWeaponSkill.activateSkill == true)
        {
            yield break;
        }
        DDPartySystem.system.tagEnable = false;
        DDPartySystem.system.bIsStateControlAnimation = false;
        this.m_MissionEndActPivot = DDPartySystem.system.m_MissionCompleteActPivot;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.bFowardXMoveAvailable = false;
                this.StartCoroutine(this._HoldPartyPivot_Forward());
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                DDPartySystem.system.bSideYMoveAvailable = false;
                base.StartCoroutine(this._HoldPartyPivot_Side());
                break;
        }

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.SetJumpKeyHold(true);
                break;
            case VIEWMODE__.HELICAL_:
                DDPartySystem.system.m_State_Helical.SetJumpKeyHold(true);
                break;
        }

        this.m_CharacterParentTransform = DDPartySystem.system.activeCharacter.transform.parent;
        this.m_trCharacterHoldPivot = DDPartySystem.system.m_SkillHoldPivot;
        DDPartySystem.system.activeCharacter.transform.parent = this.m_trCharacterHoldPivot;
        this.m_trCharacterHoldPivot.transform.localPosition = Vector3.zero;
        Vector3 vStartPos = this.m_trCharacterHoldPivot.transform.position;
        Vector3 vEndPos = this.m_MissionEndActPivot.transform.position;
        Quaternion qtStart = this.m_trCharacterHoldPivot.transform.rotation;
        Quaternion qtEnd = this.m_MissionEndActPivot.transform.rotation;

        float fLength = 12f;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.BOSS_:
                fLength = 30f;
                break;
            case VIEWMODE__.HELICAL_:
                fLength = 10f;
                break;
        }
        DDItem.OnViewCompleteAct(fLength, this.transform, 0.1f);

        // The clip is reset to its first frame and sampled before the cross-fade, so the pose
        // begins from that frame.
        this.animation.Stop();
        this.animation["com_bigsuccess"].time = 0f;
        this.animation.Sample();
        this.animation.CrossFade("com_bigsuccess", 0.1f, PlayMode.StopAll);

        // Time advances only while unpaused, and the power of 0.7 makes the move fast at first.
        // Lerp clamps fT, so an overshoot on the last frame stays at the end point.
        float fDTime = 0f;
        do
        {
            if (TimeController.isPause == false)
            {
                fDTime += Time.deltaTime;
            }

            float fT = fDTime / this.m_fBeginHoldDuration;
            fT = Mathf.Pow(fT, 0.7f);

            // The target is read again every frame, so a moving pose pivot is still reached.
            vEndPos = this.m_MissionEndActPivot.transform.position;
            this.m_trCharacterHoldPivot.transform.position = Vector3.Lerp(vStartPos, vEndPos, fT);
            this.m_trCharacterHoldPivot.transform.rotation = Quaternion.Lerp(qtStart, qtEnd, fT);

            yield return null;

        } while (fDTime <= this.m_fBeginHoldDuration);

        this.m_trCharacterHoldPivot.transform.position = this.m_MissionEndActPivot.transform.position;
        this.m_trCharacterHoldPivot.transform.rotation = qtEnd;
        DDPartySystem.system.m_MissionCompleteParticle.Play();

        // With a 2-second clip the hold lasts 2 − 0.3 − 0.22 = 1.48 seconds before the clip is
        // replayed.
        yield return new WaitForSeconds(this.animation["com_bigsuccess"].length - this.m_fBeginHoldDuration - this.m_fEndHoldDuration);
        if (DDPartySystem.system == null)
        {
            yield break;
        }

        this.animation.PlayQueued("com_bigsuccess", QueueMode.PlayNow, PlayMode.StopAll);

        yield return StartCoroutine(this._EndHoldPosition());

        this.animation.CrossFade("Foward_Run", 0.2f);
        DDPartySystem.system.bIsStateControlAnimation = true;
        yield break;
    }

    /// <summary>
    /// Restarts the success clip from its start after 0.15 seconds.
    /// </summary>
    private IEnumerator _DelaySuccessAni()
    {
        yield return new WaitForSeconds(0.15f);
        this.animation["com_bigsuccess"].time = 0f;
        this.animation.Play("com_bigsuccess");
        yield break;
    }

    //角色轨道视角时的移动位置
    private IEnumerator _HoldPartyPivot_Forward()
    {
        // Slides the party's x to the forward or boss view's centre over m_fBeginHoldDuration with
        // the same easing, then snaps to it exactly.
        float fDTime = 0f;
        float fXStart = DDPartySystem.system.transform.position.x;
        float fXEnd = 0f;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
                fXEnd = DDPartySystem.system.m_State_Foward.m_fXCenterPoint;
                break;
            case VIEWMODE__.BOSS_:
                fXEnd = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
                break;
        }

        do
        {
            if (TimeController.isPause == false)
            {
                fDTime += Time.deltaTime;
            }

            float fT = fDTime / this.m_fBeginHoldDuration;
            fT = Mathf.Pow(fT, 0.7f);

            float fX = Mathf.Lerp(fXStart, fXEnd, fT);
            Vector3 vPos = DDPartySystem.system.transform.position;
            vPos.x = fX;
            DDPartySystem.system.transform.position = vPos;

            yield return null;

        } while (fDTime <= this.m_fBeginHoldDuration);

        Vector3 vEndPos = DDPartySystem.system.transform.position;
        vEndPos.x = fXEnd;
        DDPartySystem.system.transform.position = vEndPos;
    }

    //角色横版视角时的移动位置
    private IEnumerator _HoldPartyPivot_Side()
    {
        // Stops any jump, then slides the party's y to the side or helical view's ground height
        // and snaps to it; it is started only in those two views, the ones that set sideState.
        StatePC_Side sideState = null;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.SIDE_:
                sideState = DDPartySystem.system.m_State_Side;
                break;
            case VIEWMODE__.HELICAL_:
                sideState = DDPartySystem.system.m_State_Helical;
                break;
        }
        sideState.StopJumpState();
        float fYStart = DDPartySystem.system.transform.position.y;
        float fYEnd = sideState.m_fGroundHeight;
        float fDTime = 0f;

        do
        {
            if (TimeController.isPause == false)
            {
                fDTime += Time.deltaTime;
            }

            float fT = fDTime / this.m_fBeginHoldDuration;
            fT = Mathf.Pow(fT, 0.7f);

            float fY = Mathf.Lerp(fYStart, fYEnd, fT);
            Vector3 vPos = DDPartySystem.system.transform.position;
            vPos.y = fY;
            DDPartySystem.system.transform.position = vPos;

            yield return null;

        } while (fDTime <= this.m_fBeginHoldDuration);

        Vector3 vEndPos = DDPartySystem.system.transform.position;
        vEndPos.y = (float)fYEnd;
        DDPartySystem.system.transform.position = vEndPos;
    }

    //角色执行结束动作后移动的位置
    private IEnumerator _EndHoldPosition()
    {
        // Eases the hold pivot back to its local origin and identity rotation with a power of 1.5,
        // slow at first, then returns the character to its saved parent and re-enables movement
        // and jump for the view.
        Vector3 vStartPos = this.m_trCharacterHoldPivot.transform.localPosition;
        Vector3 vEndPos = Vector3.zero;

        Quaternion qtStartRotate = this.m_trCharacterHoldPivot.transform.localRotation;
        Quaternion qtEndRotate = Quaternion.identity;

        float fDTime = 0f;

        do
        {
            if (TimeController.isPause == false)
            {
                fDTime += Time.deltaTime;
            }

            float fT = fDTime / this.m_fEndHoldDuration;
            fT = Mathf.Pow(fT, 1.5f);

            this.m_trCharacterHoldPivot.transform.localPosition = Vector3.Lerp(vStartPos, vEndPos, fT);
            this.m_trCharacterHoldPivot.transform.localRotation = Quaternion.Lerp(qtStartRotate, qtEndRotate, fT);

            yield return null;

        } while (fDTime <= this.m_fEndHoldDuration);


        this.m_trCharacterHoldPivot.transform.localPosition = Vector3.zero;
        this.m_trCharacterHoldPivot.transform.localRotation = qtEndRotate;

        DDPartySystem.system.activeCharacter.transform.parent = this.m_CharacterParentTransform;

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.bFowardXMoveAvailable = true;
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                DDPartySystem.system.bSideYMoveAvailable = true;
                break;
        }

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.SetJumpKeyHold(false);
                break;
            case VIEWMODE__.HELICAL_:
                DDPartySystem.system.m_State_Helical.SetJumpKeyHold(false);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Turns the shadow object off for one frame and back on.
    /// </summary>
    public void SetFirstCharShadow()
    {
        StartCoroutine(this._SetFirstCharShadow());
    }

    private IEnumerator _SetFirstCharShadow()
    {
        this.m_ShadowPivot.gameObject.SetActive(false);

        yield return null;

        this.m_ShadowPivot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Heals Vamplic percent of the damage dealt: Vamplic 15 and 200 damage gives 30. The heal is
    /// shown as floating text, HP is capped at the final Hp stat and the HP bar refreshed; dead
    /// characters and a zero stat get nothing.
    /// </summary>
    public void OnVamp(int iHitDamage)
    {
        if (m_bDead)
        {
            return;
        }
        int iVampRang = GetFinalStat(DDSTAT_.Vamplic);
        if (iVampRang == 0)
        {
            return;
        }

        float fRecovery = (float)iVampRang * 0.01f;
        float fRecoveryResult = fRecovery * (float)iHitDamage;
        int iRecovery = (int)fRecoveryResult;

        UI_FloatingCombatText ft = UI_FloatingCombatText.GetFloatingCombatText();
        ft.transform.localPosition = this.m_vHpPivot;
        string floatingMessage = GString.Append("+{0}", iRecovery);

        ft.ChangeTextValue(floatingMessage, this.m_HpTextColor, Vector3.one, 1f);

        this.m_iCurrentHp += iRecovery;
        Debug.Log(m_iCurrentHp + " m_iCurrentHp");
        Debug.Log("0000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000" + iRecovery);
        Debug.Log("0000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000" + m_iCurrentHp);

        if (this.m_iCurrentHp > GetFinalStat(DDSTAT_.Hp))
        {
            this.m_iCurrentHp = GetFinalStat(DDSTAT_.Hp);
        }

        PC_HPBar.instance.UpdateHPBar(this);
    }

    /// <summary>
    /// Forward and boss views attach the effects to the hit point, while side and helical views
    /// play them at its position. The message effect is then re-parented under the chase node, and
    /// a gauged hit adds 5 before the party rate.
    /// </summary>
    public void OnFatal(Transform target, Monster mon, bool bAddSkillGage)
    {
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                this.m_FatalMessageEff.Play(target);
                this.m_CriticalEffCaller.Play(target);
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                this.m_FatalMessageEff.Play(target.position);
                this.m_CriticalEffCaller.Play(target.position);
                break;
        }

        if (m_CriticalSnd)
        {
            SoundListener.Play2D(m_CriticalSnd);
        }
        this.m_FatalMessageEff.GetEffect().transform.parent = ChaseXZNode.GetChaseNode().transform;

        if (bAddSkillGage)
        {
            this.AddSkillGage(5);
        }
    }

    /// <summary>
    /// Same flow as OnFatal, with the critical message effect.
    /// </summary>
    public void OnCritical(Transform target, Monster mon, bool bAddSkillGage)
    {
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.FOWARD_:
            case VIEWMODE__.BOSS_:
                this.m_CriticalMessageEff.Play(target);
                this.m_CriticalEffCaller.Play(target);
                break;
            case VIEWMODE__.SIDE_:
            case VIEWMODE__.HELICAL_:
                this.m_CriticalMessageEff.Play(target.position);
                this.m_CriticalEffCaller.Play(target.position);
                break;
        }


        if (m_CriticalSnd)
        {
            SoundListener.Play2D(m_CriticalSnd);
        }
        this.m_CriticalMessageEff.GetEffect().transform.parent = ChaseXZNode.GetChaseNode().transform;

        if (bAddSkillGage)
        {
            this.AddSkillGage(5);
        }
    }

    /// <summary>
    /// Ranged critical: attaches effects to the target, adds 5 gauge when allowed, and launches
    /// CRITICAL_RANGE_ for any character.
    /// </summary>
    public void OnCriticalRange(Transform target, bool bAddSkillGage)
    {
        this.m_CriticalEffCaller.Play(target);
        if (m_CriticalSnd)
        {
            SoundListener.Play2D(m_CriticalSnd);
        }
        this.m_CriticalMessageEff.Play(target);
        this.m_CriticalMessageEff.GetEffect().transform.parent = ChaseXZNode.GetChaseNode().transform;

        if (bAddSkillGage)
        {
            this.AddSkillGage(5);
        }

        DDPartySystem.LaunchEvent(ABILITY_EVENT_.CRITICAL_RANGE_);
    }

    /// <summary>
    /// Ranged fatal: as OnCriticalRange but with the fatal message.
    /// </summary>
    public void OnFatalRange(Transform target, bool bAddSkillGage)
    {
        this.m_CriticalEffCaller.Play(target);

        if (m_CriticalSnd)
        {
            SoundListener.Play2D(m_CriticalSnd);
        }
        this.m_FatalMessageEff.Play(target);
        this.m_FatalMessageEff.GetEffect().transform.parent = ChaseXZNode.GetChaseNode().transform;

        if (bAddSkillGage)
        {
            this.AddSkillGage(5);
        }

        DDPartySystem.LaunchEvent(ABILITY_EVENT_.CRITICAL_RANGE_);
    }

    public bool bUltimate
    {
        get
        {
            return this.m_bUltimate;
        }
    }

    /// <summary>
    /// Starts or restarts an invulnerability window of fUltimateTime seconds, replacing any
    /// remaining time even when shorter; a negative time makes it last until EndUltimate.
    /// Companions never get one.
    /// </summary>
    public void StartUltimate(float fUltimateTime)
    {
        if (this.m_bFellow)
        {
            return;
        }

        this.m_fUltimateMaxTime = fUltimateTime;

        if (fUltimateTime < 0f)
        {
            this.m_bUltimate = true;
            return;
        }

        this.m_bUltimate = true;
        this.m_fUltimateTime = 0f;
    }

    /// <summary>
    /// Ends invulnerability and stops the dash and charge effects that StartSpeedEff plays.
    /// </summary>
    public void EndUltimate()
    {
        this.m_bUltimate = false;
        this.m_UltiEffCaller.Stop();
        this.m_ChargeEffCaller.Stop();
    }

    /// <summary>
    /// Advances a timed window each frame and ends it once elapsed time exceeds its length.
    /// </summary>
    private void _CheckUltimateTime()
    {
        if (this.m_bUltimate == false)
        {
            return;
        }

        if (this.m_fUltimateMaxTime < 0f)
        {
            return;
        }

        this.m_fUltimateTime += Time.deltaTime;

        if (this.m_fUltimateTime > this.m_fUltimateMaxTime)
        {
            this.EndUltimate();
        }
    }

    /// <summary>
    /// End-of-battle cleanup: drops the default weapon, stops item effects and weapon skill,
    /// removes the parachute if the object is active, and ends the dash flag and any whirlwind
    /// without its end attack.
    /// </summary>
    public void EndGame()
    {
        this.m_EquipSystem.DestroyDefaultWeapon();

        this.EndItemEffect();
        this.m_bDontSpeedDown = false;

        if (gameObject.activeSelf)
            this.ParachuteOut();
        this.m_bOnDash = false;
        this.EndWhirlWind(false);

        if (this.m_SpecifyWeaponSkill != null)
        {
            this.m_SpecifyWeaponSkill.StopWeaponSkill();
        }
    }

    /// <summary>
    /// Stops all item-driven states: weapon skill, invulnerability and its effects, magnet flag,
    /// the current view's speed boost, shield and magnet effect.
    /// </summary>
    public void EndItemEffect()
    {
        if (this.m_SpecifyWeaponSkill != null)
        {
            this.m_SpecifyWeaponSkill.StopWeaponSkill();
        }
        this.EndUltimate();
        this.m_bMagnetItemActivate = false;
        if (m_UltiEffCaller.GetEffect() != null)
        {
            this.m_UltiEffCaller.GetEffect().StopEffect();
        }

        DDEffect charge;
        charge = this.m_ChargeEffCaller.GetEffect();
        if (charge != null)
        {
            this.m_ChargeEffCaller.GetEffect().StopEffect();
        }
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.HELICAL_:
                ViewModeManager.GetManager().m_State_Helical.ResetSpeed();
                break;
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.m_State_Boss.ResetSpeed();
                break;
            case VIEWMODE__.FOWARD_:
                DDPartySystem.system.m_State_Foward.ResetSpeed();
                break;
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.ResetSpeed();
                break;
        }
        this.m_bSpeedEffect = false;
        this.StopItemEffect();
    }

    /// <summary>
    /// Potion heal: 10% of final Hp plus whatever GetPassiveState(heal) returns, as a fraction.
    /// With 800 HP and 0 from the passive, it heals 80.
    /// </summary>
    public void Recovery()
    {
        if (this.m_bDead)
        {
            return;
        }
        int iHp = this.GetFinalStat(DDSTAT_.Hp);
        float heal = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.heal);

        int iRecovery = (int)(iHp * (0.1 + heal));
        this._ProcessRecovery(iRecovery, true);
    }

    /// <summary>
    /// Heals a fixed amount; bActiveIcon picks whether the heal icon is shown.
    /// </summary>
    public void Recovery(int iRecovery, bool bActiveIcon = true)
    {
        this._ProcessRecovery(iRecovery, bActiveIcon);
    }

    /// <summary>
    /// Applies healing with caps: never above final Hp, and for a character that is not active,
    /// never above m_iTargetRecoveryHp. A sub character left at 300 by a 100-point hit has a target
    /// of 350, so a 200 heal becomes 50. A negative result exits without change.
    /// </summary>
    private void _ProcessRecovery(int iRecovery, bool bActiveIcon = true)
    {
        if (this.isDead || iRecovery == 0)
        {
            return;
        }

        bool bMainCharacter = (DDPartySystem.system.activeCharacter == this);

        int iHp = this.GetFinalStat(DDSTAT_.Hp);
        if (this.m_iCurrentHp + iRecovery > iHp)
        {
            iRecovery = iHp - this.m_iCurrentHp;
        }

        if (!bMainCharacter && this.m_iCurrentHp + iRecovery > m_iTargetRecoveryHp)
        {
            iRecovery = m_iTargetRecoveryHp - this.m_iCurrentHp;
        }

        if (iRecovery < 0)
        {
            iRecovery = 0;
            return;
        }

        if (iRecovery > 0)
        {
            // The heal label is a HitDamage prefab placed 50 pixels above the character on screen:
            // the world position goes through the battle camera to screen space and back through
            // the UI camera, and its tween rises a further 50. In the tutorial it goes under the
            // tutorial UI, falling back to the main UI root if any lookup throws.
            if (MonoSingleton<TutorialManager>.isCreated)
            {
                try
                {
                    Transform parentTran = GameObject.Find("MainBattleObject/TutorialUI").transform;
                    GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;
                    go.SetActive(true);


                    Debug.Log("DDPlayerCharacter = ==============加血 加血 加血 加血 加血 trytrytrytrytrytry ");

                    go.transform.parent = parentTran;
                    go.GetComponent<UILabel>().text = "+" + iRecovery.ToString();
                    go.transform.parent = GameObject.Find("MainBattleObject/TutorialUI").transform;
                    go.transform.position = transform.position;
                    go.transform.localScale = Vector3.one;

                    Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
                    Vector3 newPos = GameObject.Find("MainBattleObject/TutorialUI/Camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
                    go.transform.position = newPos;

                    go.GetComponent<TweenPosition>().from = go.transform.localPosition;
                    go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);

                }
                catch
                {
                    Debug.Log("DDPlayerCharacter = ==============加血 加血 加血 加血 加血 catchcatchcatchcatchcatch ");
                    GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;

                    go.GetComponent<UILabel>().text = "+" + iRecovery.ToString();
                    go.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
                    go.transform.position = transform.position;
                    go.transform.localScale = Vector3.one;

                    Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
                    Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
                    go.transform.position = newPos;

                    go.GetComponent<TweenPosition>().from = go.transform.localPosition;
                    go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);
                }
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;

                go.GetComponent<UILabel>().text = "+" + iRecovery.ToString();
                go.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
                go.transform.position = transform.position;
                go.transform.localScale = Vector3.one;

                Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
                Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
                go.transform.position = newPos;

                go.GetComponent<TweenPosition>().from = go.transform.localPosition;
                go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);
            }


        }

        this.m_iCurrentHp += iRecovery;
        Debug.Log(m_iCurrentHp + " m_iCurrentHp");

        // Only the active character gets floating text, the heal icon, the HP bar refresh and the
        // HP-up effect.
        if (DDPartySystem.system != null && this == DDPartySystem.system.activeCharacter)
        {
            UI_FloatingCombatText ft = UI_FloatingCombatText.GetFloatingCombatText();
            ft.transform.localPosition = this.m_vHpPivot;
            string floatingMessage = GString.Append("+{0}", iRecovery);
            ft.ChangeTextValue(floatingMessage, this.m_HpTextColor, Vector3.one * 1.5f, 1f);
            this.OffItemIconEffect();
            if (bActiveIcon)
            {
                m_HealIconEffCaller.Play(this.m_ItemIconPivot);
            }

            if (PC_HPBar.instance != null)
            {
                PC_HPBar.instance.UpdateHPBar(this);
            }

            m_HpUpEffectCaller.Play(this.transform);
        }
        else if (iRecovery == 0)
        {
            return;
        }
    }

    private void InitItemIconEffect()
    {
        this.m_MagnetIconEffCaller.InitEffectCaller(this.m_strMagnetIconEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_HealIconEffCaller.InitEffectCaller(this.m_strHealIconEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_ShieldIconEffCaller.InitEffectCaller(this.m_strShieldIconEffName, EFFECTCALLTYPE_.ATTACH_, null);
        this.m_DashIconEffCaller.InitEffectCaller(this.m_strDashIconEffName, EFFECTCALLTYPE_.ATTACH_, null);
    }

    /// <summary>
    /// Stops all four item icons so only the newest item's icon shows.
    /// </summary>
    private void OffItemIconEffect()
    {
        this.m_MagnetIconEffCaller.Stop();
        this.m_HealIconEffCaller.Stop();
        this.m_ShieldIconEffCaller.Stop();
        this.m_DashIconEffCaller.Stop();
    }

    /// <summary>
    /// Shows the shield and restarts its timer; starting and stopping by name lets the restart
    /// cancel the earlier timer. The end sound is cleared here, so the overload sets it afterwards.
    /// </summary>
    public void StartShieldItem()
    {
        this.m_ShieldEfMR.gameObject.SetActive(true);
        this.m_ShieldEndSnd = null;

        this.StopCoroutine("ProcessShield");
        this.StartCoroutine("ProcessShield");

        this.OffItemIconEffect();
        this.m_ShieldIconEffCaller.Play(this.m_ItemIconPivot);
    }

    public void StartShieldItem(AudioClip endSnd)
    {
        this.StartShieldItem();
        this.m_ShieldEndSnd = endSnd;
    }

    /// <summary>
    /// Hides the shield after GetFinalStat(magnetic) seconds unless a hit already took it, playing
    /// and clearing the end sound.
    /// </summary>
    private IEnumerator ProcessShield()
    {
        int time = this.GetFinalStat(DDSTAT_.magnetic);
        yield return new WaitForSeconds((float)time);
        if (this.m_ShieldEfMR.gameObject.activeSelf)
        {
            this.m_ShieldEfMR.gameObject.SetActive(false);
            if (this.m_ShieldEndSnd != null)
            {
                SoundListener.Play2D(this.m_ShieldEndSnd);
                this.m_ShieldEndSnd = null;
            }
        }
    }

    /// <summary>
    /// Hides the shield without the end sound and stops the magnet effect.
    /// </summary>
    public void StopItemEffect()
    {
        if (this.m_ShieldEfMR.gameObject.activeSelf)
        {
            this.m_ShieldEfMR.gameObject.SetActive(false);
            if (this.m_ShieldEndSnd != null)
            {
                this.m_ShieldEndSnd = null;
            }
        }

        if (this.m_PlayMagnetEff != null)
        {
            this.m_PlayMagnetEff.Stop();
        }
    }

    public bool magnetItemActivate
    {
        get
        {
            return this.m_bMagnetItemActivate;
        }
    }

    /// <summary>
    /// Starts or extends the magnet item for 10 seconds. The visual effect is chosen by view mode
    /// only when the item was off; a refresh just restarts the named timer and shows the icon
    /// again.
    /// </summary>
    public void StartMagnetItem()
    {
        if (this.m_bMagnetItemActivate == false)
        {
            this.m_bMagnetItemActivate = true;

            if (this.m_PlayMagnetEff != null)
            {
                this.m_PlayMagnetEff.Stop();
                this.m_PlayMagnetEff = null;
            }
            switch (ViewModeManager.GetManager().GetCurrentViewMode())
            {
                case VIEWMODE__.FOWARD_:
                case VIEWMODE__.BOSS_:
                    this.m_PlayMagnetEff = this.m_MagnetEffCaller;
                    break;
                case VIEWMODE__.SIDE_:
                case VIEWMODE__.HELICAL_:
                    this.m_PlayMagnetEff = this.m_SideMagnetEffCaller;
                    break;
            }
            this.m_PlayMagnetEff.Play(this.m_AttackEffectPoint);
        }
        this.OffItemIconEffect();
        this.m_MagnetIconEffCaller.Play(this.m_ItemIconPivot);
        this.StopCoroutine("_ProcessMagnet");
        this.StartCoroutine("_ProcessMagnet", 10f);
    }

    /// <summary>
    /// Same as StartMagnetItem with a given duration in seconds.
    /// </summary>
    public void StartMagnetItem(float fTime)
    {
        if (this.m_bMagnetItemActivate == false)
        {
            this.m_bMagnetItemActivate = true;

            if (this.m_PlayMagnetEff != null)
            {
                this.m_PlayMagnetEff.Stop();
                this.m_PlayMagnetEff = null;
            }
            switch (ViewModeManager.GetManager().GetCurrentViewMode())
            {
                case VIEWMODE__.FOWARD_:
                case VIEWMODE__.BOSS_:
                    this.m_PlayMagnetEff = this.m_MagnetEffCaller;
                    break;
                case VIEWMODE__.SIDE_:
                case VIEWMODE__.HELICAL_:
                    this.m_PlayMagnetEff = this.m_SideMagnetEffCaller;
                    break;
            }
            this.m_PlayMagnetEff.Play(this.m_AttackEffectPoint);
        }
        this.OffItemIconEffect();
        this.m_MagnetIconEffCaller.Play(this.m_ItemIconPivot);
        this.StopCoroutine("_ProcessMagnet");
        this.StartCoroutine("_ProcessMagnet", fTime);
    }

    /// <summary>
    /// After the duration, turns the magnet off and stops its effect.
    /// </summary>
    private IEnumerator _ProcessMagnet(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        if (this.m_bMagnetItemActivate)
        {
            this.m_bMagnetItemActivate = false;
        }
        if (this.m_PlayMagnetEff != null)
        {
            this.m_PlayMagnetEff.Stop();
            this.m_PlayMagnetEff = null;
        }
    }

    /// <summary>
    /// Magnet range is the final MagnetRange stat, four times that while the magnet item runs: 3
    /// becomes 12.
    /// </summary>
    public float GetMagnetRange()
    {
        if (this.m_bMagnetItemActivate)
        {
            return (float)(this.GetFinalStat(DDSTAT_.MagnetRange)) * 4f;
        }
        else
        {
            return (float)(this.GetFinalStat(DDSTAT_.MagnetRange));
        }
    }

    /// <summary>
    /// Hides an active shield when the object is disabled, without the end sound; a missing shield
    /// object is skipped.
    /// </summary>
    private void OnDisable()
    {
        if (this.m_ShieldEfMR == null)
        {
            return;
        }
        if (this.m_ShieldEfMR.gameObject.activeSelf)
        {
            this.m_ShieldEfMR.gameObject.SetActive(false);
            this.m_ShieldEndSnd = null;
        }
    }

    /// <summary>
    /// Stops both effects, then plays the dash effect, or the charge effect when bCharge, turned
    /// 180 degrees about y, so only one shows.
    /// </summary>
    public void StartSpeedEff(bool bCharge)
    {
        this.m_UltiEffCaller.Stop();
        this.m_ChargeEffCaller.Stop();

        if (bCharge == false)
        {
            this.m_UltiEffCaller.Play(this.transform);
            this.m_UltiEffCaller.GetEffect().transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
        }
        else
        {
            this.m_ChargeEffCaller.Play(this.transform);
            this.m_ChargeEffCaller.GetEffect().transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
        }

        this.m_bSpeedEffect = true;
    }

    /// <summary>
    /// The camera shakes only for the player, not for companions.
    /// </summary>
    private void _OnHitActing()
    {
        this.m_HitEffCaller.Play();
        if (this.m_bFellow == false)
        {
            CameraControll.GetCamControl().StartXShake(0.15f, 0.5f, 2);
        }
    }

    /// <summary>
    /// Dash item, ignored during a forced move. Dash time is 1.5 seconds plus the speedpotion and
    /// skillcd values from GetPassiveState, with 0.5 more in boss and forward views; the view's
    /// speed-up runs that long, invulnerability lasts 2 seconds and the dash flag 1 second.
    /// DeathSpeed is passed through for the speeddead last dash.
    /// </summary>
    public void UseSpeedItem(bool DeathSpeed = false)
    {
        if (DDPartySystem.system.moveNode.bForceMoving == true)
        {
            return;
        }

        this.m_DashIconEffCaller.Play(this.m_ItemIconPivot);

        float skillcd = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.skillcd);

        float fDashTime = 1.5f + DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.speedpotion) + skillcd;
        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.HELICAL_:
                ViewModeManager.GetManager().m_State_Helical.SpeedUp(fDashTime, DeathSpeed);
                break;
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.m_State_Boss.SpeedUp(fDashTime + 0.5f, DeathSpeed);
                break;
            case VIEWMODE__.FOWARD_:
                DDPartySystem.system.m_State_Foward.SpeedUp(fDashTime + 0.5f, DeathSpeed);
                break;
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.SpeedUp(fDashTime, DeathSpeed);
                break;
        }
        DDPartySystem.system.activeCharacter.StartSpeedEff(false);

        this.StartUltimate(2f);

        StartCoroutine(_Control_OnDash(1f));
    }

    /// <summary>
    /// Counts overlapping dashes, each launching DASH_START_. A dash at 0 s and one at 0.5 s: the
    /// second launches DASH_END_ for the first and raises the stack to 2; at 1.0 s it drops to 1
    /// with no final events; at 1.5 s it reaches 0 and DASH_FINALEND_ and DASH_END_ fire.
    /// </summary>
    private IEnumerator _Control_OnDash(float fTime)
    {
        if (this.m_iDashStack != 0)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.DASH_END_);
        }
        this.m_iDashStack++;
        this.m_bOnDash = true;

        DDPartySystem.LaunchEvent(ABILITY_EVENT_.DASH_START_);

        yield return new WaitForSeconds(fTime);

        this.m_bOnDash = false;
        this.m_iDashStack--;

        if (this.m_iDashStack == 0)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.DASH_FINALEND_);
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.DASH_END_);
        }
    }

    public bool isActiveDash
    {
        get
        {
            return this.m_bOnDash;
        }
    }

    /// <summary>
    /// On becoming the active character: clears dash and whirlwind, grants 1 second of
    /// invulnerability and refreshes the gauge and buff icons for this character.
    /// </summary>
    public void OnChangeCharacter()
    {
        this.m_bOnDash = false;
        this.m_iDashStack = 0;
        this.EndWhirlWind(false);
        this.StartUltimate(1f);
        MonoSingleton<UI_SkillGage>.instance.ChangeSkillGage(this);
        MonoSingleton<UI_BuffIcon>.instance.UpdateIcon(this);
    }

    public bool isSkillGageFull
    {
        get
        {
            return this.m_iSkillGage >= this.m_iMaxGage;
        }
    }

    /// <summary>
    /// Charge works only in the last 0.5 seconds of the current window: with a 2-second window at
    /// 1.6 seconds elapsed, 0.4 remains and it proceeds, giving a 0.3-second speed-up and a fresh
    /// 0.5-second window.
    /// </summary>
    public void Charge()
    {
        if (this.m_fUltimateMaxTime - this.m_fUltimateTime > 0.5f)
        {
            return;
        }

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.HELICAL_:
                ViewModeManager.GetManager().m_State_Helical.SpeedUp(0.3f, false);
                break;
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.m_State_Boss.SpeedUp(0.3f, false);
                break;
            case VIEWMODE__.FOWARD_:
                DDPartySystem.system.m_State_Foward.SpeedUp(0.3f, false);
                break;
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.SpeedUp(0.3f, false);
                break;
        }

        DDPartySystem.system.activeCharacter.StartSpeedEff(true);

        this.StartUltimate(0.5f);
    }

    /// <summary>
    /// Stops a companion for fTime seconds; only the latest call, identified by the counter,
    /// restores action, so overlapping hits extend the stop.
    /// </summary>
    private IEnumerator _SlowFellowCharacter(float fTime)
    {
        this.m_iSlowFellowNumber++;
        int iSlowFellowNumber = this.m_iSlowFellowNumber;
        this.m_bFellow_Action = false;
        yield return new WaitForSeconds(fTime);
        if (iSlowFellowNumber == this.m_iSlowFellowNumber)
        {
            this.m_bFellow_Action = true;
        }
        yield break;
    }

    /// <summary>
    /// Sweeps the companion's damp rate from 1 down to 0 over half of fTime, then back to 1 over
    /// the same span: with 0.5, 0.25 seconds each way. A newer call bumps the counter and this run
    /// exits, leaving the rate to it.
    /// </summary>
    private IEnumerator _ReduceFellowDamp(float fTime)
    {
        fTime *= 0.5f;
        int iReduceFellowDampNumber = ++this.m_iReduceFellowDampNumber;
        float fDTime = 0f;
        while (iReduceFellowDampNumber == this.m_iReduceFellowDampNumber && fDTime <= fTime)
        {
            fDTime += Time.deltaTime;
            float fT = fDTime / fTime;
            this.m_fDampRate = 1f - fT;
            if (iReduceFellowDampNumber != this.m_iReduceFellowDampNumber)
            {
                yield break;
            }
            yield return null;
        }
        yield return null;

        this.m_fDampRate = 0f;
        while (iReduceFellowDampNumber == this.m_iReduceFellowDampNumber && fDTime >= 0f)
        {
            fDTime -= Time.deltaTime;
            float fT = fDTime / fTime;
            this.m_fDampRate = 1f - fT;
            if (iReduceFellowDampNumber != this.m_iReduceFellowDampNumber)
            {
                yield break;
            }
            yield return null;
        }
        yield return null;
        this.m_fDampRate = 1f;
        yield break;
    }

    /// <summary>
    /// Hit slowdown, where companions pause instead. Side and helical views hold the jump key and
    /// release it after 0.2 seconds through _SetJumpKeyHoldAtHit, and each view slows down through
    /// its own SpeedDown.
    /// </summary>
    private void _StartSlowCharacter()
    {
        if (this.m_bFellow)
        {
            StartCoroutine(this._SlowFellowCharacter(1f));
            return;
        }

        switch (ViewModeManager.GetManager().GetCurrentViewMode())
        {
            case VIEWMODE__.SIDE_:
                DDPartySystem.system.m_State_Side.SetJumpKeyHold(true);
                DDPartySystem.system.m_State_Side.SpeedDown(this.m_fSlowReturnTime, this.m_fSlowSpeed);
                base.Invoke("_SetJumpKeyHoldAtHit", 0.2f);
                break;
            case VIEWMODE__.HELICAL_:
                DDPartySystem.system.m_State_Side.SetJumpKeyHold(true);
                base.Invoke("_SetJumpKeyHoldAtHit", 0.2f);
                ViewModeManager.GetManager().m_State_Helical.SpeedDown();
                break;
            case VIEWMODE__.FOWARD_:
                DDPartySystem.system.m_State_Foward.SpeedDown(this.m_fSlowReturnTime, this.m_fSlowSpeed);
                break;
            case VIEWMODE__.BOSS_:
                DDPartySystem.system.m_State_Boss.SpeedDown(this.m_fSlowReturnTime, this.m_fSlowSpeed);
                break;
        }
    }

    /// <summary>
    /// Releases the jump hold after a hit; skipped if the party is gone by then.
    /// </summary>
    private void _SetJumpKeyHoldAtHit()
    {
        if (DDPartySystem.system == null)
        {
            return;
        }
        DDPartySystem.system.m_State_Side.SetJumpKeyHold(false);
    }

    public bool dodgeReady
    {
        get
        {
            return this.m_bDodgeReady;
        }
    }

    /// <summary>
    /// Arms or clears the one-shot dodge and the ability notified when it is used.
    /// </summary>
    public void SetDodge(bool bDodge, DDAbility dodgeAbility)
    {
        this.m_bDodgeReady = bDodge;
        if (bDodge)
        {
            this.m_DodgeAbility = dodgeAbility;
        }
        else
        {
            this.m_DodgeAbility = null;
        }
    }

    public bool forceUltimate
    {
        get
        {
            return this.m_bForceUltimate;
        }
        set
        {
            this.m_bForceUltimate = value;
        }
    }

    /// <summary>
    /// Hit with the usual slowdown.
    /// </summary>
    public void Hitted(int iDamage)
    {
        this.Hitted(iDamage, true);
    }

    /// <summary>
    /// Passive immunity: ToBesta sets BestaTime from PassiveStatData[23] in milliseconds, so 3000
    /// gives 3 seconds. IsBesta, called from Hitted, subtracts that frame's deltaTime on each call
    /// and clears isBesta once time runs out, after which PassiveSkillUpdate can start it again.
    /// </summary>
    float BestaTime = 0f;
    bool isBesta = false;

    public void ToBesta()
    {
        BestaTime = PassiveStatData[23] / 1000;
        isBesta = true;
    }

    private bool IsBesta()
    {
        if (BestaTime > 0)
        {
            BestaTime -= Time.deltaTime;
            return true;
        }
        isBesta = false;
        return false;
    }

    /// <summary>
    /// Damage passed to PRE_HIT_ listeners, which may rewrite it before Hitted uses it.
    /// </summary>
    [NonSerialized]
    public int m_iPreHitDamage = 0;

    //蜂鸟火箭等
    private bool m_bDontSpeedDown;

    /// <summary>
    /// Super armor: while m_bDontSpeedDown is set, slowing hits do not slow, and
    /// m_SuperArmorAbility is notified by the next hit that arrives with bSlow false.
    /// </summary>
    private DDAbility m_SuperArmorAbility;

    /// <summary>
    /// HP that a sub character may be healed back up to: HP after the last hit plus half of that
    /// hit's shown damage.
    /// </summary>
    private int m_iTargetRecoveryHp;

    /// <summary>
    /// Applies incoming damage. Gates, in order: immunity passive, inactive companion, cleared game
    /// or last dash, death, no state-controlled animation, helical stop. PRE_HIT_ may change the
    /// damage, and 0 or less is dropped. An active shield absorbs the whole hit and grants 0.7
    /// seconds of invulnerability; the window and forced mode ignore it; a ready dodge consumes it.
    /// The rest is randomized, reduced by defence and subtracted, then the character dies, revives
    /// or plays the hit reaction.
    /// </summary>
    public void Hitted(int iDamage, bool bSlow)
    {
        Debug.Log(iDamage + " iDamage");

        if (IsBesta())
        {
            return;
        }
        if (this.m_bFellow && this.m_bFellow_Action == false)
        {
            return;
        }

        if (MonoSingleton<DDGame>.instance.gameClear || m_isDeadSpeed)
        {
            return;
        }

        if (this.m_bDead)
        {
            return;
        }

        if (DDPartySystem.system.bIsStateControlAnimation == false)
        {
            return;
        }

        if ((ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.HELICAL_) && ViewModeManager.GetManager().m_State_Helical.m_bAniStopFlag == true)
        {
            return;
        }
        this.m_iPreHitDamage = iDamage;

        if (!this.m_bFellow)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.PRE_HIT_);
            iDamage = this.m_iPreHitDamage;
        }

        if (iDamage <= 0)
        {
            return;
        }

        if (this.m_ShieldEfMR.gameObject.activeSelf)
        {
            this.m_ShieldEfMR.gameObject.SetActive(false);
            if (this.m_ShieldEndSnd != null)
            {
                SoundListener.Play2D(this.m_ShieldEndSnd);
            }
            this.StartUltimate(0.7f);
            return;
        }
        if (this.m_bUltimate)
        {
            return;
        }

        if (this.m_bForceUltimate)
        {
            return;
        }

        if (!this.m_bFellow)
        {
            DDPartySystem.LaunchEvent(ABILITY_EVENT_.HIT_);
        }

        if (this.m_bDodgeReady)
        {
            this.m_bDodgeReady = false;
            if (this.m_DodgeAbility != null)
            {
                this.m_DodgeAbility.OnAbilityUse();
                this.m_DodgeAbility = null;
            }
            return;
        }
        if (this.m_bActiveWhirlWind)
        {
            this.EndWhirlWind(false);
        }

        // Damage varies by ±m_fDamageRandomRange: 100 with 0.1 lands between 90 and 110.
        float fMinDamage = iDamage * (1f - MonoSingleton<DDGame>.instance.m_fDamageRandomRange);
        float fMaxDamage = iDamage * (1f + MonoSingleton<DDGame>.instance.m_fDamageRandomRange);

        iDamage = (int)UnityEngine.Random.Range(fMinDamage, fMaxDamage);

        this._OnHitActing();
        if (!this.m_bFellow)
        {

            InGameUIController.controller.EndCombo();
        }

        // Defence is a percent reduction: 104 damage against 20 defence gives 104 × 0.8 = 83.
        float fDefence = (float)(100 - GetFinalStat(DDSTAT_.Defence));
        float fDamage = (float)iDamage * (fDefence * 0.01f);
        int iDamage_Result = (int)fDamage;

        // HP is lost only while the game manager's m_bUltimate is off; otherwise the text and
        // reaction still follow but HP is untouched.
        bool onlyCritical = true;
        if (MonoSingleton<DDGameManager>.instance.m_bUltimate)
        {
            onlyCritical = false;
        }

        if (onlyCritical)
        {

            //Checking PassiveStart Condition
            foreach (PassiveStartClass data in DDPartySystem.system.activeCharacter.PassiveStartCondition)
            {
                if (data.StartType == PassiveStartType.BeKill)
                {
                    int randomInt = UnityEngine.Random.Range(0, 100);
                    if (data.Probability >= randomInt)
                    {
                        DDPartySystem.system.activeCharacter.AddPassiveStart(data.Stat);
                    }
                }
            }

            AddReplyenergy();

            // A harmreduction roll keeps that share of damage off HP: 83 with 0.3 removes 83 − 24
            // = 59, while the text still shows 83. Below stage ID 6 every hit costs exactly 5 HP.
            float power = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.harmreduction);

            if (power > 0)
            {
                power = DDPartySystem.system.activeCharacter.PassiveStatData[(int)DDSTAT_.harmreduction];
                if (MonoSingleton<DDGame>.instance.m_iStageID < 6)
                {
                    iDamage_Result = 5;
                    this.m_iCurrentHp -= iDamage_Result;
                }
                else
                {
                    this.m_iCurrentHp -= (iDamage_Result - (int)(iDamage_Result * power));
                }
            }
            else
            {
                if (MonoSingleton<DDGame>.instance.m_iStageID < 6)
                {
                    iDamage_Result = 5;
                }
                this.m_iCurrentHp -= iDamage_Result;
            }
            GameManager.getInstance().MaxHitless++;
        }

        if (iDamage_Result != 0)
        {
            UI_FloatingCombatText.GetFloatingCombatText().SetText(this.transform.position + this.m_vFloatingTextOffset, iDamage_Result, this.m_vHitTextColor, this.m_vHitScale, 0.7f);
        }

        this.m_iTargetRecoveryHp = this.m_iCurrentHp + iDamage_Result / 2;

        // 新手引导时被攻击增加文本框架
        if (MonoSingleton<TutorialManager>.isCreated)
        {
            // Damage label: same placement as the heal label in _ProcessRecovery, with a minus
            // sign.
            try
            {
                Transform parentTran = GameObject.Find("MainBattleObject/TutorialUI").transform;
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;
                go.SetActive(true);
                go.transform.parent = parentTran;
                go.GetComponent<UILabel>().text = "-" + iDamage_Result.ToString();
                go.transform.position = transform.position;
                go.transform.localScale = Vector3.one;

                Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
                Vector3 newPos = GameObject.Find("MainBattleObject/TutorialUI/Camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
                go.transform.position = newPos;

                go.GetComponent<TweenPosition>().from = go.transform.localPosition;
                go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);
            }
            catch
            {

                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;
                go.SetActive(true);
                go.GetComponent<UILabel>().text = "-" + iDamage_Result.ToString();
                go.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
                go.transform.position = transform.position;
                go.transform.localScale = Vector3.one;

                Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
                Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
                go.transform.position = newPos;

                go.GetComponent<TweenPosition>().from = go.transform.localPosition;
                go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);

            }

        }
        else
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/HitDamage")) as GameObject;
            go.SetActive(true);

            go.GetComponent<UILabel>().text = "-" + iDamage_Result.ToString();
            go.transform.parent = GameObject.Find("MainObject/UI Root (3D)").transform;
            go.transform.position = transform.position;
            go.transform.localScale = Vector3.one;

            Vector3 nPos = GameObject.Find("MainBattleObject/CameraNode/Camera").GetComponent<Camera>().WorldToScreenPoint(transform.position);
            Vector3 newPos = GameObject.Find("MainObject/UI Root (3D)/UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(nPos.x, nPos.y + 50, 0));
            go.transform.position = newPos;

            go.GetComponent<TweenPosition>().from = go.transform.localPosition;
            go.GetComponent<TweenPosition>().to = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, 0);
        }

        // In the tutorial the character cannot die: HP is held at 1 and the game manager restores
        // it.
        if (MonoSingleton<DDGameManager>.instance.m_bTutorial && this.m_iCurrentHp <= 0)
        {
            this.m_iCurrentHp = 1;
            MonoSingleton<DDGameManager>.instance.RecoveryCharacterHP_Tutorial();
        }
        // At 0 HP a revive roll heals by the full final Hp, which the caps in _ProcessRecovery
        // trim; otherwise the character dies. Survivors play the hit clip and get 2 seconds of
        // invulnerability.
        if (this.m_iCurrentHp <= 0)
        {
            float revivep = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.revive);
            if (revivep > 0)
            {
                int iHp = this.GetFinalStat(DDSTAT_.Hp);
                this._ProcessRecovery(iHp, true);
            }
            else
            {
                this.Dead(false);
            }
        }
        else
        {
            this.animation.CrossFade("Hit", 0.1f);
            this.animation.CrossFadeQueued("Foward_Run", 0.2f);
            SoundListener.Play2D(this.m_HittedSnd);
            StartUltimate(2f);
        }

        if (!m_bFellow && PC_HPBar.instance != null)
        {
            PC_HPBar.instance.UpdateHPBar(this);
            PC_HPBar.instance.DamagedMotion();
        }

        // A slowing hit slows unless super armor is set. A hit with bSlow false clears super
        // armor, plays its effect and notifies its ability; a slowing hit under super armor does
        // neither.
        if (this.m_bDontSpeedDown == false && bSlow)
        {
            this._StartSlowCharacter();
        }
        else if (!bSlow)
        {
            this.m_bDontSpeedDown = false;
            this.m_SuperArmorEffCaller.Play(this.m_AttackEffectPoint);
            if (this.m_SuperArmorAbility != null)
            {
                this.m_SuperArmorAbility.OnAbilityUse();
                this.m_SuperArmorAbility = null;
            }
        }
    }

    /// <summary>
    /// A replyenergy roll adds PassiveStatData times the maximum gauge through AddSkillGageBen: 1
    /// with a maximum of 100 adds 100 before the party rate.
    /// </summary>
    public void AddReplyenergy()
    {
        float replyenergy = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.replyenergy);
        if (replyenergy > 0)
        {
            DDPartySystem.system.activeCharacter.AddSkillGageBen((int)(float)DDPartySystem.system.activeCharacter.PassiveStatData[(int)DDSTAT_.replyenergy]);
        }
    }

    public bool dontSpeedDown
    {
        get
        {
            return this.m_bDontSpeedDown;
        }
    }

    /// <summary>
    /// Sets super armor and the ability to notify, clearing the ability when turned off.
    /// </summary>
    public void SetDontSpeedDown(bool bActive, DDAbility ability)
    {
        this.m_bDontSpeedDown = bActive;
        if (bActive)
        {
            this.m_SuperArmorAbility = ability;
        }
        else
        {
            this.m_SuperArmorAbility = null;
        }
    }

    /// <summary>
    /// Ends the speeddead last dash by dying for real; does nothing unless that dash is running.
    /// </summary>
    public void SpeedEndToDead()
    {
        if (m_isDeadSpeed)
        {
            m_isDeadSpeed = false;
            Debug.Log("死了了子了子了了了了了了了了了了子了了了了了了了子了111111！");
            this.Dead(false);
        }
    }

    /// <summary>
    /// Kills the character, with one escape: when this is the active character, or no party member
    /// is left alive, Death triggers are rolled and a speeddead passive turns the death into a last
    /// dash instead, removing that passive. Otherwise it stops the weapon skill, plays death unless
    /// it was a fall, zeroes HP, ends dash and whirlwind, and hands off to CheckDeadEvent for the
    /// player or to companion removal.
    /// </summary>
    public void Dead(bool bFallDead)
    {
        if (m_isDeadSpeed)
        {
            return;
        }

        if (DDPartySystem.system.activeCharacter == null || DDPartySystem.system.activeCharacter.isDead || DDPartySystem.system.activeCharacter == this)
        {
            if (DDPartySystem.system.subCharacter1 == null || DDPartySystem.system.subCharacter1.isDead || DDPartySystem.system.activeCharacter == this)
            {
                if (DDPartySystem.system.subCharacter2 == null || DDPartySystem.system.subCharacter2.isDead || DDPartySystem.system.activeCharacter == this)
                {
                    foreach (PassiveStartClass data in DDPartySystem.system.activeCharacter.PassiveStartCondition)
                    {
                        if (data.StartType == PassiveStartType.Death)
                        {
                            int randomInt = UnityEngine.Random.Range(0, 100);
                            if (data.Probability >= randomInt)
                            {
                                AddPassiveStart(data.Stat);
                            }
                        }
                    }
                    float speeddeadP = DDPartySystem.system.activeCharacter.GetPassiveState(DDSTAT_.speeddead);
                    if (speeddeadP > 0)
                    {
                        m_isDeadSpeed = true;
                        UseSpeedItem(true);
                        Singleton<DDGameDataParser>.instance.RemovePassiveskills(DDPartySystem.system.activeCharacter, DDSTAT_.speeddead);
                        return;
                    }
                }
            }
        }

        if (this.m_SpecifyWeaponSkill != null && this.m_SpecifyWeaponSkill.activateSkill)
        {
            this.m_SpecifyWeaponSkill.StopWeaponSkill();
        }

        if (bFallDead == false)
        {
            TimeController.GetController().StartSlowMotion(1f);
            this.animation.Play("Dead");
        }
        if (this.m_DeadSnd != null)
        {
            SoundListener.Play2D(this.m_DeadSnd);
        }

        this.m_iCurrentHp = 0;
        this.m_bDead = true;


        // The death clip's length, or the drop clip's for a fall, delays CheckDeadEvent; a zero
        // length is raised to 0.1 seconds.
        float fDeadLength = bFallDead ? this.animation["Side_Drop"].length : this.animation["Dead"].length;
        if (fDeadLength == 0f)
        {
            fDeadLength = 0.1f;
        }

        this.m_bOnDash = false;
        this.m_iDashStack = 0;
        this.EndWhirlWind(false);

        if (this.m_bFellow == false)
        {
            SwapCharIcon.instance.Dead();

            PC_HPBar.instance.UpdateHPBar(this);

            Invoke("CheckDeadEvent", fDeadLength);
        }

        // A dead companion leaves the party now, shows a farewell message, and is returned to the
        // pool after 5 seconds.
        if (this.m_bFellow)
        {
            DDPartySystem.system.RemoveFellowCharacter(this);
            Invoke("DeactiveFellowCharacter", 5f);

            this.ShowDeadMsg();
        }
    }

    /// <summary>
    /// After the death clip, detaches the body from the moving party, onto the last helical piece
    /// in helical view, then reports the death to the party.
    /// </summary>
    private void CheckDeadEvent()
    {
        if (DDPartySystem.system == null || LevelSpawner.GetLevelSpawner() == null)
        {
            return;
        }
        if (DDPartySystem.system.GetFSM().currentStateFlag == VIEWMODE__.HELICAL_)
        {
            this.transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();
        }
        else
        {
            this.transform.parent = null;
        }
        DDPartySystem.system.OnCharacterDead();
    }

    /// <summary>
    /// Revive: full final HP, which is also the recovery cap, back under the party at its origin,
    /// dash and whirlwind cleared; the HP bar and run clip update only when the object is active.
    /// </summary>
    public void ReGame()
    {
        this.m_iCurrentHp = this.GetFinalStat(DDSTAT_.Hp);

        Debug.Log(m_iCurrentHp + " m_iCurrentHp");
        this.m_iTargetRecoveryHp = this.m_iCurrentHp;
        this.m_bDead = false;
        this.m_bOnDash = false;
        this.m_iDashStack = 0;
        this.transform.parent = DDPartySystem.system.transform;
        this.transform.localPosition = Vector3.zero;
        EndWhirlWind(false);
        if (this.gameObject.activeSelf)
        {
            PC_HPBar.instance.UpdateHPBar(this);
            animation.Play("Foward_Run");
        }
        this.m_bForceUltimate = false;
    }

    public void ParachuteAppearBrDown()
    {
        this.ParachuteAppear(true);
    }

    public void ParachuteAppearBrUp()
    {
        this.ParachuteAppear(false);
    }

    /// <summary>
    /// Schedules parachute appearance or removal. Timings from DrRp_Out_ upward remove it; an even
    /// timing value counts as bridge-down and waits 1 second, an odd one 3 seconds. ELF_ and DWARF_
    /// skip it.
    /// </summary>
    public void DelayParachute(ParachuteTiming_ timing)
    {
        if (this.m_CharacterInfo.charClass == DDCHARACTERCLASS_.ELF_ || this.m_CharacterInfo.charClass == DDCHARACTERCLASS_.DWARF_)
        {
            return;
        }
        bool bAppear = true;
        if (timing >= ParachuteTiming_.DrRp_Out_)
        {
            bAppear = false;
        }
        bool bDown = ((int)timing % 2) == 0;

        if (bAppear == false)
        {
            base.Invoke("ParachuteOut", (bDown == true) ? 1f : 3f);
        }
        else
        {
            string strFunctName = (bDown == true) ? "ParachuteAppearBrDown" : "ParachuteAppearBrUp";
            base.Invoke(strFunctName, (bDown == true) ? 1f : 3f);
        }
    }

    /// <summary>
    /// A wing pivot, when assigned, replaces the parachute entirely. With an Appear clip the
    /// parachute plays it then idles, offset 0.2 forward for bridge-down or back for bridge-up;
    /// without one it is turned 180 degrees for bridge-up and a leaf effect plays.
    /// </summary>
    public void ParachuteAppear(bool bBrDown)
    {
        if (this.m_WingPivot != null)
        {
            this.m_WingEffCaller.Play();
            return;
        }

        if (this.m_BridgeDownParachute == null)
        {
            return;
        }
        this.m_BridgeDownParachute.SetActive(true);
        if (this.m_BridgeDownParachute.animation.GetClip("Appear") != null)
        {
            this.m_BridgeDownParachute.animation.Play("Appear");
            this.m_BridgeDownParachute.animation.PlayQueued("Idle");
            this.m_ParachuteNode.m_vOffset.z = (bBrDown == true) ? 0.2f : -0.2f;
        }
        else
        {
            if (bBrDown)
            {
                this.m_BridgeDownParachute.transform.rotation = Quaternion.identity;
            }
            else
            {
                this.m_BridgeDownParachute.transform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
            }
            this.m_LearEffectCaller.Play(this.m_ParachuteNode.m_Target.transform.position + this.m_vLeafEffOffset);
            this.m_BridgeDownParachute.animation.Play("Idle");
        }
    }

    /// <summary>
    /// Removes the wing effect or parachute: with an Out clip it plays and the object is hidden
    /// when the clip ends; without one a leaf effect plays and it hides at once.
    /// </summary>
    public void ParachuteOut()
    {
        if (this.m_WingPivot != null)
        {
            this.m_WingEffCaller.Stop();
            return;
        }

        if (this.m_BridgeDownParachute == null)
        {
            return;
        }
        if (this.m_BridgeDownParachute.animation.GetClip("Out") != null)
        {
            this.m_BridgeDownParachute.animation.Play("Out");
            StartCoroutine(this._ParachuteDisable());
        }
        else
        {
            this.m_LearEffectCaller.Play(this.m_ParachuteNode.m_Target.transform.position + this.m_vLeafEffOffset);
            this.m_BridgeDownParachute.SetActive(false);
        }
    }

    private IEnumerator _ParachuteDisable()
    {
        float fLength = this.m_BridgeDownParachute.animation["Out"].length;

        yield return new WaitForSeconds(fLength);

        this.m_BridgeDownParachute.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Progress through the current level as a fraction. With bounds 1000 to 1500 and 1250
    /// experience: (1250 − 1000) / 500 = 0.5. Max level returns 1, bounds are fetched if still 0,
    /// and a span of 0.01 or less divides by the full requirement instead.
    /// </summary>
    public float GetExpValue()
    {
        if (m_iRequireExp == 0)
        {
            ApplyStat_LevelRate();
        }

        if (Singleton<DDGameDataParser>.instance.GetCharacterMaxLevel((int)this.m_CharacterInfo.grade) == this.m_iLevel)
        {
            return 1f;
        }

        float fExp = m_iExp - m_iLastReqExp;
        float fReqExp = m_iRequireExp - m_iLastReqExp;

        if (fReqExp <= 0.01f)
        {
            fReqExp = m_iRequireExp;
        }

        return fExp / fReqExp;
    }

    /// <summary>
    /// Short whirlwind; it can also shorten a running dash whirlwind, as StartWhirlWind shows.
    /// </summary>
    public void SmallWhirlWind(DDEffectCaller effCaller)
    {
        StartWhirlWind(m_fSmallWhirlWindTime, effCaller);
    }

    public void DashWhirlWind(DDEffectCaller effCaller)
    {
        this.StartWhirlWind(m_fDashWhirlWindTime, effCaller);
    }

    /// <summary>
    /// Sets the dash whirlwind length for this and later dash whirlwinds before starting one.
    /// </summary>
    public void DashWhirlWind(DDEffectCaller effCaller, EventDelegate.Callback endEvent, bool bUseEndAttack, float fDashWhirlwindTime)
    {
        this.m_fDashWhirlWindTime = fDashWhirlwindTime;
        this.DashWhirlWind(effCaller, endEvent, bUseEndAttack);
    }

    /// <summary>
    /// End attack flag and callback are stored after the start so they apply to this run.
    /// </summary>
    public void DashWhirlWind(DDEffectCaller effCaller, EventDelegate.Callback endEvent, bool bUseEndAttack)
    {
        this.m_bWhirlWindUseEndAttack = bUseEndAttack;
        this.StartWhirlWind(this.m_fDashWhirlWindTime, effCaller);
        this.m_WhirlWindEndEvent = endEvent;
    }

    /// <summary>
    /// Starts, extends or shortens a spin. A request shorter than the time left is ignored: a
    /// 1.0-second dash at 0.4 elapsed leaves 0.6, so a 0.3 small spin is dropped. At 0.8 elapsed,
    /// 0.2 left, a small spin keeps the 1.0 total and sets elapsed to 0.7, so it ends in 0.3
    /// seconds yet still counts as a dash. Any other request restarts the timer. The effect starts
    /// only on a fresh spin.
    /// </summary>
    public void StartWhirlWind(float fTime, DDEffectCaller effCaller)
    {
        if (DDPartySystem.system.bIsStateControlAnimation == false)
        {
            return;
        }
        if (this.m_bActiveWhirlWind && (fTime < this.m_fWhirlWindTime - this.m_fWWDeltaTime))
        {
            return;
        }

        this.animation.Play("WhirlWind");
        this.m_WhirlWindTrigger.gameObject.SetActive(true);

        bool bShortTime = false;
        if (this.m_bActiveWhirlWind && this.m_fWhirlWindTime == m_fDashWhirlWindTime && fTime == m_fSmallWhirlWindTime)
        {
            bShortTime = true;
        }

        if (this.m_bActiveWhirlWind == false)
        {
            this.m_WhirlWindEffCaller = effCaller;
            this.m_WhirlWindEffCaller.Play(this.m_AttackEffectPoint);
        }

        this.m_bActiveWhirlWind = true;
        if (bShortTime == false)
        {
            this.m_fWWDeltaTime = 0f;
            this.m_fWhirlWindTime = fTime;
        }
        else
        {
            this.m_fWhirlWindTime = this.m_fDashWhirlWindTime;
            this.m_fWWDeltaTime = this.m_fWhirlWindTime - fTime;
        }
    }

    /// <summary>
    /// Ends the spin. With state-controlled animation off, an active spin is left running
    /// untouched. Otherwise it returns to the run clip and, if bEndAttack, fires the tag attack
    /// when enabled and the end callback. Effect, timer and trigger are then cleared.
    /// </summary>
    public void EndWhirlWind(bool bEndAttack)
    {
        if (this.m_bActiveWhirlWind && DDPartySystem.system != null)
        {
            if (DDPartySystem.system.bIsStateControlAnimation == false)
            {
                return;
            }
            this.animation.CrossFade("Foward_Run", 0.2f);
            if (bEndAttack)
            {

                if (m_bWhirlWindUseEndAttack)
                    DDPartySystem.system.m_TagAttackCollider.TagAttack(this);
                if (this.m_WhirlWindEndEvent != null)
                {
                    this.m_WhirlWindEndEvent();
                }

            }
        }
        this.m_WhirlWindEndEvent = null;
        if (this.m_WhirlWindEffCaller != null)
        {
            this.m_WhirlWindEffCaller.Stop();
        }

        this.m_bActiveWhirlWind = false;
        this.m_fWhirlWindTime = 0f;
        if (this.m_WhirlWindTrigger != null)
        {
            this.m_WhirlWindTrigger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the spin when time is up, with the end attack only for a run whose total equals the
    /// dash length.
    /// </summary>
    private void UpdateWhirlWind()
    {
        this.m_fWWDeltaTime += Time.deltaTime;
        if (this.m_fWWDeltaTime >= this.m_fWhirlWindTime)
        {
            bool bTag = m_fDashWhirlWindTime == m_fWhirlWindTime;
            this.EndWhirlWind(bTag);
        }
    }

    public int skillGage
    {
        get
        {
            return this.m_iSkillGage;
        }
    }

    public bool useSkillGage
    {
        get
        {
            return this.m_bUseSkillGage;
        }
    }

    public int maxSkillGage
    {
        get
        {
            return this.m_iMaxGage;
        }
    }

    public void SetMaxGage(int iMaxGage)
    {
        this.m_iMaxGage = iMaxGage;
    }

    /// <summary>
    /// Adds iGage full gauges: with a maximum of 100, 2 adds 200 before the party rate.
    /// </summary>
    public void AddSkillGageBen(int iGage)
    {
        AddSkillGage(this.m_iMaxGage * iGage);
    }

    /// <summary>
    /// Adds gauge scaled by the party's rage rate in percent: 5 at 120 gives 6, at 50 gives 2 after
    /// truncation. Companions, a gauge already marked ready and a running weapon skill add nothing.
    /// Only going past the maximum clamps it and marks it ready.
    /// </summary>
    public void AddSkillGage(int iGage)
    {
        if (this.m_bFellow)
        {
            return;
        }
        if (this.m_bUseSkillGage)
        {
            return;
        }
        if (this.m_SpecifyWeaponSkill != null && this.m_SpecifyWeaponSkill.activateSkill)
        {
            return;
        }

        float fSkillGageRate = (float)((int)DDPartySystem.system.m_iItemGetRageIncreaseRate) * 0.01f;
        float fAddSkillGage = iGage * fSkillGageRate;
        this.m_iSkillGage += (int)fAddSkillGage;

        if (this.m_iSkillGage > this.m_iMaxGage)
        {
            this.m_bUseSkillGage = true;
            this.m_iSkillGage = this.m_iMaxGage;
        }

        MonoSingleton<UI_SkillGage>.instance.UpdateGage();
    }

    /// <summary>
    /// Empties the gauge without a UI update.
    /// </summary>
    public void SkilGageReset()
    {
        this.m_bUseSkillGage = false;
        this.m_iSkillGage = 0;
    }

    /// <summary>
    /// Spends iGage from a ready gauge and returns true; once what is left is below iGage the gauge
    /// is marked not ready. From 100 with a cost of 30: 70, 40, then 10, after which further calls
    /// return false.
    /// </summary>
    public bool CheckUseSkillGage(int iGage)
    {
        if (this.m_bUseSkillGage == false)
        {
            return false;
        }

        this.m_iSkillGage -= iGage;

        if (iGage > this.m_iSkillGage)
        {
            this.m_bUseSkillGage = false;
        }

        MonoSingleton<UI_SkillGage>.instance.UpdateGage();
        return true;
    }

    public FellowData fellowData
    {
        get
        {
            return this.m_FellowData;
        }
    }

    public bool fellowCharacter
    {
        get
        {
            return this.m_bFellow;
        }
    }

    /// <summary>
    /// Turns this instance into a companion: item pickup off, its own attack collider on and bound
    /// to it, name prefixed, and the name and icon label filled when present.
    /// </summary>
    public void SetFellow(FellowData data)
    {
        this.m_bFellow = true;
        this.m_FellowData = data;
        this.m_ItemTrigger.gameObject.SetActive(false);
        this.m_AttackCollider.gameObject.SetActive(true);
        this.m_AttackCollider.targetCharacter = this;
        this.name = "FellowCharacter_" + this.name;

        if (this.m_FellowNameLabel != null)
        {
            this.m_FellowNameLabel.text = data.name;
            this.m_FellowIconSpr.mainTexture = data.icon;
            this.m_FellowDataPanel.transform.localPosition = this.m_vFellowDataOffset;
        }
    }

    /// <summary>
    /// Companion release: detached, plays the happy clip and starts the jump arc that ends in a
    /// join attempt.
    /// </summary>
    public void Escape()
    {
        this.transform.parent = null;
        this.animation.Play("Happy");
        this._StartEscapeMove();
    }

    /// <summary>
    /// Detaches, hides and returns the companion to the game manager's pool.
    /// </summary>
    public void DeactiveFellowCharacter()
    {
        this.transform.parent = null;
        base.gameObject.SetActive(false);
        MonoSingleton<DDGameManager>.instance.ReturnFellowCharacter(this);
    }

    /// <summary>
    /// Resets companion state for reuse from the pool, with HP at its final Hp stat.
    /// </summary>
    public void InitFellowCharacter()
    {
        this.m_bEscapeMove = false;
        this.m_bCheckJoinFellow = false;
        this.m_bFellow_Action = false;
        this.m_bDead = false;
        this.m_bUltimate = false;
        this.m_iCurrentHp = this.GetFinalStat(DDSTAT_.Hp);
        Debug.Log(m_iCurrentHp + " m_iCurrentHp");
        this.m_FellowDataPanel.transform.localPosition = this.m_vFellowDataOffset;
    }

    public bool fellowAction
    {
        set
        {
            this.m_bFellow_Action = value;
        }
    }

    /// <summary>
    /// Per-frame companion work: escape arc, waiting distance check and following can each run.
    /// </summary>
    private void _UpdateFellowCharacter()
    {
        if (this.m_bEscapeMove)
        {
            this._UpdateEscapeMove();
        }
        if (this.m_bCheckJoinFellow)
        {
            this._CheckDisableDistance();
        }
        if (this.m_bFellow_Action)
        {
            this._UpdateFellowAction();
        }
    }

    /// <summary>
    /// With the -5 offset, a companion at z 100 is dropped once the party passes z 105.
    /// </summary>
    private void _CheckDisableDistance()
    {
        float ddPartyPosZ = DDPartySystem.system.transform.position.z;
        float myPosZ = this.transform.position.z;
        if (ddPartyPosZ + this.m_fFellowDisableDistance > myPosZ)
        {
            this.DeactiveFellowCharacter();
        }
    }

    /// <summary>
    /// Follows the chase slot with a swaying rate: fBalance runs from 1 − 0.5s to 1 + 0.5s for
    /// swing s, so 0.5 to 1.5 when s is 1. The lerp step is smoothDeltaTime times party damping,
    /// balance and damp rate. ELF_ and MAGE_ companions also run ranged attack events.
    /// </summary>
    private void _UpdateFellowAction()
    {
        if (this.m_bDead)
        {
            return;
        }
        if (DDPartySystem.system == null)
        {
            return;
        }
        if (this.m_bDampSwingAdd)
        {
            this.m_fDampSwingTime += Time.deltaTime;
            if (this.m_fDampSwing < this.m_fDampSwingTime)
            {
                this.m_bDampSwingAdd = false;
            }
        }
        else
        {
            this.m_fDampSwingTime -= Time.deltaTime;
            if (0f > this.m_fDampSwingTime)
            {
                this.m_bDampSwingAdd = true;
            }
        }
        float fBalance = 1f + (-0.5f + this.m_fDampSwingTime / this.m_fDampSwing) * this.m_fDampSwing;
        Vector3 vMyPos = this.transform.position;
        Vector3 vAddPos = Vector3.Lerp(vMyPos, this.m_FellowChasingTransform.position, Time.smoothDeltaTime * DDPartySystem.system.m_fFellowCharMoveDamping * fBalance * this.m_fDampRate);
        transform.Translate(vAddPos - vMyPos, Space.World);

        if (this.m_Class == DDCHARACTERCLASS_.ELF_ || this.m_Class == DDCHARACTERCLASS_.MAGE_)
        {
            this.m_AbilityManager.UpdateLaunchEvent_ForFellowRangeAttack();
        }
    }

    /// <summary>
    /// Joins when a slot is free and the companion is waiting: takes a chase transform from the
    /// party, turns forward, runs and shows a join message. With no slot it keeps waiting and can
    /// be dropped by distance.
    /// </summary>
    public void JoinFellowCharacter()
    {
        if (!DDPartySystem.system.isFellowSlotLeft)
        {
            return;
        }

        if (this.m_bCheckJoinFellow == false)
        {
            return;
        }

        this.m_bCheckJoinFellow = false;

        this.m_bFellow_Action = true;
        this.m_FellowChasingTransform = DDPartySystem.system.AddFellowCharacter(this);
        base.StartCoroutine(this._RotateForward());
        this.animation.CrossFade("Foward_Run", 0.2f);
        this.m_fDampSwing = UnityEngine.Random.Range(0.7f, 1.5f);
        this.m_FellowDataPanel.transform.localPosition = this.m_vFellowDataActionOffset;

        ShowJoinMsg();
    }

    /// <summary>
    /// Picks one of four join lines at random and sends it with the companion's icon.
    /// </summary>
    private void ShowJoinMsg()
    {
        string[] mesarr = new string[] { "'{0}' is burning with vengeance against enemies.", "'{0}' will follow you!", "'{0}' will be with you.", "'{0}' Became a free man!" };
        string strMsg = GString.Append(mesarr[UnityEngine.Random.Range(0, mesarr.Length)], this.m_FellowData.name);

        MonoSingleton<DDGameManager>.instance.SendAniMsg(this.m_FellowData.icon, strMsg, false);
    }

    /// <summary>
    /// Same as ShowJoinMsg with farewell lines and the flag set to true.
    /// </summary>
    private void ShowDeadMsg()
    {
        string[] mesarr = new string[] { "We will never forget '{0}', forever.", "'{0}' has disconnected.", "'{0}' left the game.", "Rest in peace, '{0}'" };
        string strMsg = GString.Append(mesarr[UnityEngine.Random.Range(0, mesarr.Length)], this.m_FellowData.name);

        MonoSingleton<DDGameManager>.instance.SendAniMsg(this.m_FellowData.icon, strMsg, true);
    }

    /// <summary>
    /// Turns to face world forward over 0.5 seconds, then snaps exactly.
    /// </summary>
    private IEnumerator _RotateForward()
    {
        Quaternion qtStart = this.transform.rotation;
        Quaternion qtEnd = Quaternion.Euler(0f, 0f, 0f);

        float fRotateTime = 0.5f;
        float fDTime = 0f;

        while (fDTime <= fRotateTime)
        {
            fDTime += Time.deltaTime;
            float fT = fDTime / fRotateTime;
            this.transform.rotation = Quaternion.Slerp(qtStart, qtEnd, fT);
            yield return null;
        }
        this.transform.rotation = qtEnd;
        yield break;
    }

    public bool joinFellowCharacter
    {
        get
        {
            return this.m_bFellow && this.m_bCheckJoinFellow == true;
        }
    }

    /// <summary>
    /// Launch: with start speed (0, 12, 12) and gravity 30, a companion starting at ground height
    /// peaks after 0.4 seconds and lands after 0.8 seconds about 9.6 units ahead, or 19.2 while the
    /// active character dashes.
    /// </summary>
    private void _StartEscapeMove()
    {
        this.m_bEscapeMove = true;
        this.m_fGroundHeight = DDPartySystem.system.transform.position.y;
        this.m_vSpeed = this.m_vForwardStartSpeed;
        if (DDPartySystem.system.activeCharacter.isActiveDash)
        {
            this.m_vSpeed.z += 12f;
        }
    }

    /// <summary>
    /// Integrates gravity, then position, each frame; landing clamps to ground height and tries to
    /// join.
    /// </summary>
    private void _UpdateEscapeMove()
    {
        this.m_vPos = this.transform.position;
        this.m_vSpeed.y -= this.m_fGravity * Time.deltaTime;
        this.m_vPos += this.m_vSpeed * Time.deltaTime;
        if (this.m_vPos.y <= this.m_fGroundHeight)
        {
            this.m_vPos.y = this.m_fGroundHeight;
            this.m_bEscapeMove = false;
            this.m_bCheckJoinFellow = true;
            this.JoinFellowCharacter();
        }
        transform.position = this.m_vPos;
    }

    /// <summary>
    /// PVP setup: the attack collider is bound to this fighter with its first child turned off, and
    /// the item trigger is disabled.
    /// </summary>
    public void InitPVPMode(PVPCharacterMeta meta)
    {
        this.m_bPVPMode = true;
        this.m_PVPCharacterMeta = meta;

        //Attack Collider setting
        m_AttackCollider.gameObject.SetActive(true);
        m_AttackCollider.targetCharacter = this;
        m_AttackCollider.transform.GetChild(0).gameObject.SetActive(false); //아이템 충돌 처리 콜라이더 오프

        m_ItemTrigger.gameObject.SetActive(false);
    }

    public bool pvpMode { get { return m_bPVPMode; } }

    /// <summary>
    /// This fighter's attack trigger touched another fighter's: one of the other side loses this
    /// fighter's PVP attack, and falls at no HP.
    /// </summary>
    public void OnTriggerEnterPVP(Collider refColl)
    {
        DDPlayerAttackCollider other = refColl.GetComponent<DDPlayerAttackCollider>();
        if (m_bDead || other == null)
            return;

        DDPlayerCharacter target = other.targetCharacter;
        if (!target.pvpMode || target.pvpTeam == pvpTeam || target.isDead)
            return;

        // HP is clamped at 0: 50 HP against finalAtt 80 leaves 0, and the target dies and plays
        // its death clip.
        target.m_iCurrentHp = Mathf.Max(target.m_iCurrentHp - m_PVPCharacterMeta.finalAtt, 0);
        if (target.m_iCurrentHp == 0)
        {
            target.m_bDead = true;
            target.animation.Play("Dead");
        }
    }

    public void SetPVPPivot(Transform pivot)
    {
        m_PVPPivot = pivot;
    }

    private void UpdatePVPMode()
    {
        this._UpdatePVP_Chasing();
    }

    private bool pvpChasing
    {
        get { return mbPVPChasing; }
        set { mbPVPChasing = value; }
    }

    /// <summary>
    /// Moves 10.5 × deltaTime of the way to the pivot each frame, about 17% at 60 frames per
    /// second.
    /// </summary>
    private void _UpdatePVP_Chasing()
    {
        if (m_bDead) return;

        if (!mbPVPChasing) return;

        //Z축 추격
        this.transform.position = Vector3.Lerp(transform.position, m_PVPPivot.position, 10.5f * Time.deltaTime);
    }

    /// <summary>
    /// Picks the left or right run clip on a side change; any direction other than Left counts as
    /// right.
    /// </summary>
    public void OnPVPChangeDirection(PVPParty.SideDirection direction)
    {
        if (m_bDead) return;

        StatePC_Foward.FOWARD_PC_ANI__ aniType = StatePC_Foward.FOWARD_PC_ANI__.ANI_MAX_;

        if (direction == PVPParty.SideDirection.Left)
        {
            aniType = StatePC_Foward.FOWARD_PC_ANI__.RUN_LEFT;
        }
        else
        {
            aniType = StatePC_Foward.FOWARD_PC_ANI__.RUN_RIGHT;
        }

        PlayMoveAnimation(aniType);
    }

    /// <summary>
    /// Returns to the centre run clip at the side limit.
    /// </summary>
    public void OnPVPCloseSideMaxDistance()
    {
        if (m_bDead) return;

        PlayMoveAnimation(StatePC_Foward.FOWARD_PC_ANI__.RUN_CENTER);
    }

    void PlayMoveAnimation(StatePC_Foward.FOWARD_PC_ANI__ ani)
    {
        if (m_bDead) return;

        string strAniName = m_strFowardAniArr[(int)ani];
        animation.CrossFade(strAniName, 0.2f);
    }

    /// <summary>
    /// Unloads the prepared effect callers listed below.
    /// </summary>
    private void OnDestroy()
    {
        if (this.m_MagnetEffCaller != null)
        {
            this.m_MagnetEffCaller.UnloadEffect();
        }

        if (this.m_SideMagnetEffCaller != null)
        {
            this.m_SideMagnetEffCaller.UnloadEffect();
        }

        if (this.m_HitEffCaller != null)
        {
            this.m_HitEffCaller.UnloadEffect();
        }

        if (this.m_CriticalEffCaller != null)
        {
            this.m_CriticalEffCaller.UnloadEffect();
        }

        if (this.m_CriticalMessageEff != null)
        {
            this.m_CriticalMessageEff.UnloadEffect();
        }

        if (this.m_LearEffectCaller != null)
        {
            this.m_LearEffectCaller.UnloadEffect();
        }

        if (this.m_UltiEffCaller != null)
        {
            this.m_UltiEffCaller.UnloadEffect();
        }

        if (this.m_ChargeEffCaller != null)
        {
            this.m_ChargeEffCaller.UnloadEffect();
        }

        if (this.m_HpUpEffectCaller != null)
        {
            this.m_HpUpEffectCaller.UnloadEffect();
        }

        if (this.m_WingEffCaller != null)
        {
            this.m_WingEffCaller.UnloadEffect();
        }

        if (this.m_SmashEffCaller != null)
        {
            this.m_SmashEffCaller.UnloadEffect();
        }

        if (this.m_SuperArmorEffCaller != null)
        {
            this.m_SuperArmorEffCaller.UnloadEffect();
        }

        if (this.m_MagnetIconEffCaller != null)
        {
            this.m_MagnetIconEffCaller.UnloadEffect();
        }

        if (this.m_HealIconEffCaller != null)
        {
            this.m_HealIconEffCaller.UnloadEffect();
        }

        if (this.m_ShieldIconEffCaller != null)
        {
            this.m_ShieldIconEffCaller.UnloadEffect();
        }

        if (this.m_DashIconEffCaller != null)
        {
            this.m_DashIconEffCaller.UnloadEffect();
        }
    }
}
