// The planet location, as the Unity editor would hold it: the planet's name, mission reward and
// terrain preview, the drone selection that lands on it, and the way back to mission control.
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;
using static Scene;

/// <summary>
/// Builds the planet location scene, and lends its item, player and starmap managers to the race,
/// research and shop scenes through Managers.
/// </summary>
public static class PlanetLocationScene
{
    public static void Build()
    {
        // Every object made below goes under this inactive root, so no component wakes until the
        // root is activated at the end, once every field is set.
        var root = NewRoot();
        Managers();
        var navigator = Add<PlanetLocationNavigator>("PlanetNavigator");
        // Both pages start 2000 units below the screen with their tweens disabled, as Scene.Page
        // leaves them.
        var main = Page(navigator.gameObject, "MainPage");
        var droneSelection = Page(navigator.gameObject, "DroneSelectionPage");
        navigator.MainPageObjects = new[] { main };
        // The demo list holds the same main page, so either list yields the same page.
        navigator.DemoMainPageObjects = new[] { main };
        navigator.DroneSelectionObjects = new[] { droneSelection };
        var name = Label<DisplayLocationName>(main, "LocationName");
        // Label<T> puts a UILabel and the display component on one object, but it does not link
        // them, so the display is pointed at that label here.
        name.Label = name.GetComponent<UILabel>();
        var reward = Label<DisplayMissionReward>(main, "MissionReward");
        reward.Label = reward.GetComponent<UILabel>();
        // The image component sits on the terrain camera's object and gets its terrain only after
        // the preview terrain below exists.
        var image = Add<Camera>("TerrainCamera").gameObject.AddComponent<GenerateTerrainImage>();
        var terrain = Add<NimbatusTerrain>("PreviewTerrain");
        terrain.DataGenerator = terrain.gameObject.AddComponent<NimbatusDataGenerator>();
        // A small preview sphere of radius 20, with a background radius of 24, which is 4 units
        // beyond it.
        terrain.DataGenerator.SphereRadius = 20f;
        terrain.DataGenerator.BackgroundRadius = 24f;
        terrain.ClimateZoneManager = terrain.gameObject.AddComponent<NimbatusClimateZoneManager>();
        // The data generator, the climate zone manager and the static terrain all share one
        // object, and the image reads the static one.
        image.Terrain = terrain.gameObject.AddComponent<NimbatusStaticTerrain>();
        // The drone page's Back button points to Main, so the two buttons lead to each other's
        // pages.
        Button<GoToDroneSelection>(main, "ChooseDroneButton", "Choose Drone").Page = EPlanetLocationPage.DroneSelection;
        Button<ExitToMissionControl>(main, "ExitButton", "Back to Mission Control");
        var land = Button<SetActiveDrone>(droneSelection, "StartButton", "Land");
        // The Land object also carries StartNewGame, so one click's OnClick reaches both the drone
        // selection for Drone1 and the new game.
        land.DroneName = "Drone1";
        land.gameObject.AddComponent<StartNewGame>();
        Button<NavigateToPlanetLocationPage>(droneSelection, "BackButton", "Back").Page = EPlanetLocationPage.Main;
        root.SetActive(true);
    }

    /// <summary>The managers that every location reads.</summary>
    public static void Managers()
    {
        // The race, research and shop scenes call this rather than adding these three managers
        // themselves.
        Add<ItemManager>("Items");
        Add<PlayerManager>("Player Progress");
        Add<StarmapManager>("Starmap");
    }
}
