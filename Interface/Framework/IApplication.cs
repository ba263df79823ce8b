/*
 * Exposes the host application: loading and quitting, platform and device checks, URL and external
 * calls, paths, engine version and network state.
 */
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    public interface IApplication
    {
        /// <summary>
        /// Raised when the application window is activated.
        /// </summary>
        event System.EventHandler WindowActivated;
        void Load();
        void QuitApplication();
        string Platform { get; }
        string OperatingSystem { get; }
        int SystemMemorySize { get; }
        bool HasMicrophone { get; }
        bool IsEditor { get; }
        bool IsStandaloneWindows { get; }
        bool IsStandaloneOSX { get; }
        bool IsTouchScreen { get; }
        bool HasPhysicalKeyboard { get; }
        bool IsWebPlayer { get; }
        bool IsChromeBook { get; }
        bool IsAndroid { get; }
        bool IsIPad { get; }
        bool IsMetro { get; }
        bool IsWebGL { get; }
        CachingMode CachingMode { get; }
        void OpenUrl(string url);
        void ExternalCall(string function, params object[] data);
        void ExternalEval(string script);
        string PersistentDataPath { get; }
        string SrcValue { get; }
        string AbsoluteUrl { get; set; }
        /// <summary>
        /// Major and minor engine version numbers, as integers so they can be compared directly.
        /// </summary>
        int MajorUnityVersion { get; }
        int MinorUnityVersion { get; }
        /// <summary>
        /// Fully qualified so that the Imagine.Interface.Enum type is chosen by name.
        /// </summary>
        Imagine.Interface.Enum.NetworkReachability InternetReachability { get; }
        string IPAddress { get; }
        string Arguments { get; }
    }
}
