/*
 * Adds a DoTweenTest component and checks that its object is still moving after one second and
 * rests at (100, 1, 1) after about two.
 */
using UnityEngine;
using Xunit;

public class DoTweenTests : EngineTest
{
    [Fact]
    public void TheTweenTestMovesItsObjectToTheTargetOverTwoSeconds()
    {
        var t = new GameObject("mover").AddComponent<DoTweenTest>();
        Engine.Frame();
        RunSeconds(1f);
        Assert.NotEqual(new Vector3(100, 1, 1), t.transform.localPosition);
        RunSeconds(1.1f);
        Assert.Equal(new Vector3(100, 1, 1), t.transform.localPosition);
    }
}
