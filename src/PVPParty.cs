/*
 * Describes a PVP party and drives its movement. Each PVPCharacterMeta snapshots a character's ID,
 * level and worn equipment and reads attack and HP scales for its formation and order from the
 * PVPMode_Formation table. PVPParty.Initialize builds a new character from each of three entries,
 * places it on its formation pivot and tags its team. Once moveAvailable is set, a coroutine moves
 * the party forward each frame and sideways up to 2 units from x = 0, notifying all three
 * characters at that edge and on direction changes.
 */
using UnityEngine;
using System.Collections;
using GameDataEditor;

[System.Serializable]
public class PVPPartyMeta
{
	public PVPFormation formation = PVPFormation.Default;
	public PVPCharacterMeta[] characterArr = new PVPCharacterMeta[3];
	
	public PVPPartyMeta(PVPCharacterMeta[] characterInfoArr, PVPFormation formation)
	{
		this.formation = formation;
		this.characterArr = characterInfoArr;
	}
}

[System.Serializable]
public class PVPCharacterMeta
{
	public uint characterID;
	public int level;
	public PVPPartyOrder order;
	public PVPFormation formation;
	/// <summary>
	/// Set only by CreateCharacter; finalAtt and finalHp read stats through it, so they need
	/// CreateCharacter to have run first.
	/// </summary>
	DDPlayerCharacter mTargetCharacter;
	
	public float attScale = 1.0f;
	public float hpScale = 1.0f;
	
	[System.Serializable]
	public class EquipMeta
	{
		public uint ID;
		public int level;
		public uint effectID;
		
		public EquipMeta(IEquip equip)
		{
			ID = (uint)equip.m_EquipInfo.id;
			level = equip.m_iLevel;
			effectID = 0;
			
			// effectID stays 0 when the equipment has no ability.
			if(equip.m_Ability)
				effectID = (uint)equip.m_Ability.m_AbilityInfo.id;
		}
	}
	
	public EquipMeta[] equipInfoArr = new EquipMeta[3];
	
	
	public PVPCharacterMeta()
	{
	}
	
	public PVPCharacterMeta(DDPlayerCharacter target, PVPPartyOrder refOrder, PVPFormation formation) 
	{
		order = refOrder;
		this.formation = formation;
		
		this.characterID = target.m_iCharID;
		this.level = (int)target.m_iLevel;
		
		// 스위치문에서 할수도 있으나, 오더를 수정하면 망하기 때문에 태이블을 보고 하는걸로 유도.
		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(DDDBLIST_.Reference).GetQuary( string.Format("SELECT * FROM PVPMode_Formation WHERE id = {0}", (int)this.formation) );
		query.Step();
		// Columns are numbered from 1, so order 0 reads att_scale_1 and hp_scale_1 from the row
		// for this formation.
		attScale = query.GetFloat(string.Format("att_scale_{0}", (int)refOrder + 1));
		hpScale = query.GetFloat(string.Format("hp_scale_{0}", (int)refOrder + 1));
		query.Close();
		
		
		// Only worn slots are kept, in head, body, weapon order, so equipInfoArr ends up with zero
		// to three entries.
		System.Collections.Generic.List<EquipMeta> equipInfoList = new System.Collections.Generic.List<EquipMeta>();
		if(target.m_EquipSystem.m_Head != null)
		{
			equipInfoList.Add(new EquipMeta(target.m_EquipSystem.m_Head));
		}
		if(target.m_EquipSystem.m_Body != null)
		{
			equipInfoList.Add(new EquipMeta(target.m_EquipSystem.m_Body));
		}		
		if(target.m_EquipSystem.m_Weapon != null)
		{
			equipInfoList.Add(new EquipMeta(target.m_EquipSystem.m_Weapon));
		}
		
		equipInfoArr = equipInfoList.ToArray();
	}
	
	public int finalAtt {
		get {
			// The scaled stat truncates toward zero: 150 attack with a 1.5 scale gives 225, and
			// 101 with 0.5 gives 50.
			float final_att = miOriginalAtt * attScale;
			return (int)final_att;
		}
	}
	public int finalHp
	{
		get {
			float final_att = miOriginalHp * hpScale;
			return (int)final_att;
		}
	}
	
	int miOriginalAtt 
	{
		get {
			return mTargetCharacter.GetFinalStat(DDSTAT_.MeleeAttack); 
		}
	}
	int miOriginalHp
	{
		get {
			return mTargetCharacter.GetFinalStat(DDSTAT_.Hp); 
		}
	}
	
	public DDPlayerCharacter CreateCharacter()
	{
		DDPlayerCharacter character = Singleton<DDGameDataParser>.instance.CreatePlayerCharacter(characterID, level, 0);
		
		for(int i=0; i<equipInfoArr.Length; i++)
		{
			IEquip equip = Singleton<DDGameDataParser>.instance.CreateEquipment((int)equipInfoArr[i].ID, equipInfoArr[i].level, 0, (int)equipInfoArr[i].effectID, 0);
			equip.Mount(character);
		}
		
		// This check runs after mounting, so a saved weapon takes priority over the default one.
		if(character.m_EquipSystem.m_Weapon == null)
			character.m_EquipSystem.CreateDefaultWeapon();
		
		character.ApplyStat_LevelRate();
		character.UpdateStats_OnlyCharacter();
		
		character.InitPVPMode(this);
		// Must be stored before finalHp is read, because that getter reads HP through this field.
		mTargetCharacter = character;
		// The fighter starts from its PVP hp.
		character.SetiHP = finalHp;
		
		return character;
	}
	

}

public class PVPParty : MonoBehaviour
{
	#region Inner object.
	
	[System.Serializable]
	public class FormationPivot
	{
		public Transform[] pivots = new Transform[3];
	}
	
	#endregion
	
	#region 파티 이동에 필요한 수치들.
	
	/// <summary>
	/// Indexed by formation value minus one; each entry's pivots are indexed by party order.
	/// </summary>
	public FormationPivot[] formationPivots = new FormationPivot[3];
	
	const float mfForwardMoveSpeed = 8.0f;
	
	/// <summary>
	/// The party's x position is kept within -2 to 2.
	/// </summary>
	const float mfSideMaxDistance = 2.0f;
	const float mfSideMoveSpeed = 4.0f;
	
	public enum ForwardDirection
	{
		Forward = 1,
		Back = -1,
	}
	
	public ForwardDirection forwardDirection = ForwardDirection.Forward;
	
	bool mbForwardMoveAvailable = true;
	float mfForwardMoveSpeedScale = 1.0f;
	
	public enum SideDirection
	{
		Left = -1,
		Right = 1,
	}
	
	public SideDirection sideDirection = SideDirection.Left;
	
	bool mbSideMoveAvailable = true;
	float mfSideMoveSpeedScale = 1.0f;
	
	
	Transform mTransform;
	#endregion	
	
	#region Engine event function.
	
	void Awake()
	{
		_CachingComponent();
	}
	
	void OnDestroy()
	{
		// Destroys the characters; null or already destroyed entries are skipped.
		OnEndGame();
	}
	
	void _CachingComponent()
	{
		mTransform = GetComponent<Transform>();
	}
	
	/// <summary>
	/// Hides Component.transform with the reference cached in Awake; it is null before Awake runs.
	/// </summary>
	public new Transform transform
	{
		get { 
			return mTransform; 
		}
	}
	
	#endregion
	
	#region Initialize.
	
	DDPlayerCharacter[] mCharacterArr = new DDPlayerCharacter[3];
	
	
	public PVPPartyMeta info;
	
	public void Initialize(PVPPartyMeta info)
	{
		this.info = info;
		
		// Any count other than three throws before a character is created.
		if(info.characterArr.Length != 3)
		{
			throw new UnityException("Less the number of character information. count: " + info.characterArr.Length);
		}
		
		for(int i=0; i<3; i++)
		{
			PVPCharacterMeta charInfo = info.characterArr[i];
			DDPlayerCharacter targetCharacter = charInfo.CreateCharacter();
			
			// Placing the character under the pivot with zero local offset and then unparenting
			// copies the pivot's world position and rotation without leaving the character as its
			// child.
			Transform targetPivot = GetFormationPivots(charInfo.order);
			targetCharacter.transform.parent = targetPivot;
			targetCharacter.transform.localPosition = Vector3.zero;
			targetCharacter.transform.localRotation = Quaternion.identity;
			targetCharacter.transform.parent = null;
			targetCharacter.gameObject.SetActive(true);
			
			targetCharacter.SetPVPPivot(targetPivot);
			// The team depends on which of the controller's parties this is, so the controller
			// instance must exist with its parties assigned.
			targetCharacter.pvpTeam = PVPGameController.instance.enemyParty == this ? DDPlayerCharacter.PVPTeam.Enemy : DDPlayerCharacter.PVPTeam.Player;
			
			mCharacterArr[i] = targetCharacter;
		}
		
		
		
	}
	
	public void OnEndGame()
	{
		for(int i=0; i<mCharacterArr.Length; i++)
		{
			if(mCharacterArr[i] != null)
				Destroy(mCharacterArr[i].gameObject);
		}
	}
	
	public Transform GetFormationPivots(PVPPartyOrder order)
	{
		// A formation value of 1 uses formationPivots[0].
		FormationPivot formation = formationPivots[(int)info.formation-1];
		
		int idx = (int)order;
		
		return formation.pivots[idx];
	}

	
	#endregion
	
	#region 파티 이동에 필요한 수치들 함수.
	
	public bool forwardMoveAvailable {
		get { return mbForwardMoveAvailable; }
		set { mbForwardMoveAvailable = value; }
	}
	
	public float forwardSpeedScale {
		get { return mfForwardMoveSpeedScale; }
		set { mfForwardMoveSpeedScale = value; }
	}
	
	float forwardMoveAmount {
		get { return mfForwardMoveSpeed * mfForwardMoveSpeedScale * Time.deltaTime; }
	}
	
	
	
	public bool sideMoveAvailable {
		get { return mbSideMoveAvailable; }
		set { mbSideMoveAvailable = value; }
	}
	
	public float sideSpeedScale {
		get { return mfSideMoveSpeedScale; }
		set { mfSideMoveSpeedScale = value; }
	}
	
	float sideMoveAmount {
		get	{ return mfSideMoveSpeed * mfSideMoveSpeedScale * Time.deltaTime; }
	}
	
	#endregion
	
	#region 파티 이동에 필요한 수치들 코루틴.
	
	
	public bool controlAvailable 
	{
		get { return mbControlAvailable; }
		set 
		{ 
			mbControlAvailable = value; 
		}
	}
	
	/// <summary>
	/// Ignored until controlAvailable is set; otherwise toggles between Left and Right and tells
	/// every character.
	/// </summary>
	public void ChangeSideDirection()
	{
		if(controlAvailable == false)
			return;
		
		switch(sideDirection)
		{
		case SideDirection.Left:
			sideDirection = SideDirection.Right;
			break;
		case SideDirection.Right:
			sideDirection = SideDirection.Left;
			break;
		}
		
		_OnChangeDirection();
	}
	
	public void TurnForward()
	{
		if(controlAvailable == false)
			return;
	}
	
	bool mbControlAvailable;
	
	bool mbMoveAvailable;
	
	IEnumerator mCRUpdateMoveRoutine;
	
	public bool moveAvailable 
	{
		get { return mbMoveAvailable; }
		set 
		{ 
			// True with no routine running starts one; any other assignment stops and clears an
			// existing routine.
			mbMoveAvailable = value;
			
			if(value && mCRUpdateMoveRoutine == null)
			{
				mCRUpdateMoveRoutine = _CRUpdateMove();
				StartCoroutine(mCRUpdateMoveRoutine);
			}
			else if(mCRUpdateMoveRoutine != null)
			{
				StopCoroutine(mCRUpdateMoveRoutine);
				mCRUpdateMoveRoutine = null;
			}
		}
	}

	/// <summary>
	/// True after the party is clamped at a side edge; side movement stays off until the direction
	/// points back toward x = 0.
	/// </summary>
	bool mbSideClosed;

	
	
	IEnumerator _CRUpdateMove()
	{
		// prevent rotating order. call previously before update move.
		_OnChangeDirection();
		
		// StartCoroutine runs this body synchronously up to the first yield, so this stops early
		// if the field was cleared meanwhile.
		if(mCRUpdateMoveRoutine == null)
			yield break;
		
		yield return null;
		
		while(true)
		{
			Vector3 vPrePos = transform.position;
			
			bool bDirectionRight = sideDirection == SideDirection.Right;
			
			// Forward movement is along z, signed by forwardDirection (1 or -1).
			Vector3 vMoveAmount = new Vector3(0, 0, forwardMoveAvailable ? forwardMoveAmount * (int)forwardDirection : 0);
			
			// Left / Right
			if(mbSideClosed == false || bDirectionRight != (vPrePos.x > 0.0f))
			{
				vMoveAmount.x = sideMoveAvailable ? sideMoveAmount * (int)sideDirection : 0;
				mbSideClosed = false;
			}
			

			float fEstimateXPos = vMoveAmount.x + vPrePos.x;
			bool bCloseSideMaxDistance = false;
			// Example: from x = 1.95 with a 0.08 step the estimate 2.03 exceeds 2, so the step
			// becomes 0.05 and lands on the edge.
			if(Mathf.Abs(fEstimateXPos) > mfSideMaxDistance)
			{
				float fCorrectionXPos = mfSideMaxDistance * (fEstimateXPos > 0 ? 1 : -1);
				vMoveAmount.x = fCorrectionXPos - vPrePos.x;
				bCloseSideMaxDistance = true;
			}
			
			// Translate moves along the object's local axes by default while the estimate uses
			// world x; the clamp below brings world x back within range.
			transform.Translate(vMoveAmount);
			
			if(bCloseSideMaxDistance)
			{
				Vector3 vReflectPos = transform.position;
				vReflectPos.x = Mathf.Clamp(vReflectPos.x, -mfSideMaxDistance, mfSideMaxDistance);
				transform.position = vReflectPos;
				mbSideClosed = true;
				
				_OnCloseSideMaxDistance();
			}
			
			if(mCRUpdateMoveRoutine == null)
				yield break;
			
			yield return null;
		}
	}
	
	void _OnCloseSideMaxDistance()
	{
		for(int i=0; i<mCharacterArr.Length; i++)
		{
			mCharacterArr[i].OnPVPCloseSideMaxDistance();
		}
	}
	
	void _OnChangeDirection()
	{
		for(int i=0; i<mCharacterArr.Length; i++)
		{
			mCharacterArr[i].OnPVPChangeDirection(sideDirection);
		}
	}
	
	#endregion
	
	
}
