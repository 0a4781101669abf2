/*
 * Checks the mission control star map. It covers how a saved location is shown with its
 * neighbours, travel through a random event whose decision changes reputation or credits, the comm
 * hub's reputation list, fights that decide an event's outcome, and the debt case. SavedGameAt
 * builds the starting state every test uses: a save with 500 credits whose current location is the
 * planet generated from a seed, followed by loading MissionControlScene. Random.InitState pins
 * Unity's random generator before travel so the same event is drawn on each run.
 */
using System.Linq;
using Assets.Nimbatus.GUI.CommHub.Scripts;
using Assets.Nimbatus.GUI.MissionControl.Scripts;
using Assets.Nimbatus.GUI.TravelEvent.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Starmap.Events;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;
using Xunit;

public class StarmapTests : GameTest
{
    /// <summary>A saved game with credits whose current location is the planet of the seed.</summary>
    private static void SavedGameAt(int seed)
    {
        SaveGameManager.StartNewGame("Pilot");
        SaveGameManager.AddCurrency(500);
        // Both lists are nulled before a StarmapManager is added, and the new manager fills them
        // again before the planet is picked from them.
        StarmapManager.PlanetNames = null;
        StarmapManager.LocationPrefabs = null;
        new GameObject("Loader").AddComponent<StarmapManager>();
        var planet = StarmapManager.LocationPrefabs.First(l => l.UniqueId == "Planet");
        // The seed fixes the planet's generated content; seed 7 is used in every test here.
        planet.InitializeFromSeed(seed);
        StarmapManager.CurrentLocation = planet;
        // Saving before the scene loads means the map is built from the saved current location.
        SaveGameManager.SaveGame();
        LoadScene("MissionControlScene");
    }

    [Fact]
    public void TheMapShowsTheCurrentLocationAndDescribesTheSelectedNeighbour()
    {
        SavedGameAt(7);
        var center = StarmapManager.CurrentLocation;
        // The current location is at iteration 0 and its direct neighbours at iteration 1. There
        // are between two and five of them, each linked back to the centre alone.
        Assert.Equal(0, center.CurrentIteration);
        Assert.StartsWith("Planet ", center.Name);
        var neighbours = StarmapLocation.AllLocations.Where(l => l.CurrentIteration == 1).ToList();
        Assert.InRange(neighbours.Count, 2, 5);
        Assert.All(neighbours, n => Assert.Equal(new[] { center }, n.GetNeighbourLocations()));
        Assert.Equal(center.Name, Find<UILabel>("LocationName").text);

        // OnClick selects the neighbour and OnTooltip shows its tooltip. One step later the name
        // label, tooltip, border sprite and link line all reflect the selection.
        neighbours[1].SendMessage("OnClick");
        neighbours[1].SendMessage("OnTooltip", true);
        EngineHost.Step();
        Assert.Equal(neighbours[1].Name, Find<UILabel>("LocationName").text);
        Assert.StartsWith(neighbours[1].Name, UITooltip.ShownText);
        Assert.Equal(DisplayStarmap.Instance.SelectedColor, neighbours[1].GetComponentInChildren<StarmapLocationBorder>().BorderSprite.color);
        // Selecting does not move the ship: the current location is still the centre, and the link
        // still ends there.
        Assert.Same(center, StarmapManager.CurrentLocation);
        Assert.Same(center, neighbours[1].GetComponentInChildren<StarmapLocationLink>().EndLocation);
        Assert.Equal(DisplayStarmap.Instance.SelectedColor, neighbours[1].GetComponentInChildren<StarmapLocationLink>().GetComponent<LineRenderer>().material.color);
    }

    [Fact]
    public void TravelGoesThroughAnEventWhoseDecisionChangesReputationAndArrives()
    {
        SavedGameAt(7);
        var destination = StarmapLocation.AllLocations.First(l => l.CurrentIteration == 1);
        destination.SendMessage("OnClick");
        // Seed 3 before Travel makes the drawn event A Drifting Wreck.
        Random.InitState(3);
        Click("TravelButton");
        EngineHost.RunSeconds(2f);

        Assert.Equal(EMissionControlPage.TravelEvent, MissionControlNavigator.CurrentPage);
        Assert.Equal("A Drifting Wreck", Find<UILabel>("EventTitle").text);
        // The label's white colour tag is replaced by [-] so the text can be matched without it.
        Assert.Contains("2.) [-]Report it to the police", Find<SelectEventDecision>("Decision2").DescriptionLabel.text.Replace(Assets.Nimbatus.GUI.Common.Scripts.LabelHelper.White, "[-]"));
        // The third decision row, index 2, is hidden for this event.
        Assert.False(Find<DisplayTravelEvent>("TravelEvent").DecisionRows[2].gameObject.activeSelf);
        // The second decision raises Police reputation to 50, and the travel fee has already come
        // out of the 500 credits.
        Click("Decision2");
        Assert.Equal(EMissionControlPage.TravelEventOutcome, MissionControlNavigator.CurrentPage);
        Assert.Equal(50f, FactionManager.Instance.GetReputation(EFactionType.Police));
        Assert.Equal(500 - StarmapManager.TravelFee, SaveGameManager.Currency);
        Assert.Contains("+ 50 Police Reputation", Find<UILabel>("OutcomeEffects").text);

        // Continuing arrives at the destination's scene and makes it the current location.
        Click("ContinueTravelButton");
        EngineHost.RunSeconds(2f);
        Assert.Equal(destination.LocationSceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var name = StarmapManager.CurrentLocation.Name;
        Assert.Equal(destination.UniqueId, StarmapManager.CurrentLocation.UniqueId);
        SaveGameManager.SaveGame();
        // The current location is cleared before mission control reloads, so the name shown must
        // come from the save.
        StarmapManager.CurrentLocation = null;
        LoadScene("MissionControlScene");
        Assert.Equal(name, Find<UILabel>("LocationName").text);
        Assert.Equal(50f, FactionManager.Instance.GetReputation(EFactionType.Police));
    }

    [Fact]
    public void TheCommHubListsEachFactionsReputationKeptWithTheSaveGame()
    {
        SavedGameAt(7);
        // AddReputation returns the new value kept within 0 to 1000: adding 1200 to Pirates gives
        // 1000, and adding −30 to Police gives 0.
        Assert.Equal(1000f, FactionManager.Instance.AddReputation(EFactionType.Pirates, 1200f));
        Assert.Equal(0f, FactionManager.Instance.AddReputation(EFactionType.Police, -30f));
        // Saving and loading the same folder before the scene loads makes the rows read the stored
        // values.
        SaveGameManager.SaveGame();
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        LoadScene("MissionControlScene");

        // Rows are keyed by their faction label, and exactly two factions are listed.
        var rows = Object.FindObjectsOfType<ReputationDisplay>().ToDictionary(r => r.FactionLabel.text);
        Assert.Equal(new[] { "Pirates", "Police" }, rows.Keys.OrderBy(k => k));
        // At the cap the Pirates bar is full. Police at 0 reads 0 / 1000 and its reward slot names
        // a Police Brain.
        Assert.Equal("1000 / 1000", rows["Pirates"].ProgressLabel.text);
        Assert.Equal(1f, rows["Pirates"].ReputationProgressSprite.fillAmount);
        Assert.Equal("0 / 1000", rows["Police"].ProgressLabel.text);
        Assert.EndsWith("Police Brain", rows["Police"].ItemSlot.Label.text);
        // The pilot is new, so level 1 with an empty experience bar.
        Assert.Equal("1", Find<DisplayPlayerLevel>("PlayerLevel").LevelLabel.text);
        Assert.Equal(0f, Find<DisplayPlayerLevel>("PlayerLevel").CurrentExpDisplaySprite.fillAmount);
    }

    [Fact]
    public void AFightDecisionGoesThroughTheWaveFightWhoseResultPicksTheOutcome()
    {
        SavedGameAt(7);
        StarmapLocation.AllLocations.First(l => l.CurrentIteration == 1).SendMessage("OnClick");
        // Seed 1 draws Pirate Toll. Its second decision leads to drone selection instead of an
        // outcome.
        Random.InitState(1);
        Click("TravelButton");
        EngineHost.RunSeconds(2f);
        Assert.Equal("Pirate Toll", Find<UILabel>("EventTitle").text);
        Click("Decision2");
        Assert.Equal(EMissionControlPage.DroneSelection, MissionControlNavigator.CurrentPage);

        // The drone selection's launch loads the decision's scene with the chosen drone.
        Click("LaunchButton");
        EngineHost.RunSeconds(1f);
        Assert.Equal("WaveAttackScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Making the drone kinematic keeps it still during the fight.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        var enemies = Object.FindObjectsOfType<Enemy>();
        Assert.NotEmpty(enemies);
        Assert.Equal("Wave 1 / 1 incoming", Find<UILabel>("IntroText").text);
        // Kill deals 1000 damage to the body part of each enemy given, then runs a second of
        // engine time.
        void Kill(System.Collections.Generic.IEnumerable<Enemy> wave)
        {
            foreach (var enemy in wave)
            {
                enemy.GetComponentsInChildren<EnemyPart>().First(p => p.PartType == EnemyPartType.Body).SendMessage("TakeDamage", 1000f);
            }
            EngineHost.RunSeconds(1f);
        }

        // In a fight of two waves the second comes on its timer while the first lives; beating it
        // alone wins nothing.
        var waves = Object.FindObjectOfType<WaveAttackManager>();
        // The scene's own wave run is stopped and restarted by calling Start directly, with two
        // waves half a second apart.
        waves.StopAllCoroutines();
        waves.TotalWaveCount = 2;
        waves.TimePerWave = 0.5f;
        waves.Start();
        // The enemy list is refreshed each frame until the second wave is announced, so it ends up
        // holding the first wave only.
        for (var frame = 0; frame < 1000 && Find<UILabel>("IntroText").text != "Wave 2 / 2 incoming"; frame++)
        {
            enemies = Object.FindObjectsOfType<Enemy>();
            EngineHost.Step();
        }
        // Half a second more lets the second wave spawn. The enemies missing from the first list
        // are that second wave.
        EngineHost.RunSeconds(0.5f);
        Kill(Object.FindObjectsOfType<Enemy>().Except(enemies));
        Assert.False(StarmapTravelManager.WasCurrentEventSuccessful);
        Kill(enemies);
        // Killing the first wave as well makes the event successful.
        Assert.True(StarmapTravelManager.WasCurrentEventSuccessful);

        var credits = SaveGameManager.Currency;
        Click("ContinueButton");
        EngineHost.RunSeconds(1f);
        Assert.Equal(EMissionControlPage.TravelEventOutcome, MissionControlNavigator.CurrentPage);
        Assert.Equal("Pirates Beaten", Find<UILabel>("OutcomeTitle").text);
        // The win pays between 100 and 199 credits and sets Police reputation to 50, with no
        // Pirates reputation line.
        Assert.InRange(SaveGameManager.Currency, credits + 100, credits + 199);
        Assert.Equal(50f, FactionManager.Instance.GetReputation(EFactionType.Police));
        Assert.DoesNotContain("Pirates Reputation", Find<UILabel>("OutcomeEffects").text);
    }

    [Fact]
    public void InDebtTheCollectorsComeFirstAndADecisionBeyondTheCreditsIsRefused()
    {
        SavedGameAt(7);
        // Credits drop to 40, and the travel fee then takes them to −10.
        SaveGameManager.RemoveCurrency(SaveGameManager.Currency - 40);
        StarmapLocation.AllLocations.First(l => l.CurrentIteration == 1).SendMessage("OnClick");
        Click("TravelButton");
        EngineHost.RunSeconds(2f);
        Assert.Equal(-10, SaveGameManager.Currency);
        // In debt, the event drawn is Debt Collectors with no seed pinned.
        Assert.Equal("Debt Collectors", Find<UILabel>("EventTitle").text);

        // The Pay decision from the Pirate Toll prefab is put on row 1 to try a cost the pilot
        // cannot meet.
        var toll = Resources.Load<GameObject>("StarMap/TravelEvents/PirateToll").transform.Find("Pay").GetComponent<Assets.Nimbatus.Scripts.Starmap.Events.DecisionTypes.EventDecision>();
        var row = Find<SelectEventDecision>("Decision1");
        row.Decision = toll;
        // Clicking it leaves the page on the event, and the decision's text marks it as
        // unaffordable.
        row.OnClick();
        Assert.Equal(EMissionControlPage.TravelEvent, MissionControlNavigator.CurrentPage);
        Assert.Contains("[Not enough Credits]", toll.GetAdditionalText());
        // The next frame shows the event's own decision again.
        EngineHost.Step();
        // The event's own first decision works the debt off, taking the credits from −10 to 90.
        Click("Decision1");
        Assert.Equal("Debt Worked Off", Find<UILabel>("OutcomeTitle").text);
        Assert.Equal(90, SaveGameManager.Currency);
    }
}
