/*
 * Sets a theme button's locked state and its pair of sprites from the player's story level, and
 * passes clicks and presses on to the UI_SelectStage singleton. UpdateThemeButton must run before
 * Active or Deactive, since those only switch between the sprite names it stores.
 */
using UnityEngine;

public class Button_Theme : Actor
{
	public LEVELTHEME__ m_TargetTheme;

	public UISprite m_LockSprite;

	public UISprite m_NormalSprite;
	public UIButton m_NormalButton;

	string m_strNormalSpr;
	string m_strSelectSpr;

	bool m_bLock = false;

	public void UpdateThemeButton( LEVELTHEME__ theme )
	{
		m_TargetTheme = theme;
		// The theme is unlocked only when its activeStory is at most the player's storyLevel. For
		// example, activeStory 3 with storyLevel 2 leaves it locked.
		if( Singleton< DDGameDataParser >.instance.levelThemeDataList[ (int)theme ].activeStory <= (int)MonoSingleton< DDPlayer >.instance.m_PlayerInfo.storyLevel )
		{
			m_LockSprite.gameObject.SetActive( false );
			m_bLock = false;
		}
		else
		{
			m_bLock = true;
			m_LockSprite.gameObject.SetActive( true );
		}

		// Any other theme keeps the sprite names from the previous call, or null on the first
		// call.
		switch( theme )
		{
			case LEVELTHEME__.Town :
				m_strNormalSpr = "UI_Button_StageSelect_Town_X";
				m_strSelectSpr = "UI_Button_StageSelect_Town_O";
				break;
			case LEVELTHEME__.Forest :
				m_strNormalSpr = "UI_Button_StageSelect_Forest_X";
				m_strSelectSpr = "UI_Button_StageSelect_Forest_O";
				break;

			case LEVELTHEME__.Catacomb :
				m_strNormalSpr = "UI_Button_StageSelect_Dungeon_X";
				m_strSelectSpr = "UI_Button_StageSelect_Dungeon_O";
				break;
		}

		m_NormalSprite.spriteName = m_strNormalSpr;
		m_NormalButton.normalSprite = m_strNormalSpr;
	}

	public void ClickTheme()
	{
		// A locked theme is still highlighted below, but the stage list is not changed.
		if( !m_bLock )
			MonoSingleton< UI_SelectStage >.instance.UpdateStageList( m_TargetTheme );
		
		// Every theme button is cleared before this one is highlighted, so only one shows as
		// selected.
		MonoSingleton< UI_SelectStage >.instance.DeactiveThemeButtons();
		Active();
	}

	public void Active()
	{
		m_NormalSprite.spriteName = m_strSelectSpr;
		m_NormalButton.normalSprite = m_strSelectSpr;
	}

	public void Deactive()
	{
		m_NormalSprite.spriteName = m_strNormalSpr;
		m_NormalButton.normalSprite = m_strNormalSpr;
	}

	public void Press()
	{
		MonoSingleton< UI_SelectStage >.instance.OnThemeButtonPress();
		MonoSingleton< UI_SelectStage >.instance.UpdateThemeTooltip( m_TargetTheme );
	}

	public void Release()
	{
		MonoSingleton<UI_SelectStage>.instance.OnThemeButtonRelease();
	}
}
