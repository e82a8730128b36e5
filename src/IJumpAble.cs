using UnityEngine;

/// <summary>
/// Something a MonsterAttackCollider can make jump (Monster_Wanted, Boss_Troll): it reads which
/// way it moves and where it is, then calls Jump with a power.
/// </summary>
public interface IJumpAble
{
	bool isMoveDirLeft { get; }
	Vector3 position { get; }
	void Jump(float fJumpPower);
}
