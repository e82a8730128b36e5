/*
 * Shows the stage time limit counting down once per second, switching among a plain count, a
 * hurry-up state with ten seconds or less left, and a time-out state. Update reads the limit and
 * the elapsed time from DDGameManager and writes the elapsed time to GameManager as the clear
 * time. Setting activeTimeCounting to true plays a one-off warning animation with a sound, which
 * clears the flag itself when done.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UI_TimeOutCount : MonoSingleton<UI_TimeOutCount> 
{
    bool m_bTimeCount;

    DDPlayerCharacter m_TargetCharater;
    /// <summary>
    /// Returns the assigned character, or the party's active character when none is set.
    /// </summary>
    public DDPlayerCharacter targetCharacter 
    { 
        get 
        {
            if (m_TargetCharater != null)
            {
                return m_TargetCharater;
            }
            else
            {
                return DDPartySystem.system.activeCharacter;
            }
        }
        set 
        {
            m_TargetCharater = value;
        }
    }

    public Transform m_AniPivot;

    public AudioClip m_TimeOutWarningSnd;

    public bool activeTimeCounting
    {
        get{ return m_bTimeCount; }

        set
        {
            m_bTimeCount = value;
            // Only true starts the coroutine; setting false just stores the flag.
            if (value == true)
            {
                StartCoroutine(_StartTimeCount());
            }
        }
    }

    float m_fDTime;

    public UILabel m_TimeOutLabel;
    public UILabel m_HurryUpLabel;
    public UILabel m_TimeCountLabel;

    IEnumerator _StartTimeCount()
    {
        Debug.Log("时间到了，人物死亡");
        m_AniPivot.gameObject.SetActive(true);
        animation.Play("Start");
        SoundListener.Play2D(m_TimeOutWarningSnd);
        // Waits the length of the "Start" clip before hiding the pivot and clearing the flag.
        yield return new WaitForSeconds(animation["Start"].length);
        m_AniPivot.gameObject.SetActive(false);
        activeTimeCounting = false;
    }

	void Start () 
    {

	}

    void Update()
    {
        if (GameManager.getInstance().InBattleFlage == false) return;
        // The counter is skipped in the tutorial and for stage IDs 136 and above.
        if (MonoSingleton<DDGameManager>.instance.m_bTutorial || MonoSingleton<DDGame>.instance.m_iStageID >= 136)
        {
            return;
        }

        if (MonoSingleton<DDGame>.instance.m_GameMode != DDGAMEMODE.STAGE_)
        {
            return;
        }

        if (GameManager.getInstance().isBattleSucced)
        {
            return;
        }

        float fTimeOutTime = MonoSingleton<DDGameManager>.instance.timeOutTime;
        float fStageAccureTime = MonoSingleton<DDGameManager>.instance.stageAccureTime;

        m_fDTime += Time.deltaTime;
        // The rest of the method runs once per accumulated second; %= keeps the remainder, so 0.98
        // + 0.05 leaves 0.03 toward the next tick.
        if (m_fDTime >= 1f)
        {
            m_fDTime %= 1f;
        }
        else
        {
            return;
        }

        // Remaining time is the limit minus elapsed time; at zero or below only the time-out label
        // shows, and the method returns before the clear time and count are updated.
        if (fTimeOutTime <= fStageAccureTime)
        {
            if (m_TimeOutLabel.gameObject.activeSelf == false)
            {
                m_TimeOutLabel.gameObject.SetActive(true);
            }

            if (m_HurryUpLabel.gameObject.activeSelf == true)
            {
                m_HurryUpLabel.gameObject.SetActive(false);
            }

            if (m_TimeCountLabel.gameObject.activeSelf == true)
            {
                m_TimeCountLabel.gameObject.SetActive(false);
            }

            return;
        }
        else if (fTimeOutTime <= fStageAccureTime + 10)
        {
            // With ten seconds or less remaining, the hurry-up label shows along with the count.
            if (m_TimeOutLabel.gameObject.activeSelf == true)
            {
                m_TimeOutLabel.gameObject.SetActive(false);
            }

            if (m_HurryUpLabel.gameObject.activeSelf == false)
            {
                m_HurryUpLabel.gameObject.SetActive(true);
            }

            if (m_TimeCountLabel.gameObject.activeSelf == false)
            {
                m_TimeCountLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_TimeOutLabel.gameObject.activeSelf == true)
            {
                m_TimeOutLabel.gameObject.SetActive(false);
            }

            if (m_HurryUpLabel.gameObject.activeSelf == true)
            {
                m_HurryUpLabel.gameObject.SetActive(false);
            }

            if (m_TimeCountLabel.gameObject.activeSelf == false)
            {
                m_TimeCountLabel.gameObject.SetActive(true);
            }
        }       

        float fTimeCount = fTimeOutTime - fStageAccureTime;

        GameManager.getInstance().cleartime = (ObscuredFloat)fStageAccureTime;

        // Only the Minutes and Seconds parts are shown, so 65 s reads "1:05" and whole hours are
        // dropped: 3700 s reads "1:40".
        TimeSpan ts = TimeSpan.FromSeconds(fTimeCount);

        int iMin = ts.Minutes;
        int iSec = ts.Seconds;

        m_TimeCountLabel.text = iMin + ":" + iSec.ToString("00");
    }
}
