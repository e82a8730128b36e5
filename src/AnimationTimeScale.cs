/*
 * Plays a legacy Animation clip by stepping its time by hand from Time.realtimeSinceStartup, so
 * the clip moves in real time whatever Time.timeScale is. PlayAnimation starts the Play coroutine
 * on this component, which samples the clip once per frame. For clips not set to loop, it then
 * calls the optional callback after the end.
 */
using UnityEngine;
using System.Collections;

public class AnimationTimeScale : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }


    public void PlayAnimation(string clipname, System.Action onComplete = null)
    {
        StartCoroutine(Play(clipname, onComplete));
    }

    IEnumerator Play(string clipName, System.Action onComplete)
    {
        AnimationState _currState = animation[clipName];
        bool isPlaying = true;
        float _startTime = 0f;
        float _progressTime = 0f;
        float _timeAtLastFrame = 0f;
        float _timeAtCurrentFrame = 0f;
        float deltaTime = 0f;

        animation.Play(clipName);
        // Seeded just before the loop, so the first frame's delta is near zero and the clip starts
        // at its first pose.
        _timeAtLastFrame = Time.realtimeSinceStartup;
        while (isPlaying)
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            _progressTime += deltaTime;
            // Example: a 2 s clip with 0.5 s of progress gets normalizedTime 0.25, and Sample
            // applies that pose at once.
            _currState.normalizedTime = _progressTime / _currState.length;
            animation.Sample();
            if (_progressTime >= _currState.length)
            {
                if (_currState.wrapMode != WrapMode.Loop)
                {
                    isPlaying = false;
                }
                else
                {
                    // Looping clips restart from zero, and any time past the end in that frame is
                    // dropped.
                    _progressTime = 0.0f;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield return null;

        if (onComplete != null)
            onComplete();
    }
}
