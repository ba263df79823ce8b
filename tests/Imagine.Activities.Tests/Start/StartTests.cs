using System.IO;
using Xunit;

namespace Imagine.Activities.Tests.Start
{
    /// <summary>
    /// The program started as the README starts it: the media server stand-in, then the start
    /// program with a launch URL.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void LaunchUrlStartsMatchItUpAndTheExampleInputPlaysItToItsEndAndScore()
        {
            // The example input: each word's balloon once, every example answered with the red
            // balloon, then Let's Go at the end and again on the reward screen.
            var input = File.ReadAllText(Path.Combine(ProgramRun.Root(), "Start", "example-input.txt"));
            // The program stops by itself once the activity has ended.
            var log = ProgramRun.Start("activity=MatchItUp&dataset=1", input, 300);
            Assert.Contains("Launching activity 'MatchItUp' dataset '1'", log);
            Assert.Contains("Finished getting Media Set: MatchItUp-1", log);
            Assert.DoesNotContain("No record for", log);
            // The balloons take the presses, and the game runs through its examples
            // (state 4), the answers (5) and the review (6) to the end (7), where it
            // scores the activity and asks for Let's Go.
            Assert.Contains("Pressed: redBalloon", log);
            // The audio manager reports the instruction finished before the state that
            // waits for it moves on.
            var finished = log.IndexOf("Finished playing audio");
            Assert.True(finished >= 0 && finished < log.IndexOf("Going to interaction 4.0"));
            Assert.True(log.IndexOf("Going to interaction 4.0") < log.IndexOf("Going to interaction 5.0"));
            Assert.True(log.IndexOf("Going to interaction 5.0") < log.IndexOf("Going to interaction 7.0"));
            Assert.Contains("Playing audio letsgo", log);
            // Let's Go opens the reward screen; its Let's Go ends the activity with the
            // red balloon's word mastered (all its examples right) and the blue one's not.
            Assert.True(log.IndexOf("Pressed: ButtonSprite_NavBar_LetsGo") < log.IndexOf("Going to interaction -9999.0"));
            Assert.Contains("Score: Vocab_predict mastered", log);
            Assert.Contains("Score: Vocab_observe not mastered", log);
        }
    }
}
