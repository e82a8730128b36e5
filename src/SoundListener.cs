/*
 * Global audio player kept alive across scene loads. The m_BGMAudio source plays looping music,
 * and a change of track runs a fade-out, a clip swap and a fade-in from Update. This object's own
 * AudioSource plays one-shot effects through a per-clip limiter. ChangeBGM picks tracks by using a
 * BGMLIST_ value as an index into m_BGMClipList, which ImportBGM fills by name. The "BGM" and
 * "EFFECT" PlayerPrefs strings, parsed as bools, mute the music and the effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundListener : MonoSingleton<SoundListener> {

    public AudioClip m_TouchButton;

    public AudioSource m_BGMAudio;

    /// <summary>
    /// m_bControlVolume turns the per-frame fade on, m_bDecreaseVolume marks the fade-out phase
    /// before the clip swap, and m_fDTime is the time spent in the current phase.
    /// </summary>
    float m_fDTime = 0.0f;
    bool m_bDecreaseVolume = false;
    bool m_bControlVolume = false;
    
    /// <summary>
    /// This is the clip the running fade switches to; null means fade out to silence.
    /// </summary>
    AudioClip m_BGM;// = null;

    public AudioClip[] m_BGMClipList;
    string m_strBGMPath = "Sound/BGM/";
    public string[] m_strBGMClip = new string[]{
															"BGM_Boss1",		//0
                                                            "BGM_StageClear",   //1
                                                            "BGM_Gacha",        //2
                                                            "BGM_GameOver",     //3
                                                            "BGM_Lobby",        //4
                                                            "BGM_Town",         //5
                                                            "BGM_Forest",       //6  
                                                            "BGM_Dungeon",      //7
                                                            "BGM_Title",        //8
                                                            "BGM_Boss2",        //9
                           								 };


    //---BGM----
    public int m_iMaxSameEffPlay = 1;
    /// <summary>
    /// Window, in seconds of real time, in which plays of the same clip count toward
    /// m_iMaxSameEffPlay.
    /// </summary>
    public float m_fEffDelay = 0.1f;
    Dictionary<AudioClip, EffPlayData> m_EffDelay_Dic = new Dictionary<AudioClip, EffPlayData>();

    public float m_fBGMVolume = 1.0f;

    public float m_fChangeBGMTime = 0.5f;

    /// <summary>
    /// BGM_MAX_ stands for no track yet, and m_LastBGMFLAG holds the track from before the last
    /// change.
    /// </summary>
    BGMLIST_ m_BGMFLAG = BGMLIST_.BGM_MAX_;
    BGMLIST_ m_LastBGMFLAG = BGMLIST_.BGM_MAX_;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this);
    }

    public void ImportBGM()
    {
        // While a TutorialManager exists, no clips are loaded.
        if (TutorialManager.isCreated)
            return;

        // Only empty slots are loaded, so repeated calls do not reload. Slot i loads m_strBGMPath
        // plus m_strBGMClip[i]; for example, slot 4 loads "Sound/BGM/BGM_Lobby", so m_strBGMClip
        // needs at least as many names as there are slots.
        for (int i = 0; i < m_BGMClipList.Length; i++)
        {
            if (m_BGMClipList[i] != null)
                continue;

            Debug.Log(m_strBGMPath + m_strBGMClip[i] + " uuuuuuuuuuuuuuuu");
            m_BGMClipList[i] =  DDAssetBundle.Load(m_strBGMPath + m_strBGMClip[i]) as AudioClip;
        }

    }

    void Start()
    {
        m_BGMAudio.volume = m_fBGMVolume;

        // An unset key reads as an empty string and counts as on; a stored value must be a string
        // bool.Parse accepts, such as "False".
        if (!PlayerPrefs.GetString("BGM").Equals(string.Empty) &&
            bool.Parse(PlayerPrefs.GetString("BGM")) == false)
        {
            m_fBGMVolume = 0.0f;
            m_BGMAudio.volume = 0.0f;
        }

        if (!PlayerPrefs.GetString("EFFECT").Equals(string.Empty) &&
            bool.Parse(PlayerPrefs.GetString("EFFECT")) == false)
        {
            // Effects are muted by zeroing this object's own AudioSource, which plays the
            // one-shots; the BGM source is separate.
            audio.volume = 0.0f;
        }
    }

    //------------------Sound Effect/Loop------------------
    public bool isPlaySndEffect
    {
        get 
        {
            string strEffect = PlayerPrefs.GetString("EFFECT");
            if (!string.IsNullOrEmpty(strEffect) && bool.Parse(strEffect) == false)
            {
                return false;
            }
            return true;
        }
    }

    public void PlayLoop(AudioSource source, AudioClip clip)
    {
        if (isPlaySndEffect == false)
            return;

        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public void StopLoop(AudioSource source)
    {
        if (!source.isPlaying)
            return;

        source.Stop();
        source.loop = false;
        source.clip = null;
    }

    //오디오 클립 지정
    public static void Play2D(AudioClip clip)
    {
        if (clip == null)
            return;//null clip 무시.
        // isCreated is checked instead of instance, so with no SoundListener in the scene this
        // does nothing rather than create one.
        if (MonoSingleton<SoundListener>.isCreated == false)
            return;

        MonoSingleton<SoundListener>.instance.Play2DEff(clip);
    }

    /// <summary>
    /// 한 클립의 Max Play 숫자 카운트
    /// </summary>
    /// <param name="clip"></param>
    /// <returns></returns>
    public bool ApplyPlay2DEFf(AudioClip clip)
    {

        // A clip's first play creates its entry already holding one timestamp, so that play counts
        // toward the limit.
        if (!m_EffDelay_Dic.ContainsKey(clip))
        {
            m_EffDelay_Dic.Add(clip, new EffPlayData());
            return true;//recent played sound for first time.
        }

        EffPlayData effPlayData = m_EffDelay_Dic[clip];
        // Example: with a limit of 1 and m_fEffDelay 0.1, plays at 0.00 s and 0.05 s give one
        // sound. After 0.10 s a frame prunes the first timestamp, so the next play is allowed.
        if (effPlayData.count >= m_iMaxSameEffPlay)
            return false;//ignore sound Play

        effPlayData.AddEffect();

        return true;
    }

    void UpdateCheckPlay2DEffDelay()
    {
        float fCurTime = Time.realtimeSinceStartup;
        List<AudioClip> removeKeys = null;

        foreach (var keyvaluePair in m_EffDelay_Dic)
        {
            // AudioClip uses Unity's equality, so a destroyed clip compares equal to null. Such
            // entries are removed after the loop, because a dictionary cannot change while it is
            // enumerated.
            if (keyvaluePair.Key == null)
            {
                if (removeKeys == null)
                    removeKeys = new List<AudioClip>();
                removeKeys.Add(keyvaluePair.Key);
                continue;
            }

            EffPlayData effData = keyvaluePair.Value;

            // Timestamps are dropped from the oldest until one is inside the window; a time later
            // than now is dropped too. Emptied entries stay in the dictionary with count 0.
            while (effData.count > 0)
            {
                if (effData.lastPlayTime + m_fEffDelay < fCurTime
                    || effData.lastPlayTime > fCurTime)
                    effData.Dequeue();
                else
                    break;
            }
        }

        if (removeKeys != null)
        {
            for (int i = 0; i < removeKeys.Count; i++)
                m_EffDelay_Dic.Remove(removeKeys[i]);
        }
    }

    void Play2DEff(AudioClip clip)
    {
        if (!ApplyPlay2DEFf(clip))
        {
            CLogger.Log("Ignore Snd Eff: " + clip.name);
            return;//ignore sound Play
        }

        // PlayOneShot lets effects overlap on one source without replacing its clip.
        audio.PlayOneShot(clip);
    }

    //------------------Button Sound------------------
    public void PlayButtonPress()
    {
        // Button sounds skip both the per-clip limiter and the effect preference check.
        audio.PlayOneShot(m_TouchButton);
    }

    public void Attatch(Transform target)
    {
        this.transform.parent = target;
    }

	//Enable Setting; Pause Sound
	public bool enable
	{
		get
		{
			if (audio.enabled)
				return true;

			return false;
		}
		set
		{
			// Turning off pauses the music so it resumes from the same point; turning on starts it
			// only if it is not already playing.
			if (!value)
			{
                m_BGMAudio.Pause();
			}
            else if (!m_BGMAudio.isPlaying)
            {
                m_BGMAudio.Play();
            }

			this.audio.enabled = value;
		}
	}

    public void PlayBGM(AudioClip clip)
    {
        // Requesting the clip already assigned does nothing, so repeating a ChangeBGM call does
        // not restart the track.
        if (m_BGMAudio.clip == clip)
            return;

        m_BGM = clip;
        m_fDTime = 0.0f;

        m_bControlVolume = true;
        m_bDecreaseVolume = true;

        // With no current clip there is nothing to fade out, so the fade begins in the fade-in
        // phase.
        if (m_BGMAudio.clip == null)
            m_bDecreaseVolume = false;

        
        if (!m_BGMAudio.isPlaying)
        {
            m_BGMAudio.loop = true;
            m_BGMAudio.clip = m_BGM;
            m_BGMAudio.Play();
        }
    }
    

    void Update()
    {
        if (m_bControlVolume)
            _ControlBGM();

        UpdateCheckPlay2DEffDelay();
    }

    void _ControlBGM()
    {
        m_fDTime += Time.deltaTime;

        // This is the current phase's progress, clamped to 1. Example: with m_fChangeBGMTime 0.5
        // and m_fBGMVolume 1, after 0.25 s of fade-out ft is 0.5 and the volume is 0.5.
        float ft = m_fDTime / m_fChangeBGMTime;
        if (ft > 1.0f)
            ft = 1.0f;

        m_BGMAudio.volume = m_bDecreaseVolume ? Mathf.Lerp(m_fBGMVolume, 0.0f, ft) : Mathf.Lerp(0.0f, m_fBGMVolume, ft);
        if (ft == 1.0f)
        {
            // When fade-out ends, the target clip is swapped in and the timer restarts for
            // fade-in, or the fade stops with silence if the target is null; when fade-in ends,
            // the fade simply stops.
            if (m_bDecreaseVolume)
            {
                m_BGMAudio.Stop();
                m_BGMAudio.clip = m_BGM;

                if (m_BGM != null)
                    m_BGMAudio.Play();

                if (m_BGM == null)
                    m_bControlVolume = false;

                m_bDecreaseVolume = false;
                m_fDTime = 0;
            }
            else
                m_bControlVolume = false;
        }
    }

    /// <summary>
    /// Coroutine form of the same fade-out, swap and fade-in, stepping once per frame. It resets
    /// m_fDTime only before the fade-in.
    /// </summary>
    IEnumerator ControlBGM()
    {
        float ft = 0.0f;

        if (m_BGMAudio.clip != null)
        {
            // Mathf.Lerp clamps its factor to 0..1, so the volume reaches exactly 0 and ends this
            // loop.
            while (m_BGMAudio.volume > 0.0f)
            {
                m_fDTime += Time.deltaTime;
                ft = m_fDTime / m_fChangeBGMTime;

                m_BGMAudio.volume = Mathf.Lerp(m_fBGMVolume, 0.0f, ft);
                yield return null;
            }
        }

        if (m_BGMAudio.volume < 0.0f)
            m_BGMAudio.volume = 0.0f;

        m_BGMAudio.Stop();
        m_BGMAudio.clip = m_BGM;     
        
        yield return null;

        // A null target ends the coroutine with the source stopped and silent.
        if (m_BGM == null)
            yield break;

        m_BGMAudio.Play();

        m_fDTime = 0.0f;

        while (m_BGMAudio.volume < m_fBGMVolume)
        {
            m_fDTime += Time.deltaTime;
            ft = m_fDTime / m_fChangeBGMTime;

            m_BGMAudio.volume = Mathf.Lerp(0.0f, m_fBGMVolume, ft);
            yield return null;
        }

        //음수 잡아내기
        if (m_BGMAudio.volume > m_fBGMVolume)
            m_BGMAudio.volume = m_fBGMVolume;
    }

    public void ChangeBGM(BGMLIST_ bgm)
    {
        // During a tutorial, a request for BGM_MENU_1_ is dropped without changing the stored
        // tracks.
        if (TutorialManager.isCreated && bgm == BGMLIST_.BGM_MENU_1_)
            return;

        m_LastBGMFLAG = m_BGMFLAG;
        m_BGMFLAG = bgm;
        // Every requested value must be below the list length, and an unloaded slot holds null,
        // which fades the music out to silence.
        PlayBGM(m_BGMClipList[(int)bgm]);
    }

    public void ReturnLastBGM()
    {
        // The previous-track slot holds BGM_MAX_ until ChangeBGM has run twice.
        if (m_LastBGMFLAG == BGMLIST_.BGM_MAX_)
            return;

        // Current and previous tracks swap, so repeated calls toggle between them. Example: after
        // ChangeBGM(A) and ChangeBGM(B), ReturnLastBGM plays A and stores B as last, and a second
        // call plays B.
        BGMLIST_ temp = m_LastBGMFLAG;
        m_LastBGMFLAG = m_BGMFLAG;
        m_BGMFLAG = temp;

        PlayBGM(m_BGMClipList[(int)temp]);
    }

    /// <summary>
    /// 한 오디오 클립의 play 횟수를 카운트 하는 클래스
    /// </summary>
    class EffPlayData
    {
        /// <summary>
        /// Play times are kept in realtimeSinceStartup seconds, oldest first, so Time.timeScale
        /// does not affect the limiter.
        /// </summary>
        Queue<float> m_PlayTimeQueue = new Queue<float>();

        public EffPlayData()
        {
            m_PlayTimeQueue.Enqueue(Time.realtimeSinceStartup);
        }

        public int count { get { return m_PlayTimeQueue.Count; } }
        /// <summary>
        /// Peek returns the oldest time, not the newest, and it throws on an empty queue, so
        /// callers check count first.
        /// </summary>
        public float lastPlayTime { get { return m_PlayTimeQueue.Peek(); } }

        public void AddEffect() { m_PlayTimeQueue.Enqueue(Time.realtimeSinceStartup); }
        public void Dequeue() { m_PlayTimeQueue.Dequeue(); }
    }
}
