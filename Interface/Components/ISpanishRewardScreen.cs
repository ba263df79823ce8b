/*
 * Reward screen contract with Download, Show, a PlayAudio call that returns an AudioSequence, and
 * two test_-prefixed int counters.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Media;

namespace Imagine.Interface.Components
{
    public interface ISpanishRewardScreen
    {
        int test_pointsCorrect { get; }
        int test_starsShowing { get; }
        void Dispose();
        DownloadWaitEvent Download();
        AudioSequence PlayAudio();
        void Show();
    }
}
