/*
 * Manages a scene's audio and app-level utilities. One looping background-music source switches
 * between clips chosen by index. Sound effects play on whichever effect source is idle. It can
 * also free unused assets and quit the application.
 */
using UnityEngine;

public abstract class AbsController : MonoBehaviour {

	#region abs

	protected AsyncOperation iAsync;

	public AudioListener iAL;//听者

	public AudioSource iBMAS;//背景音乐
	public AudioClip[] iBMAC;

	public AudioSource[] iEMAS;//音效
	public AudioClip[] iEMAC;




	void Start(){
	}

	void Update(){
	}


	/// <summary>
	/// 播放指定序号的背景音乐
	/// </summary>
	public void PlayMusic(int aIndex){
		if (aIndex < 0 || aIndex >= iBMAC.Length) {
			return;
		}
		if (iBMAS.isPlaying) {
			if (iBMAS.clip == iBMAC[aIndex]) {
				return;
			}
			iBMAS.Stop();
		}
		iBMAS.clip = iBMAC[aIndex];
		iBMAS.loop = true;
		iBMAS.Play();
	}

	/// <summary>
	/// 播放指定序号的音效
	/// </summary>
	public void PlayEffect(int aIndex){
		if (aIndex < 0 || aIndex >= iEMAC.Length) {
			return;
		}
		PlayeEffect (iEMAC [aIndex]);
	}

	/// <summary>
	/// 播放特效音乐
	/// </summary>
	public void PlayeEffect(AudioClip aAC){
		for (int i = 0; i < iEMAS.Length; i++) {
			if (!iEMAS [i].isPlaying) {
				iEMAS [i].clip = aAC;
				iEMAS [i].loop = false;
				iEMAS [i].Play ();
				return;
			}
		}
	}



	public void LoadGameScene(string aName, bool aIsAsync = true, bool aIsAdd = false){
	}

	/// <summary>
	/// 清除不使用内存
	/// </summary>
	public void ClearMemory(){
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	/// <summary>
	/// 退出程序
	/// </summary>
	public void Exit(){
		Application.Quit ();
	}


	#endregion
}
