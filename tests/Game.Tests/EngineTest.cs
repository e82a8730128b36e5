using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static loop: tests run one at a time, each on a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test a fresh engine loop and its own persistent-data folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string PersistentDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Application.persistentDataPath = PersistentDir;
        Directory.CreateDirectory(PersistentDir);
        Engine.Reset();
        // A run of the game starts with no data singletons, no battle record, no cheat detected
        // and no server reached.
        Singleton.DisposeAllSingletonObject();
        GameInit.IsDetected = false;
        ConstData.Net = false;
        ConstData.ID = -1;
        const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        typeof(GameManager).GetField("st_Instance", Static).SetValue(null, null);
        // DDGameConfig counts its copies per process, as a game has one start.
        typeof(DDGameConfig).GetField("_index", Static).SetValue(null, 0);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(PersistentDir, true); } catch (IOException) { }
    }

    /// <summary>Runs frames until the given seconds of game time have passed.</summary>
    protected static void RunSeconds(float seconds) { Engine.RunFrames((int)Math.Ceiling(seconds / Engine.FrameStep) + 1); }
}
