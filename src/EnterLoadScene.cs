/*
 * Loads the scene named in m_strSceneName asynchronously as soon as the object starts. Load
 * progress is copied into the fill amount of m_SliderPercentage both inside the coroutine and
 * every frame in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnterLoadScene : MonoBehaviour 
{
	public UISprite m_SliderPercentage;
	public string m_strSceneName = string.Empty;
	
	private bool m_bIsLoadGame;
	private AsyncOperation m_Async;
	private float m_fTime;
	

	public IEnumerator StartLoad(string strSceneName) 
	{
		// m_bIsLoadGame stops a second call from starting another load, but the asset unload below
		// still runs.
		if(m_bIsLoadGame == false)
		{
			if(DDEffectPool.isCreate)
				DDEffectPool.GetEffectPool().SceneChange();

			m_bIsLoadGame = true;
			var async = Application.LoadLevelAsync(strSceneName);
			m_Async = async;
			while(async.isDone == false)
			{
				m_SliderPercentage.fillAmount = m_Async.progress;
				yield return false;
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine("StartLoad", m_strSceneName);
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTime += Time.deltaTime;
		
		if(m_fTime >= 1.0f)
			m_fTime = 0.0f;
		
		// m_Async is set in the coroutine's first step, which runs inside Start and so before
		// Update's first frame.
		m_SliderPercentage.fillAmount = m_Async.progress;
	}
}
