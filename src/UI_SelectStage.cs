/*
 * Theme-based stage list: a row of theme buttons and a scrolling list of stage buttons for the
 * selected theme, both spawned from named object pools. On each enable it picks a default theme
 * (once per run, from the story level), rebuilds both lists and restores the stage scroll position
 * that OnDisable saves. Selected theme, scroll value and the once-only flag are static, so they
 * carry over between instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_SelectStage : MonoSingleton<UI_SelectStage>
{
	private IObjectPool m_ButtonThemeObjectPool = null;
	private IObjectPool m_ButtonStageObjectPool = null;

	public UIGrid m_StageScrollGrid = null;

	private List<Button_Stage> m_ButtonStageList = new List<Button_Stage>();

	private List<Button_Theme> m_ThemeButtonList = new List<Button_Theme>();

	private static LEVELTHEME__ m_SelectedTheme = LEVELTHEME__.Town;

	public UIGrid m_ThemeScrollGrid = null;

	private static float m_fScrollValue = 0.0f;
	public UIScrollBar m_StageListScrollBar = null;

	private static bool m_bDefaultThemeCheck = false;

	public GameObject m_ToolTip = null;
	public UILabel m_ToolTipLabel = null;

	protected override void Awake()
	{
		m_ButtonThemeObjectPool = ObjectSpawner.GetObjectPool( "Button_Theme" );

		m_ButtonStageObjectPool = ObjectSpawner.GetObjectPool( "Button_Stage" );
	}

	void Start()
	{
	}

	void OnEnable()
	{
		// 최초 1회 실행.
		_CheckDefaultTheme();

		UpdateThemeList();
		
		UpdateStageList( m_SelectedTheme );

		// Restores the position saved by OnDisable, or the one _CheckDefaultTheme computed.
		m_StageListScrollBar.value = m_fScrollValue;
	}
	
	private void ClearStageList()
	{
		// Calls OnDeactive on every spawned button and then empties the list before a rebuild.
		for( int i = 0; i < m_ButtonStageList.Count; i++ )
		{
			m_ButtonStageList[ i ].OnDeactive();
		}
		
		m_ButtonStageList.Clear();
	}
	
	public void UpdateStageList( LEVELTHEME__ theme )
	{
		ClearStageList();

		m_SelectedTheme = theme;

		List<StageData> list = Singleton<DDGameDataParser>.instance.GetStageDataList( theme );
		
		for( int i = 0; i < list.Count; i++ )
		{
			Button_Stage buttonDD = (Button_Stage)m_ButtonStageObjectPool.SpawnObject2D<Button_Stage>( m_StageScrollGrid.transform, Vector3.zero );
			
			buttonDD.UpdateStageButton( list[ i ] );
			
			m_ButtonStageList.Add( buttonDD );
		}
		
		m_StageScrollGrid.Reposition();
	}

	public void SelectTheme( LEVELTHEME__ theme )
	{
		m_SelectedTheme = theme;

		UpdateThemeList();

		UpdateStageList( m_SelectedTheme );
	}

	void OnDisable()
	{
		m_fScrollValue = m_StageListScrollBar.value;
	}

	// 기본 테마 체크
	private void _CheckDefaultTheme()
	{
		if( m_bDefaultThemeCheck )
			return;
		
		m_bDefaultThemeCheck = true;
		
		int iMaxStory = (int)MonoSingleton<DDPlayer>.instance.m_PlayerInfo.storyLevel;
		
		// Starts at Town and steps forward once per theme whose activeStory is within the story
		// level, stepping back one at the first locked theme. If all themes are unlocked it ends
		// at MAX_ and is stepped back there too. Example: themes 0 and 1 unlocked and 2 locked
		// gives Town + 1.
		m_SelectedTheme = LEVELTHEME__.Town;
		
		// 현재 스토리 레벨에 따른 마지막 테마 추출
		for( int i = 0; i < Singleton<DDGameDataParser>.instance.levelThemeDataList.Count; i++ )
		{
			if( Singleton<DDGameDataParser>.instance.levelThemeDataList[ i ].activeStory > iMaxStory )
			{
				m_SelectedTheme -= 1;
				break;
			}
			
			m_SelectedTheme += 1;
		}
		
		if( m_SelectedTheme == LEVELTHEME__.MAX_ )
			m_SelectedTheme -= 1;
		
		// 현재 스토리 레벨에 스크롤 바 위치 설정
		List<StageData> list = Singleton<DDGameDataParser>.instance.GetStageDataList( m_SelectedTheme );

		// The scroll value stays 1.0 when every stage of the theme is unlocked. Otherwise it sits
		// two stages before the first locked one: a first locked stage at index 5 of 10 gives 0.3,
		// and index 0 or 1 gives 0.
		m_fScrollValue = 1.0f;
		
		for( int i = 0; i < list.Count; i++ )
		{
			if( list[ i ].activeStory > iMaxStory )
			{
				if( i > 1 )
					m_fScrollValue = (float)( i - 2 ) / (float)list.Count;
				else
					m_fScrollValue = 0.0f;
				
				break;
			}
		}
	}

	private void _ClearThemeList()
	{
		for( int i = 0; i < m_ThemeButtonList.Count; i++ )
		{
			m_ThemeButtonList[ i ].OnDeactive();
		}
		
		m_ThemeButtonList.Clear();
	}
	
	public void UpdateThemeList()
	{
		_ClearThemeList();
		
		// One button per theme value below MAX_, in enum order, so a button's list index equals
		// its theme's integer value.
		for( int i = 0; i < ( int )LEVELTHEME__.MAX_; i++ )
		{
			Button_Theme button = (Button_Theme)m_ButtonThemeObjectPool.SpawnObject2D<Button_Theme>( m_ThemeScrollGrid.transform, Vector3.zero );
			
			m_ThemeButtonList.Add( button );
			
			button.UpdateThemeButton( ( LEVELTHEME__ )i );
		}
		
		// All buttons are dimmed before the selected one is activated.
		DeactiveThemeButtons();
		
		m_ThemeButtonList[ ( int )m_SelectedTheme ].Active();

		m_ThemeScrollGrid.Reposition();
	}
	
	public void DeactiveThemeButtons()
	{
		for( int i = 0; i < ( int )LEVELTHEME__.MAX_; i++ )
		{
			m_ThemeButtonList[ i ].Deactive();
		}
	}
	
	public void UpdateThemeTooltip( LEVELTHEME__ theme )
	{
		// Theme data is indexed by the theme's integer value.
		m_ToolTipLabel.text = Singleton<DDGameDataParser>.instance.levelThemeDataList[ (int)theme ].description;
	}

	public void OnThemeButtonPress()
	{
		m_ToolTip.SetActive( true );
	}
	
	public void OnThemeButtonRelease()
	{
		m_ToolTip.SetActive( false );
	}

	public void Close()
	{
		gameObject.SetActive( false );
	}
}
