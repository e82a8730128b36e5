/*
 * Boss damage handling for the monster hierarchy. _ProcessHit runs one fixed sequence on each hit:
 * it skips everything while hits are disabled, lets a critical ranged hit count as melee, applies
 * the super-armor damage cut, subtracts HP, hands melee hits to the subclass knockback hook and
 * can drop coins. Setting m_MoveState reparents the boss between the chase node and the battle
 * root. PlaceObj clears super armor and re-enables hits each time the boss is placed.
 */
using UnityEngine;

public abstract class Boss : Monster
{
    [HideInInspector]
    private BOSSMOVESTATE_ _MoveState;
    /// <summary>
    /// Assigning this property always reparents the transform through _SetMoveState. Reading it has
    /// no side effect.
    /// </summary>
    public BOSSMOVESTATE_ m_MoveState
    {
        get { return _MoveState; }
        set
        {
            _MoveState = value;
            _SetMoveState();
        }
    }

    private void _SetMoveState()
    {
        // Only Local_ and World_ change the parent. Any other value leaves the current parent as
        // it is. If no object named "MainBattleObject" exists, GameObject.Find returns null and
        // reading .transform throws.
        switch (m_MoveState)
        {
            case BOSSMOVESTATE_.Local_:
                transform.parent = ChaseXZNode.GetChaseNode().transform;
                break;
            case BOSSMOVESTATE_.World_:
                transform.parent = GameObject.Find("MainBattleObject").transform;
                break;
        }
    }

    private Vector3 m_vFloatingTextOffset = new Vector3(0.0f, 2.0f, 0.0f);
    public override Vector3 floatingTextOffset
    {
        get
        {
            return m_vFloatingTextOffset;
        }
    }
    
	protected abstract void _ProcessKnockbackHit();

	// [4.14] 피격 관련 처리 함수
    protected override void _ProcessHit()
    {
        // 무적상태인가요?
        if(m_bHitEnable == false)
        {
            return;
        }
        
		// A critical ranged hit is turned into a melee hit here. Every later melee check in this
		// method then treats it as melee.
		if(IsHitMeleeAttack() == false
			&& IsHitCritical() == true)
		{
			 m_attData.bMeleeAttack = true;
		}

        // 원거리 공격일 경우
		if(IsHitMeleeAttack() == false)
		{
			// 원거리 넉백 함수 호출하셔야 합니다.
			_ActiveRangeKnockBack();
		}

		// 원거리,근거리 공통!
		if(IsHitMeleeAttack() == true
			&& m_bSuperArmor == true)
		{
			// [4.14] 슈퍼아머에 걸렸으므로 넉백 횟수를 증가시키지 않도록 한다.
			m_attData.bMeleeAttack = false;
			
			// The damage is cut in float and then truncated. For example, 100 damage × 0.25
			// becomes 25, and 3 × 0.25 = 0.75 becomes 0. The melee flag is cleared above, before
			// the knockback check below runs.
			float fDivDamage = m_attData.iDamage;
			fDivDamage *= m_fSuperArmorReduceDamage;
			m_attData.iDamage = (int)(fDivDamage);

            OnSuperArmorMeleeHit();
        }
		
        // [4.14] 피격 처리를 한다.
		if(DDGame.instance.m_iStageID == 5){
			m_iCurrentHp -= GetHitDamage() * 5;
		}else{
			m_iCurrentHp -= GetHitDamage();
		}


        if (IsHitMeleeAttack() == true)
        {
            _ProcessKnockbackHit();
        }

        if (m_bBossGoldDrop == true)
        {
            t_vCoinPlace = m_CoinCreatePoint.position;
            t_fCoinGround = DDPartySystem.system.transform.position.y;
            // The last argument is true only when this hit brought HP to zero or below. In that
            // case the dropped coins also get FallToMagnet.
            ItemDropper.instance.DropCoin_Bounce(t_vCoinPlace, 1.2f, t_fCoinGround, GetDropCoinType(), m_iCurrentHp <= 0);
        }
    }

    public void SetHitEnable(bool bEnable)
    {
        m_bHitEnable = bEnable;
    }

    public bool IsHitEnable()
    {
        return m_bHitEnable;
    }

    public Transform m_CoinCreatePoint;
    private Vector3 t_vCoinPlace;
    private float t_fCoinGround;

	private bool m_bSuperArmor;
    public bool superArmor
    {
		get
		{
			return m_bSuperArmor;
		}
		set
		{
			m_bSuperArmor = value;
		}
    }

	private float m_fSuperArmorReduceDamage = 0.25f;
	public float superArmorReduce
	{
		get
		{
			return m_fSuperArmorReduceDamage;
		}
		set
		{
			m_fSuperArmorReduceDamage = value;
		}
	}

    public virtual void OnSuperArmorMeleeHit()
    {

    }

    public float m_fBodyAttackDamageRate = 1.0f;
    public float m_fSpecialBodyAttackDamageRate = 2.0f;

    protected bool m_bHitEnable = true;

    [HideInInspector]
    public bool m_bAttackMonster = false;

    /// <summary>
    /// The monster's Attack stat times the rate, truncated. For example, an Attack of 150 with the
    /// default 1.0 gives 150.
    /// </summary>
    public int bodyAttackDamage
    {
        get 
        {
            return (int)(m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack) * m_fBodyAttackDamageRate);
        }
    }

    public int specialBodyAttackDamage
    {
        get
        {
            // With the default rate of 2.0, an Attack of 150 gives 300.
            return (int)(m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack) * m_fSpecialBodyAttackDamageRate);
        }
    }

    /// <summary>
    /// Only the flag is set. bGameClear is ignored.
    /// </summary>
    public override void GameOver(bool bGameClear)
    {
        m_bGameOver = true;
    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, deactiveMode);
		m_bSuperArmor = false;
        m_bHitEnable = true;
    }

    private void _ActiveRangeKnockBack()
    {
    }

    /// <summary>
    /// This replaces Monster's Update with an empty body, so no base per-frame logic runs for
    /// bosses.
    /// </summary>
    protected override void Update()
    {
        
    }
}
