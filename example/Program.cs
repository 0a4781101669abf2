// The start: it does what the Unity player would do. It builds the main menu scene from the
// game's components, loads it and runs frames, driven by typed lines:
//   click <object>   sends OnPress and OnClick, as NGUI does for a click, with the pointer over the object
//   type <text>      types the text and presses Return
//   key <KeyCode> [seconds]  presses a key, or holds it for that long
//   set <object> <value>  moves a slider to the value, or picks a popup list's item
//   console <line>   runs the line in the developer console
//   wait <seconds>   runs frames, in real time
//   show [object]    prints the menu page and the active objects with their label texts, or
//                    that object's subtree with each object's position
//   quit             ends
// With --demo the menu is the demo build's. The newsletter form's requests go to the stand-in
// server on this machine (stubs/Newsletter), unless http_proxy is set already.
using System;
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        MainMenuScene.Demo = args.Contains("--demo");
        var newsletter = new NewsletterServer();
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + newsletter.Port);
        }
        ProjectSettings();
        RegisterScenes();
        NimbatusSceneManager.LoadScene("MainMenuScene");
        EngineHost.RunSeconds(1f);
        Show();

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Run(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                // Logged as the engine logs an exception in a message; the program goes on.
                Debug.LogException(e);
            }
        }
        EngineHost.Quit();
    }

    /// <summary>
    /// The project's physics setting, which Unity keeps outside the scripts: as the collision masks
    /// of RuntimeGlobals imply, the player (layer 9) and its shots (10) pass through each other, the
    /// enemies (12) and theirs (11) too, and shots pass through shots.
    /// </summary>
    public static void ProjectSettings()
    {
        foreach (var pair in new[] { (9, 9), (9, 10), (12, 12), (12, 11), (10, 10), (10, 11), (11, 11) })
        {
            Physics.IgnoreLayerCollision(pair.Item1, pair.Item2);
        }
        // The interface's colliders (layer 5, as NGUI's) are no part of the game's world.
        for (var layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(DroneWorkshopScene.Interface, layer);
        }
    }

    /// <summary>Every scene that the game loads, each built by its file under example/.</summary>
    public static void RegisterScenes()
    {
        EngineHost.RegisterScene("MainMenuScene", MainMenuScene.Build);
        EngineHost.RegisterScene("MainScene", MainScene.Build);
        EngineHost.RegisterScene("PresentationScene", MainScene.Build);
        EngineHost.RegisterScene("MeteorSimulationScene", MainScene.BuildMeteorSimulation);
        EngineHost.RegisterScene("DroneWorkshopScene", DroneWorkshopScene.Build);
        EngineHost.RegisterScene("WeaponWorkshopScene", WeaponWorkshopScene.Build);
        EngineHost.RegisterScene("TestAreaScene", TestAreaScene.Build);
        EngineHost.RegisterScene("MissionControlScene", MissionControlScene.Build);
        EngineHost.RegisterScene("PlanetLocationScene", PlanetLocationScene.Build);
        EngineHost.RegisterScene("ShopLocationScene", ShopLocationScene.Build);
        EngineHost.RegisterScene("RaceLocationScene", RaceLocationScene.Build);
        EngineHost.RegisterScene("RacingScene", RacingScene.Build);
        EngineHost.RegisterScene("ResearchCenterScene", ResearchCenterScene.Build);
        EngineHost.RegisterScene("BossLocationScene", BossLocationScene.Build);
        EngineHost.RegisterScene("WaveAttackScene", WaveAttackScene.Build);
        EngineHost.RegisterScene("LoadingScene", LoadingScene.Build);
    }

    /// <summary>Runs one typed line; false once it asks to quit.</summary>
    private static bool Run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        var argument = parts.Length > 1 ? parts[1] : string.Empty;
        switch (parts[0])
        {
            case "click":
                var target = Find(argument);
                if (target == null)
                {
                    Console.WriteLine("No active object " + argument);
                    break;
                }
                // The pointer is over what it clicks.
                if (Camera.main != null)
                {
                    EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
                    EngineHost.Step();
                }
                // A press and its release come first, as NGUI sends them.
                target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                EngineHost.RunSeconds(0.5f);
                break;
            case "type":
                EngineHost.Type(argument + "\n");
                EngineHost.Step();
                break;
            case "key":
                var keyArguments = argument.Split(' ');
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), keyArguments[0]);
                EngineHost.SetKey(key, true);
                if (keyArguments.Length > 1)
                {
                    EngineHost.RunSeconds(float.Parse(keyArguments[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    EngineHost.Step();
                }
                EngineHost.SetKey(key, false);
                EngineHost.RunSeconds(0.5f);
                break;
            case "set":
                var setting = argument.Split(new[] { ' ' }, 2);
                var control = Find(setting[0]);
                if (control != null && control.GetComponent<UISlider>() != null)
                {
                    control.GetComponent<UISlider>().value = float.Parse(setting[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (control != null && control.GetComponent<UIPopupList>() != null)
                {
                    control.GetComponent<UIPopupList>().value = setting[1];
                }
                else if (control != null && control.GetComponent<UICenterOnChild>() != null)
                {
                    // A drag would centre the list on this child: the one whose label reads the value, colours aside.
                    control.GetComponent<UICenterOnChild>().CenterOn(control.transform.Cast<Transform>().FirstOrDefault(child => child.GetComponentsInChildren<UILabel>()
                        .Any(label => System.Text.RegularExpressions.Regex.Replace(label.text, @"\[([0-9A-Fa-f]{6}|-)\]", string.Empty) == setting[1])));
                }
                EngineHost.Step();
                break;
            case "console":
                if (!DeveloperConsole.Execute(argument))
                {
                    Console.WriteLine("No console command " + argument);
                }
                EngineHost.Step();
                break;
            case "wait":
                // Frames in real time, so that what runs outside the game (a web request) keeps pace.
                var frames = (int)(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture) / EngineHost.FrameStep);
                for (var i = 0; i < frames && !EngineHost.QuitRequested; i++)
                {
                    EngineHost.Step();
                    System.Threading.Thread.Sleep((int)(EngineHost.FrameStep * 1000));
                }
                break;
            case "show":
                if (argument.Length == 0)
                {
                    Show();
                }
                else if (Find(argument) == null)
                {
                    Console.WriteLine("No active object " + argument);
                }
                else
                {
                    Print(Find(argument).transform, 1, true);
                }
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Console.WriteLine("Commands: click <object>, type <text>, key <KeyCode> [seconds], set <object> <value>, console <line>, wait <seconds>, show [object], quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// An active object by name, or by the end of its path ("Page/Button"); "name#3" is the third
    /// of that name.
    /// </summary>
    private static GameObject Find(string name)
    {
        var hash = name.LastIndexOf('#');
        if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out var number))
        {
            number = 1;
            hash = name.Length;
        }
        name = name.Substring(0, hash);
        return UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => Path(t) == name || Path(t).EndsWith("/" + name))
            .Select(t => t.gameObject).Skip(number - 1).FirstOrDefault();
    }

    private static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    private static void Show()
    {
        Console.WriteLine("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
                          + (MainMenuNavigator.Instance != null ? ", page: " + MainMenuNavigator.CurrentPage : string.Empty));
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Print(root, 1, false);
        }
    }

    private static void Print(Transform t, int depth, bool positions)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        var tween = t.GetComponent<TweenPosition>();
        var label = t.GetComponent<UILabel>();
        var toggle = t.GetComponent<UIToggle>();
        var slider = t.GetComponent<UISlider>();
        var popup = t.GetComponent<UIPopupList>();
        // A technology's node shows its icon; here its name.
        var node = t.GetComponent<Assets.Nimbatus.Scripts.Technology.TechnologyNode>();
        Console.WriteLine(new string(' ', depth * 2) + t.name
                          + (tween != null ? (tween.tweenFactor >= 1f ? " [shown]" : " [hidden]") : string.Empty)
                          + (label != null ? ": " + label.text.Replace("\n", " ") : string.Empty)
                          + (toggle != null ? (toggle.value ? " (on)" : " (off)") : string.Empty)
                          + (slider != null ? " (" + slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ")" : string.Empty)
                          + (popup != null ? " (" + popup.value + ")" : string.Empty)
                          + (node != null && node.Technology != null ? " (" + node.Technology.Name + ")" : string.Empty)
                          + (positions ? " at " + t.position : string.Empty));
        if (tween == null || tween.tweenFactor > 0f)
        {
            foreach (Transform child in t)
            {
                Print(child, depth + 1, positions);
            }
        }
    }
}
