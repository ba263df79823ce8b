/*
 * Keeps the play button's enabled state and sprite in step with the track editor. The button is
 * disabled while a track piece is selected or the customizer action is active, and re-enabled when
 * placement finishes or the customizer deactivates. It shows its alternate sprite while a new
 * piece plays and goes back when riding stops or completes.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(NavMenuButtonWithSpriteOverride))]
    public class MazelCoasterPlayButton : MonoBehaviour
    {
        [Inject]
        private ITrackManager _trackManager;

        [Inject("Customizer")]
        private ActivatableAction _customizerAction;

        private NavMenuButtonWithSpriteOverride _button;

        public void Start()
        {
            _button = GetComponent<NavMenuButtonWithSpriteOverride>();

            _trackManager.TrackPieceSelected += (s, e) => { _button.DisableControl(false, true); };
            _trackManager.FinishedPlacingTrackPiece += _button.EnableControl;
            _customizerAction.Activated += () => _button.DisableControl(false, true);
            _customizerAction.Deactivated += () => _button.EnableControl();

            _trackManager.NewPiecePlaying += () => _button.SpriteOverride(true);
            _trackManager.StoppedRiding += () => _button.SpriteOverride(false);
            _trackManager.CompletedRiding += () => _button.SpriteOverride(false);
        }
    }
}
