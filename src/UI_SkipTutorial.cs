/*
 * Handles the skip-tutorial prompt. Yes tears down shared systems and loads the
 * DownloadAssetBundle scene; no hides the prompt and moves on only once the tutorial has ended.
 */
using UnityEngine;

public class UI_SkipTutorial : MonoBehaviour
{

	private bool m_bYesClick = false;
	
    private void OnEnable()
    {
    }
    
    public void ClickYesButton()
    {
		// Makes repeated taps start the teardown and load only once.
		if(m_bYesClick)		return;
		m_bYesClick = true;
        // Effect Pool 해제
        if(DDEffectPool.isCreate)  DDEffectPool.GetEffectPool().SceneChange();
        DDPartySystem.system.SceneChange();
        Application.LoadLevel("DownloadAssetBundle");
    }
    
    public void ClickNoButton()
    {
        // 일단 튜토리얼 종료로...
        gameObject.SetActive(false);
        if(MonoSingleton<TutorialManager>.instance.endTutorial == false)    return;
        MonoSingleton<TutorialManager>.instance.NextScene();
    }                    
}
