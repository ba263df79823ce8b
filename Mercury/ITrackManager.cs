/*
 * Runs the roller coaster: it holds the current ITrackPiece, the animation speed and the playing
 * state, handles selecting, buying and selling pieces, and starts or stops the ride. Progress is
 * reported through parameterless Action events, except TrackPieceSelected.
 */
using System;

namespace Imagine.Mercury
{
    public interface ITrackManager
    {
        event Action StartedRiding;
        event Action StoppedRiding;
        event Action CompletedRiding;
        event Action PlacingTrackPiece;
        event Action FinishedPlacingTrackPiece;
        event Action NewPiecePlaying;
        event EventHandler TrackPieceSelected;

        ITrackPiece CurrentTrackPiece { get; }

        float AnimationSpeed { get; }

        bool IsPlaying { get; }

        void SelectTrackPiece(ITrackPiece trackPiece);

        void TrackPiecePurchased(ITrackPiece trackPiece);

        void TrackPieceSold(ITrackPiece trackPiece);

        void StartRollerCoaster();

        void StopRollerCoaster();
    }
}
