/*
 * Sets up a PVP match on Start: initialises camera control, detaches and hides the characters held
 * by the first CharacterRoot found before destroying that root, then builds both parties. Each
 * party gets three character entries taken from the player's first three character slots, with
 * party order equal to the slot index; the player party uses the Attack formation and the enemy
 * party the Defence formation.
 */
using UnityEngine;
using GameDataEditor;

public class PVPGameController : MonoSingleton<PVPGameController>
{
	public PVPParty playerParty;
	public PVPParty enemyParty;
	
	#region Unity Event/Destroy.
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	#endregion
	
	void Start()
	{
		CameraControll.GetCamControl().InitControl();
		
		Initialize();
	}
	
	void Initialize()
	{
		_DestroyCharacterRoot();
		_CreatePlayerParty();
		_CreateEnemyParty();
	}
	
	void _DestroyCharacterRoot()
	{
		CharacterRoot root = FindObjectOfType<CharacterRoot>();
		if(root != null)
		{
			for(int i=0; i<root.m_CharacterList.Length; i++)
			{
				if(root.m_CharacterList[i] == null)
					continue;
				
				// Detaching before Destroy keeps the characters from being destroyed with the
				// root, because Unity destroys a GameObject's children along with it.
				root.m_CharacterList[i].transform.parent = null;
				root.m_CharacterList[i].gameObject.SetActive(false);
			}
			
			Destroy(root.gameObject);
		}
	}
	
	void _CreatePlayerParty()
	{
		PVPFormation pvpFormation = PVPFormation.Attack;
		
		PVPCharacterMeta[] charArr = new PVPCharacterMeta[3];
		for(int i=0; i<charArr.Length; i++)
		{
			DDPlayerCharacter target = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i]);
			// Slot i becomes PVPPartyOrder i, which selects its formation pivot and its scale
			// columns.
			PVPCharacterMeta pvpCharInfo = new PVPCharacterMeta(target, (PVPPartyOrder)i, pvpFormation);
			charArr[i] = pvpCharInfo;
		}
		
		PVPPartyMeta partyInfo = new PVPPartyMeta(charArr, pvpFormation);
		playerParty.Initialize(partyInfo);
	}
	
	void _CreateEnemyParty()
	{
		PVPFormation pvpFormation = PVPFormation.Defence;
		
		PVPCharacterMeta[] charArr = new PVPCharacterMeta[3];
		for(int i=0; i<charArr.Length; i++)
		{
			DDPlayerCharacter target  = MonoSingleton<DDPlayer>.instance.GetCharacter(MonoSingleton<DDPlayer>.instance.m_charSlotNumber[i]);
			PVPCharacterMeta pvpCharInfo = new PVPCharacterMeta(target, (PVPPartyOrder)i, pvpFormation);
			charArr[i] = pvpCharInfo;
		}
		
		PVPPartyMeta partyInfo = new PVPPartyMeta(charArr, pvpFormation);
		enemyParty.Initialize(partyInfo);
	}
}
