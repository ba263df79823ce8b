/*
 * Keeps a map of active network problems keyed by caller-chosen strings. After every report or
 * resolution it brings up one overlay: an error panel while any problem is Failing, otherwise a
 * loading panel while any is Slow, otherwise none. Panels are instantiated from Resources prefabs
 * and log an analytics event each time. They are removed by playing their enter animation
 * backwards and destroying them once it ends. The error panel's troubleshoot links receive a
 * ProblemInfo that reads the live problem map whenever its text is requested.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Prefabs.SadCat;
using UnityEngine;
using Imagine.Interface.Framework;

namespace Assets.Source.Framework
{
    public class EndUserProblemNotifier : IProblemNotifier
    {
        /// <summary>
        /// Holds one entry per key. The first report for a key wins, and later reports with the
        /// same key do not change its type or info.
        /// </summary>
        private readonly Dictionary<string, Problem> _currentProblems = new Dictionary<string, Problem>();
        private GameObject _loadingPanel;
        private GameObject _errorPanel;
        private readonly ILogger _log;
        private readonly ITroubleshootingInfo _clientInfo;
        private readonly IAnalytics _analytics;

        protected class Problem
        {
            public ProblemType Type;
            public ITroubleshootingInfo Info;

            public Problem(ProblemType type, ITroubleshootingInfo info)
            {
                Type = type;
                Info = info;
            }
        }

        private class ProblemInfo : ITroubleshootingInfo
        {
            private const int MaxLines = 24;

            private readonly EndUserProblemNotifier _problemNotifier;

            public ProblemInfo(EndUserProblemNotifier problemNotifier)
            {
                _problemNotifier = problemNotifier;
            }

            public string Info
            {
                // Joins the info text of every non-Slow problem, one per line, and stops with
                // "..." once the next text would push the running line count past MaxLines. For
                // example, texts of 10, 10 and 5 lines bring the count to 10 and then 20; 20 + 5 =
                // 25 exceeds 24, so the third text is replaced by "...". The text is rebuilt on
                // each read, so it reflects the problems current at that moment.
                get
                {
                    IEnumerable<string> infos =
                        _problemNotifier._currentProblems.Where(x => x.Value.Type != ProblemType.Slow)
                            .Select(x => x.Value.Info.Info);
                    StringBuilder result = new StringBuilder();
                    int count = 0;
                    foreach (string str in infos)
                    {
                        // A text with no newline counts as one line, and a trailing newline counts
                        // as an extra line.
                        int newLines = str.Split('\n').Length;
                        if (count + newLines > MaxLines)
                        {
                            result.Append("...");
                            break;
                        }
                        result.Append(str);
                        result.Append("\n");
                        count += newLines;
                    }
                    return result.ToString();
                }
            }
        }

        public EndUserProblemNotifier(ILogger log, IAnalytics analytics, ITroubleshootingInfo clientInfo)
        {
            _log = log;
            _analytics = analytics;
            _clientInfo = clientInfo;
        }

        public void ProblemHappening(string key, ProblemType type, ITroubleshootingInfo info)
        {
            if (!_currentProblems.ContainsKey(key))
            {
                _currentProblems.Add(key, new Problem(type, info));
                _log.Debug("EndUserProblemNotifier problem: " + type + " " + key);
            }
            // Panels are re-evaluated even when the key was already known.
            GetTheRightPanelUp();
        }

        public void ProblemResolved(string key)
        {
            if (_currentProblems.ContainsKey(key))
            {
                _log.Debug("EndUserProblemNotifier problem: " + key);
                _currentProblems.Remove(key);
            }
            // Unknown keys are ignored, but the panels are still re-evaluated.
            GetTheRightPanelUp();
        }

        private void GetTheRightPanelUp()
        {
            bool slow = _currentProblems.Any(problem => problem.Value.Type == ProblemType.Slow);
            bool failing = _currentProblems.Any(problem => problem.Value.Type == ProblemType.Failing);

            // Failing outranks Slow, so the loading panel is hidden while the error panel is
            // shown.
            if (failing)
            {
                HideLoadingPanel();
                // Unity's bool conversion treats a destroyed panel as absent, and a panel that
                // still exists is not instantiated a second time.
                if (!_errorPanel)
                {
                    ShowErrorPanel();
                }
            }
            else if (slow)
            {
                HideErrorPanel();
                if (!_loadingPanel)
                {
                    ShowLoadingPanel();
                }
            }
            else
            {
                HideErrorPanel();
                HideLoadingPanel();
            }
        }

        private void ShowLoadingPanel()
        {
            _loadingPanel = Object.Instantiate(Resources.Load("Prefabs/NetworkLoading", typeof (GameObject))) as GameObject;
            _analytics.Event("Network", "ThrobberShown");
        }

        private void HideLoadingPanel()
        {
            if (_loadingPanel == null)
            {
                return;
            }
            Animation animation = _loadingPanel.GetComponent<Animation>();
            // A negative speed with time set to the clip's length plays the enter clip backwards
            // from its end as an exit. Destroy is delayed by the clip length so the clip can
            // finish, and clearing the field lets a later Show create a fresh panel.
            animation["NetworkLoadingEnter"].speed = -1;
            animation["NetworkLoadingEnter"].time = animation["NetworkLoadingEnter"].length;
            animation.Play("NetworkLoadingEnter");
            Object.Destroy(_loadingPanel, animation["NetworkLoadingEnter"].length);
            _loadingPanel = null;
        }

        private void ShowErrorPanel()
        {
            _errorPanel = (GameObject)Object.Instantiate(Resources.Load("Prefabs/SlowNetworkMessage", typeof (GameObject)));
            
            TroubleshootLink[] troubleshootLinks = _errorPanel.GetComponentsInChildren<TroubleshootLink>();
            // One ProblemInfo is shared by every link, and each link also gets the client info
            // passed to the constructor.
            ProblemInfo cause = new ProblemInfo(this);
            foreach (TroubleshootLink troubleshootLink in troubleshootLinks)
            {
                troubleshootLink.ClientInfo = _clientInfo;
                troubleshootLink.ProblemCause = cause;
            }
            _analytics.Event("Network", "SadCatShown");
        }

        private void HideErrorPanel()
        {
            if (_errorPanel == null)
            {
                return;
            }
            Animation animation = _errorPanel.GetComponent<Animation>();
            // Speed -2 runs the reverse clip at double speed, so it ends in half the clip length.
            // The destroy delay of length plus one second keeps the panel in place until well
            // after that.
            animation["NetworkIssuesEnter"].speed = -2;
            animation["NetworkIssuesEnter"].time = animation["NetworkIssuesEnter"].length;
            animation.Play("NetworkIssuesEnter");

            SadRain sadRain = _errorPanel.GetComponentInChildren<SadRain>();
            if (sadRain)
            {
                // The rain component is switched off so it stops during the exit animation.
                sadRain.enabled = false;
            }

            Object.Destroy(_errorPanel, animation["NetworkIssuesEnter"].length + 1);
            _errorPanel = null;
        }
    }
}
