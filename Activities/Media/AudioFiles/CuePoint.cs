/*
 * Reads named cue points from a JSON object whose "cues" array holds entries with Name and Time
 * fields. Each name has accent codes turned back into accented letters, and each time in seconds
 * is converted to whole milliseconds. Null or empty input gives an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Imagine.Activities.Media.AudioFiles
{
    public class CuePoint
    {
        public String Name;
        // in milliseconds
        public int Time;

        public static List<CuePoint> ParseCuePointsFromJson(string json)
        {
            var cuepoints = new List<CuePoint>();
            if (string.IsNullOrEmpty(json))
                return cuepoints;

            // Any parse failure ends parsing quietly; cues read before the bad entry stay in the
            // result.
            try
            {
                var deserialized =
                    JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

                if (deserialized != null && deserialized.ContainsKey("cues"))
                {
                    var cueObjects = JsonConvert.DeserializeObject<object[]>(deserialized["cues"].ToString());
                    foreach (var cueObject in cueObjects)
                    {
                        var cdict =
                            JsonConvert.DeserializeObject<Dictionary<string, object>>(cueObject.ToString());
                        cuepoints.Add(new CuePoint
                        {
                            Name = NonAsciiCuepoint.ReplaceAccentedEquivalent(cdict["Name"].ToString()),
                            Time = (int)(1000.0 * Double.Parse(cdict["Time"].ToString()))
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // do absolutely nothing
            }

            return cuepoints;
        }
    }
}
