/*
 * Builds the paged passage text for a book question. It creates a text sprite with fixed width,
 * font size and position, and wraps it and the passage text in a PagedText. It turns on arrow
 * paging only when the text runs past one page, and makes the passage flash while the intro audio
 * plays.
 */
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Handles the special page cloning needed for Passage/Text questions
    /// </summary>
    abstract class PagedPassagePlayer : BookQuestionPlayer
    {

        public PagedPassagePlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override void SetUp()
        {
            base.SetUp();

            var passageText = Factory.TextFactory.Create("");

            passageText.Width = 337;
            passageText.FontSize = 20;
            passageText.Location = new Point(62, 28);
            passageText.SetHighlightColor(HighlightColor);
            passageText.ZIndex = 2;
            // Doubles every newline so each line break in the passage text is followed by a blank
            // line.
            PassageText = new PagedText(passageText, Data.TestPassage.Text.Replace("\n", "\n\n"), 490, HighlightColor);
             
            QuestionDisposables.Add(PassageText);

            // CanPageForward on a fresh PagedText means the passage has more than one page, so the
            // arrows and the page-turn instruction are only added then.
            if (PassageText.CanPageForward)
            {
                SetUpForMultiPagePassage();
            }
            
            IntroAudioSequence.Started += IntroSequenceStarted;
            IntroAudioSequence.Stopped += IntroSequenceStopped;
        }
    }
}
