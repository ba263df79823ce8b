using System.Collections.Generic;
using System.Text;
using Imagine.Activities.Media.AudioFiles;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A loaded audio clip and its cue points. The data loaded with the clip is the cue point
    /// list (JSON); without it the audio has no cue points.
    /// </summary>
    public class AudioElement : MediaElement
    {
        public AudioElement(IAudioClip audioClip, byte[] data)
        {
            Clip = audioClip;
            Data = data;
            CuePoints = data == null || data.Length == 0
                ? new List<CuePoint>()
                : CuePoint.ParseCuePointsFromJson(Encoding.UTF8.GetString(data));
        }

        public List<CuePoint> CuePoints { get; private set; }

        public IAudioClip Clip { get; private set; }

        public byte[] Data { get; private set; }

        public override void Dispose()
        {
            if (Clip != null)
                Clip.Dispose();
            Clip = null;
            Data = null;
        }
    }
}
