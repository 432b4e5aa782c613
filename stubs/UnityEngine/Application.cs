// Stand-in for UnityEngine.Application and QualitySettings: the frame rate, language, platform, data
// folder and quality settings the game reads and sets; OpenURL only logs the address.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        French,
        German,
        Spanish,
        Turkish,
        Unknown
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public enum ShadowQuality
    {
        Disable,
        HardOnly,
        All
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");

        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static int vSyncCount { get; set; } = 1;
    }
}
