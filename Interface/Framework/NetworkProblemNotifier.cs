using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Activities;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// ProblemNotifier plugin to track network requests
    /// </summary>
    public class NetworkProblemNotifier : ComponentBase, INetworkEvents
    {
        /// <summary>
        /// Each request raises two notifier problems keyed by prefix plus request key, so they can
        /// be resolved separately.
        /// </summary>
        private const string LoadingPrefix = "l:"; // just haven't heard back yet
        private const string BadPrefix = "b:"; // something's possibly broken

        protected IProblemNotifier _notifier;
        protected ITime _time;
        protected OverlayScreen _overlayScreen;
        private ILogger _logger;
        private ICanWait _canWait;
        private IAnalytics _analytics;
        private WaitState _lastWaitState;
        private float _lastWaitStateChange;
        private IPreferences _preferences;

        private float _longWait
        {
            get { return _preferences.GetFloat("Network.Report.ErrorTime"); }
        }

        private float _shortWait
        {
            get { return _preferences.GetFloat("Network.Report.ThrobberTime"); }
        }

        /// <summary>
        /// shortWait: we expect no adverse effects with this much delay, just show the throbber
        /// this is a bit high because the throbber is intended to show only when things are VERY slow, like more than 2 sec
        /// so that it isn't flickering on most of the time
        /// longWait:  something is seriously wrong, report it, ask for new random seeds.
        /// </summary>
        private float _phaseTime
        {
            // VerySlow is held back to Slow until this many seconds after a wait-state change.
            get { return _shortWait + 3f; }
        }

        protected Dictionary<string, RequestTracking> _requests = new Dictionary<string, RequestTracking>();

        protected enum State
        {
            Okay,
            Slow,
            VerySlow
        }

        protected class RequestTracking : ITroubleshootingInfo
        {
            public RequestInfo RequestInfo;
            public float StartTime;
            public bool ReportedSlow = false;
            public State State = State.Okay;
            private ITime _time;

            public RequestTracking(ITime time)
            {
                _time = time;
            }

            string ITroubleshootingInfo.Info
            {
                get {
                    // Uses the real-time clock, so the reported duration is unaffected by time
                    // scaling.
                    var delta = _time.RealtimeSinceStartup - StartTime;
                    var sb = new StringBuilder();

                    sb.Append("<b>Outstanding request:</b>\n")
                        .Append(" URL: ").Append(RequestInfo.Url).Append("\n")
                        .Append(" ").Append(Math.Round(RequestInfo.Progress * 100)).Append("% done, running for ").Append(Math.Round(delta)).Append(" seconds\n");
                    return sb.ToString();
                }
            }
        }

        public NetworkProblemNotifier(GameObjectBase gameObject, IProblemNotifier notifier, ITime time, ICanWait expectingWait, IAnalytics analytics, ILogger logger, IPreferences preferences) : base(gameObject)
        {
            gameObject.Name = "NetworkProblemNotifier";
            _notifier = notifier;
            _time = time;
            _canWait = expectingWait;
            _logger = logger;
            _analytics = analytics;
            _preferences = preferences;
        }

        private string SoftGetUrl(string key)
        {
            RequestTracking tracking;
            if (_requests.TryGetValue(key, out tracking))
                return tracking.RequestInfo.Url;
            return key;
        }

        public void StartedFetching(string key, RequestInfo info)
        {
            // A repeated key restarts its clock and clears its slow-report flag.
            _requests[key] = new RequestTracking(_time) { StartTime = _time.RealtimeSinceStartup, RequestInfo = info };
        }

        public void Retrying(string key)
        {
            _logger.Debug("Network retrying: " + SoftGetUrl(key));
            RequestTracking tracking;
            if (_requests.TryGetValue(key, out tracking))
                _analytics.Event("Network", "Retrying", tracking.RequestInfo.Url, 0, true);
        }

        public void Success(string key)
        {
            // Log requests are not logged themselves.
            if (!key.Contains("/logs")) // craziness in the analytics service
                _logger.Debug("Network success: " + SoftGetUrl(key));
            
            // The entry is removed before both problems are resolved, so Update no longer sees it.
            _requests.Remove(key);
            _notifier.ProblemResolved(LoadingPrefix + key);
            _notifier.ProblemResolved(BadPrefix + key);
        }

        public void Failure(string key)
        {
            _logger.Debug("Network failed: " + SoftGetUrl(key));
            RequestTracking tracking;
            if (_requests.TryGetValue(key, out tracking))
                _analytics.Event("Network", "LoadFailure", tracking.RequestInfo.Url, 0, true);

            _requests.Remove(key);
            _notifier.ProblemResolved(LoadingPrefix + key);
            _notifier.ProblemResolved(BadPrefix + key);
        }

        protected override void Update()
        {
            // With nothing in flight the wait state and its change time are not updated either.
            if (_requests.Count == 0)
                return;

            InstrumentSlowRequests();

            var elapsedTime = _time.RealtimeSinceStartup;

            // the expectingWait might just be saying that we're in the middle of a transition,
            // but if all the requests in flight are retrieving CSV, shouldn't report anything.  just keep waiting
            // until the CSV files come back.  (managed and experimental experiments force us to load parameters every time
            // a user logs in.)
            var waitState = _canWait.WaitState;
            // Csv loads turn an indefinite wait into a short one, so only the long limit applies
            // while parameters load.
            if (_requests.Any(x => x.Value.RequestInfo.FetchType == NetworkFetchType.Csv) && waitState == WaitState.ExpectedButIndefinite)
                waitState = WaitState.ExpectedButShortly;

            foreach (KeyValuePair<string, RequestTracking> kvp in _requests) {
                if (waitState == WaitState.NotWaiting)
                    kvp.Value.State = State.Okay; // don't complain if we're not supposed to be doing anything
                else {
                    var time = elapsedTime - kvp.Value.StartTime;

                    // if we're not in a big wait, take the network latency stats to complain sooner
                    if (waitState == WaitState.ExpectedButShortly) {
                        // In a short wait a request goes straight from Okay to VerySlow, with no
                        // Slow stage.
                        if (time > _longWait)
                            kvp.Value.State = State.VerySlow;
                        else
                            kvp.Value.State = State.Okay;
                    }
                    else {
                        // very slow after _longWait
                        if (time > _longWait) kvp.Value.State = State.VerySlow;
                        else // okay until _shortWait
                        if (time > _shortWait)
                            kvp.Value.State = State.Slow;
                        else kvp.Value.State = State.Okay;
                    }
                }
            }
            // Must run after states are computed and before NotifyState, since it overrides them.
            PhaseDamage(waitState);

            NotifyState();
        }

        /// <summary>
        /// Report to Mixpanel any requests that are running longer than expected.
        /// </summary>
        protected void InstrumentSlowRequests()
        {
            // Don't report requests that are started and will finish normally e.g. 39 MB BTSP.
            // This is set to 30 seconds because higher values are pushing things out of the BI jest.
            // It occasionally triggers on a slow asset first-load but slow requests should be quite rare.
            const float slowThreshold = 30;
            var currentTime = _time.RealtimeSinceStartup;
            // ReportedSlow makes each request send SlowRequest at most once. Example: started at
            // 10s, it is reported on the first frame past 40s.
            foreach (var tracking in _requests.Where(x => currentTime - x.Value.StartTime > slowThreshold && !x.Value.ReportedSlow)) {
                _analytics.Event("Network", "SlowRequest", tracking.Value.RequestInfo.Url, 0, false);
                tracking.Value.ReportedSlow = true;
            }
        }

        /// <summary>
        /// for all requests, sets their visible state based on how long they have been active.
        /// </summary>
        protected void NotifyState()
        {
            foreach (KeyValuePair<string, RequestTracking> kvp in _requests) {
                switch (kvp.Value.State) {
                    case State.Okay:
                        // Both problems are resolved every frame, so a request that recovers
                        // clears its notices.
                        _notifier.ProblemResolved(LoadingPrefix + kvp.Key);
                        _notifier.ProblemResolved(BadPrefix + kvp.Key);
                        break;
                    case State.Slow:
                        _notifier.ProblemHappening(LoadingPrefix + kvp.Key, ProblemType.ExpectedUnexpected, kvp.Value);
                        _notifier.ProblemResolved(BadPrefix + kvp.Key);
                        break;
                    case State.VerySlow:
                        _notifier.ProblemHappening(LoadingPrefix + kvp.Key, ProblemType.ExpectedUnexpected, kvp.Value);
                        _notifier.ProblemHappening(BadPrefix + kvp.Key, ProblemType.MightBeAProblem, kvp.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Knock everything down to Okay if we just entered the expectingWait state.  Knock everything to Slow if
        /// it had been VerySlow and we've just been in that state a long time.
        /// </summary>
        protected void PhaseDamage(WaitState waitState)
        {
            // Change time is taken from the first frame a new state is seen.
            if (_lastWaitState != waitState) {
                _lastWaitStateChange = _time.RealtimeSinceStartup;
                _lastWaitState = waitState;
            }
            float timeSinceStateChange = _time.RealtimeSinceStartup - _lastWaitStateChange;

            // just started executing a wait; like a play activity, pose overlay, etc. Network stuff is now expected to be slow.
            // shortwait is giving it a second before showing a throbber when navigating, but for this state all the requests were started before we were in this state
            // so we pretend they just started now
            if (timeSinceStateChange < _shortWait) {
                foreach (var tracking in _requests)
                    tracking.Value.State = State.Okay;
            }
            // make the VerySlow messages go back to Slow for a while, to stop the flashing of a problem notification
            else if (timeSinceStateChange < _phaseTime) {
                foreach (var tracking in _requests.Where(x => x.Value.State == State.VerySlow))
                    tracking.Value.State = State.Slow;
            }

                // else just leave them where they are
        }
    }
}
