/*
 * Balloon colors available in Match It Up: red, blue or purple.
 */
namespace Imagine.Activities.MatchItUp {
    public enum BalloonColor {
        Red,
        Blue,
        Purple
    }
}
