// The race location, as the Unity editor would hold it: the bet, the rewards and the drone
// selection that starts the race.
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.GUI.RaceLocation.Scripts;
using static Scene;

public static class RaceLocationScene
{
    public static void Build()
    {
        var root = NewRoot();
        // Reuses the planet location's item, player and starmap managers.
        PlanetLocationScene.Managers();
        var navigator = Add<RaceLocationNavigator>("RaceNavigator");
        var main = Page(navigator.gameObject, "MainPage");
        var droneSelection = Page(navigator.gameObject, "DroneSelectionPage");
        navigator.MainPageObjects = new[] { main };
        navigator.DemoMainPageObjects = new[] { main };
        navigator.DroneSelectionObjects = new[] { droneSelection };
        // Both the slider and its BetLabel sit on the main page, and RaceBetSlider on the slider's
        // object writes to that label.
        var slider = Add<UISlider>("BetSlider", main.gameObject);
        slider.gameObject.AddComponent<RaceBetSlider>().DisplayLabel = Add<UILabel>("BetLabel", main.gameObject);
        Button<PlaceRacingBet>(main, "PlaceBetButton", "Place Bet");
        var rewards = Label<DisplayRaceRewards>(main, "RaceRewards");
        rewards.Label = rewards.GetComponent<UILabel>();
        // Navigation mirrors the planet location, using the race's own page enum, and the drone
        // page's Back button returns to Main.
        Button<GoToRaceDroneSelection>(main, "ChooseDroneButton", "Choose Drone").Page = ERaceLocationPage.DroneSelection;
        Button<ExitToMissionControl>(main, "ExitButton", "Back to Mission Control");
        // Start Race selects Drone1, and LoadRaceScene on the same object receives the same click.
        var start = Button<SetActiveDrone>(droneSelection, "StartRaceButton", "Start Race");
        start.DroneName = "Drone1";
        start.gameObject.AddComponent<LoadRaceScene>();
        Button<NavigateToRaceLocationPage>(droneSelection, "BackButton", "Back").Page = ERaceLocationPage.Main;
        // Wakes every object above at once, with all their fields already set.
        root.SetActive(true);
    }
}
