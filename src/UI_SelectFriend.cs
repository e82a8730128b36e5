/*
 * Friend-picker popup shown before a stage starts. Awake creates a pool of friend buttons, reads
 * each character's grade and the party friendship parameters from the reference database, and
 * shows the point values. OnEnable dims the stage map behind it through UI_ScrollStage, with Close
 * as the callback, and refreshes sorted by grade. A selected friend's social ID is stored on
 * DDGame for the game start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum SortSelectFriend
{
    Grade,
	Level,
	Time
}

public class UI_SelectFriend : MonoBehaviour
{
    public IObjectPool m_SelectFriendButtonPool = null;

    private List<Button_SelectFriend> m_SelectFriendButtonList = new List<Button_SelectFriend>();

	[HideInInspector]
	public int playerGetFriendshipPoint = 10;
	public UILabel m_FriendGetPointLabel = null;
	[HideInInspector]
	public int friendGetFriendshipPoint = 10;
	public UILabel m_PlayerGetPointLabel = null;

	public UISprite m_GameStartBtn = null;
	public UILabel m_SelectFriendLabel = null;
	public UIPanel m_Panel = null;

	[HideInInspector]
	public UISprite[] m_SortButtonArr = new UISprite[ 2 ];

	private SortSelectFriend m_SortType = SortSelectFriend.Grade;

    private DateTime m_NowTime;

	private string m_strSocialID = string.Empty;
	private string m_strSocialName = null;

	public UIGrid m_Grid = null;

	private Dictionary< uint, int > m_CharacterGrade_Dic = new Dictionary<uint, int >();

	[HideInInspector]
	public int useFriendDelay = 1440;
	
	private void Awake()
	{
		// Pool of 20 friend buttons from the prefab; the previous selection on DDGame is cleared
		// so each session starts with none.
		m_SelectFriendButtonPool = ObjectSpawner.CreateObjectPool<Button_SelectFriend>( "Prefabs/UI/Lobby/Button_SelectFriend" , 20, "Button_SelectFriend" ); 
		MonoSingleton<DDGame>.instance.m_strSelectSocialID = string.Empty;

		LoadCharacterGrade();

		LoadUseFriendData();

		// Set after LoadUseFriendData so the labels show the database values rather than the
		// default 10.
		m_PlayerGetPointLabel.text = playerGetFriendshipPoint.ToString() + " pt";
		m_FriendGetPointLabel.text = friendGetFriendshipPoint.ToString() + " pt";
	}

	private void LoadUseFriendData()
	{
		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(  DDDBLIST_.Reference ).GetQuary( "SELECT * FROM System_Parameter WHERE code ='PartyFriendship'" );
		query.Step();
		
		// Reads only the first row: param1 is the reuse delay in minutes, and param2 and param3
		// are the friend's and player's points. int.Parse throws on non-numeric text.
		useFriendDelay = int.Parse( query.GetString( query.GetOrdinal("param1") ) );
		friendGetFriendshipPoint = int.Parse( query.GetString( query.GetOrdinal("param2") ) );	
		playerGetFriendshipPoint = int.Parse( query.GetString( query.GetOrdinal("param3") ) );	
		
		query.Close();
	}

	private void LoadCharacterGrade()
	{
		SQLiteQuery query = Singleton<GameDB>.instance.GetDBConnection(  DDDBLIST_.Reference ).GetQuary( "SELECT * FROM Character_ChrList" );
		
		while(query.Step())
		{
			uint iID = (uint)query.GetInt32( query.GetOrdinal("item_id" ) );
			int iGrade = query.GetInt32( query.GetOrdinal("grade" ) );

			// Dictionary.Add throws if an item_id repeats.
			m_CharacterGrade_Dic.Add( iID, iGrade );
		}
		
		query.Close();
	}

	public int GetCharacterGrade(uint iID)
	{
		// Throws KeyNotFoundException for an ID absent from Character_ChrList.
		return m_CharacterGrade_Dic[ iID ];
	}
	
	public void Close()
	{
		gameObject.SetActive( false );
	}

	public void SortGrade()
	{
		UpdateUI( SortSelectFriend.Grade );
	}

	public void SortLevel()
	{
		UpdateUI( SortSelectFriend.Level );
	}

    public void GameStart()
    {
		MonoSingleton< UI_IngameItemShop >.instance.GameStart();
    }

	void OnEnable()
	{
		// The shadow sits one depth below this panel, and clicking it closes the popup.
		if( MonoSingleton<UI_ScrollStage>.isCreated )
			MonoSingleton<UI_ScrollStage>.instance.UpdateShadow( Close , m_Panel.depth - 1 );
		
		UpdateUI( SortSelectFriend.Grade );
	}
	
	private void ControlSortButton( SortSelectFriend sortType )
	{
		for( int i = 0; i < m_SortButtonArr.Length; i++ )
		{
			// Button i is highlighted when i equals the sort type's integer value: 0 for Grade, 1
			// for Level.
			m_SortButtonArr[ i ].spriteName = ( sortType == ( SortSelectFriend )i ) ? "A_UI_Button_overroll_1" : "A_UI_Button_CharacterSelect";
		}
	}

	public void UpdateUI( SortSelectFriend sortType )
	{
	}

	private void Sort()
	{
	}

	// 사용 가능한 친구인지 아닌지 체크.
	private bool CheckUseableFriend( long partyTime )
	{
		bool check = false;

		// partyTime is in .NET ticks, read as UTC. The friend is usable once that time plus
		// useFriendDelay minutes lies before m_NowTime; for example, 1440 minutes means one day
		// after the party.
		DateTime pTime = new DateTime( partyTime, DateTimeKind.Utc );

		pTime = pTime.AddMinutes( useFriendDelay );

		if( ( pTime - m_NowTime ).TotalSeconds < 0 )
		{
			check = true;
		}

		return check;
	}

	public void OnSelectFriend( string strSocialID, string strSocialName )
	{
		MonoSingleton<DDGame>.instance.m_strSelectSocialID = strSocialID; 
		m_strSocialID = strSocialID; 
		m_strSocialName = strSocialName;

		UpdateUI( m_SortType );
	}
}
