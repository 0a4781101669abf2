using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with GAME_DATA_DIR pointing at its own temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }

    protected static void LoadScene(string name, Action builder)
    {
        EngineHost.RegisterScene(name, builder);
        Assets.Nimbatus.Scripts.Common.LevelTransition.NimbatusSceneManager.LoadScene(name);
        EngineHost.RunSeconds(1f);
    }

    /// <summary>Clicks an active object, found by name, as NGUI does, and lets the menu move.</summary>
    protected static void Click(string name)
    {
        var target = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        EngineHost.RunSeconds(0.5f);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
    }
}
