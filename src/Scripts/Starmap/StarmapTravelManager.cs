using Assets.Nimbatus.GUI.MissionControl.Scripts;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Starmap.Events;
using Assets.Nimbatus.Scripts.Starmap.Events.DecisionTypes;
using Assets.Nimbatus.Scripts.Starmap.Planets;
using Assets.Nimbatus.Scripts.World;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Nimbatus.Scripts.Starmap
{
    /// <summary>
    /// A class capable of managing the travel through the Starmap.
    /// </summary>
    public class StarmapTravelManager : MonoBehaviour
    {
        /// <summary>
        /// The travel description
        /// </summary>
        public static string TravelDescription;

        /// <summary>
        /// The instance
        /// </summary>
        public static StarmapTravelManager Instance;

        /// <summary>
        /// All possible travel events
        /// </summary>
        public static List<StarmapTravelEvent> TravelEvents;

        /// <summary>
        /// Gets the chosen travel event.
        /// </summary>
        public static StarmapTravelEvent CurrentEvent { get; private set; }

        /// <summary>
        /// Gets or sets the current event outcome.
        /// </summary>
        public static EventOutcome CurrentEventOutcome { get; private set; }

        /// <summary>
        /// Gets or sets whether the current event was successful.
        /// </summary>
        public static bool WasCurrentEventSuccessful { get; set; }

        /// <summary>
        /// Stores the current event decision that was saved
        /// </summary>
        public static EventDecision CurrentEventDecision { get; set; }

        /// <summary>
        /// Gets the travel progress bar sprite prefab.
        /// </summary>
        public UISprite TravelProgressSprite;

        /// <summary>
        /// Gets the spaceship transform.
        /// </summary>
        public Transform SpaceShip;

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        public void Awake()
        {
            Instance = this;
            TravelEvents = Resources.LoadAll("StarMap", typeof(StarmapTravelEvent)).OfType<StarmapTravelEvent>().ToList();
        }

        /// <summary>
        /// Travels to the event - outcomes screen directly.
        /// </summary>
        /// <param name="eventOutcome">The event outcome.</param>
        public void TravelToEventOutcome(EventOutcome eventOutcome)
        {
            CurrentEventOutcome = eventOutcome;
            // The outcome is applied before the scene change, so its effects are in place when the
            // outcome page loads.
            CurrentEventOutcome.ApplyOutcome();

            MissionControlNavigator.PageToLoad = EMissionControlPage.TravelEventOutcome;

            NimbatusSceneManager.LoadScene("MissionControlScene");
        }

        /// <summary>
        /// Stores and applies the chosen outcome.
        /// Navigates towards the EventOutcome screen in the MissionControl.
        /// </summary>
        public void SelectOutcome(EventOutcome eventOutcome)
        {
            CurrentEventOutcome = eventOutcome;
            CurrentEventOutcome.ApplyOutcome();
            
            MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.TravelEventOutcome);
        }

        /// <summary>
        /// Traveles to the current location.
        /// </summary>
        public static void VisitCurrentLocation()
        {
            CurrentEventOutcome = null;
            CurrentEvent = null;

            // The location's prefab keeps its state, since the map's copies go with the scene.
            StarmapManager.CurrentLocation = StarmapManager.GetLocationPrefab(StarmapManager.CurrentLocation);
            if (StarmapManager.CurrentLocation is StarmapPlanet)
            {
                (StarmapManager.CurrentLocation as StarmapPlanet).ActivatePlanetSettings();
            }

            NimbatusSceneManager.LoadScene(StarmapManager.CurrentLocation.LocationSceneName);
            Reset();
        }

        /// <summary>
        /// Gets the random travel event.
        /// </summary>
        private StarmapTravelEvent GetRandomTravelEvent()
        {
            // generate random number between 0 and 100.
            var rnd = Random.Range(0, 100);

            // Check if a event is possible with a probability of 100 -> "root" event
            var firstPriorityEvent = TravelEvents.Where(e => e.GetProbability() >= 100).OrderBy(o => Random.Range(0, 100)).FirstOrDefault();

            if (firstPriorityEvent != null)
            {
                return firstPriorityEvent;
            }

            // Events are shuffled, and the first whose probability is above rnd is taken. For
            // example, with rnd 40 an event of probability 41 qualifies but one of 40 does not, so
            // an event of probability 0 never fires. The result is null when none qualify, which
            // means no event occurs.
            return TravelEvents.OrderBy(o => Random.Range(0, 100)).FirstOrDefault(e => rnd < e.GetProbability());
        }

        /// <summary>
        /// Starts the travel.
        /// Called when the user starts the travel to the next location.
        /// </summary>
        public static void StartTravel()
        {
            Reset();
            Instance.StartCoroutine(Travel());
        }

        /// <summary>
        /// Continues the travel when the player performed a travel event.
        /// </summary>
        public static void ContinueTravel()
        {
            MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.Travel);
            Instance.StartCoroutine(FinishTravel());
        }

        /// <summary>
        /// Travels this instance.
        /// </summary>
        private static IEnumerator Travel()
        {
            if (StarmapManager.CurrentLocation != null && Instance != null)
            {
                PlayerManager.Instance.IncreaseTravelDistance();

                MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.Travel);

                // The selection becomes the current location before the save and planet settings,
                // so both refer to the destination; its prefab keeps it past the scene change.
                StarmapManager.CurrentLocation = StarmapManager.GetLocationPrefab(StarmapManager.SelectedLocation);
                WorldController.DeleteSaveGame();

                if (StarmapManager.CurrentLocation is StarmapPlanet)
                {
                    (StarmapManager.CurrentLocation as StarmapPlanet).ActivatePlanetSettings();
                }

                SaveGameManager.IncreaseTravelDistance();
                SaveGameManager.RemoveCurrency(StarmapManager.TravelFee);
                SaveGameManager.SaveGame();

                TravelDescription = "Traveling to " + LabelHelper.Orange + StarmapManager.SelectedLocation.Name + LabelHelper.White + " ...";
                CurrentEvent = Instance.GetRandomTravelEvent();
                CurrentEventOutcome = null;

                // The bar starts at 0 and runs to 0.5 before any event. FinishTravel continues
                // from 0.5 to 1.
                Instance.TravelProgressSprite.fillAmount = 0.0f;

                // Driving to random event
                yield return Instance.StartCoroutine(Instance.UpdateTravelProgress(0.5f));

                // When an event occurs, travel pauses here; ContinueTravel later resumes it with
                // FinishTravel.
                if (CurrentEvent != null)
                {
                    MissionControlNavigator.Instance.NavigateTowards(EMissionControlPage.TravelEvent);
                }
                else
                {
                    yield return Instance.StartCoroutine(FinishTravel());
                }
            }
        }

        /// <summary>
        /// Finishes the travel.
        /// </summary>
        /// <returns></returns>
        private static IEnumerator FinishTravel()
        {
            Instance.TravelProgressSprite.fillAmount = 0.5f;
            yield return Instance.StartCoroutine(Instance.UpdateTravelProgress(1.0f));

            StarmapManager.CurrentLocation = StarmapManager.GetLocationPrefab(StarmapManager.CurrentLocation);
            NimbatusSceneManager.LoadScene(StarmapManager.CurrentLocation.LocationSceneName);
            // Reset runs after LoadScene is requested, so event state is cleared for the next
            // journey.
            Reset();
        }

        /// <summary>
        /// Updates the travel progress.
        /// </summary>
        private IEnumerator UpdateTravelProgress(float progress)
        {
            var sprite = Instance.TravelProgressSprite;
            while (sprite.fillAmount < progress)
            {
                // The bar fills at 0.4 per second, so each half takes about 1.25 s. It can
                // slightly overshoot the target on the last frame.
                TravelProgressSprite.fillAmount += 0.4f * Time.deltaTime;
                // The ship's x follows the fill fraction across the bar's width, for example 0.5
                // fill on a 400-wide bar puts it 200 units from the bar's x.
                SpaceShip.localPosition = new Vector3(TravelProgressSprite.transform.localPosition.x + TravelProgressSprite.fillAmount * TravelProgressSprite.width, TravelProgressSprite.transform.localPosition.y, SpaceShip.localPosition.z);

                yield return true;
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public static void Reset()
        {
            CurrentEvent = null;
            CurrentEventOutcome = null;
            CurrentEventDecision = null;
            WasCurrentEventSuccessful = false;
        }
    }
}
