using UnityEngine;

namespace Assets.Nimbatus.Scripts.Persistence
{
    /// <summary>
    /// The player's settings. They are read from PlayerPrefs when first used and written by Save.
    /// </summary>
    public static class GameSettings
    {
        public static bool AntiAliasingActive;
        public static bool BloomActive;
        public static bool VignettingActive;
        public static bool VSyncActive;
        public static bool UseFullScreen;

        /// <summary>
        /// From 0 to 10.
        /// </summary>
        public static float BloomIntensity;
        public static float MusicVolume;
        public static float SoundEffectVolume;
        public static int ScreenWidth;
        public static int ScreenHeight;

        static GameSettings()
        {
            AntiAliasingActive = PlayerPrefs.GetInt("AntiAliasingActive", 1) == 1;
            BloomActive = PlayerPrefs.GetInt("BloomActive", 1) == 1;
            VignettingActive = PlayerPrefs.GetInt("VignettingActive", 1) == 1;
            VSyncActive = PlayerPrefs.GetInt("VSyncActive", 1) == 1;
            UseFullScreen = PlayerPrefs.GetInt("UseFullScreen", 1) == 1;
            BloomIntensity = PlayerPrefs.GetFloat("BloomIntensity", 5f);
            MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            SoundEffectVolume = PlayerPrefs.GetFloat("SoundEffectVolume", 1f);
            ScreenWidth = PlayerPrefs.GetInt("ScreenWidth", Screen.width);
            ScreenHeight = PlayerPrefs.GetInt("ScreenHeight", Screen.height);
            // The saved options are in force from the start, not only once Apply is clicked.
            Apply();
        }

        /// <summary>
        /// Resolution, full screen, vertical sync and sound; the cameras read the image effects each
        /// frame.
        /// </summary>
        public static void Apply()
        {
            Screen.SetResolution(ScreenWidth, ScreenHeight, UseFullScreen);
            QualitySettings.vSyncCount = VSyncActive ? 1 : 0;
            ApplySoundSettings();
        }

        public static void ApplySoundSettings()
        {
            AudioController.SetCategoryVolume("Music", MusicVolume);
            AudioController.SetCategoryVolume("Sound", SoundEffectVolume);
        }

        public static void Save()
        {
            PlayerPrefs.SetInt("AntiAliasingActive", AntiAliasingActive ? 1 : 0);
            PlayerPrefs.SetInt("BloomActive", BloomActive ? 1 : 0);
            PlayerPrefs.SetInt("VignettingActive", VignettingActive ? 1 : 0);
            PlayerPrefs.SetInt("VSyncActive", VSyncActive ? 1 : 0);
            PlayerPrefs.SetInt("UseFullScreen", UseFullScreen ? 1 : 0);
            PlayerPrefs.SetFloat("BloomIntensity", BloomIntensity);
            PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
            PlayerPrefs.SetFloat("SoundEffectVolume", SoundEffectVolume);
            PlayerPrefs.SetInt("ScreenWidth", ScreenWidth);
            PlayerPrefs.SetInt("ScreenHeight", ScreenHeight);
            PlayerPrefs.Save();
        }
    }
}
