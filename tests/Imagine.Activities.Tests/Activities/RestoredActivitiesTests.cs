using System.Linq;
using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// Each of these activities starts from its launch URL with its shipped data.
    /// </summary>
    public class RestoredActivitiesTests
    {
        [Fact]
        public void VocabDropStarts()
        {
            ProgramRun.AssertStarts("VocabDrop");
        }

        [Fact]
        public void LightItUpStarts()
        {
            ProgramRun.AssertStarts("LightItUp");
        }

        [Fact]
        public void VowelExplorerStarts()
        {
            ProgramRun.AssertStarts("VowelExplorer");
        }

        [Fact]
        public void DecodableBooksStarts()
        {
            ProgramRun.AssertStarts("DecodableBooks");
        }

        [Fact]
        public void LasLetrasYSusSonidosStarts()
        {
            ProgramRun.AssertStarts("LasLetrasYSusSonidos", 1, SpanishAToLTests.Spanish);
        }

        [Fact]
        public void LasLetrasYSusSonidosIIStarts()
        {
            ProgramRun.AssertStarts("LasLetrasYSusSonidosII", 1, SpanishAToLTests.Spanish);
        }

        [Fact]
        public void MisPrimerosLibritosPreviewsItsBookThroughTheListeningFlow()
        {
            // Outside student mode the book is previewed: DecodableBooks' listening flow opens it
            // (1101) and shows its cover, scaled to the preview's page (1102).
            var log = ProgramRun.Start("activity=MisPrimerosLibritos&dataset=1" + SpanishAToLTests.Spanish,
                "await Going to interaction 1102.2\nquit\n");
            Assert.Contains("Going to interaction 1102.2", log);
            Assert.Empty(log.Split('\n').Where(line => line.Contains("No record for") || line.Contains("Exception")));
        }

        [Fact]
        public void ListeningWithAPurposeStarts()
        {
            ProgramRun.AssertStarts("ListeningWithAPurpose");
        }
    }
}
