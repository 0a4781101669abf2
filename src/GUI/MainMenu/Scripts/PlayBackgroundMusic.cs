/*
 * Applies the stored music and sound volumes at start. Then, each frame, it starts the music track
 * named by MusicId whenever that track is not playing and no game is loading.
 */
using JetBrains.Annotations;
using UnityEngine;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
	public class PlayBackgroundMusic : MonoBehaviour
	{
	    public string MusicId;

	    public void Start()
	    {
	        AudioController.SetCategoryVolume("Music", GameSettings.MusicVolume);
            AudioController.SetCategoryVolume("Sound", GameSettings.SoundEffectVolume);
	    }

	    public void Update()
	    {
	        // An empty MusicId disables playback entirely.
	        if (!RuntimeGlobals.IsGameLoading
                && !string.IsNullOrEmpty(MusicId)
                && !AudioController.IsPlaying(MusicId))
	        {
	            AudioController.PlayMusic(MusicId);
	        }
	    }
	}
}
