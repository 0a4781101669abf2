/*
 * Covers save games: creating them through the menu, listing and loading them, and the per-game
 * data that must come back on load, such as credits, item unlocks, player level, travel state,
 * drone names, statistics and the world. NewGame navigates to player selection, types a name and
 * confirms. LoadFromList opens the load list, waits for it to fill and clicks the named entry.
 * ListedSaveGames reads the names shown in the list grid. Each test compares values before and
 * after switching save games to show each one keeps its own data.
 */
using System.IO;
using System.Linq;
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Persistence.Player;
using Assets.Nimbatus.Scripts.Starmap.Shops;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;
using Xunit;

public class SaveGameTests : GameTest
{
    private static void NewGame(string name)
    {
        // Navigating first makes the name field and confirm button reachable. The name is typed
        // with a trailing newline, and one step passes before confirming.
        MainMenuNavigator.Instance.NavigateTowards(EMainMenuPage.PlayerSelection);
        Click("NameInput");
        EngineHost.Type(name + "\n");
        EngineHost.Step();
        Click("SaveNameButton");
    }

    private static void LoadFromList(string name)
    {
        Click("LoadGameButton");
        // One second lets the list fill before the lookup. First throws if no entry has that name,
        // and with duplicate names the first one found is taken.
        EngineHost.RunSeconds(1f);
        var entry = Object.FindObjectsOfType<LoadSaveGame>().First(l => l.SaveGameInfo.Name == name);
        entry.SendMessage("OnClick");
        // Half a second after the click the chosen save game has loaded.
        EngineHost.RunSeconds(0.5f);
    }

    private static string[] ListedSaveGames()
    {
        // Only entries under the SaveGameList grid are read, so a duplicated row would show as a
        // repeated name.
        return Find<UIGrid>("SaveGameList").GetComponentsInChildren<LoadSaveGame>().Select(l => l.SaveGameInfo.Name).ToArray();
    }

    [Fact]
    public void SaveGamesAreListedOnceAndLoadingOneSavesTheOtherFirst()
    {
        LoadScene("MainMenuScene");
        NewGame("Alice");
        // Alice's 100 credits are never saved explicitly. They survive only if loading from the
        // list saves the current game before switching.
        SaveGameManager.AddCurrency(100);
        Click("BackButton");
        LoadFromList("Alice");
        NewGame("Bob");
        // A save while the list is still waiting to fill must not list the games twice.
        SaveGameManager.SaveGame();
        // Gives the list 1.5 s to fill after the save.
        EngineHost.RunSeconds(1.5f);

        // Sorting compares the names regardless of list order, and the array length rules out
        // duplicates.
        Assert.Equal(new[] { "Alice", "Bob" }, ListedSaveGames().OrderBy(n => n));
        // Bob is new and holds no credits.
        Assert.Equal(0, SaveGameManager.Currency);

        MainMenuNavigator.Instance.NavigateTowards(EMainMenuPage.Main);
        LoadFromList("Alice");

        // Loading Alice again lands on the space ship page with her 100 credits.
        Assert.Equal(EMainMenuPage.SpaceShip, MainMenuNavigator.CurrentPage);
        Assert.Equal(100, SaveGameManager.Currency);
    }

    [Fact]
    public void ANewWorldIsSavedOnExitAndContinuedWithItsSeed()
    {
        LoadScene("MainMenuScene");
        NewGame("Alice");
        // No continue entry exists while the new game has no world.
        Assert.Null(Object.FindObjectsOfType<ContinueLastGame>().FirstOrDefault());

        // New World generates a world and enters MainScene, and its seed is kept for comparison.
        Click("NewWorldButton");
        EngineHost.RunSeconds(0.5f);
        var seed = WorldController.Seed;
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Leaving through drone selection returns to the space ship page.
        Click("DroneSelectionButton");
        EngineHost.RunSeconds(0.5f);

        Assert.Equal(EMainMenuPage.SpaceShip, MainMenuNavigator.CurrentPage);
        // The static seed is changed before Continue. Getting the old seed back shows it is read
        // from the saved world rather than kept in memory.
        WorldController.Seed = seed + 1;
        Click("ContinueButton");
        EngineHost.RunSeconds(0.5f);

        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(seed, WorldController.Seed);
        Assert.True(RuntimeGlobals.LevelInformation.HasBeenLoaded);

        // Deleting the world's save makes HasSavedGame false.
        WorldController.DeleteSaveGame();
        Assert.False(WorldController.HasSavedGame());
    }

    [Fact]
    public void ANewGameGetsAFolderOfItsOwnAndADropIsOnDiskBeforeTheNextLoad()
    {
        LoadScene("MainMenuScene");
        NewGame("Alice");
        var alice = SaveGameManager.GetSaveGameFolderPath();
        // A random drone item is unlocked and 100 credits added, then both are saved in Alice's
        // folder.
        var dropped = Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.UnlockRandomDroneItem(100f, 100f);
        SaveGameManager.AddCurrency(100);
        SaveGameManager.SaveGame();

        // A second game with the same name gets a different folder and starts with nothing: 0
        // credits and the dropped item locked again.
        NewGame("Alice");
        Assert.NotEqual(alice, SaveGameManager.GetSaveGameFolderPath());
        Assert.Equal(0, SaveGameManager.Currency);
        Assert.False(dropped.Unlocked);
        // Names that are empty or "..", with the empty one used twice, still create folders
        // directly inside SaveGames under persistentDataPath.
        foreach (var name in new[] { "", "..", "" })
        {
            SaveGameManager.StartNewGame(name);
            Assert.Equal(Path.Combine(Application.persistentDataPath, "SaveGames"), Path.GetDirectoryName(SaveGameManager.GetSaveGameFolderPath()));
        }
        // All five games are listed, duplicate names included, sorted by name.
        Assert.Equal(new[] { "", "", "..", "Alice", "Alice" }, SaveGameManager.GetAllSaveGames().Select(s => s.Name).OrderBy(n => n));

        // Loading Alice's first folder brings back the unlock and the 100 credits.
        SaveGameManager.LoadGame(alice);
        Assert.True(dropped.Unlocked);
        Assert.Equal(100, SaveGameManager.Currency);

        // A shop purchase puts the lowered credits on disk with the unlock.
        var shop = Object.Instantiate(Resources.Load<Assets.Nimbatus.Scripts.Starmap.Shops.StarmapShop>("StarMap/Locations/Shop"));
        // The first locked item is selected and credits raised by its price plus 5, to 100 + price
        // + 5. Buying takes the price and leaves 105, and reloading from disk shows the purchase
        // was saved.
        StarmapShop.SelectedItem = Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.GetLockedDroneItems().First();
        SaveGameManager.AddCurrency(StarmapShop.SelectedItem.Price + 5);
        shop.BuySelectedItem();
        SaveGameManager.LoadGame(alice);
        Assert.Equal(105, SaveGameManager.Currency);
    }

    [Fact]
    public void PlayerProgressComesBackWithItsSaveGameAndShowsInTheMenu()
    {
        LoadScene("MainMenuScene");
        NewGame("Alice");
        // Alice gets 3000 experience, one travel step, the Wanted state, 50 − 20 = 30 credits and
        // a drone name, all then saved.
        PlayerManager.Instance.AddExperience(3000);
        PlayerManager.Instance.IncreaseTravelDistance();
        SaveGameManager.AddPlayerState(EPlayerState.Wanted);
        SaveGameManager.IncreaseTravelDistance();
        SaveGameManager.AddCurrency(50);
        SaveGameManager.RemoveCurrency(20);
        SaveGameManager.SetDroneName("Drone1", "Hornet");
        var alice = SaveGameManager.GetSaveGameFolderPath();
        SaveGameManager.SaveGame();

        NewGame("Bob");
        // Bob starts at level 1 with no Wanted duration.
        Assert.Equal("[FFFFFF]Level: [FF9900]1", Find<UILabel>("PlayerLevel").text);
        Assert.Equal(0, SaveGameManager.GetCurrentStateDuration(EPlayerState.Wanted));

        SaveGameManager.LoadGame(alice);
        // One step after the load, before the labels are read.
        EngineHost.Step();

        Assert.Equal(1, PlayerManager.Instance.TravelDistance);
        // After reloading Alice, the Wanted duration reads 2, and 30 credits are enough for 30 but
        // not for 31.
        Assert.Equal(2, SaveGameManager.GetCurrentStateDuration(EPlayerState.Wanted));
        Assert.True(SaveGameManager.HasEnoughCurrency(30));
        Assert.False(SaveGameManager.HasEnoughCurrency(31));
        Assert.Equal("[FF9900]30[FFFFFF] Credits", Find<UILabel>("Currency").text);
        // The 3000 experience shows as level 5.
        Assert.Equal("[FFFFFF]Level: [FF9900]5", Find<UILabel>("PlayerLevel").text);
        Assert.Equal("Hornet", Find<UILabel>("DroneName").text);
    }

    [Fact]
    public void EachSaveGameKeepsItsOwnGlobalStatistics()
    {
        LoadScene("MainMenuScene");
        NewGame("Alice");
        // Alice records 3 kills. Bob, started next, reads 0 and adds 1. Loading each folder brings
        // back its own count, 3 and 1, so statistics are stored per save game.
        StatisticManager.AddValue(EStatisticValue.EnemiesKilled, 3, EStatisticValueGroup.Player, true);
        var alice = SaveGameManager.GetSaveGameFolderPath();
        SaveGameManager.SaveGame();

        NewGame("Bob");
        Assert.Equal(0, StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue());
        StatisticManager.AddValue(EStatisticValue.EnemiesKilled, 1, EStatisticValueGroup.Player, true);
        var bob = SaveGameManager.GetSaveGameFolderPath();
        SaveGameManager.SaveGame();

        SaveGameManager.LoadGame(alice);
        Assert.Equal(3, StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue());
        SaveGameManager.LoadGame(bob);
        Assert.Equal(1, StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue());
    }
}
