/*
 * Runs a full-screen fade overlay that persists across scenes. A fade turns on a sprite, its own
 * camera and a blocking collider, then plays a tween forward or in reverse over the given time,
 * and a coroutine calls back after that time. FadeOut leaves the overlay up when it ends; FadeIn
 * hides it again. Both fades store the caller's callback in one shared field, so if fades overlap,
 * the first delay to finish calls whichever callback was stored last.
 */
using UnityEngine;
using System.Collections;

public class FadeShadow : MonoSingleton<FadeShadow>
{
    public UISprite m_Sprite;
    public UITweener m_Tweener;
    public BoxCollider m_Collider;
    public Camera m_ShadowCamera;

    bool m_bActive = false;
    public bool isActive { get { return m_bActive; } }

    protected override void Awake()
    {
        base.Awake();
        // The overlay survives scene loads, so a fade started in one scene can finish in the next.
        DontDestroyOnLoad(this);
    }

    EventDelegate.Callback m_EndEvent;

    public void FadeOut(EventDelegate.Callback EndEvent, float fTime)
    {
        m_bActive = true;
        m_ShadowCamera.enabled = true;
        m_Sprite.enabled = true;
        m_Tweener.enabled = true;
        m_Collider.enabled = true;

        m_Tweener.duration = fTime;

        // The end callback is timed by WaitForSeconds with the same duration, not by the tween's
        // finish event. It therefore fires after fTime seconds of scaled time.
        StartCoroutine(_DelayEvent(_EndEvent, fTime));

        m_Tweener.PlayForward();
        // Setting the field after StartCoroutine still works: the coroutine yields before it reads
        // anything, so _EndEvent sees this value.
        m_EndEvent = EndEvent;
    }

    IEnumerator _DelayEvent(EventDelegate.Callback endEvent, float fTime)
    {
        yield return new WaitForSeconds(fTime);
        endEvent();
    }

    public void FadeIn(EventDelegate.Callback EndEvent, float fTime)
    {
        m_ShadowCamera.enabled = true;
        m_Sprite.enabled = true;
        m_Tweener.enabled = true;
        m_Collider.enabled = true;
        m_bActive = true;
        m_Tweener.duration = fTime;
        m_EndEvent = EndEvent;
        // Ends in _EndEventReverse, which disables the sprite, camera and collider after a fade in.
        StartCoroutine(_DelayEvent(_EndEventReverse, fTime));
        m_Tweener.PlayReverse();
    }

    void _EndEvent()
    {
        m_Tweener.onFinished.Clear();
        // isActive turns false here, but the overlay stays visible and keeps blocking input until
        // a FadeIn.
        m_bActive = false;
        if (m_EndEvent != null)
        {
            m_EndEvent();
        }
    }

    void _EndEventReverse()
    {
        m_Sprite.enabled = false;
        m_Tweener.enabled = false;
        m_ShadowCamera.enabled = false;
        m_Collider.enabled = false;
        m_bActive = false;
        m_Tweener.onFinished.Clear();
        if (m_EndEvent != null)
        {
            m_EndEvent();
        }
    }
}
