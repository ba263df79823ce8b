/*
 * Disables the attached menu button while the track manager reports a ride in progress and
 * re-enables it when riding stops. The handlers are hooked in Start, after the button has been
 * fetched.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(uNavMenuButton))]
    public class MazelCoasterCustomizeButton : MonoBehaviour
    {
        [Inject]
        private ITrackManager _trackManager;

        private uNavMenuButton _button;

        public void Start()
        {
            _button = GetComponent<uNavMenuButton>();

            _trackManager.StartedRiding += () => _button.DisableControl(false, true);
            _trackManager.StoppedRiding += () => _button.EnableControl();
        }
    }
}
