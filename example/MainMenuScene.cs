// The main menu scene, as the Unity editor would hold it: GameObjects with the game's components.
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Scene;

/// <summary>
/// Builds the main menu in code: the manager, camera and interface objects are created inactive,
/// filled in, and then switched on at the end; the helpers below add settings controls and back
/// buttons.
/// </summary>
public static class MainMenuScene
{
    /// <summary>The demo build's menu: set by the start's --demo.</summary>
    public static bool Demo;

    public static void Build()
    {
        // Objects wake when the scene is complete, with their fields set, as in a loaded scene.
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<StatisticManager>();
        managers.AddComponent<ItemManager>();
        managers.AddComponent<TechnologyManager>();
        managers.AddComponent<StarmapManager>();
        managers.AddComponent<SetRunningMode>().RunningMode = ERunningMode.Menu;
        // Demo is copied into this bool field, so it must be set before Build is called.
        managers.AddComponent<DemoMode>().DemoModeActive = Demo;
        managers.AddComponent<PlayBackgroundMusic>().MusicId = "MenuMusic";

        // The menu's camera tints its sun shafts; a second one renders the planet preview.
        var camera = new GameObject("Menu Camera");
        camera.SetActive(false);
        // Tagged MainCamera so that Camera.main finds this camera and not the preview camera.
        camera.AddComponent<Camera>().tag = "MainCamera";
        camera.AddComponent<SunShafts>();
        camera.AddComponent<ChangeShaftColor>();
        var previewCamera = Child(camera, "PreviewCamera");
        // The preview camera renders into a 256 × 256 texture with a 16-bit depth buffer instead
        // of to the screen.
        previewCamera.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 16);
        previewCamera.AddComponent<DisableOnStart>();
        var preview = Child(previewCamera, "PlanetPreview");
        preview.AddComponent<NimbatusDataGenerator>();
        preview.AddComponent<NimbatusClimateZoneManager>();
        var draw = preview.AddComponent<DrawTerrain>();
        // Sixteen by sixteen dots; each offset is minus half of 16 × 8 = 128.
        draw.NumberOfDotsX = 16;
        draw.NumberOfDotsY = 16;
        draw.Multiplier = 8f;
        draw.OffsetX = -64f;
        draw.OffsetY = -64f;

        var root = new GameObject("UI Root");
        root.SetActive(false);
        var navigatorObject = Child(root, "MainMenu");
        var navigator = navigatorObject.AddComponent<MainMenuNavigator>();

        var main = Page(navigatorObject, "MainPage");
        Button<NavigateToPage>(main, "NewGameButton", "New Game").Page = EMainMenuPage.PlayerSelection;
        var loadGame = Button<NavigateToPage>(main, "LoadGameButton", "Load Game");
        loadGame.Page = EMainMenuPage.LoadGame;
        var spaceShip = Button<NavigateToPage>(main, "SpaceShipButton", "Space Ship");
        spaceShip.Page = EMainMenuPage.SpaceShip;
        Button<NavigateToPage>(main, "OptionsButton", "Options").Page = EMainMenuPage.Options;
        Button<NavigateToPage>(main, "CreditsButton", "Credits").Page = EMainMenuPage.Credits;
        // A demo kiosk is not left.
        Button<ExitGame>(main, "ExitButton", "Exit").gameObject.AddComponent<DisableInDemoMode>();
        Button<OpenWebsite>(main, "WebsiteLink", "Website").Url = "https://www.example.com/game";
        var email = Button<OpenEmailClient>(main, "FeedbackLink", "Feedback");
        email.Email = "feedback@example.com";
        email.Subject = "Feedback on the game";
        email.Body = "Hello team,";
        // The newsletter field is an NGUI input whose label is a UILabel on the same object, and
        // the subscribe button is handed this input.
        var newsletter = Child(main.gameObject, "NewsletterEmail").AddComponent<UIInput>();
        newsletter.label = newsletter.gameObject.AddComponent<UILabel>();
        var subscribe = Button<SubscribeToNewsletter>(main, "SubscribeButton", "Subscribe");
        subscribe.EmailLabel = newsletter;
        subscribe.SuccessTickTween = Page(main.gameObject, "SuccessTick");
        // These two components sit on the main page but point through their go fields at the
        // load-game and space ship buttons.
        main.gameObject.AddComponent<ShowIfSaveGamesAvailable>().go = loadGame.gameObject;
        main.gameObject.AddComponent<ShowIfGameLoaded>().go = spaceShip.gameObject;

        var playerSelection = Page(navigatorObject, "PlayerSelectionPage");
        var nameInput = Child(playerSelection.gameObject, "NameInput").AddComponent<SimpleInputLabel>();
        nameInput.Label = nameInput.gameObject.AddComponent<UILabel>();
        // The Start button saves the name from the input and also carries a NavigateToPage to the
        // space ship page, so a single click does both.
        var saveName = Button<SavePlayerName>(playerSelection, "SaveNameButton", "Start");
        saveName.Input = nameInput;
        saveName.gameObject.AddComponent<NavigateToPage>().Page = EMainMenuPage.SpaceShip;
        // Each back button's key binding gets the page that the button sits on.
        BackButton(playerSelection, EMainMenuPage.PlayerSelection);

        var loadGamePage = Page(navigatorObject, "LoadGamePage");
        var list = Child(loadGamePage.gameObject, "SaveGameList");
        var grid = list.AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        // The save games fill one column of 40-unit rows, each built from the SaveGameItem prefab
        // under this scroll view.
        grid.cellHeight = 40f;
        var fillup = list.AddComponent<FillupSaveGames>();
        fillup.ItemGrid = grid;
        fillup.ItemPanel = list.AddComponent<UIScrollView>();
        fillup.ItemPrefab = Resources.Load<GameObject>("GUI/SaveGameItem");
        var back = BackButton(loadGamePage, EMainMenuPage.LoadGame);
        // The list's navigation targets are both on the back button: its key navigation for moving
        // down and its object for clicks.
        fillup.NavigationTargetDown = back.gameObject.AddComponent<UIKeyNavigation>();
        fillup.NavigationTargetClick = back.gameObject;

        var spaceShipPage = Page(navigatorObject, "SpaceShipPage");
        // The status of the loaded game shows once one is loaded.
        var status = Child(spaceShipPage.gameObject, "Status").transform;
        // The status starts inactive, and the ShowIfGameLoaded on the page holds a reference to
        // it.
        status.gameObject.SetActive(false);
        spaceShipPage.gameObject.AddComponent<ShowIfGameLoaded>().go = status.gameObject;
        var currency = Label<DisplayCurrency>(status, "Currency");
        currency.Label = currency.GetComponent<UILabel>();
        var level = Label<DisplayPlayerLevel>(status, "PlayerLevel");
        level.Label = level.GetComponent<UILabel>();
        Label<DisplayItemOverview>(status, "ItemOverview");
        Label<DisplayTechnologyOverview>(status, "TechnologyOverview");
        var droneName = Label<DisplayDroneName>(status, "DroneName");
        // Drone1 appears in the drone name display, the workshop button and the test drive button;
        // these point at the same drone only while all three strings match.
        droneName.DroneType = "Drone1";
        droneName.Label = droneName.GetComponent<UILabel>();
        Button<ContinueLastGame>(spaceShipPage, "ContinueButton", "Continue");
        var loadWorld = Button<LoadWorld>(status, "LoadWorldButton", "Load World");
        loadWorld.WorldToLoad = "SaveGame";
        // NameLabel is the button's own UILabel, found with GetComponent on its object.
        loadWorld.NameLabel = loadWorld.GetComponent<UILabel>();
        Button<LoadScene>(status, "MissionControlButton", "Mission Control").SceneName = "MissionControlScene";
        // A random planet or race becomes the star map's current location.
        Button<VisitRandomPlanetLocation>(status, "PlanetButton", "Visit a Planet");
        Button<VisitRandomRaceLocation>(status, "RaceButton", "Visit a Race");
        Button<StartNewGame>(spaceShipPage, "NewWorldButton", "New World");
        var workshop = Button<SetActiveDrone>(status, "WorkshopButton", "Drone Workshop");
        // The workshop button makes Drone1 the active drone, and a LoadScene on the same object
        // loads the workshop scene.
        workshop.DroneName = "Drone1";
        workshop.gameObject.AddComponent<LoadScene>().SceneName = "DroneWorkshopScene";
        var weaponWorkshop = Button<LoadScene>(status, "WeaponWorkshopButton", "Weapon Workshop");
        weaponWorkshop.SceneName = "WeaponWorkshopScene";
        // PlayerLevelUnlockable holds the required level of 2 for this button.
        weaponWorkshop.gameObject.AddComponent<PlayerLevelUnlockable>().RequiredLevel = 2;
        var testDrive = Button<StartTestDrive>(status, "TestDriveButton", "Test Drive");
        testDrive.gameObject.AddComponent<HideWhenNoDroneAvailable>().DroneName = "Drone1";
        BackButton(spaceShipPage, EMainMenuPage.SpaceShip);

        var options = Page(navigatorObject, "OptionsPage");
        // Each setting pairs an NGUI control with the game's component on one child object; the
        // Apply button is a separate control.
        Setting<UIToggle, AntiAliasingToggle>(options, "AntiAliasingToggle");
        Setting<UIToggle, BloomToggle>(options, "BloomToggle");
        Setting<UIToggle, FullScreenToggle>(options, "FullScreenToggle");
        Setting<UIToggle, VSyncToggle>(options, "VSyncToggle");
        Setting<UIToggle, VignettingToggle>(options, "VignettingToggle");
        Setting<UISlider, BloomIntensitySlider>(options, "BloomIntensitySlider");
        Setting<UISlider, MusicVolumeSlider>(options, "MusicVolumeSlider");
        Setting<UISlider, SoundEffectSlider>(options, "SoundEffectSlider");
        Setting<UIPopupList, LoadResolutions>(options, "Resolutions");
        Button<ApplySettings>(options, "ApplyButton", "Apply");
        BackButton(options, EMainMenuPage.Options);
        var credits = Page(navigatorObject, "CreditsPage");
        Child(credits.gameObject, "Text").AddComponent<UILabel>().text = "Made with the game's own scripts";
        BackButton(credits, EMainMenuPage.Credits);

        // The demo's pages: its missions are a random planet or race, the meteor simulation and
        // the presentation.
        var demoMain = Page(navigatorObject, "DemoMainPage");
        // The demo's main page offers missions and options, and no back button is added to it.
        Button<NavigateToPage>(demoMain, "DemoMissionsButton", "Missions").Page = EMainMenuPage.DemoMissionSelection;
        Button<NavigateToPage>(demoMain, "DemoOptionsButton", "Options").Page = EMainMenuPage.Options;
        var demoMissions = Page(navigatorObject, "DemoMissionSelectionPage");
        Button<VisitRandomPlanetLocation>(demoMissions, "VisitPlanetButton", "Planet");
        Button<VisitRandomRaceLocation>(demoMissions, "VisitRaceButton", "Race");
        Button<StartMeteorSimulation>(demoMissions, "MeteorSimulationButton", "Meteor Simulation");
        Button<StartPresentationMode>(demoMissions, "PresentationButton", "Presentation");
        BackButton(demoMissions, EMainMenuPage.DemoMissionSelection);

        // Each of the eight pages created on the navigator object goes into its own one-element
        // array; SuccessTick is created on the main page and is not registered.
        navigator.MainPageObjects = new[] { main };
        navigator.DemoMainPageObjects = new[] { demoMain };
        navigator.DemoMissionSelectionPageObjects = new[] { demoMissions };
        navigator.PlayerSelectionPageObjects = new[] { playerSelection };
        navigator.LoadGamePageObjects = new[] { loadGamePage };
        navigator.SpaceShipPageObjects = new[] { spaceShipPage };
        navigator.OptionsPageObjects = new[] { options };
        navigator.CreditsPageObjects = new[] { credits };
        // In this activation order, the managers' Awake runs first, then the camera's, then the
        // interface's, because activating an inactive object wakes its components during that
        // call.
        managers.SetActive(true);
        camera.SetActive(true);
        root.SetActive(true);
    }

    /// <summary>An NGUI control with the game's component that keeps it in the settings.</summary>
    private static void Setting<TControl, TSetting>(Component page, string name) where TControl : Component where TSetting : Component
    {
        // The control and the setting component share one child object of the page.
        var control = Child(page.gameObject, name);
        control.AddComponent<TControl>();
        control.AddComponent<TSetting>();
    }

    private static BackToMainMenu BackButton(Component page, EMainMenuPage activePage)
    {
        var back = Button<BackToMainMenu>(page, "BackButton", "Back");
        var binding = back.gameObject.AddComponent<BackButtonKeyBinding>();
        binding.ActivePage = activePage;
        // Escape triggers the binding, and ActivePage is the page that the button was built for.
        binding.keyCode = KeyCode.Escape;
        return back;
    }
}
