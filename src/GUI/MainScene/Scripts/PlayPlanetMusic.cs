using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainScene.Scripts
{
    /// <summary>
    /// Keeps the planet's music playing, or the boss music during a boss battle.
    /// </summary>
    public class PlayPlanetMusic : MonoBehaviour
    {
        private static bool _bossBattle;

        public string MusicId;
        public string BossMusicId;

        public static void StartBossMusic()
        {
            _bossBattle = true;
        }

        public static void EndBossMusic()
        {
            _bossBattle = false;
        }

        public void Start()
        {
            _bossBattle = false;
            GameSettings.ApplySoundSettings();
        }

        public void Update()
        {
            var musicId = _bossBattle ? BossMusicId : MusicId;
            if (!RuntimeGlobals.IsGameLoading && !string.IsNullOrEmpty(musicId) && !AudioController.IsPlaying(musicId))
            {
                AudioController.PlayMusic(musicId);
            }
        }
    }
}
