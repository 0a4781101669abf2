/*
 * Drives the starmap locations, the research center and the main menu's visit buttons through
 * their scenes. It checks credits, unlocks, page navigation and what survives a reload. Most tests
 * go through At, which starts a seeded location of one kind and saves it as the current location
 * before the scene loads. Buttons pressed twice check that a purchase or bet is charged once, and
 * reloading the save folder checks what was written to disk.
 */
using System.Linq;
using Assets.Nimbatus.GUI.BossLocation.Scripts;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.PlanetLocation.Scripts;
using Assets.Nimbatus.GUI.RaceLocation.Scripts;
using Assets.Nimbatus.GUI.ResearchCenter.Scripts;
using Assets.Nimbatus.GUI.ShopLocation.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Planets;
using Assets.Nimbatus.Scripts.Starmap.Races;
using Assets.Nimbatus.Scripts.Starmap.Races.Opponents;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using Assets.Nimbatus.Scripts.Starmap.Shops;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;
using Xunit;

public class LocationTests : GameTest
{
    /// <summary>A new game with credits, at the location of the kind, seeded.</summary>
    private static T At<T>(int seed, int credits) where T : StarmapLocation
    {
        SaveGameManager.StartNewGame("Pilot");
        SaveGameManager.AddCurrency(credits);
        // Both lists are cleared so the StarmapManager added next fills them again for this test's
        // game; the prefab lookup below depends on that.
        StarmapManager.PlanetNames = null;
        StarmapManager.LocationPrefabs = null;
        new GameObject("Loader").AddComponent<StarmapManager>();
        var location = StarmapManager.LocationPrefabs.OfType<T>().First();
        // Defaults are set before the seed is applied. The location is then made current and
        // saved, so the scene loaded afterwards reads this one.
        location.SetDefaultSettings();
        location.InitializeFromSeed(seed);
        StarmapManager.CurrentLocation = location;
        StarmapManager.SaveCurrentLocation();
        return location;
    }

    [Fact]
    public void BuyingAShopItemNeedsTheCreditsLowersThemAndUnlocksItOnce()
    {
        // Seed 5 with no credits, so the first purchase attempt must be refused.
        var shop = At<StarmapShop>(5, 0);
        LoadScene("ShopLocationScene");
        var slots = Object.FindObjectsOfType<SelectItem>();
        Assert.Equal(3, slots.Length);
        Assert.Equal("You can buy one of these rare Items", Find<UILabel>("ShopLabel").text);
        Click(slots[0].name);
        var item = StarmapShop.SelectedItem;
        Assert.False(item.Unlocked);
        Assert.Equal(item.Name, Find<UILabel>("SelectedItem").text);
        Assert.Equal("Not enough credits to buy", Find<UILabel>("BuyLabel").text);

        // With zero credits the buy leaves the shop scene active and the item locked.
        Click("BuyButton");
        EngineHost.RunSeconds(1f);
        Assert.Equal("ShopLocationScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(item.Unlocked);

        // Credits become Price + 10, and after two clicks 10 remain, so the price was taken once:
        // a price of 150 gives 160 - 150 = 10.
        SaveGameManager.AddCurrency(item.Price + 10);
        Click("BuyButton");
        Click("BuyButton");
        Assert.True(item.Unlocked);
        Assert.Equal(10, SaveGameManager.Currency);
        Assert.Equal("Item Transfer Completed.", Find<UILabel>("ShopLabel").text);
        // After a second the shop moves on to mission control and is marked completed.
        EngineHost.RunSeconds(1f);
        Assert.Equal("MissionControlScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(shop.HasBeenCompleted);
    }

    [Fact]
    public void ResearchNeedsTheParentsAndTheCreditsAndStaysResearchedAfterAReload()
    {
        SaveGameManager.StartNewGame("Pilot");
        // 500 credits are enough for Reflective Bullets at 300.
        SaveGameManager.AddCurrency(500);
        LoadScene("ResearchCenterScene");
        TechnologyNode Node(string name) { return Object.FindObjectsOfType<TechnologyNode>().FirstOrDefault(n => n.Technology.Name == name); }
        Assert.NotNull(Node("Reflective Bullets"));
        // Piercing Bullets has no node yet, while its parent Reflective Bullets is not researched.
        Assert.Null(Node("Piercing Bullets"));

        // Selecting the child directly and buying it must neither research it nor spend credits.
        TechnologyManager.SelectedTechnology = TechnologyManager.TechnologyNodes[ETechnology.PiercingBullets];
        Click("BuyTechnology");
        Assert.False(TechnologyManager.HasBeenResearched(ETechnology.PiercingBullets));
        Assert.Equal(500, SaveGameManager.Currency);

        // A press and a release, then one engine step, select the node and fill the description
        // and price labels.
        Node("Reflective Bullets").OnPress(true);
        Node("Reflective Bullets").OnPress(false);
        EngineHost.Step();
        Assert.Equal("Bullets that bounce off terrain.", Find<UILabel>("Description").text);
        Assert.Contains("300 Credits", Find<UILabel>("BuyTechnology").text);
        Click("BuyTechnology");
        // The second click must not charge again, so 500 - 300 = 200 remain.
        Click("BuyTechnology");
        Assert.True(TechnologyManager.HasBeenResearched(ETechnology.ReflectiveBullets));
        Assert.Equal(200, SaveGameManager.Currency);
        var piercing = Node("Piercing Bullets");
        Assert.NotNull(piercing);
        // The newly shown child has exactly one link to its parent, drawn grey, and sits within
        // five units of it.
        Assert.Equal(Color.grey, piercing.Links.Single().GetComponent<LineRenderer>().material.color);
        Assert.True(Vector3.Distance(piercing.transform.position, Node("Reflective Bullets").transform.position) < 5f);

        // Reloading the save folder restores the research and the 200 credits.
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        Assert.True(TechnologyManager.HasBeenResearched(ETechnology.ReflectiveBullets));
        Assert.False(TechnologyManager.HasBeenResearched(ETechnology.PiercingBullets));
        Assert.Equal(200, SaveGameManager.Currency);

        // Without a projectile weapon the researched Reflective Bullets is not shown, and the tree
        // is still laid out with the node after it.
        ItemManager.ItemCache.First(i => i.UniqueId == "Blaster").Unlocked = false;
        // With Blaster locked and saved, the scene reload hides Reflective Bullets. Piercing
        // Bullets stays, without links, placed more than 1.5 units from the origin.
        ItemManager.SaveItemStates();
        NimbatusSceneManager.ReloadCurrentScene();
        EngineHost.RunSeconds(1f);
        Assert.Null(Node("Reflective Bullets"));
        Assert.Empty(Node("Piercing Bullets").Links);
        Assert.True(Node("Piercing Bullets").transform.position.magnitude > 1.5f);
    }

    [Fact]
    public void TheMenusRandomPlanetIsVisitedAndItsScreenDescribesAndPreviewsIt()
    {
        SaveGameManager.StartNewGame("Pilot");
        // Cleared as in At before the menu scene loads.
        StarmapManager.PlanetNames = null;
        StarmapManager.LocationPrefabs = null;
        LoadScene("MainMenuScene");
        // The menu's visit button picks a planet, makes it the current location and opens its
        // screen within a second.
        Click("VisitPlanetButton");
        EngineHost.RunSeconds(1f);

        var planet = (StarmapPlanet)StarmapManager.CurrentLocation;
        Assert.Equal("PlanetLocationScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.StartsWith("Planet ", planet.Name);
        Assert.Equal(planet.Name, Find<UILabel>("LocationName").text);
        Assert.Contains("No Reward", Find<UILabel>("MissionReward").text);
        Assert.Contains("Risk Level: ", planet.GetDescription());
        // The planet screen sets the world's seed and mission from the planet. It previews terrain
        // chunks while the terrain camera stays disabled.
        Assert.Equal(planet.Seed, Assets.Nimbatus.Scripts.World.WorldController.Seed);
        Assert.Equal(planet.Mission.TargetValue, Assets.Nimbatus.Scripts.World.WorldController.Mission.TargetValue);
        Assert.NotEmpty(Object.FindObjectsOfType<NimbatusTerrainChunk>());
        Assert.False(Find<Camera>("TerrainCamera").enabled);

        Click("ChooseDroneButton");
        Assert.Equal(EPlanetLocationPage.DroneSelection, PlanetLocationNavigator.CurrentPage);
        Click("BackButton");
        Assert.Equal(EPlanetLocationPage.Main, PlanetLocationNavigator.CurrentPage);

        // The landing opens the planet's own world.
        Click("ChooseDroneButton");
        // Starting with a drone opens MainScene with the planet's seed still set.
        Click("StartButton");
        EngineHost.RunSeconds(1f);
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(planet.Seed, Assets.Nimbatus.Scripts.World.WorldController.Seed);
    }

    [Fact]
    public void ARaceWithABetRunsFromTheCountdownToTheFinishWithItsPlaceAndPayout()
    {
        At<StarmapRaceLocation>(4, 300);
        LoadScene("MainMenuScene");
        Click("VisitRaceButton");
        var race = (StarmapRaceLocation)StarmapManager.CurrentLocation;
        Assert.Equal("RaceLocationScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Half the slider gives a bet of 100 of the 300 credits after one step.
        Find<UISlider>("BetSlider").value = 0.5f;
        EngineHost.Step();
        Assert.Equal(100, race.Bet);
        // The orange colour code is replaced by a fixed tag, so the check does not depend on the
        // value of LabelHelper.Orange.
        Assert.Contains("1. Place: [ff9900]300 Credits", Find<UILabel>("RaceRewards").text.Replace(Assets.Nimbatus.GUI.Common.Scripts.LabelHelper.Orange, "[ff9900]"));
        Click("PlaceBetButton");
        // Placed twice, the bet is taken once: 300 - 100 = 200.
        Click("PlaceBetButton");
        Assert.Equal(200, SaveGameManager.Currency);
        Click("ChooseDroneButton");
        Assert.Equal(ERaceLocationPage.DroneSelection, RaceLocationNavigator.CurrentPage);

        Click("StartRaceButton");
        EngineHost.RunSeconds(1f);
        var track = Object.FindObjectOfType<RaceTrackManager>();
        // The track holds RaceLength + 1 parts and four opponents, and movement stays blocked
        // while the countdown runs.
        Assert.Equal(race.RaceLength + 1, track.CurrentParts.Count);
        Assert.Equal(4, Object.FindObjectsOfType<RaceOpponent>().Length);
        Assert.True(Find<Camera>("TrackCamera").orthographicSize > track.TrackPartSet.TileSize);
        Assert.True(RuntimeGlobals.IsMovementBlocked);
        Assert.False(race.IsRunning);

        // Four more seconds end the countdown and start the race.
        EngineHost.RunSeconds(4f);
        Assert.True(race.IsRunning);
        Assert.False(RuntimeGlobals.IsMovementBlocked);
        var player = RuntimeGlobals.NimbatusPlayer;
        // A kinematic player stays in place while the opponents drive, so the five-entry
        // leaderboard and the timer can be checked.
        player.Rigidbody.isKinematic = true;
        EngineHost.RunSeconds(3f);
        Assert.All(Object.FindObjectsOfType<RaceOpponent>(), o => Assert.NotNull(o.CurrentWayPoint));
        Assert.EndsWith(" / 5", Find<UILabel>("LeaderBoard").text);
        Assert.EndsWith("s", Find<UILabel>("RaceTime").text);

        var finish = track.CurrentParts.Last.Value;
        // Moving the player onto the last part and running two frames gives first place: 200 + 300
        // reward = 500 credits, plus 100 experience.
        player.transform.position = finish.transform.position;
        EngineHost.Frames(2);
        Assert.Equal(1, race.FinishPlace);
        Assert.Equal(500, SaveGameManager.Currency);
        Assert.Equal(100, PlayerManager.Instance.Experience);
        Assert.Contains("300 Credits", Find<UILabel>("RaceReward").text);
        // The payout and the experience are on disk at once.
        SaveGameManager.AddCurrency(1);
        PlayerManager.Instance.Experience = 0;
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        Assert.Equal(500, SaveGameManager.Currency);
        Assert.Equal(100, PlayerManager.Instance.Experience);

        StarmapManager.SaveCurrentLocation();
        // FinishPlace is cleared and the saved location loaded back into the same instance. The
        // restored place then gives first place's status text and a reward of 300.
        race.FinishPlace = 0;
        StarmapManager.LoadCurrentLocation();
        Assert.Equal(LabelHelperOrange() + "1. Place !", race.GetEndScreenStatusText());
        Assert.Equal(300, race.CalculateReward());
    }

    private static string LabelHelperOrange()
    {
        // The colour prefix that the expected end-screen status text starts with.
        return Assets.Nimbatus.GUI.Common.Scripts.LabelHelper.Orange;
    }

    [Fact]
    public void TheBossLocationOpensOnItsMainPageAndSlidesToDroneSelection()
    {
        // Seed 1 and no credits, because only navigation is checked.
        At<Assets.Nimbatus.Scripts.Starmap.Boss.StarmapBossLocation>(1, 0);
        LoadScene("BossLocationScene");
        Assert.Equal(EBossLocationPage.Main, BossLocationNavigator.CurrentPage);
        Click("ChooseDroneButton");
        Assert.Equal(EBossLocationPage.DroneSelection, BossLocationNavigator.CurrentPage);
        Click("BackButton");
        Assert.Equal(EBossLocationPage.Main, BossLocationNavigator.CurrentPage);
        // Exit returns to mission control within the click's half second.
        Click("ExitButton");
        Assert.Equal("MissionControlScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
