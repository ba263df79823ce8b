using System;
using System.Collections.Generic;
using System.IO;
using Imagine.Activities.Media;
using Imagine.Activities.Tests.Start;
using Imagine.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using QuaviTix;
using UnityEngine;
using Xunit;
using Zenject;

namespace Imagine.Activities.Tests.Core
{
    /// <summary>
    /// An activity's media set answers every lookup: the record, a stand-in language's record, or
    /// the stub that keeps the activity running; the diff that caching asks for its lookup file
    /// always completes.
    /// </summary>
    // The engine stand-in's state (preferences, scenes, time) is one per process.
    [Collection("Engine stand-in")]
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

        private static DiContainer LoadIle()
        {
            Player.ResourcesPath = Path.Combine(ProgramRun.Root(), "Resources");
            Player.PersistentDataPath = Directory.CreateTempSubdirectory("ile-").FullName;
            DiContainer root = null;
            Player.SceneLoader = name =>
            {
                var injectionRoot = new GameObject("InjectionRoot");
                var compositionRoot = injectionRoot.AddComponent<CompositionRoot>();
                compositionRoot.Installers = new MonoInstaller[] { injectionRoot.AddComponent<ILEModule>() };
                root = compositionRoot.Container;
            };
            Player.LoadScene("ILE");
            var preferences = root.Resolve<IPreferences>();
            preferences.SetString("EngineAddress", ProgramRun.Host);
            // The start's default request timeout (the preferences are read once a process).
            preferences.SetFloat("Network.Request.Timeout", 30);
            return root;
        }

        [Fact]
        public void AnUnchangedProcessedLookupFileGivesANullDiffAndNoHang()
        {
            var root = LoadIle();
            // The processed lookup file is the bundled one, as a finished caching leaves it.
            var bundled = root.Resolve<IMLFileFactory>().CreateBytes("MatchItUp");
            var deadline = DateTime.Now.AddSeconds(30);
            while (!bundled.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            var processed = root.Resolve<IMLLocator>().GetProcessedImlPath("MatchItUp");
            Directory.CreateDirectory(Path.GetDirectoryName(processed));
            File.WriteAllBytes(processed, bundled.Result);

            var diff = root.Resolve<IMediaLocator>().GetDiffForMediaSet("MatchItUp", new HashSet<Language> { Language.EN }, null);
            while (!diff.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            Assert.True(diff.IsCompleted);
            Assert.Null(diff.Result);
        }

        [Fact]
        public void AnUnreadableProcessedLookupFileFaultsTheDiffInsteadOfHanging()
        {
            var root = LoadIle();
            // The processed lookup file is there, but it links to a file that is gone.
            var processed = root.Resolve<IMLLocator>().GetProcessedImlPath("MatchItUp");
            Directory.CreateDirectory(Path.GetDirectoryName(processed));
            File.CreateSymbolicLink(processed, processed + ".gone");

            var diff = root.Resolve<IMediaLocator>().GetDiffForMediaSet("MatchItUp", new HashSet<Language> { Language.EN }, null);
            var deadline = DateTime.Now.AddSeconds(30);
            while (!diff.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            Assert.True(diff.IsFaulted);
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
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.English, AudioRequirement.None));
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.Required));
            Assert.Same(stub.Audio, mediaSet.LookupAudio("instruct99", Language.English, AudioRequirement.None));

            // Audio in the learner's second language has no stand-in: it is the stub.
            Student.L2 = Language.Spanish;
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            Student.L2 = Language.English;

            Assert.Same(graphic, mediaSet.LookupGraphic("redBalloon"));
            Assert.Same(stub.Graphic, mediaSet.LookupGraphic("blueBalloon"));
        }
    }
}
