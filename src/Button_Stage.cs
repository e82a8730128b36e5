/*
 * Shows a stage's name and, once the party is ready, plays a particle effect and a start sound
 * when its join button is clicked, then starts that stage one second later. UpdateStageButton must
 * run first, because the delayed start reads the stage ID it stores.
 */
using UnityEngine;

public class Button_Stage : Actor
{
	public UILabel m_NameLabel;
	public UISprite m_ClearSprite;
	public UILabel m_ClearTimeLabel;
	public UISprite m_GradeSprite;
	public UILabel m_GradeLabel;
	public UISprite m_MainSprite;
	public UISprite m_JoinSprite;

	public UIButton m_JoinButton;
	public Collider m_JoinCollider;

	StageData m_StageData;

	Color m_ActiveColor = new Color( 1f, 1f, 1f, 1f );
	Color m_DisableColor = new Color( 0.5f, 0.5f, 0.5f, 1f );

	public ParticleSystem m_JoinParticle;

	public UISprite[] m_MonsterSpriteArray;

	/// <summary>
	/// Set on the first accepted click and never cleared here, so every later click is ignored.
	/// </summary>
	bool m_bClick = false;

	public AudioClip m_StartSnd;

	public void UpdateStageButton( StageData data )
	{
		m_StageData = data;
		m_NameLabel.text = data.name;
	}

	public void ClickJoinButton()
	{
		if( m_bClick ) return;

		// 던전에 입장하는 버튼을 눌러모 함수 실행
		if( MonoSingleton< CharacterRoot >.instance.m_CharacterList[ 0 ] == null )
		{
			// 리더를 선택하지 않으면 플레이 불가하게
			CLogger.Speak( "리더 캐릭터를 선택하지 않음" );
			return;
		}

		// Checks the first three slots. Empty slots are skipped, but any filled slot without a
		// weapon cancels the join without a message.
		for( int i=0; i < 3; i++ )
		{
			if( MonoSingleton< CharacterRoot >.instance.m_CharacterList[i] == null )
				continue;

			if( MonoSingleton< CharacterRoot >.instance.m_CharacterList[i].m_EquipSystem.m_Weapon == null ) 
			{
				return;
			}
		}

		m_bClick = true;
		_StartEff();
		SoundListener.Play2D( m_StartSnd );
		// The one-second delay gives the particle effect and sound time to play before the game
		// starts.
		Invoke( "_Invoke", 1.0f );
	}

	void _StartEff()
	{
		m_JoinParticle.Play();
	}

	void _Invoke()
	{
		MonoSingleton< DDGame >.instance.GameStart( DDGAMEMODE.STAGE_, m_StageData.stageID );
	}

}
