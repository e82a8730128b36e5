using UnityEngine;

/// <summary>
/// Values after PASSIVE_UPDATE_ count up from 1. EVENT_MAX_ is the count; new events go before it,
/// or stored values shift.
/// </summary>
public enum ABILITY_EVENT_ : int
{
	NONE_ = 0, NONE = NONE_,
	PASSIVE_UPDATE_ = 1,				// 패시브 갱신
	MELEEATTACK_,						// 기본공격
	RANGEATTACK_,						// 원거리공격
	RANGEATTACK_HIT_,					// 원거리어택 맞춤
	KILLMONSTER_,						// 몬스터 처치
	HIT_,								// 피격
	DEAD_,								// 사망
	CHANGE_DIRECTION_,					// 방향 전환
	CHANGE_DIRECTION_BRIDGE_,			// 다리위에서 방향전환
	DOUBLEJUMP_,						// 이단 점프
	DOUBLEJUMP_HELICAL_,				// 나선형 이단 점프
	LANDING_,							// 착지
	DROP_,								// 낙하
	CHANGECHARACTER_,					// 캐릭터 교체됨
	GETITEM_,							// 아이템 획득
	CRITICAL_MELEE_,					// 근접 크리피걸
	CRITICAL_RANGE_,					// 원거리 크리피걸
	DASH_UPDATE_,						// 대쉬
	DASH_END_,							// 대쉬 종료
	DASH_START_,						// 대쉬 시작
	DASH_FINALEND_,						// 대쉬 최종 종료
	END_COMBO_,							// 콤보 끝
	MONSTER_DEAD_,						// 몬스터 사망 판정 체크
	PRE_HIT_,							// 직전 피격
	EVENT_MOVE_ENEMY,
	EVENT_MAX_,
};

/// <summary>
/// Two-state flag, with ACTIVE_ at 0.
/// </summary>
public enum ABIL_EVENT_CHAR_STATE_ : int
{
	ACTIVE_ = 0,
	READY_,
};

/// <summary>
/// Serializable so the struct can be edited in the inspector.
/// </summary>
[System.Serializable]
public struct AttackData
{
	public int			iDamage;					// 데미지
	public bool			bCritical;					// 크리티컬유무
	public float		fAddKnockbackForce;			// 예외 넉백 힘
	public bool			bMeleeAttack;				// 근접공격체 유무
	public bool			bCharacterAttack;			// 캐릭터가 어태킹을 가했는지
	public bool			bAddSkillGage;				// 스킬 게이지 증가 
};
