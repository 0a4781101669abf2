// The boss location, as the Unity editor would hold it: its main page and drone selection.
using Assets.Nimbatus.GUI.BossLocation.Scripts;
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.Scripts.Combat.BossFight;
using static Scene;

public static class BossLocationScene
{
    public static void Build()
    {
        var root = NewRoot();
        PlanetLocationScene.Managers();
        var navigator = Add<BossLocationNavigator>("BossNavigator");
        var main = Page(navigator.gameObject, "MainPage");
        var droneSelection = Page(navigator.gameObject, "DroneSelectionPage");
        navigator.MainPageObjects = new[] { main };
        navigator.DroneSelectionObjects = new[] { droneSelection };
        Button<NavigateToBossLocationPage>(main, "ChooseDroneButton", "Choose Drone").Page = EBossLocationPage.DroneSelection;
        Button<ExitToMissionControl>(main, "ExitButton", "Back to Mission Control");
        Button<NavigateToBossLocationPage>(droneSelection, "BackButton", "Back").Page = EBossLocationPage.Main;
        // The fight's intro, outros and phases; nothing in the game starts the fight yet.
        var fight = Add<BossFightManager>("BossFight");
        fight.Intro = Add<BossFightIntro>("Intro", fight.gameObject);
        fight.OutroSuccess = Add<BossFightIntro>("OutroSuccess", fight.gameObject);
        fight.OutroFail = Add<BossFightIntro>("OutroFail", fight.gameObject);
        fight.BossFightPhases = new System.Collections.Generic.List<BossFightPhase>();
        root.SetActive(true);
    }
}
