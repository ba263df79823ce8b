using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Automation
{
    /// <summary>
    /// An automation click on the centre of a sprite the activity never makes clickable goes to
    /// the clickable sprite under the point, and that press's end ends the click.
    /// </summary>
    public class CoveredSpriteClickTests
    {
        [Fact]
        public void CentreClickOnAPictureEndsWithThePressOnTheCloudBeneath()
        {
            // The test clicks each of the four pictures; the cloud under each takes the press. The
            // activity leaves its picture state (2) only once all four clouds were pressed.
            var log = ProgramRun.Start("activity=Test_DiscoverSimilarSounds&dataset=1", "await Going to interaction 3.0\nquit\n", 150);
            Assert.Contains("Pressed: clouds (625, 393)", log);
        }
    }
}
