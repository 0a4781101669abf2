/*
 * Picks one of the configured titles at start into a static field and, every frame outside
 * loading, starts that music again whenever it is not playing.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TravelEvent.Scripts
{
  public class PlayRandomMusic : MonoBehaviour
  {
    public string[] MusicTitles;
    public static string CurrentMusic;

    public void Start()
    {
      var index = UnityEngine.Random.Range(0, MusicTitles.Length);
      CurrentMusic = MusicTitles[index];
    }

    public void Update()
    {
      if (!RuntimeGlobals.IsGameLoading && string.IsNullOrEmpty(CurrentMusic) == false && AudioController.IsPlaying(CurrentMusic) == false)
      {
        AudioController.PlayMusic(CurrentMusic);
      }
    }
  }
}
