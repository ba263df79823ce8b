using Imagine.Activities.Tests.Menus;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// Activities with no automation test, played to their end with their input files beside
    /// Start/example-input.txt.
    /// </summary>
    public class InputFileActivitiesTests
    {
        private static string Play(string activity)
        {
            return MenuAndScreenTests.Play("activity=" + activity + "&dataset=1", activity + "-input.txt", 240);
        }

        [Fact]
        public void LetsBouncePlaysEveryWordToLetsGo()
        {
            // Each card's sound is picked in turn, once wrongly; each word is then blended before
            // the next, and the last one ends at Let's Go.
            var log = Play("LetsBounce");
            Assert.DoesNotContain("No record for", log);
            MenuAndScreenTests.InOrder(log, "Playing audio sound_c", "Going to interaction 5.0",
                "Playing audio word_map", "Playing audio word_sun", "Going to interaction 7.1",
                "Pressed: ButtonSprite_NavBar_LetsGo", "StudentData save was successful.");
        }

        [Fact]
        public void SillyAnimalsPlaysEveryQuestionToLetsGo()
        {
            // Every picture is tried on each blank in turn, so each question ends whatever the
            // shuffle; the earned animal is placed and Let's Go ends the activity after the reward.
            var log = Play("SillyAnimals");
            Assert.DoesNotContain("No record for", log);
            MenuAndScreenTests.InOrder(log, "Playing audio TargetWord1", "Playing audio TargetWord2",
                "Playing audio TargetWord3", "Going to interaction 6.0", "Going to interaction 7.4",
                "Pressed: ButtonSprite_NavBar_LetsGo", "Going to interaction -9999.43",
                "Pressed: ButtonSprite_NavBar_LetsGo", "StudentData save was successful.");
        }
    }
}
