using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The activities that were left out of the build start from their launch URLs with their
    /// shipped data.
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
        public void MisPrimerosLibritosStarts()
        {
            ProgramRun.AssertStarts("MisPrimerosLibritos", 1, SpanishAToLTests.Spanish);
        }

        [Fact]
        public void ListeningWithAPurposeStarts()
        {
            ProgramRun.AssertStarts("ListeningWithAPurpose");
        }
    }
}
