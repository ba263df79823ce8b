// Stand-in for the game engine's Application (headless; written from the callers). Levels are built
// by the program's own scene loader (Player.SceneLoader); paths are folders beside the program.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        WebGLPlayer = 17,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    [Flags]
    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool s_isLoadingLevel;
        private static LogCallback s_logHandler;

        internal static bool HasLogHandler
        {
            get { return s_logHandler != null; }
        }

        internal static void RaiseLog(string text, string stackTrace, LogType type)
        {
            LogCallback handler = s_logHandler;
            if (handler != null)
            {
                handler(text, stackTrace, type);
            }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logHandler = handler;
        }

        // ---- levels ----

        public static bool isLoadingLevel
        {
            get { return s_isLoadingLevel; }
        }

        /// <summary>Loads the level at the end of this frame (the current scene is destroyed first).</summary>
        public static void LoadLevel(string name)
        {
            if (!CanLoadLevel(name))
            {
                return;
            }
            Player.RequestSceneLoad(name, false, null);
        }

        /// <summary>Null, as the engine gives, for a level that is neither in the build nor in a loaded bundle.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            if (!CanLoadLevel(levelName))
            {
                return null;
            }
            var operation = new AsyncOperation();
            operation.m_IsDone = () => false;
            Player.RequestSceneLoad(levelName, true, operation);
            return operation;
        }

        private static bool CanLoadLevel(string name)
        {
            if (Player.Levels.Contains(name))
            {
                return true;
            }
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        public static void Quit()
        {
            Player.RequestQuit();
        }

        /// <summary>
        /// The stand-in plays the project from its sources, as the editor's play mode does (no
        /// player is built): true.
        /// </summary>
        public static bool isEditor
        {
            get { return true; }
        }

        // ---- platform ----

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string unityVersion
        {
            get { return "5.1.0f1"; }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        public static string absoluteURL
        {
            get { return Player.AbsoluteURL ?? string.Empty; }
        }

        public static string srcValue
        {
            get { return Player.AbsoluteURL ?? string.Empty; }
        }

        /// <summary>Headless: there is no browser, so the address is only written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        // ---- authorisation: a desktop player needs none, so it is always given ----

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return new AsyncOperation();
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return true;
        }

        // ---- paths ----

        /// <summary>The program's data folder: "Data" beside the program unless Player sets another.</summary>
        public static string dataPath
        {
            get { return Player.DataPath ?? Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Player.PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

    }
}
