using UnityEngine;
using DDGAMEMODEInterface;

/// <summary>
/// STATE_MAX_ is the count; new states go before it.
/// </summary>
public enum DARKMAGESTATE_ : int
{
	APPEAR_ = 0,			// 등장
	IDLE_,					// 평상시
	CASTING_,				// 공격 시전
	FIRE_,					// 공격 발사
	SPAWN_IMP_,				// 직선 이동 임프 소환
	SPAWN_IMP_ORBIT_,		// 공전 이동 임프 소환
	HITTED_,				// 피격
	CLOSE_,					// 플레이어 1m 이내 진입
	DEAD_,					// 사망
	CAST_HORIZONTAL_,		// 광역공격 시전
	ESCAPE_,				// 보스가 도망을 치는 시점
	STATE_MAX_,
}
