/*
 * Holds the state of one race on the star map: the bet, the finish result and whether the race is
 * running. Racers register themselves, and the player is added on the first standings query.
 * Standings are sorted by RaceTrackManager.GetRacePosition. StartRace records the start time, and
 * FinishRace fixes the place and time once, then pays the bet times the quote for that place.
 * Save, Load and Initialize carry the bet and result over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Nimbatus.Scripts.Starmap.Races
{
	public class StarmapRaceLocation : StarmapLocation
	{
		public int MaximumBet;
		public int RaceLength;
		public float[] WinQuotes;

	    [SerializeField, HideInInspector] internal int Bet;
	    /// <summary>
	    /// Set on the first finish whatever the place, so a later finish neither pays out nor saves
	    /// again; StartRace resets it.
	    /// </summary>
	    [SerializeField, HideInInspector] internal bool HasBeenWon;

	    [SerializeField, HideInInspector] internal float StartTime;

        [SerializeField, HideInInspector] internal float FinishTime;
        [SerializeField, HideInInspector] internal int FinishPlace;

        [HideInInspector] internal bool IsRunning;
		[HideInInspector] internal List<Transform> RacerPositionList;
		private RaceTrackManager _raceTrack;

		public override void InitializeFromSeed(int seed)
		{
			base.InitializeFromSeed(seed);
			Name = StringHelper.GenerateRandomName(StarmapManager.PlanetNames, 4, RandomGenerator) + " Racing Course";
			RacerPositionList = new List<Transform>();
			_raceTrack = FindObjectOfType<RaceTrackManager>();
		}

		public void RegisterRacer(Transform t)
		{
			RacerPositionList.Add(t);
		}

		public IOrderedEnumerable<Transform> GetRaceCompetitorsSorted()
		{
			if (!RacerPositionList.Contains(RuntimeGlobals.NimbatusPlayer.transform))
			{
				RacerPositionList.Add(RuntimeGlobals.NimbatusPlayer.transform);
			}

			// The sort is lazy: positions are read when the result is enumerated.
			return RacerPositionList.OrderByDescending(e => _raceTrack.GetRacePosition(e.position));
		}

		public int GetPlayerPlace()
		{
			var competitors = GetRaceCompetitorsSorted();

			// IndexOf is zero-based, so the leader gets place 1.
			return competitors.ToList().IndexOf(RuntimeGlobals.NimbatusPlayer.transform) + 1;
		}

		public void StartRace()
		{
			StartTime = Time.time;
			HasBeenWon = false;
			IsRunning = true;
		}

		public void FinishRace()
		{
			IsRunning = false;
			// Only the first finish since StartRace counts; after that, only the time is updated.
			if (!HasBeenWon)
			{
                FinishPlace = GetPlayerPlace();

                FinishTime = Time.time - StartTime;
                Analytics.CustomEvent("Race Finished", new Dictionary<string, object>()
                {
                    {"Place", FinishPlace },
                    {"Time", FinishTime }
                });
                HasBeenWon = true;
				// The reward reads the FinishPlace set above, so it must come after
				// GetPlayerPlace.
				SaveGameManager.AddCurrency(CalculateReward());
                PlayerManager.Instance.AddExperience(100);
                SaveGameManager.SaveGame();
				RuntimeGlobals.IsGameOver = true;
				HasBeenCompleted = true;
			}
			else
			{
                FinishTime = Time.time - StartTime;
                RuntimeGlobals.IsGameOver = true;
            }
		}

		public int CalculateReward()
		{
		    // Example: a bet of 100 with quotes 2, 1.5 and 1 pays 150 for second place; places
		    // past the last quote pay nothing, and the product is truncated.
		    if (FinishPlace <= WinQuotes.Length)
		    {
		        return (int) (Bet * WinQuotes[FinishPlace - 1]);
		    }
		    return 0;
		}

		public override string GetDescription()
		{
		    var description = base.GetDescription();
		    if (HasBeenCompleted)
		    {
		        return "Race already completed";
		    }
		    return description;
		}

		public string GetEndScreenStatusText()
		{
		    // Reading the end screen text also stops the race.
		    IsRunning = false;
		    if (HasBeenWon)
		    {
		        return LabelHelper.Orange + FinishPlace + ". Place !";
		    }
		    return LabelHelper.Orange + "Race lost!";
		}


	    public string GetRewardStatusText()
		{
		    if (HasBeenWon)
		    {
		        string reward;
                var rewardCredits = CalculateReward();
                if (rewardCredits > 0)
                {
                    reward = LabelHelper.Grey + " Reward: " + LabelHelper.Orange + CalculateReward() + " Credits";
                }
                else
			    {
			        reward = LabelHelper.Grey + " No Reward";
			    }

			    return reward;
		    }
		    return LabelHelper.Grey + " No Reward";
		}

		public string GetRewardLevels()
		{

			string rewardText = string.Empty;

			for (int i = 0; i < WinQuotes.Length; i++)
			{
				float quote = WinQuotes[i];
				// Amounts are truncated as in CalculateReward, so the listed values match the
				// payout.
				rewardText += LabelHelper.Grey + (i + 1) + ". Place: " + LabelHelper.Orange + (int)(quote*Bet) + " Credits" + LabelHelper.NewLine;
			}

			return rewardText;
		}
		public override void SetDefaultSettings()
		{
			HasBeenWon = false;
		}

		public override void Save(BinaryWriter writer)
		{
			// Fields are written in the order Load reads them, so a change to one needs the same
			// change in the other.
			base.Save(writer);

			writer.Write(HasBeenWon);
			writer.Write(Bet);
		    writer.Write(StartTime);
		    writer.Write(FinishTime);
		    writer.Write(FinishPlace);
		}

		public override void Load(BinaryReader reader)
		{
			base.Load(reader);

			HasBeenWon = reader.ReadBoolean();
            Bet = reader.ReadInt32();
		    StartTime = reader.ReadSingle();
		    FinishTime = reader.ReadSingle();
		    FinishPlace = reader.ReadInt32();
		}

		public override void Initialize(StarmapLocation location)
		{
			base.Initialize(location);

			// Copies the persisted race fields only from another race location; any other location
			// type leaves them unchanged.
			var loaded = location as  StarmapRaceLocation;
			if (loaded != null)
			{
				HasBeenWon = loaded.HasBeenWon;
				Bet = loaded.Bet;

                StartTime = loaded.StartTime;
                FinishTime = loaded.FinishTime;
                FinishPlace = loaded.FinishPlace;

            }
		}
	}
}
