// Stand-in for the game engine's Microphone: headless, written from the callers.
// There is one device, a microphone in a silent room: a recording is a clip of the asked length and
// rate holding silence, and its position runs with the clock until the recording ends.
namespace UnityEngine
{
    public sealed class Microphone
    {
        private static AudioClip s_clip;
        private static float s_start;

        public static string[] devices
        {
            get { return new[] { "Microphone" }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            s_clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
            s_start = Time.realtimeSinceStartup;
            return s_clip;
        }

        public static void End(string deviceName)
        {
            s_clip = null;
        }

        /// <summary>The sample being written: the time since the recording started, at its rate.</summary>
        public static int GetPosition(string deviceName)
        {
            if (s_clip == null)
            {
                return 0;
            }
            return Mathf.Min(s_clip.samples - 1, (int)((Time.realtimeSinceStartup - s_start) * s_clip.frequency));
        }

        /// <summary>Both 0: the device records at any rate.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }
    }
}
