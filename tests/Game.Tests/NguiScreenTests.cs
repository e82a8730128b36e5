/*
 * Builds NGUI pieces from scene helpers and steps game time to check how they act. A fade shadow
 * tweens its sprite's alpha between clear and opaque over a given duration, stays active while it
 * tweens, and calls its callback once the time has passed. A grid list with a grid and a
 * center-on-child component as its child is checked to center on the item at an index.
 */
using UnityEngine;
using Xunit;

public class NguiScreenTests : EngineTest
{
    static FadeShadow MakeFadeShadow() { return Scenes.BuildFadeShadow(); }

    [Fact]
    public void FadeOutTweensTheShadowInAndCallsBackWhenItsTimeHasPassed()
    {
        var fade = MakeFadeShadow();
        int called = 0;
        // Halfway through the one-second fade, alpha sits between 0.3 and 0.7; at 1.1 s the
        // callback has run once, the shadow is inactive and alpha is 1.
        fade.FadeOut(() => called++, 1f);
        Assert.True(fade.isActive);
        RunSeconds(0.5f);
        Assert.InRange(fade.m_Sprite.alpha, 0.3f, 0.7f);
        Assert.Equal(0, called);
        RunSeconds(0.6f);
        Assert.Equal(1, called);
        Assert.False(fade.isActive);
        Assert.Equal(1f, fade.m_Sprite.alpha, 3);
    }

    [Fact]
    public void FadeInPlaysTheTweenBackToClear()
    {
        var fade = MakeFadeShadow();
        // Fading out first brings alpha to 1, so FadeIn has an opaque shadow to play back to 0.
        fade.FadeOut(null, 0.2f);
        RunSeconds(0.3f);
        int called = 0;
        fade.FadeIn(() => called++, 0.2f);
        RunSeconds(0.3f);
        Assert.Equal(1, called);
        Assert.Equal(0f, fade.m_Sprite.alpha, 3);
    }

    [Fact]
    public void TheGridListCentersOnTheChildAtAnIndex()
    {
        var root = new GameObject("list");
        var list = root.AddComponent<UIGridChildrenOnList>();
        var gridGo = new GameObject("grid");
        gridGo.transform.parent = root.transform;
        gridGo.AddComponent<UIGrid>();
        var center = gridGo.AddComponent<UICenterOnChild>();
        for (int i = 0; i < 3; i++) new GameObject("item" + i).transform.parent = gridGo.transform;
        // One frame lets the grid and center components start before aa is called.
        Engine.Frame();
        list.aa(2);
        Assert.Equal("item2", center.centeredObject.name);
    }
}
