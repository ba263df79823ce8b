/*
 * Audio file contract that exposes cue data as a JSON string and as a CuePoint list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Activities.Media.AudioFiles
{
    public interface IAudioFile
    {
        string CueJson { get; }
        List<CuePoint> CuePoints { get; }
    }
}
