/*
 * Starts the sell-back button disabled, enables it while a track piece is selected, and disables
 * it again when placement of that piece finishes.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(uNavMenuButton))]
    public class MazelCoasterSellBackButton : MonoBehaviour
    {
        [Inject]
        private ITrackManager _trackManager;

        private uNavMenuButton _navMenuButton;


        public void Start()
        {
            _navMenuButton = GetComponent<uNavMenuButton>();
            _navMenuButton.DisableControl(false, true);

            _trackManager.TrackPieceSelected += (s, e) => { _navMenuButton.EnableControl(); };
            _trackManager.FinishedPlacingTrackPiece += () => _navMenuButton.DisableControl(false, true);
        }
    }
}
