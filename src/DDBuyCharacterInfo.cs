using UnityEngine;

//------------------
public class DDBuyCharacterInfo
{
	public int id;									// 바이 캐릭터 아이디
	public DDLOCKCODE_ lockCode;						// 캐릭터 Lock 코드
	public int unlockCount;							// 가챠 루프
	public int buyCoin;								// 코인 구매 가격
	public int buyCash;								// 캐쉬 구매 가격	
	public string characterName;						// 캐릭터 이름
};
