// The main menu scene, as the Unity editor would hold it: GameObjects with the game's components.
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Statistics;
using UnityEngine;

public static class MainMenuScene
{
    public static void Build()
    {
        var managers = new GameObject("Managers");
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<StatisticManager>();

        var root = new GameObject("UI Root");
        var navigatorObject = Child(root, "MainMenu");
        navigatorObject.SetActive(false);
        var navigator = navigatorObject.AddComponent<MainMenuNavigator>();

        var main = Page(navigatorObject, "MainPage");
        Button<NavigateToPage>(main, "NewGameButton", "New Game").Page = EMainMenuPage.PlayerSelection;
        var loadGame = Button<NavigateToPage>(main, "LoadGameButton", "Load Game");
        loadGame.Page = EMainMenuPage.LoadGame;
        var spaceShip = Button<NavigateToPage>(main, "SpaceShipButton", "Space Ship");
        spaceShip.Page = EMainMenuPage.SpaceShip;
        Button<NavigateToPage>(main, "OptionsButton", "Options").Page = EMainMenuPage.Options;
        Button<NavigateToPage>(main, "CreditsButton", "Credits").Page = EMainMenuPage.Credits;
        main.gameObject.AddComponent<ShowIfSaveGamesAvailable>().go = loadGame.gameObject;
        main.gameObject.AddComponent<ShowIfGameLoaded>().go = spaceShip.gameObject;

        var playerSelection = Page(navigatorObject, "PlayerSelectionPage");
        var nameInput = Child(playerSelection.gameObject, "NameInput").AddComponent<SimpleInputLabel>();
        nameInput.Label = nameInput.gameObject.AddComponent<UILabel>();
        var saveName = Button<SavePlayerName>(playerSelection, "SaveNameButton", "Start");
        saveName.Input = nameInput;
        saveName.gameObject.AddComponent<NavigateToPage>().Page = EMainMenuPage.SpaceShip;
        BackButton(playerSelection, EMainMenuPage.PlayerSelection);

        var loadGamePage = Page(navigatorObject, "LoadGamePage");
        var list = Child(loadGamePage.gameObject, "SaveGameList");
        var grid = list.AddComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 40f;
        var fillup = list.AddComponent<FillupSaveGames>();
        fillup.ItemGrid = grid;
        fillup.ItemPanel = list.AddComponent<UIScrollView>();
        fillup.ItemPrefab = Resources.Load<GameObject>("GUI/SaveGameItem");
        var back = BackButton(loadGamePage, EMainMenuPage.LoadGame);
        fillup.NavigationTargetDown = back.gameObject.AddComponent<UIKeyNavigation>();
        fillup.NavigationTargetClick = back.gameObject;

        var spaceShipPage = Page(navigatorObject, "SpaceShipPage");
        var currency = Label<DisplayCurrency>(spaceShipPage, "Currency");
        currency.Label = currency.GetComponent<UILabel>();
        var level = Label<DisplayPlayerLevel>(spaceShipPage, "PlayerLevel");
        level.Label = level.GetComponent<UILabel>();
        var droneName = Label<DisplayDroneName>(spaceShipPage, "DroneName");
        droneName.DroneType = "Drone1";
        droneName.Label = droneName.GetComponent<UILabel>();
        Button<ContinueLastGame>(spaceShipPage, "ContinueButton", "Continue");
        Button<StartNewGame>(spaceShipPage, "NewWorldButton", "New World");
        Button<StartTestDrive>(spaceShipPage, "TestDriveButton", "Test Drive");
        BackButton(spaceShipPage, EMainMenuPage.SpaceShip);

        var options = Page(navigatorObject, "OptionsPage");
        BackButton(options, EMainMenuPage.Options);
        var credits = Page(navigatorObject, "CreditsPage");
        Child(credits.gameObject, "Text").AddComponent<UILabel>().text = "Made with the game's own scripts";
        BackButton(credits, EMainMenuPage.Credits);

        navigator.MainPageObjects = new[] { main };
        navigator.PlayerSelectionPageObjects = new[] { playerSelection };
        navigator.LoadGamePageObjects = new[] { loadGamePage };
        navigator.SpaceShipPageObjects = new[] { spaceShipPage };
        navigator.OptionsPageObjects = new[] { options };
        navigator.CreditsPageObjects = new[] { credits };
        navigatorObject.SetActive(true);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>A page slides in from below the screen.</summary>
    private static TweenPosition Page(GameObject parent, string name)
    {
        var tween = Child(parent, name).AddComponent<TweenPosition>();
        tween.from = new Vector3(0f, -2000f, 0f);
        tween.to = Vector3.zero;
        tween.duration = 0.3f;
        tween.transform.localPosition = tween.from;
        tween.enabled = false;
        return tween;
    }

    private static T Label<T>(Component page, string name) where T : Component
    {
        var label = Child(page.gameObject, name);
        label.AddComponent<UILabel>();
        return label.AddComponent<T>();
    }

    private static T Button<T>(Component page, string name, string text) where T : Component
    {
        var button = Child(page.gameObject, name);
        button.AddComponent<UILabel>().text = text;
        return button.AddComponent<T>();
    }

    private static BackToMainMenu BackButton(Component page, EMainMenuPage activePage)
    {
        var back = Button<BackToMainMenu>(page, "BackButton", "Back");
        var binding = back.gameObject.AddComponent<BackButtonKeyBinding>();
        binding.ActivePage = activePage;
        binding.keyCode = KeyCode.Escape;
        return back;
    }
}
