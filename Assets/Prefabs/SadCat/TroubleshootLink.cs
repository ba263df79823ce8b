using UnityEngine;
using Imagine.Interface.Framework;

namespace Assets.Prefabs.SadCat
{
    /// <summary>
    /// A troubleshooting link on the slow-network panel. The problem notifier hands every link the
    /// client's troubleshooting info and the live cause of the current problems when the panel opens.
    /// </summary>
    public class TroubleshootLink : MonoBehaviour
    {
        public ITroubleshootingInfo ClientInfo { get; set; }

        public ITroubleshootingInfo ProblemCause { get; set; }
    }
}
