/*
 * Runs a wave-based fight. On Start, a coroutine spawns TotalWaveCount waves at the spawn points,
 * waits until every spawned enemy is destroyed, then marks the current starmap event successful.
 * Enemy prefabs load into static caches that outlive the instance. Each enemy gets the attack's
 * difficulty level, its wave's seed and the faction of StarmapTravelManager.CurrentEventDecision.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Characters.Enemies;
	using Characters.Enemies.Behaviours;
	using Common.Helpers;
	using Persistence;
	using UnityEngine;
	using World;

	public class WaveAttackManager : MonoBehaviour
	{
		public static WaveAttackManager Instance;
		public int TotalWaveCount;
		public float TimePerWave;
		public int EnemyAmount;
		public Transform[] SpawnTransforms;

		internal static List<Enemy> EnemyCache = new List<Enemy>();
		internal static List<EnemyPart> EnemyPartCache = new List<EnemyPart>();

		internal bool IsMissionCompleted;

		public void Awake()
		{
			IsMissionCompleted = false;

			Instance = this;

			// The caches are static, so resources load only when a manager finds them empty.
			if (EnemyCache.Count <= 0)
				LoadAllEnemies();
		}

		public void Start()
		{
			StartCoroutine(WaveAttack());
		}

		private IEnumerator WaveAttack()
		{

			var lastSpawnTime = -TimePerWave;
			// One difficulty level is drawn for the whole attack and shared by every wave.
			var difficultyLevel = DifficultyLevelHelper.GetRandomDifficultyLevel(1);

			var wavecount = 1;
			var enemiesAlive = false;

			var currentEnemies = new List<Enemy>();

			yield return true;

			while (wavecount <= TotalWaveCount)
			{
				var enemycount = 0;

				enemiesAlive = currentEnemies.Any(e => e != null && e.gameObject != null);

				// A new wave starts when no tracked enemy remains, or when TimePerWave seconds
				// have passed since the last successful spawn.
				if (!enemiesAlive || Time.time - lastSpawnTime > TimePerWave)
				{
					// Survivors of the waves before stay tracked, so the fight ends only when all
					// are dead.
					currentEnemies.RemoveAll(e => e == null);

					Common.LevelTransition.IntroDisplayManager.Instance.Show("Defend yourself!", "Wave " + wavecount + " / " + TotalWaveCount + " incoming", 2);

					var waveSeed = Random.Range(0, 999999);

					// Each pass spawns at most one enemy per spawn point, then waits a frame, and
					// passes repeat while spawns fail. The loop ends once enemycount exceeds
					// EnemyAmount, e.g. EnemyAmount 5 with 3 points gives 6 enemies after two
					// passes.
					while (enemycount <= EnemyAmount)
					{
						foreach (var t in SpawnTransforms)
						{
							var enemy = SpawnEnemy(t.position, difficultyLevel, waveSeed);

							if (enemy != null)
							{
								lastSpawnTime = Time.time;
								enemycount++;

								currentEnemies.Add(enemy);
							}
						}

						yield return true;
					}

					wavecount++;
				}

				yield return true;
			}

			while (currentEnemies.Any(e => e != null && e.gameObject != null)) yield return true;

			if (!RuntimeGlobals.IsGameOver)
			{
				StarmapTravelManager.WasCurrentEventSuccessful = true;
				RuntimeGlobals.IsGameOver = true;
			}
		}

		public void CompleteMission()
		{
			IsMissionCompleted = true;
		}

		private Enemy SpawnEnemy(Vector3 position, DifficultyLevel level, int seed)
		{
			// Tries a 10 by 10 grid around the spawn point, with x offsets -10 to 8 in steps of 2
			// and y offsets -5 to 4. It uses the first point whose 2-unit sphere overlaps nothing
			// on PlayerCollisionLayerMask, and returns null if every point is blocked.
			for (var x = -5; x < 5; x++)
			{
				for (var y = -5; y < 5; y++)
				{
					var pos = position + new Vector3(x * 2, y);
					pos.z = 0f;

					if (!Physics.CheckSphere(pos, 2f, RuntimeGlobals.PlayerCollisionLayerMask))
					{
						var enemy = Instantiate(EnemyCache.RandomItem(), pos, Quaternion.identity);

						var flockingBehaviour = enemy.GetComponent<FlockingBehaviour>();
						flockingBehaviour.FollowDistance = 10000;

						enemy.Initialize(level, seed, StarmapTravelManager.CurrentEventDecision.Faction);

						return enemy;
					}
				}
			}

			return null;
		}

		private void LoadAllEnemies()
		{
			EnemyCache = Resources.LoadAll("Enemies", typeof(Enemy)).OfType<Enemy>().ToList();
			EnemyPartCache = Resources.LoadAll("Enemies", typeof(EnemyPart)).OfType<EnemyPart>().ToList();
		}
	}
}
