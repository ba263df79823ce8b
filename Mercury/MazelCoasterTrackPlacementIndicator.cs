/*
 * Shows a marker while a bought track piece waits for placement, turning every child renderer on
 * when the track manager raises PlacingTrackPiece and off on FinishedPlacingTrackPiece.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterTrackPlacementIndicator : MonoBehaviour
    {
        [Inject]
        public ITrackManager TrackManager { get; set; }

        [Inject]
        public IInstantiator Instantiator { get; set; }

        private Renderer[] _renderers; 

        [PostInject]
        public void ManualInjection()
        {
            // Renderers are collected once after injection, so children added later are not
            // toggled.
            _renderers = GetComponentsInChildren<Renderer>();
        }

        public void Start()
        {
            TrackManager.PlacingTrackPiece += PlacingTrackPiece;
            TrackManager.FinishedPlacingTrackPiece += FinishedPlacingTrackPiece;
            // The marker starts hidden until placement begins.
            Hide();
        }

        private void PlacingTrackPiece()
        {
            Show();
        }

        private void FinishedPlacingTrackPiece()
        {
            Hide();
        }

        public void Show()
        {
            for (var i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].enabled = true;
            }
        }

        public void Hide()
        {
            for (var i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].enabled = false;
            }
        }
    }
}
