using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities3D
{
    /// <summary>
    /// The 3D activities, launched from their URLs with their shipped data, run their own states up
    /// to the scene request. Their bundles are blank placeholders, which the engine cannot read: it
    /// reports the scene's level missing, and the activity waits as its code says.
    /// </summary>
    public class Activity3DStartTests
    {
        [Theory]
        [InlineData("AvatarCustomization")]
        [InlineData("EndOfSession")]
        [InlineData("JungleHabitat")]
        [InlineData("MazelCannon")]
        [InlineData("MazelCoaster")]
        [InlineData("MouseTutorial")]
        [InlineData("Sandbox3D")]
        public void LaunchUrlRunsTheActivityToItsSceneRequest(string activity)
        {
            var log = ProgramRun.Start("activity=" + activity + "&dataset=1", "await couldn't be loaded\nquit\n");
            Assert.Contains("Launching activity '" + activity + "' dataset '1'", log);
            Assert.Contains("Going to interaction 1.", log);
            Assert.DoesNotContain("No record for", log);
            Assert.DoesNotContain("Exception", log);
            Assert.Contains("Failed to read data for the AssetBundle", log);
            Assert.Contains("Level '" + activity + "' (-1) couldn't be loaded", log);
        }
    }
}
