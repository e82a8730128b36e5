/*
 * Shows the current wanted or collect target in-game. In wanted mode, StartGame sets the monster
 * icon, the boss frame and the Wanted text. GetMonster plays the arrest animation after a 1 second
 * delay, switches the text to Clear and briefly shows the arrest stamps. NextView plays a change
 * animation and, half a second in, loads the next monster and restores the Wanted text. Collect
 * mode uses StartGame_Target and NextView_Collect, which hide the wanted pivot and switch the
 * collect icon in the same way.
 */
using System.Collections;
using System.Collections.Generic;

public class UI_TargetMonsterIcon : MonoSingleton<UI_TargetMonsterIcon>
{
    public UnityEngine.GameObject m_WantedModePivot;
    public UISprite       m_ArrestSprite;
    public UISprite       m_Arrest2ndSpr;
    public UISprite       m_MonsterIconSprite;
    public UISprite       m_WantedSpr;    //"UI_Icon_WantedList_Text"
    public UISprite       m_BossRectSpr;
    private string        m_strMonIconName;
    public UISprite       m_BorderTopSpr;
    public UISprite       m_BorderBottomSpr;
    public UnityEngine.AudioClip m_ArrestSnd;
    public UnityEngine.Transform m_CollectPivot;
    public UISprite       m_CollectIconSpr;

	void Start ()
    {
	}

    /// <summary>
    /// Invoke finds _GetMonster by its name string, so renaming that method stops the delayed call
    /// without a compile error.
    /// </summary>
    public void GetMonster()
    {
        // 1초 뒤에 잡았다
        Invoke("_GetMonster", 1.0f );
    }

    void _GetMonster()
    {
        StartCoroutine( _ChangeArrestSprite() );
    }

    System.Collections.IEnumerator _ChangeArrestSprite()
    {
        m_ArrestSprite.gameObject.SetActive( true );
        animation.Play("InGameTargetMonsterArrest");
        m_WantedSpr.spriteName = "UI_Icon_WantedList_Text_Clear";
        // The second arrest sprite appears only after the first clip ends, and the first sprite is
        // hidden 2 seconds later. m_Arrest2ndSpr stays visible until the next _Change.
        yield return new UnityEngine.WaitForSeconds( animation["InGameTargetMonsterArrest"].length );
        m_Arrest2ndSpr.gameObject.SetActive( true );
        yield return new UnityEngine.WaitForSeconds( 2.0f );
        m_ArrestSprite.gameObject.SetActive( false );

    }

    public void StartGame( string strMonIconName, bool bBoss )
    {
        if (!gameObject.activeSelf)
            return;
        //현상금리스트 - 콜렉트 팩 수정 [수배령 초기화 코드 누락으로 인한 에러처리] - CHANGE_COLLECTPACK_
        m_CollectPivot.gameObject.SetActive(false);

        m_BossRectSpr.gameObject.SetActive( bBoss );

        m_MonsterIconSprite.spriteName = strMonIconName;
        m_WantedSpr.spriteName = "UI_Icon_WantedList_Text_Wanted";

        // Calls Update on the text sprite and its parent UIPanel directly, instead of waiting for
        // their own frame update.
        m_WantedSpr.Update();
        m_WantedSpr.transform.parent.GetComponent<UIPanel>().Update();
    }

    public void NextView( string strMonIconName, bool bBoss)
    {
        StartCoroutine( _Change( bBoss, strMonIconName ) );
    }

    System.Collections.IEnumerator _Change( bool bBoss, string strMonIconName)
    {
        animation.Play("InGameTargetChange");

        // The name is stored in a field and applied 0.5 seconds later, partway through the
        // animation. If NextView runs again within that time, both coroutines apply the most
        // recent name.
        m_strMonIconName = strMonIconName;

        yield return new UnityEngine.WaitForSeconds( 0.5f );

        m_MonsterIconSprite.spriteName = m_strMonIconName;
        m_BossRectSpr.gameObject.SetActive( bBoss );
        m_Arrest2ndSpr.gameObject.SetActive( false );
        m_WantedSpr.spriteName = "UI_Icon_WantedList_Text_Wanted";
    }

    public void PlayArrestSnd()
    {
        SoundListener.Play2D( m_ArrestSnd );
    }

    public void StartGame_Target( string strTargetIconName)
    {
        // Switches to collect mode: the wanted pivot is hidden and the collect pivot is shown with
        // the target's icon.
        m_WantedModePivot.gameObject.SetActive(false);
        m_CollectPivot.gameObject.SetActive(true);
        m_CollectIconSpr.spriteName = strTargetIconName;
    }

    public void NextView_Collect(string strTargetIconName)
    {
        StartCoroutine( _Change_Collect( strTargetIconName ) );
    }

    IEnumerator _Change_Collect(string strTargetIconName)
    {
        m_CollectPivot.animation.Play( "Collect_Change" );

        // The icon changes 0.5 seconds into Collect_Change, the same delay that _Change uses.
        yield return new UnityEngine.WaitForSeconds(0.5f);

        m_CollectIconSpr.spriteName = strTargetIconName;
    }
}
