/*
 * Drives the main menu, the in-game menu, the intro, the web links, the developer console, the
 * cameras and logging through the running engine, then checks the state each one leaves behind.
 * Most tests load a scene, click named objects, advance the engine with EngineHost and assert on
 * static settings, runtime globals or scene objects. One test instead runs the built game twice as
 * a separate process fed typed lines. Options written in the first run must then be read back in
 * the second, and the data directory passed through GAME_DATA_DIR is what links the two runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Controls;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityStandardAssets.ImageEffects;
using Assets.Nimbatus.Scripts.Logging;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;
using Xunit;

public class MenuOptionsTests : GameTest
{
    /// <summary>Runs the start as a player would, with typed lines, and returns what it printed.</summary>
    private string RunGame(string lines)
    {
        // Runs Example.dll from the test binaries folder under the dotnet host. Both streams are
        // redirected so the typed lines can be fed in and the printed text read back, and
        // redirection requires UseShellExecute to be off.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        // Points the child at this test's DataDir, so a second call sees whatever the first one
        // saved there.
        start.Environment["GAME_DATA_DIR"] = DataDir;
        using (var process = Process.Start(start))
        {
            // All commands go in at once, separated by newlines.
            process.StandardInput.Write(lines);
            // Closing the stream gives the child end of input after the last line.
            process.StandardInput.Close();
            // Reading all output before waiting keeps the child from blocking on a full output
            // pipe while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEnd();
            // The child gets 60000 ms, one minute, to exit, and the assertion fails the test if it
            // is still running.
            Assert.True(process.WaitForExit(60000));
            return output;
        }
    }

    [Fact]
    public void ChangedOptionsAreKeptAfterARestart()
    {
        // The first run flips the VSync toggle, sets music volume to 0.2, leaves the options page
        // and exits. Application.Quit in its output shows the exit path was taken.
        var first = RunGame("click OptionsButton\nclick VSyncToggle\nset MusicVolumeSlider 0.2\nclick BackButton\nclick ExitButton\n");
        Assert.Contains("Application.Quit", first);

        // The second run only opens the options page and prints it with show, so any changed value
        // must come from what the first run saved.
        var second = RunGame("click OptionsButton\nshow\nquit\n");

        Assert.Contains("VSyncToggle (off)", second);
        Assert.Contains("MusicVolumeSlider (0.20)", second);
        // Bloom was never touched, so it still shows its default of on.
        Assert.Contains("BloomToggle (on)", second);

        // At a start, the game's classes loaded afresh, the saved options are in force before Apply is clicked.
        var start = new System.Runtime.Loader.AssemblyLoadContext("Start", true);
        // The second argument makes the context collectible. It loads a separate copy of the game
        // assembly whose statics are untouched by earlier tests in this process.
        var game = start.LoadFromAssemblyPath(typeof(GameSettings).Assembly.Location);
        // Running the GameSettings static constructor in that copy is the only step taken, with no
        // menu object created.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(game.GetType(typeof(GameSettings).FullName).TypeHandle);
        // QualitySettings is looked up in the same context, and a vSyncCount of 0 means VSync off,
        // matching the first run's toggle.
        Assert.Equal(0, game.GetType(typeof(QualitySettings).FullName).GetProperty("vSyncCount").GetValue(null));
        // Unloading releases the context once the check is done.
        start.Unload();
    }

    [Fact]
    public void SlidersAndTogglesWriteTheSettingsThatReachSoundAndScreen()
    {
        LoadScene("MainMenuScene");
        Click("OptionsButton");
        // Deactivating and reactivating the page makes Unity run any OnDisable and OnEnable
        // handling on it before the controls are changed.
        var page = Find<TweenPosition>("OptionsPage").gameObject;
        page.SetActive(false);
        page.SetActive(true);

        // Bloom starts on, so this click turns it off, as the first assertion expects.
        Click("BloomToggle");
        Find<UISlider>("SoundEffectSlider").value = 0.3f;
        // The slider position 0.8 arrives in GameSettings as 8, ten times the slider value.
        Find<UISlider>("BloomIntensitySlider").value = 0.8f;
        Find<UIPopupList>("Resolutions").value = "1600x900";
        Click("FullScreenToggle");
        // One frame runs between the control changes and the Apply click.
        EngineHost.Step();
        // The assertions after Apply read the engine and audio side rather than the controls: the
        // sound category volume, the screen size and the screen mode.
        Click("ApplyButton");

        Assert.False(GameSettings.BloomActive);
        Assert.Equal(8f, GameSettings.BloomIntensity, 3);
        Assert.Equal(0.3f, AudioController.GetCategoryVolume("Sound"), 3);
        Assert.Equal(1600, Screen.width);
        Assert.Equal(900, Screen.height);
        // FullScreenToggle was clicked once, leaving the 1600x900 resolution windowed.
        Assert.False(Screen.fullScreen);
        // Changing options must not switch the menu music.
        Assert.Equal("MenuMusic", AudioController.CurrentMusic);
    }

    [Fact]
    public void EscapePausesTheGameAndExitSavesTheWorldAndReturnsToTheMenu()
    {
        // A fresh save game named Pilot. Its folder path is kept so it can be loaded back at the
        // end.
        SaveGameManager.StartNewGame("Pilot");
        var pilot = SaveGameManager.GetSaveGameFolderPath();
        LoadScene("MainScene");
        // 250 credits are earned inside the world so it can be checked later which save game owns
        // them.
        SaveGameManager.AddCurrency(250);

        // Escape is held for a second of engine time. After that the game is paused and the
        // in-game menu tween is at 1, fully shown.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunSeconds(1f);
        Assert.True(RuntimeGlobals.IsGamePaused);
        Assert.Equal(1f, Find<TweenPosition>("IngameMenu").tweenFactor);
        // Resume clears the pause and returns the tween to 0 without any further engine step.
        Click("ResumeButton");
        Assert.False(RuntimeGlobals.IsGamePaused);
        Assert.Equal(0f, Find<TweenPosition>("IngameMenu").tweenFactor);

        // Exit gets half a second to save the world and load the main menu.
        Click("ExitButton");
        EngineHost.RunSeconds(0.5f);

        Assert.True(WorldController.HasSavedGame());
        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The menu opens on the space ship page, and the loading flag must be down once the load
        // has finished.
        Assert.Equal(EMainMenuPage.SpaceShip, MainMenuNavigator.CurrentPage);
        Assert.False(RuntimeGlobals.IsGameLoading);
        // The world and the credits earned in it belong to the pilot's save game alone.
        Assert.NotNull(GameObject.Find("ContinueButton"));
        // Starting another save game hides Continue because that game has no world. Loading the
        // pilot's folder shows it again and restores the 250 credits.
        SaveGameManager.StartNewGame("Other");
        Assert.Null(GameObject.Find("ContinueButton"));
        SaveGameManager.LoadGame(pilot);
        Assert.NotNull(GameObject.Find("ContinueButton"));
        Assert.Equal(250, SaveGameManager.Currency);
    }

    [Fact]
    public void TheMenuSlidesOutBeforeTheSceneLoadsAndTheLoadingFlagStaysUpUntilItHas()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("MainMenuScene");

        // Sending OnClick triggers the button as a click would.
        GameObject.Find("WeaponWorkshopButton").SendMessage("OnClick");
        // After 0.3 s the menu has slid away, with its page None, but the old scene is still
        // active. After 0.3 s more the workshop scene is active, so the switch waits for the
        // slide.
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(EMainMenuPage.None, MainMenuNavigator.CurrentPage);
        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        EngineHost.RunSeconds(0.3f);
        Assert.Equal("WeaponWorkshopScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // A reload raises IsGameLoading at once, and one step later the flag is down again.
        NimbatusSceneManager.ReloadCurrentScene();
        Assert.True(RuntimeGlobals.IsGameLoading);
        EngineHost.Step();
        Assert.False(RuntimeGlobals.IsGameLoading);

        // A loading scene keeps the flag up until the scene it loads is there.
        NimbatusSceneManager.LoadScene("LoadingScene");
        // After one step the loading scene itself is active and the flag is still up. Two more
        // frames bring in MainMenuScene and lower the flag.
        EngineHost.Step();
        Assert.Equal("LoadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(RuntimeGlobals.IsGameLoading);
        EngineHost.Frames(2);
        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(RuntimeGlobals.IsGameLoading);
    }

    [Fact]
    public void TheIntroSlowsTheGameWhileItShows()
    {
        // The intro manager is assembled by hand with its tween and two labels. Show is reached
        // through the static Instance, which must refer to this new component.
        var intro = new GameObject("Intro").AddComponent<IntroDisplayManager>();
        intro.Tween = intro.gameObject.AddComponent<TweenPosition>();
        intro.TitleLabel = new GameObject("Title").AddComponent<UILabel>();
        intro.TextLabel = new GameObject("Text").AddComponent<UILabel>();

        // The intro is shown with a duration of 1. Half a second in, the time scale is 0.1; after
        // two seconds in total it is back at 1.
        IntroDisplayManager.Instance.Show("Planet", "Find the ship", 1f);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal("Planet", intro.TitleLabel.text);
        EngineHost.RunSeconds(1.5f);

        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WebLinksOpenTheirAddressesAndTheNewsletterSubscribesOnlyAnAddress()
    {
        // Output holds what the game prints. Its text is searched later for the analytics, URL and
        // error lines.
        var output = Output;
        using (var server = new NewsletterServer())
        {
            // The proxy variable routes the game's web requests to the local NewsletterServer on
            // its port.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
            try
            {
                LoadScene("MainMenuScene");
                Click("WebsiteLink");
                Click("FeedbackLink");
                // The first Subscribe click comes while the address field is still empty. The
                // server's list below holds only the typed address.
                Click("SubscribeButton");
                Click("NewsletterEmail");
                EngineHost.Type("pilot@example.com\n");
                EngineHost.Step();
                Click("SubscribeButton");
                var tick = Find<TweenPosition>("SuccessTick");
                // Up to 500 steps with 5 ms sleeps, about 2.5 s plus frame time, wait for the
                // request to return and the success tick to start its tween.
                for (var i = 0; i < 500 && tick.tweenFactor == 0f; i++)
                {
                    EngineHost.Step();
                    System.Threading.Thread.Sleep(5);
                }

                Assert.Equal(new[] { "pilot@example.com" }, server.Addresses);
                Assert.True(tick.tweenFactor > 0f);

                // With the service gone the request fails, and no tick shows.
                server.Dispose();
                EngineHost.RunSeconds(1f);
                Click("NewsletterEmail");
                EngineHost.Type("second@example.com\n");
                EngineHost.Step();
                Click("SubscribeButton");
                // The same bounded wait, this time for the error line in the output.
                for (var i = 0; i < 500 && !output.ToString().Contains("Error sending"); i++)
                {
                    EngineHost.Step();
                    System.Threading.Thread.Sleep(5);
                }
                EngineHost.RunSeconds(0.5f);
                Assert.Contains("Error sending", output.ToString());
                Assert.Equal(0f, tick.tweenFactor);
            }
            finally
            {
                // Cleared in finally so that a failing assertion does not leave the proxy set for
                // later tests.
                Environment.SetEnvironmentVariable("http_proxy", null);
            }
        }

        // The link clicks are checked once the server block is over. The website click is both
        // logged to analytics and opened, and the feedback link opens a mailto link with a
        // URL-encoded subject and body.
        Assert.Contains("Analytics: Open Website URL=https://www.example.com/game", output.ToString());
        Assert.Contains("OpenURL: https://www.example.com/game", output.ToString());
        Assert.Contains("OpenURL: mailto:feedback@example.com?subject=Feedback%20on%20the%20game&body=Hello%20team%2C", output.ToString());
    }

    [Fact]
    public void TheDemoStartsItsOwnSaveAndHidesWhatTheDemoLacks()
    {
        // With Demo set before the menu loads, the game switches to demo mode, hides Exit, opens
        // the demo main page and creates a single save game called Demo with every item unlocked.
        MainMenuScene.Demo = true;
        LoadScene("MainMenuScene");

        Assert.True(RuntimeGlobals.DemoMode);
        Assert.Null(GameObject.Find("ExitButton"));
        Assert.Equal(EMainMenuPage.DemoMain, MainMenuNavigator.CurrentPage);
        Assert.Equal("Demo", SaveGameManager.GetAllSaveGames().Single().Name);
        Assert.All(ItemManager.ItemCache, item => Assert.True(item.Unlocked));
        // Leaving a planet of the demo for the drone selection comes back to the demo's missions.
        LoadScene("MainScene");
        Click("DroneSelectionButton");
        Assert.Equal(EMainMenuPage.DemoMissionSelection, MainMenuNavigator.CurrentPage);

        // Clearing Demo and asking for the Main page before the next menu load brings back the
        // full game with its Exit button. PageToLoad still holds Main after the load.
        MainMenuNavigator.PageToLoad = EMainMenuPage.Main;
        MainMenuScene.Demo = false;
        LoadScene("MainMenuScene");

        Assert.False(RuntimeGlobals.DemoMode);
        Assert.NotNull(GameObject.Find("ExitButton"));
        Assert.Equal(EMainMenuPage.Main, MainMenuNavigator.PageToLoad);
    }

    [Fact]
    public void AConsoleLineRunsItsCommandWithTheMoneyAndItemsOfTheLoadedGame()
    {
        LoadScene("MainMenuScene");
        // New game followed by the name button creates a save game for the command to act on.
        Click("NewGameButton");
        Click("SaveNameButton");
        // The menu is loaded again, so the command is registered a second time.
        LoadScene("MainMenuScene");

        // Only the exact line is accepted: the differently worded one returns false, the
        // lower-case one true.
        Assert.False(DeveloperConsole.Execute("Give me all my money"));
        Assert.True(DeveloperConsole.Execute("give me all your money"));
        // One step after the command the credits are 10000. Despite the double registration, that
        // shows the command ran once.
        EngineHost.Step();

        Assert.Equal(10000, SaveGameManager.Currency);
        Assert.All(ItemManager.ItemCache, item => Assert.True(item.Unlocked));
        // The backreference \1 requires the unlocked count and the total in the item label to be
        // the same number.
        Assert.Matches(@"^Items: \[FF9900\](\d+) / \1$", Find<UILabel>("ItemOverview").text);
    }

    [Fact]
    public void TheCamerasShowTheImageEffectsOfTheSettings()
    {
        LoadScene("MainMenuScene");
        // After one step the menu camera's sun shafts take the selected background colour.
        NimbatusClimateZoneManager.SelectedBackgroundColor = Color.blue;
        EngineHost.Step();
        Assert.Equal(Color.blue, Find<SunShafts>("Menu Camera").sunColor);

        SaveGameManager.StartNewGame("Pilot");
        LoadScene("TestAreaScene");
        var camera = GameObject.Find("Main Camera");
        var bloom = camera.GetComponent<SENaturalBloomAndDirtyLens>();
        var vignetting = camera.GetComponent<VignetteAndChromaticAberration>();
        var fps = camera.GetComponent<FPSCounter>();
        // Settings are written straight to GameSettings rather than through the menu. After one
        // step the camera components follow them: bloom on, intensity 8 in settings becoming 0.8
        // on the effect, vignetting off.
        GameSettings.BloomActive = true;
        GameSettings.BloomIntensity = 8f;
        GameSettings.VignettingActive = false;

        EngineHost.Step();
        Assert.True(bloom.enabled);
        Assert.Equal(0.8f, bloom.bloomIntensity, 3);
        Assert.False(vignetting.enabled);
        // The FPS counter starts disabled, and the camera controller on this camera is the one
        // registered in RuntimeGlobals.
        Assert.False(fps.enabled);
        Assert.Same(camera.GetComponent<CameraController>(), RuntimeGlobals.Camera);

        // ToggleFPS turns the counter on and ToggleWireframe turns bloom off, both taking effect
        // on the next step.
        DeveloperConsole.Execute("ToggleFPS");
        DeveloperConsole.Execute("ToggleWireframe");
        EngineHost.Step();
        Assert.True(fps.enabled);
        Assert.False(bloom.enabled);
    }

    [Fact]
    public void LogLinesAreAppendedToTheLogFile()
    {
        NimbatusLogging.Log("first");
        NimbatusLogging.Log("second");

        // Single throws unless exactly one .log file exists in persistentDataPath. Its last two
        // lines being the two messages in call order shows they were appended.
        var logFile = Directory.GetFiles(Application.persistentDataPath, "*.log").Single();
        Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(logFile).TakeLast(2));
    }
}
