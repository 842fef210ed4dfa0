// Stand-in for the game engine: the application (its folders on this machine, platform, quit and
// the log event), the screen and the input devices (nothing is pressed: no device is attached).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Spanish,
        Unknown,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string persistentPath;

        public static event LogCallback logMessageReceived;
        public static event Func<bool> wantsToQuit;

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed at "1.0" here, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        // The language of this machine's user interface.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    case "ko": return SystemLanguage.Korean;
                    case "fr": return SystemLanguage.French;
                    case "it": return SystemLanguage.Italian;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "zh":
                        bool simplified = culture.Name.StartsWith("zh-Hans") || culture.Name == "zh-CN" || culture.Name == "zh-SG";
                        return simplified ? SystemLanguage.ChineseSimplified : SystemLanguage.ChineseTraditional;
                    // Any other language gives Unknown here, while Unity's SystemLanguage has
                    // members for many more languages, such as Russian or Portuguese.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Always reports a local network connection here, even offline, while Unity reports the
        /// device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
            => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // A folder of this user's on this machine that outlives the program; the setting
        // WIZARD_SAVE_PATH puts it elsewhere (the tests keep theirs apart so).
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath != null) return persistentPath;
                string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                if (string.IsNullOrEmpty(baseFolder)) baseFolder = Path.GetTempPath();
                string setting = Environment.GetEnvironmentVariable("WIZARD_SAVE_PATH");
                persistentPath = string.IsNullOrEmpty(setting) ? Path.Combine(baseFolder, "Wizard") : setting;
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        // Asks the wantsToQuit listeners, then tells the scripts; the host program sees
        // EngineLoop.QuitRequested and ends.
        public static void Quit()
        {
            if (wantsToQuit != null)
                foreach (Func<bool> ask in wantsToQuit.GetInvocationList())
                    if (!ask()) return;
            EngineLoop.Quit();
        }

        /// <summary>
        /// Only logs the address here, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// The new values are only recorded here and take effect at once, while Unity applies the
        /// change to the window when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum DeviceOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Z = 122,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }
}
