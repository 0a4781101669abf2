/*
 * Builds a race track on a square grid and answers position queries about it. Generate seeds a
 * random source from the current location. GenerateTrack then lays a path of RaceLength tiles plus
 * a finish tile by recursive backtracking through PlaceTile, fills free cells with filler tiles
 * and, when the drone can be controlled, spawns four opponents. TrackPart.CanBePlaced reads the
 * shared TrackPlacement grid to decide whether a tile fits. CurrentParts keeps the path in driving
 * order for GetNextWayPoint and GetRacePosition. The game stays flagged as loading from Awake
 * until the coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Races.Opponents;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration
{
	public class RaceTrackManager : MonoBehaviour
	{
		public List<RaceOpponent> OpponentPrefabs;
		public TrackPartTileSet TrackPartSet;
		public Color[] TrackColors;
		public Color[] RacerColors;
		public Material[] ColoredMaterials;
		/// <summary>
		/// True for cells taken by the path; indexed [x, y] from 0 to RaceLength-1.
		/// </summary>
		internal bool[,] TrackPlacement;
		/// <summary>
		/// Path from start (First) to finish (Last), numbered 0 to RaceLength.
		/// </summary>
		internal LinkedList<TrackPart> CurrentParts;
		internal int RaceLength;

		private System.Random _randomGenerator;

		public void Awake()
		{
			RuntimeGlobals.IsGameLoading = true;
		}

		public void Start()
		{
			Generate();
		}

		public void Generate()
		{
			foreach (Transform t in transform)
			{
				Destroy(t.gameObject);
			}

			var raceLocation = StarmapManager.CurrentLocation as StarmapRaceLocation;
			RaceLength = raceLocation != null ? raceLocation.RaceLength : 30;

			TrackPlacement = new bool[RaceLength, RaceLength];
			CurrentParts = new LinkedList<TrackPart>();
			OpponentPrefabs = Resources.LoadAll<RaceOpponent>("Races").ToList();

			// Without a current location, the seed is a random value from 0 to 99 and the length
			// is 30.
			var seed = UnityEngine.Random.Range(0, 100);
			if (StarmapManager.CurrentLocation != null)
			{
				seed = StarmapManager.CurrentLocation.Seed;
			}
			_randomGenerator = new System.Random(seed);

			if (StarmapManager.CurrentLocation != null && ColoredMaterials != null && TrackColors != null)
			{
				// All shared track materials get one color, chosen with the location's own random
				// source.
				var color = TrackColors.ToList().RandomItem(StarmapManager.CurrentLocation.RandomGenerator);
				foreach (var material in ColoredMaterials)
				{
					material.color = color;
				}
			}

			StartCoroutine(GenerateTrack());
		}

		public IEnumerator GenerateTrack()
		{
			int startX = RaceLength / 2;
			int startY = RaceLength / 2;

			TrackPart startPart = TrackPartSet.StartPart;

			// Starts at the grid center heading North; CurrentParts is filled only once a complete
			// path to the finish is found.
			PlaceTile(startPart, 0, startX, startY, ETrackPartDirection.North);

			int i = 0;
			// Numbering follows list order, so Number grows in the driving direction, which
			// GetRacePosition relies on.
			foreach (TrackPart part in CurrentParts)
			{
				part.Number = i++;
			}

			TrackPart lastTrackPart = CurrentParts.Last.Value;
			lastTrackPart.gameObject.AddComponent<RaceFinishZone>();

			yield return StartCoroutine(PlaceFillingTiles());

			if (RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone))
			{
				yield return StartCoroutine(PlaceOpponents());
			}
		    // Clears the flag set in Awake; until then opponents stay kinematic.
		    RuntimeGlobals.IsGameLoading = false;
        }

		/// <summary>
		/// Spawns one opponent at each of the four diagonals 35 units from the start tile, so
		/// RacerColors needs at least four entries. Each opponent gets a prefab picked by the
		/// seeded random source and an initial Speed of 150.
		/// </summary>
		private IEnumerator PlaceOpponents()
		{
			int count = 0;
			if (OpponentPrefabs != null)
			{
				for (int i = -1; i <= 1; i += 2)
				{
					for (int j = -1; j <= 1; j += 2)
					{
						Vector3 firstPos = CurrentParts.First.Value.transform.position;
						firstPos.z = 0;
					    firstPos.x += i * 35;
					    firstPos.y += j * 35;
						RaceOpponent opponent = Instantiate(OpponentPrefabs.RandomItem(_randomGenerator), firstPos, Quaternion.identity);
						opponent.ColoredMaterial.color = RacerColors[count];
						opponent.Color = RacerColors[count];
						count++;
						opponent.Speed = 150;
					}
				}
				yield return true;
			}
		}

		/// <summary>
		/// Yields after each column, so filling a large grid is spread over several frames.
		/// </summary>
		private IEnumerator PlaceFillingTiles()
		{
			if (TrackPartSet.FillPart != null)
			{
				for (int x = 0; x < RaceLength; x++)
				{
					for (int y = 0; y < RaceLength; y++)
					{
						if (!IsTrackPartBlocked(x, y))
						{
							InstantiateTrackPart(x, y, TrackPartSet.FillPart);
						}
					}
					yield return true;
				}
			}
		}


		/// <summary>
		/// Depth-first search for a path of RaceLength tiles. Each call marks its cell, finds the
		/// neighbor cell its exit leads to and tries the matching tiles there in seeded random
		/// order. Parts are instantiated only while unwinding a successful branch, and AddFirst
		/// leaves the list in start-to-finish order. Example with RaceLength 3: tiles are placed at
		/// counters 0, 1 and 2, and the call with counter 3 places the finish, giving four parts.
		/// </summary>
		public bool PlaceTile(TrackPart part, int tileCounter, int x, int y, ETrackPartDirection direction)
		{
			if (tileCounter > RaceLength) return true;

			// The finish needs no fit check, because the caller's GetMatchingTiles has already
			// found this cell free.
			if (tileCounter == RaceLength)
			{
				part = TrackPartSet.FinishPart;
				SetTrackPartBlocked(x, y, true);
				CurrentParts.AddFirst(InstantiateTrackPart(x, y, part));
				return true;
			}

			if (part.CanBePlaced(this, x, y, direction))
			{
				SetTrackPartBlocked(x, y, true);
				tileCounter++;

				ETrackPartDirection exitDir = part.GetExitDirection(direction);
				int newX = x + (int)part.GetExitDirectionVector(direction).x;
				int newY = y + (int)part.GetExitDirectionVector(direction).y;
				var matchingTiles = GetMatchingTiles(newX, newY, exitDir);

				if (matchingTiles.Any(tile => PlaceTile(tile, tileCounter, newX, newY, exitDir)))
				{
					CurrentParts.AddFirst(InstantiateTrackPart(x, y, part));
					return true;
				}
			}

			// A failed branch clears the cell so that sibling candidates can route through it.
			SetTrackPartBlocked(x, y, false);
			return false;
		}

		private List<TrackPart> GetMatchingTiles(int x, int y, ETrackPartDirection dir)
		{
			// Shuffles with random keys before filtering, so the order in which tiles are tried
			// depends on the seed.
			return TrackPartSet.Parts.OrderBy(i => _randomGenerator.Next()).Where(tile => tile.CanBePlaced(this, x, y, dir)).ToList();
		}

		private TrackPart InstantiateTrackPart(int x, int y, TrackPart prefab)
		{
			TrackPart part = Instantiate(prefab);
			part.transform.parent = transform;
			// Grid cell (RaceLength/2, RaceLength/2) lands on the manager's own position. Example:
			// RaceLength 30 and TileSize 10 put cell (15, 15) at offset 150 − 150 = 0 and cell (0,
			// 0) at −150.
			part.transform.position = transform.position + new Vector3(x* TrackPartSet.TileSize, y* TrackPartSet.TileSize, 0) - new Vector3(RaceLength/2* TrackPartSet.TileSize, RaceLength/2* TrackPartSet.TileSize, 0);

			return part;
		}

		/// <summary>
		/// Higher means further along: the next waypoint's Number times 1000, plus 100 divided by
		/// the distance to it. Example: waypoint 5 at distance 20 scores 5005, ahead of waypoint 4
		/// at any distance of 0.1 or more.
		/// </summary>
		public float GetRacePosition(Vector3 position)
		{
			var trackPart = GetNextWayPoint(position);
			if (trackPart != null)
			{
			    return (GetNextWayPoint(position).Number * 1000 + 100 / Vector2.Distance(trackPart.WayPoint.transform.position, position));
			}
			else
			{
				return 0;
			}

		}

		public bool IsTrackPartBlocked(int x, int y)
		{
		    // Cells outside the grid count as blocked, which keeps the path inside it.
		    if (x >= 0 && x < RaceLength && y >= 0 && y < RaceLength)
		    {
		        return TrackPlacement[x, y];
		    }
		    return true;
		}

		public void SetTrackPartBlocked(int x, int y, bool blocked)
		{
		    if (x >= 0 && x < RaceLength && y >= 0 && y < RaceLength)
		    {
		        TrackPlacement[x, y] = blocked;
		    }
		}

		/// <summary>
		/// Finds the part whose waypoint is nearest and returns the part after it; the finish has
		/// no successor, so there the finish itself is returned.
		/// </summary>
		public TrackPart GetNextWayPoint(Vector3 currentPosition)
		{
			var nearest = CurrentParts.OrderBy(p => Vector2.Distance(currentPosition, p.WayPoint.transform.position)).FirstOrDefault();
			var next = CurrentParts.Find(nearest).Next;
			if (next != null)
			{
				return next.Value;
			}

			return nearest;
		}
	}

	/// <summary>
	/// A grid tile with two open sides. It fits when its own cell is free, one exit faces back the
	/// way the track came, and the other exit leads to a free cell.
	/// </summary>
	public class TrackPart : MonoBehaviour
	{
		public SphereCollider WayPoint;
		public int Number;
		public ETrackPartDirection ExitDirection1;
		public ETrackPartDirection ExitDirection2;

		public bool CanBePlaced(RaceTrackManager manager, int posX, int posY, ETrackPartDirection startDirection)
		{
			var blocked = manager.IsTrackPartBlocked(posX, posY);

			if (blocked)
			{
				return false;
			}

			// Example: arriving while heading North means the entry side is South. A tile with
			// exits South and East then fits if the cell to its east is free, and the track leaves
			// it heading East.
			if (ExitDirection1 == GetInverseDirection(startDirection))
			{
				return !IsExitBlocked(manager, posX, posY, ExitDirection2);
			}

			if (ExitDirection2 == GetInverseDirection(startDirection))
			{
				return !IsExitBlocked(manager, posX, posY, ExitDirection1);
			}

			return false;
		}

		public ETrackPartDirection GetExitDirection(ETrackPartDirection startDirection)
		{
			if (ExitDirection1 == GetInverseDirection(startDirection))
			{
				return ExitDirection2;
			}

			if (ExitDirection2 == GetInverseDirection(startDirection))
			{
				return ExitDirection1;
			}

			// None here, and the zero vector below, come back only for tiles that do not fit the
			// entry; PlaceTile calls these methods only after CanBePlaced succeeds.
			return ETrackPartDirection.None;
		}

		public Vector2 GetExitDirectionVector(ETrackPartDirection startDirection)
		{
			if (ExitDirection1 == GetInverseDirection(startDirection))
			{
				return GetDirection(ExitDirection2);
			}

			if (ExitDirection2 == GetInverseDirection(startDirection))
			{
				return GetDirection(ExitDirection1);
			}

			return Vector2.zero;
		}

		private bool IsExitBlocked(RaceTrackManager manager, int posX, int posY, ETrackPartDirection exitDirection)
		{
			var exitDelta = GetDirection(exitDirection);
			int newX = posX + (int) exitDelta.x;
			int newY = posY + (int) exitDelta.y;

			if (manager.IsTrackPartBlocked(newX, newY))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// North is +y and East is +x, matching the grid indices and the world offsets in
		/// InstantiateTrackPart.
		/// </summary>
		private Vector2 GetDirection(ETrackPartDirection startDirection)
		{
			switch (startDirection)
			{
				case ETrackPartDirection.North:
					return new Vector2(0, 1);
				case ETrackPartDirection.South:
					return new Vector2(0, -1);
				case ETrackPartDirection.West:
					return new Vector2(-1, 0);
				case ETrackPartDirection.East:
					return new Vector2(1, 0);
				default:
					return new Vector2(0, 0);
			}
		}

		private ETrackPartDirection GetInverseDirection(ETrackPartDirection startDirection)
		{
			switch (startDirection)
			{
				case ETrackPartDirection.North:
					return ETrackPartDirection.South;
				case ETrackPartDirection.South:
					return ETrackPartDirection.North;
				case ETrackPartDirection.West:
					return ETrackPartDirection.East;
				case ETrackPartDirection.East:
					return ETrackPartDirection.West;
				default:
					return ETrackPartDirection.None;
			}
		}
	}

	/// <summary>
	/// Prefab set for one track: the world size of a grid cell, the start, finish and filler tiles,
	/// and the pool of path tiles.
	/// </summary>
	public class TrackPartTileSet : MonoBehaviour
	{
		public float TileSize;
		public TrackPart StartPart;
		public TrackPart FinishPart;
		public TrackPart FillPart;
		public TrackPart[] Parts;


	}
}
