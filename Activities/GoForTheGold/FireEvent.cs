/*
 * The source that fires an event: the play button or a word button.
 */
namespace Imagine.Activities.GoForTheGold {
    public enum FireEvent {
        PlayButton,
        WordButton
    }
}
