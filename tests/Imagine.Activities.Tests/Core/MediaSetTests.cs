/*
 * Tests MediaSet lookups with a minimal IStub whose Audio and Graphic are fixed records, so
 * Assert.Same can tell a stub answer from a found record. The stub's other members return null.
 * The test changes Student.L2, a static setting, and sets it back to English before its graphic
 * lookups.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Static;
using QuaviTix;
using Xunit;

namespace Imagine.Activities.Tests.Core
{
    /// <summary>
    /// An activity's media set answers every lookup: the record, a stand-in language's record, or
    /// the stub that keeps the activity running.
    /// </summary>
    public class MediaSetTests
    {
        private class StubMedia : IStub
        {
            public AudioRecord Audio { get; } = new AudioRecord(0, "StubTest", "stub-audio", 1, null);
            public GraphicRecord Graphic { get; } = new GraphicRecord(0, "StubTest", "stub-graphic", 1);
            public VideoRecord Video => null;
            public AnimationRecord Animation => null;
            public IMediaElementLoader AudioElementLoader => null;
            public IMediaElementLoader GraphicElementLoader => null;
            public IMediaElementLoader VideoElementLoader => null;
            public IMediaElementLoader AnimationElementLoader => null;
            public DownloadStubWaitEvent Download() => null;
        }

        [Fact]
        public void MissingAudioFallsBackToEnglishOnlyWhenOptionalAndNotTheLearnersSecondLanguage()
        {
            var stub = new StubMedia();
            var mediaSet = new MediaSet(new NoopLogger(), stub);
            var english = new AudioRecord(0, "letsgo", "md5-en", 1, Language.English);
            var graphic = new GraphicRecord(0, "redBalloon", "md5-red", 1);
            mediaSet.AddMediaRecords(new MediaRecord[] { english, graphic });

            Student.L2 = Language.English;
            // With English as L2, an English request finds the English record. A Spanish request
            // with no requirement falls back to that English record. Required refuses the fallback
            // and gives the stub audio. A name that was never added gives the stub audio whatever
            // the language.
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.English, AudioRequirement.None));
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.Required));
            Assert.Same(stub.Audio, mediaSet.LookupAudio("instruct99", Language.English, AudioRequirement.None));

            // Audio in the learner's second language has no stand-in: it is the stub.
            Student.L2 = Language.Spanish;
            // The same optional Spanish request that fell back to English above now gets the stub,
            // only because L2 changed.
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            // English is set back as L2 for the graphic lookups and for any later code that reads
            // Student.L2.
            Student.L2 = Language.English;

            // Graphics carry no language, so the lookup goes by name alone, and an unknown name
            // yields the stub graphic.
            Assert.Same(graphic, mediaSet.LookupGraphic("redBalloon"));
            Assert.Same(stub.Graphic, mediaSet.LookupGraphic("blueBalloon"));
        }
    }
}
