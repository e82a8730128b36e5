/*
 * Each test builds components on fresh objects and steps the engine's frames or game seconds, then
 * checks what the components changed: a controller that hides and later destroys its target, and a
 * skybox rotator whose turn follows the frame step and time scale.
 */
using UnityEngine;
using Xunit;

public class MonoBehaviourTests : EngineTest
{
    [Fact]
    public void TestDestroycontrollerHidesItsTargetThenDestroysItASecondLater()
    {
        var target = new GameObject("target");
        var ctl = new GameObject("ctl").AddComponent<TestDestroycontroller>();
        ctl.target = target;
        // One frame lets the controller start; its target is hidden at once but not yet destroyed.
        Engine.Frame();
        Assert.False(target.activeSelf);
        RunSeconds(0.8f);
        Assert.True(target != null);
        // 0.8 s plus 0.3 s is 1.1 s, past the one-second delay, so Unity's overloaded == now
        // reports the destroyed target as null.
        RunSeconds(0.3f);
        Assert.True(target == null);
    }

    [Fact]
    public void RotateSkyboxTurnsAtItsSpeedAndFollowsTimeScale()
    {
        var sky = new GameObject("sky").AddComponent<RotateSkybox>();
        sky.m_fRotateSpeed = 30f;
        // Ten 0.1 s frames make one second, so 30 degrees a second turns y by 30; the finally
        // restores the 1/30 s step for later tests.
        Engine.FrameStep = 0.1f;
        try
        {
            Engine.RunFrames(10);
            Assert.Equal(30f, sky.transform.eulerAngles.y, 2);
            sky.m_bZRotate = true;
            // With time scale 0 the z turn stays at 0, so the rotation uses scaled time.
            Time.timeScale = 0f;
            Engine.RunFrames(10);
            Assert.Equal(0f, sky.transform.eulerAngles.z, 2);
        }
        finally { Engine.FrameStep = 1f / 30f; }
    }
}
