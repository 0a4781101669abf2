// Mission control, as the Unity editor would hold it: the star map with the selected location's
// details and travel, the travel event and outcome pages, the drone selection that starts a
// decision's fight, and the comm hub with its faction list.
using System.Linq;
using Assets.Nimbatus.GUI.CommHub.Scripts;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MissionControl.Scripts;
using Assets.Nimbatus.GUI.TravelEvent.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;
using static Scene;

/// <summary>
/// Builds mission control; its pages sit under two navigators, and its Travel and Continue buttons
/// call static methods of StarmapTravelManager.
/// </summary>
public static class MissionControlScene
{
    public static void Build()
    {
        var root = NewRoot();
        Add<SetRunningMode>("Mode").RunningMode = ERunningMode.MissionControl;
        Add<PlayerManager>("Player Progress");
        Add<ItemManager>("Items");
        Add<StatisticManager>("Statistics");
        Add<FactionManager>("Factions");
        Add<StarmapManager>("Starmap Manager");
        // PlayRandomMusic picks from these two music titles.
        Add<PlayRandomMusic>("Music").MusicTitles = new[] { "TravelMusic1", "TravelMusic2" };
        var travel = Add<StarmapTravelManager>("Travel");

        var navigator = Add<MissionControlNavigator>("MissionControl");
        var main = Page(navigator.gameObject, "MainPage");
        var travelPage = Page(navigator.gameObject, "TravelPage");
        var eventPage = Page(navigator.gameObject, "TravelEventPage");
        var outcomePage = Page(navigator.gameObject, "OutcomePage");
        var droneSelection = Page(navigator.gameObject, "DroneSelectionPage");
        navigator.MainPageObjects = new[] { main };
        navigator.TravelPageObjects = new[] { travelPage };
        navigator.TravelEventPageObjects = new[] { eventPage };
        navigator.TravelEventOutcomePageObjects = new[] { outcomePage };
        navigator.DroneSelectionPageObjects = new[] { droneSelection };
        // The game over page is only registered with the navigator, and nothing is placed on it.
        navigator.GameOverPageObjects = new[] { Page(navigator.gameObject, "GameOverPage") };
        // The travel manager gets its progress sprite and ship transform from objects on the
        // travel page.
        travel.TravelProgressSprite = Add<UISprite>("TravelProgress", travelPage.gameObject);
        travel.SpaceShip = Child(travelPage.gameObject, "TravelShip").transform;

        // The map's prefabs: templates kept under an inactive holder, as a prefab stays out of the scene.
        var prefabs = Child(null, "Prefabs");
        // Because the holder is inactive, the link and border templates under it never wake, and
        // DisplayStarmap holds them as prefabs.
        prefabs.SetActive(false);
        var map = Add<DisplayStarmap>("Starmap", main.gameObject);
        map.LinkPrefab = Add<StarmapLocationLink>("Link", prefabs);
        map.BorderPrefab = Add<StarmapLocationBorder>("Border", prefabs);
        map.BorderPrefab.BorderSprite = map.BorderPrefab.gameObject.AddComponent<tk2dSprite>();
        var details = Add<ShowStarmapLocationDetails>("LocationDetails", main.gameObject);
        details.gameObject.AddComponent<TweenPosition>();
        details.LocationNameLabel = Add<UILabel>("LocationName", details.gameObject);
        // An NGUI EventDelegate calls the static StartTravel on click, so no instance is needed.
        Button<UIButton>(details, "TravelButton", "Travel").onClick.Add(new EventDelegate(StarmapTravelManager.StartTravel));
        Button<LoadScene>(main, "ResearchCenterButton", "Research Center").SceneName = "ResearchCenterScene";
        Button<ExitToMainMenu>(main, "ExitButton", "Exit");

        var travelEvent = Add<DisplayTravelEvent>("TravelEvent", eventPage.gameObject);
        travelEvent.TitleLabel = Add<UILabel>("EventTitle", eventPage.gameObject);
        travelEvent.TextLabel = Add<UILabel>("EventText", eventPage.gameObject);
        // Enumerable.Range(1, 3) yields 1, 2 and 3, so the rows are named Decision1 to Decision3,
        // each with a description label on itself and an Additional label under it.
        travelEvent.DecisionRows = Enumerable.Range(1, 3).Select(i =>
        {
            var row = Add<SelectEventDecision>("Decision" + i, eventPage.gameObject);
            row.DescriptionLabel = row.gameObject.AddComponent<UILabel>();
            row.AdditionalLabel = Add<UILabel>("Additional", row.gameObject);
            return row;
        }).ToArray();
        var outcome = Add<DisplayEventOutcome>("Outcome", outcomePage.gameObject);
        outcome.TitleLabel = Add<UILabel>("OutcomeTitle", outcomePage.gameObject);
        outcome.DescriptionLabel = Add<UILabel>("OutcomeDescription", outcomePage.gameObject);
        outcome.EffectsLabel = Add<UILabel>("OutcomeEffects", outcomePage.gameObject);
        Button<UIButton>(outcomePage, "ContinueTravelButton", "Continue").onClick.Add(new EventDelegate(StarmapTravelManager.ContinueTravel));
        // The launch flies the drone into the scene that the chosen decision names.
        var launch = Button<Assets.Nimbatus.GUI.MainMenu.Scripts.SetActiveDrone>(droneSelection, "LaunchButton", "Launch");
        launch.DroneName = "Drone1";
        launch.gameObject.AddComponent<LoadEventDecisionScene>();

        // The comm hub has its own navigator, separate from mission control's, with a single page.
        var commHub = Add<CommHubNavigator>("CommHub");
        var commHubPage = Page(commHub.gameObject, "CommHubPage");
        commHub.MainPageObjects = new[] { commHubPage };
        var factions = Add<FillupFactionList>("Factions List", commHubPage.gameObject);
        factions.ItemGrid = factions.gameObject.AddComponent<UIGrid>();
        factions.ItemPanel = factions.gameObject.AddComponent<UIScrollView>();
        // Each faction row comes from the ReputationRow prefab, placed in a grid under a scroll
        // view on the list's object.
        factions.ItemPrefab = Resources.Load<GameObject>("GUI/ReputationRow");
        var level = Add<DisplayPlayerLevel>("PlayerLevel", commHubPage.gameObject);
        // This DisplayPlayerLevel takes a label and an experience sprite, both on its own object.
        level.LevelLabel = level.gameObject.AddComponent<UILabel>();
        level.CurrentExpDisplaySprite = level.gameObject.AddComponent<UISprite>();
        root.SetActive(true);
    }
}
