// Stand-in for the game engine's Microphone: headless, written from the callers.
// No recording device can be had here, so the device list is empty and nothing is captured.
namespace UnityEngine
{
    public sealed class Microphone
    {
        public static string[] devices
        {
            get { return new string[0]; }
        }

        /// <summary>With no device, nothing starts recording and no clip is returned.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            Debug.LogError("Microphone: no recording device");
            return null;
        }

        public static void End(string deviceName)
        {
        }

        public static int GetPosition(string deviceName)
        {
            return 0;
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }
    }
}
