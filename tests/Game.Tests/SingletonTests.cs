/*
 * Checks both singleton bases: a MonoSingleton is made on first access as a GameObject named
 * "Manager", keeps its first instance against a later duplicate, and is rebuilt after destruction;
 * plain Singletons are all dropped by DisposeAllSingletonObject and rebuilt on access.
 */
using UnityEngine;
using Xunit;

public class SingletonTests : EngineTest
{
    public class Manager : MonoSingleton<Manager> { }

    public class Registry : Singleton<Registry>
    {
        /// <summary>
        /// Static and shared across tests, so counts are compared with a value read first.
        /// </summary>
        public static int Inits;
        protected override void _Init() { Inits++; }
    }

    [Fact]
    public void AMonoSingletonIsFoundOrCreatedAndTheFirstAwakeWins()
    {
        var made = Manager.instance;
        Assert.Equal("Manager", made.gameObject.name);
        Assert.Same(made, Manager.instance);

        var dup = new GameObject("dup").AddComponent<Manager>();
        Assert.Same(made, Manager.instance);
        Object.Destroy(dup.gameObject);
        // Destroy is deferred to the end of the frame.
        Engine.Frame();
        Assert.Same(made, Manager.instance);
    }

    [Fact]
    public void DestroyingTheSingletonClearsItAndDestroysItsChildren()
    {
        var made = Manager.instance;
        var child = new GameObject("child");
        child.transform.parent = made.transform;
        Object.Destroy(made.gameObject);
        Engine.Frame();
        // Unity's overloaded == treats destroyed objects as null.
        Assert.True(child == null);
        var again = Manager.instance;
        Assert.NotSame(made, again);
    }

    [Fact]
    public void PlainSingletonsAreDisposedTogetherAndRebuiltOnDemand()
    {
        Singleton.DisposeAllSingletonObject();
        int before = Registry.Inits;
        var first = Registry.instance;
        Assert.True(Registry.isCreated);
        Assert.Same(first, Registry.instance);
        Singleton.DisposeAllSingletonObject();
        Assert.False(Registry.isCreated);
        Assert.NotSame(first, Registry.instance);
        // One _Init for the first instance, one for the rebuilt one.
        Assert.Equal(before + 2, Registry.Inits);
    }
}
