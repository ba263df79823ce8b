using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Imagine.Interface.Framework;
using Object = UnityEngine.Object;

namespace Assets.Source.Framework
{
    /// <summary>
    /// Tracks network request in a way that can be used while transitioning MainScene
    /// </summary>
    public class NetworkLoadingProgress : INetworkEvents, IProgress
    {
        public NetworkLoadingProgress()
        {
            Reset();
        }

        /// <summary>
        /// Static, so every instance shares one table and Reset on any of them clears progress for
        /// all.
        /// </summary>
        protected static Dictionary<string, CompletionInfo> _requests = new Dictionary<string, CompletionInfo>();

        public void Reset()
        {
            _requests.Clear();
        }

        public void StartedFetching(string key, RequestInfo info)
        {
            // Restarting the same key replaces its entry, so a retried request is never counted
            // twice.
            _requests[key] = new CompletionInfo { Info = info, Description = GetDescription(info) };
        }

        public void Retrying(string url)
        {
        }

        public void Success(string url)
        {
            // Unknown keys are ignored; a failed request still counts as completed so it stops
            // holding up the task text.
            if (_requests.ContainsKey(url))
                _requests[url].Completed = true;
        }

        public void Failure(string url)
        {
            if (_requests.ContainsKey(url))
                _requests[url].Completed = true;
        }


        protected class CompletionInfo
        {
            public RequestInfo Info;
            public bool Completed = false;
            public LanguageString Description;
        }

        protected LanguageString GetDescription(RequestInfo info)
        {
            if (info == null)
                return LanguageString.Loading; // no info?  Whatever, just report it as loading
            if (info.FetchType == NetworkFetchType.Csv)
                return LanguageString.LoadingParameters;
            // Csv is checked before the URL so parameter loads are labelled even without a URL.
            if (info.Url == null)
                return LanguageString.Loading;

            // use the URL to figure out the type of press
            Match match = new Regex(@"\.(\w+)$").Match(info.Url);
            if (!match.Success)
                return LanguageString.Loading;
            // The extension is compared lower-cased, so "PNG" and "png" both give LoadingImages.
            switch (match.Groups[1].Value.ToLower()) {
                case "ogg":
                case "mp3":
                    return LanguageString.LoadingSounds;
                case "png":
                case "jpg":
                    return LanguageString.LoadingImages;
                case "ogv":
                case "mp4":
                    return LanguageString.LoadingAnimations;
                case "aab":
                case "sab":
                case "iab":
                    return LanguageString.LoadingImagines;
                default:
                    return LanguageString.Loading;
            }
        }

        public LanguageString CurrentTask
        {
            get {
                // if everything is done, just show LanguageString.Loading
                if (_requests.All(x => x.Value.Completed)) return LanguageString.Loading;

                // find the first grouping of incomplete requests, ordered by how many bytes of each group are done
                return _requests
                    .Where(x => !x.Value.Completed)
                    .GroupBy(x => x.Value.Description)
                    .OrderBy(g => g.Sum(x => x.Value.Info == null ? 0 : x.Value.Info.Size * x.Value.Info.Progress)) // put the one with the fewest bytes done first
                    .Select(g => g.Key) // turn it back into a list of LanguageStrings
                    .First();
            }
        }

        /// <summary>
        /// Completed requests stay in the sums, so the bar never moves backwards as requests
        /// finish. Example: sizes 100 and 300 with progress 1 and 0.5 give 250/400 = 0.625.
        /// </summary>
        public float PercentDone
        {
            get {
                int total = 0;
                int done = 0;
                // count all the bytes in the known requests
                foreach (KeyValuePair<string, CompletionInfo> kvp in _requests) {
                    if (kvp.Value.Info == null)
                        continue;
                    total += kvp.Value.Info.Size;
                    // Each request's done bytes are truncated to whole bytes before summing.
                    done += (int)(kvp.Value.Info.Size * kvp.Value.Info.Progress);
                }

                // Returns 0 rather than dividing by zero when nothing is known.
                if (total == 0)
                    return 0f;
                else
                    return (float)done / total;
            }
        }
    }
}
