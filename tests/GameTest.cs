using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with GAME_DATA_DIR pointing at its own temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>What the game wrote; the engine logs an exception in a message here.</summary>
    protected readonly StringWriter Output = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Console.SetOut(Output);
        EngineHost.Reset();
        Program.ProjectSettings();
        // A new start of the game: no save game is loaded yet.
        var saveGames = typeof(Assets.Nimbatus.Scripts.Persistence.SaveGameManager);
        saveGames.GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        saveGames.GetProperty("HasBeenLoaded").SetValue(null, false);
        Assets.Nimbatus.Scripts.World.WorldController.MapToLoad = "SaveGame";
        MainMenuScene.Demo = false;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetOut(_console);
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
        var output = Output.ToString();
        Xunit.Assert.False(output.Contains("Exception:"), output);
    }

    /// <summary>Loads the scene as the game does, built by the start's builder.</summary>
    protected static void LoadScene(string name)
    {
        Program.RegisterScenes();
        Assets.Nimbatus.Scripts.Common.LevelTransition.NimbatusSceneManager.LoadScene(name);
        EngineHost.RunSeconds(1f);
    }

    /// <summary>A new pilot's planet world of the seed.</summary>
    protected static void LoadWorld(int seed)
    {
        Assets.Nimbatus.Scripts.Persistence.SaveGameManager.StartNewGame("Pilot");
        Assets.Nimbatus.Scripts.World.WorldController.Seed = seed;
        Assets.Nimbatus.Scripts.World.WorldController.HasBeenGenerated = true;
        LoadScene("MainScene");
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
