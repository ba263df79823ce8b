using System;
using Imagine.Activities;
using Imagine.Activities.Sprites;
using Imagine.Activities.Tests.Start;
using Imagine.Framework.Sprites.Factories;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;
using Xunit;

namespace Imagine.Activities.Tests.Core
{
    /// <summary>
    /// A text's character positions are found word by word through the words the text splits
    /// into, punctuation marks among them; each must be found where it stands.
    /// </summary>
    public class TextPositionTests
    {
        [Fact]
        public void WholeWordIndexOfFindsAPunctuationMarkRightAfterAWordButNoWordInsideAnother()
        {
            var text = "Trees are important to our town. Trees help people.";

            Assert.Equal(31, text.WholeWordIndexOf(".", 0));
            Assert.Equal(-1, text.WholeWordIndexOf("pe", 0));
        }

        [Fact]
        public void ATagLookupStartingInsideAColouredWordFindsNoTagOnTheNextWord()
        {
            // The search starts after the opening tag, so the text searched begins at "red</color>".
            var text = "<color=#FF0000FF>red</color> blue";

            Assert.Null(text.EvaluateIfWordIsTagged("blue", HtmlParse.RgxColorTag, 1, true, true, null, 17));
        }
    }

    /// <summary>
    /// A text fitted to a height shrinks its own size point by point, whatever its scale.
    /// </summary>
    [Collection("Engine stand-in")]
    public class TextFitTests
    {
        /// <summary>A text sprite as the activities make one, in the engine stand-in's font.</summary>
        internal static Text NewText(string words)
        {
            Player.ResourceLoader = (path, type) => path.StartsWith("Fonts/") ? new Font() : null;
            var objects = new UnityGameObjectFactory(new UnityComponentProvider());
            return new Text(words, null, new UnityTextController(objects, new UnityFontFactory(), null, null, null,
                new UnityApplication(null, null, null)), new LayoutManager(objects.Create(), null), null, null, null, null, null);
        }

        [Fact]
        public void AHalfScaleTextOneLineTooTallIsFittedByTakingOnePointOffItsSize()
        {
            var text = NewText("one two three");
            text.Scale = 0.5;

            // 24 points show as 12 at half scale, 13 high; 23 points fit 12.
            Assert.Equal(23 * 0.5, text.FitTextToHeight(12));
        }
    }

    /// <summary>
    /// A colour given to a word stays on it when the text is laid out again, and the new layout
    /// breaks the lines afresh.
    /// </summary>
    [Collection("Engine stand-in")]
    public class TextColourTests
    {
        [Fact]
        public void AColouredWordKeepsItsColourAndNoOldLineBreakWhenTheTextIsLaidOutAgain()
        {
            Player.ResourceLoader = (path, type) => path.StartsWith("Fonts/") ? new Font() : null;
            var text = new UnityTextController(new UnityGameObjectFactory(new UnityComponentProvider()),
                new UnityFontFactory(), null, null, null, new UnityApplication(null, null, null));
            text.WordWrap = true;
            text.Width = 60;
            text.Text = "one two three four five six";
            text.ColorizeSubText("two", 1, Colors.Red);
            Assert.True(text.IsWrapped);
            text.ColorizeSubText("five", 1, Colors.Red);
            text.Width = 1000;

            Assert.False(text.IsWrapped);
            Assert.Contains(">two</color>", text.FormattedText);
            Assert.Contains(">five</color>", text.FormattedText);
            Assert.DoesNotContain("\n", text.FormattedText);
        }

        [Fact]
        public void HighlightingTheSecondOfTwoAdjacentEqualLettersHighlightsThatLetter()
        {
            var text = TextFitTests.NewText("perro");

            Assert.True(text.HighlightSubstring(3, 1));
            Assert.StartsWith("per<color=", text.GetTextMeshText(true));
        }

        [Fact]
        public void TheColourOfATagWrittenInUppercaseHexIsReadBack()
        {
            // ColorizeSubText writes the tag through ToHexColor, in uppercase hex digits.
            Assert.Equal(Colors.Red, "<color=#FF0000FF>Lessons</color>".GetColorFromText());
        }
    }

    /// <summary>
    /// The clock and the particle system do as they are set up to.
    /// </summary>
    [Collection("Engine stand-in")]
    public class ClockAndParticleTests
    {
        [Fact]
        public void AClockThatDoesNotCountUpTakesASecondOffEachTick()
        {
            var clock = new GraphicalClock(null, Fake.Of<IGraphicFactory>(), Fake.Of<IActivityTimerFactory>(), false);
            clock.SetTime("0,1,0");

            clock.ClockHandler(null, null);
            Assert.Equal("0,0,59", clock.GeTime());
        }

        [Fact]
        public void AnEmitterLocationInsideTheParticleSystemIsTaken()
        {
            var objects = new UnityGameObjectFactory(new UnityComponentProvider());
            var particles = new Sprites.ParticleSystem(null, new UnityParticleSystemControllerFactory(objects, null, null, null).Create(),
                new LayoutManager(objects.Create(), null), null, null);
            particles.Location = new Point(0, 0);
            particles.Width = particles.Height = 100;

            particles.EmitterLocation = new Point(10, 20);
            Assert.Equal(new Point(10, 20), particles.EmitterLocation);
        }
    }

    /// <summary>
    /// A booster whose media set cannot be looked up says so to the state that waits for it.
    /// </summary>
    public class BoosterDownloadTests
    {
        private class FailingLookup : IMediaSetFactory
        {
            public Task<IMediaSet> LookupMedia(string activityName, int dataSet = 1, bool lookupActivityType = true)
            {
                var lookup = new TaskCompletionSource<IMediaSet>();
                lookup.SetException(new InvalidOperationException("No lookup file"));
                return lookup.Task;
            }
        }

        [Fact]
        public void AFailedMediaSetLookupEndsTheBoostersDownloadWaitWithTheError()
        {
            var download = new BoosterFactory().Create(new FailingLookup(), null, null, null, null, null).Download();

            Assert.Throws<InvalidOperationException>(() => download.IsFinished);
        }
    }
}
