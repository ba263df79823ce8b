/*
 * Word difficulty levels for Blaster: easy, medium or hard.
 */
namespace Imagine.Activities.Blaster {
    public enum WordDifficultyType {
        Easy,
        Medium,
        Hard
    }
}
