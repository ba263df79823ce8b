/*
 * Tests the engine's media lookups and the async diff that caching asks for. LoadIle points the
 * Player statics at the bundled resources and a fresh data folder, installs a scene loader that
 * builds the ILE container, and sets the preferences. Each async result (a lookup file's bytes, a
 * diff, an animation's download) is pumped with Player.RunFrame until it completes or a 30-second
 * deadline passes, so a hang fails the test instead of blocking it. The lookup test needs no
 * engine and uses MediaSet with a StubMedia; it still changes the static Student.L2.
 */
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
        /// <summary>
        /// The audio and graphic records are built once per instance, so Assert.Same can tell a
        /// stub answer from a real record; all the other members answer null.
        /// </summary>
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

        /// <summary>
        /// Builds the ILE container through the Player's scene hook and returns it, with
        /// preferences set for this test machine's engine.
        /// </summary>
        private static DiContainer LoadIle()
        {
            Player.ResourcesPath = Path.Combine(ProgramRun.Root(), "Resources");
            // A new temp folder on each call keeps one test's processed lookup file out of the
            // next test.
            Player.PersistentDataPath = Directory.CreateTempSubdirectory("ile-").FullName;
            DiContainer root = null;
            // The loader ignores the scene name and captures the container in root. Resolve is
            // called on root right after LoadScene, so root must be set by then.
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
            // The test's two waits share this one deadline, giving 30 seconds in all.
            var deadline = DateTime.Now.AddSeconds(30);
            while (!bundled.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            var processed = root.Resolve<IMLLocator>().GetProcessedImlPath("MatchItUp");
            Directory.CreateDirectory(Path.GetDirectoryName(processed));
            // Writing the bundled bytes as the processed file makes the two identical, which is
            // the no-change case.
            File.WriteAllBytes(processed, bundled.Result);

            var diff = root.Resolve<IMediaLocator>().GetDiffForMediaSet("MatchItUp", new HashSet<Language> { Language.EN }, null);
            while (!diff.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            Assert.True(diff.IsCompleted);
            // A null result is the diff's answer when nothing changed.
            Assert.Null(diff.Result);
        }

        [Fact]
        public void AnUnreadableProcessedLookupFileFaultsTheDiffInsteadOfHanging()
        {
            var root = LoadIle();
            // The processed lookup file is there, but it links to a file that is gone.
            var processed = root.Resolve<IMLLocator>().GetProcessedImlPath("MatchItUp");
            Directory.CreateDirectory(Path.GetDirectoryName(processed));
            // The link points at a file that does not exist, so the path is there but reading it
            // fails.
            File.CreateSymbolicLink(processed, processed + ".gone");

            var diff = root.Resolve<IMediaLocator>().GetDiffForMediaSet("MatchItUp", new HashSet<Language> { Language.EN }, null);
            var deadline = DateTime.Now.AddSeconds(30);
            while (!diff.IsCompleted && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            // A faulted task is the pass. A diff that hung would leave IsFaulted false after the
            // deadline and fail the test.
            Assert.True(diff.IsFaulted);
        }

        [Fact]
        public void ALoopingAnimationAt24FramesASecondMoves24FramesInASecondOf60EngineFrames()
        {
            // The sprite's material is a blank one.
            Player.ResourceLoader = (path, type) => path.StartsWith("Materials/") ? new Material(Shader.Find("Diffuse")) : null;
            var root = LoadIle();
            // The media set holds only the one animation record, so the animation can be looked up
            // by the name "six".
            var mediaSet = new MediaSet(new NoopLogger(), root.Resolve<IStub>());
            mediaSet.AddMediaRecords(new MediaRecord[] { new AnimationRecord(0, "six", "83afa020954ea04fc4d14acb066b5ef2.sil", 10240) });
            var animation = new Imagine.Activities.Sprites.Animation(mediaSet, "six", null, root.Resolve<Imagine.Interface.Factory.IAnimationControllerFactory>().Create(),
                root.Resolve<LayoutManager>(), null, null, null, root.Resolve<MediaElementLoaderFactory>());
            var deadline = DateTime.Now.AddSeconds(30);
            while (!animation.IsDownloaded && DateTime.Now < deadline)
            {
                Player.RunFrame();
            }
            // Loop makes the animation wrap back to its first frame instead of stopping on its
            // last.
            animation.Loop = true;
            animation.Play();
            for (var frame = 0; frame < 60; frame++)
            {
                Player.RunFrame();
            }
            // A second at 41 ms a frame is 24 frames: four times round its six, back to the first.
            Assert.Equal(0, animation.CurrentFrame);
        }

        [Fact]
        public void MissingAudioFallsBackToEnglishOnlyWhenOptionalAndNotTheLearnersSecondLanguage()
        {
            var stub = new StubMedia();
            var mediaSet = new MediaSet(new NoopLogger(), stub);
            var english = new AudioRecord(0, "letsgo", "md5-en", 1, Language.English);
            var graphic = new GraphicRecord(0, "redBalloon", "md5-red", 1);
            mediaSet.AddMediaRecords(new MediaRecord[] { english, graphic });

            // L2 is static, so each test that sets it must also set it back.
            Student.L2 = Language.English;
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.English, AudioRequirement.None));
            // An optional Spanish request with no Spanish record falls back to the English one.
            Assert.Same(english, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            // Required blocks the fallback, so the same request gets the stub.
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.Required));
            // A name with no record at all gets the stub, even in English.
            Assert.Same(stub.Audio, mediaSet.LookupAudio("instruct99", Language.English, AudioRequirement.None));

            // Audio in the learner's second language has no stand-in: it is the stub.
            Student.L2 = Language.Spanish;
            Assert.Same(stub.Audio, mediaSet.LookupAudio("letsgo", Language.Spanish, AudioRequirement.None));
            // Puts L2 back to English.
            Student.L2 = Language.English;

            Assert.Same(graphic, mediaSet.LookupGraphic("redBalloon"));
            // A graphic with no record also comes back as the stub's graphic.
            Assert.Same(stub.Graphic, mediaSet.LookupGraphic("blueBalloon"));
        }
    }
}
