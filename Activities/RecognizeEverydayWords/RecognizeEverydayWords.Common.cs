/*
 * Indicator keeps four graphics for one answer slot stacked at one spot and shows at most one of
 * normal, correct or incorrect at a time. TargetBox only pairs a background graphic with a target
 * graphic. Setting Location puts the indicator back to its neutral state, and GotAnswerCorrect
 * then swaps it to a result. The highlight sprite hangs off the correct graphic, so flashing and
 * resizing reach it through Correct.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RecognizeEverydayWords
{
    public class TargetBox
    {
        public IGraphic Background { get; set; }
        public IGraphic Target { get; set; }
    }
	
    public class Indicator
    {
        IGraphic Background { get; set; }
        IGraphic Normal { get; set; }
		IGraphic Correct { get; set; }
        IGraphic Incorrect { get; set; }

        public Point Location 
        { 
          get
          {
            return Normal.Location;
          }
          set
          {
            // Only the background is nudged 0.5 to the left. Moving the indicator also resets it
            // to show just the normal graphic.
            Background.Location = new Point(value.X - 0.5, value.Y);
            Normal.Location = value;
            Normal.Visible = true;
            Correct.Location = value;
            Correct.Visible = false;
            Incorrect.Location = value;
            Incorrect.Visible = false;

          }
        }

        public Indicator(IGraphic background, IGraphic normal, IGraphic correct, IGraphic incorrect, IGraphic highlight)
        {
            Background = background;
            Normal = normal;

            Correct = correct;
            // The highlight is reached only through Correct.HighlightSprite, both for flashing and
            // for resizing.
            Correct.HighlightSprite = highlight;

            Incorrect = incorrect;

        }

        public void GotAnswerCorrect(bool answeredCorrect)
        {
            // Normal is hidden in both cases, so exactly one of Correct or Incorrect is left
            // showing.
            Normal.Visible = false;
            if (answeredCorrect)
            {
                Correct.Visible = true;
                Incorrect.Visible = false;
            }
            else
            {
                Incorrect.Visible = true;
                Correct.Visible = false;

            }
        }

        public void FlashCorrect()
        {
            // Flashing starts only once GotAnswerCorrect(true) has made Correct visible. A
            // Location reset hides it again.
            if (Correct.Visible)
            {
                Correct.StartFlashing();
            }
        }

        public void StopFlahing()
        {
            Correct.StopFlashing();
        }

        public void Resize(double scaleFactor)
        {
            Background.Resize(scaleFactor, true);
            Normal.Resize(scaleFactor, true);
            Correct.Resize(scaleFactor, true);
            // The highlight is its own graphic, so it needs its own resize call.
            Correct.HighlightSprite.Resize(scaleFactor, true);
            Incorrect.Resize(scaleFactor, true);
        }

        public void Dispose()
        {
            Background.Dispose();
            Normal.Dispose();
            Correct.Dispose();
            Incorrect.Dispose();
        }
    }
}
