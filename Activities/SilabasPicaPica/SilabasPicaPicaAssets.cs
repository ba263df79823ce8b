/*
 * Wraps the activity's graphics and text objects in three helper types. Pepper keeps one image
 * hidden at a fixed spot until PlayAnimation shows it at 30 by 30 and grows it back to its
 * original size. Iguana attaches eyes, irises and a blink animation to a still body image, shows
 * the blink only while it plays, and can hide the body to show an assignable reward animation.
 * AssessmentWord builds one text per character of a word containing a "__" gap, plus three
 * whole-word texts, and lays them out left to right. It then switches which of these is visible,
 * enabled or highlighted as the blanks get filled, and both Iguana and AssessmentWord dispose the
 * graphics they were built with.
 */
using Imagine.Activities.SilabasPicaPica;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using System;

namespace Imagine.Activities.SilabasPicaPica {
    public class Pepper {
        /// <summary>
        /// The image stays hidden until PlayAnimation, so constructing a pepper puts nothing on
        /// screen.
        /// </summary>
        public Pepper(IGraphic image, Point location) {
            _image = image;
            _image.Visible = false;
            _image.Location = location;
        }

        //Animations
        public WaitEvent PlayAnimation() {
            // Moves the registration point to the middle of the top edge and adds half the width
            // to X to make up for it. For example, width 60 at X 100 gives reg point (30, 0) and X
            // 130.
            _image.RegPoint = new Point(_image.Width/2, 0);
            _image.Location = new Point(_image.Width/2 + _image.Location.X, _image.Location.Y);
            // The full size is read before the shrink below so the grow step can return to it.
            double width = _image.Width;
            double height = _image.Height;
            // Shrinks the image to 30 by 30 before making it visible, so it first appears small.
            _image.Resize(30, 30, true, true);
            _image.Visible = true;
            // Grows back to the saved size around the centre over 500, and the resize's WaitEvent
            // is handed to the caller.
            return _image.ResizeToAroundCenter(width, height, 500);
        }

        private readonly IGraphic _image;
    }

    public class Iguana : IDisposable {
        public Iguana(IGraphic iguanaStill, IGraphic iguanaEyes, IGraphic iguanaLeftIris, IGraphic iguanaRightIris, IAnimation blinkAnimation) {
            _iguanaStill = iguanaStill;
            _iguanaEyes = iguanaEyes;
            _iguanaLeftIris = iguanaLeftIris;
            _iguanaRightIris = iguanaRightIris;
            _blinkAnimation = blinkAnimation;
            // Sets fixed placements for the body, the eye parts and the blink before they are
            // given the body as parent.
            _iguanaStill.Location = new Point(13, 179);
            _iguanaEyes.Location = new Point(59, 8);
            _iguanaLeftIris.Location = new Point(81, 29);
            _iguanaRightIris.Location = new Point(132, 23);
            _blinkAnimation.Location = new Point(57, 5);

            // The eyes sit at a lower ZIndex than the two irises.
            _iguanaEyes.ZIndex = -2;
            _iguanaLeftIris.ZIndex = -1;
            _iguanaRightIris.ZIndex = -1;
            
            _iguanaEyes.ChangeParentTo(_iguanaStill);
            _iguanaLeftIris.ChangeParentTo(_iguanaStill);
            _iguanaRightIris.ChangeParentTo(_iguanaStill);
            _blinkAnimation.ChangeParentTo(_iguanaStill);

            // The blink stays hidden between plays: PlayBlinkAnimation shows it, and
            // BlinkCompleted hides it again once it finishes.
            _blinkAnimation.Visible = false;
            _blinkAnimation.Completed += BlinkCompleted;
        }

        //Animations
        public IAnimation RewardAnimation { get; set; }
        /// <summary>
        /// RewardAnimation must be assigned before this call, because it is dereferenced straight
        /// away. The still body is hidden, and the reward is placed, raised to ZIndex 1, parented
        /// to the body and shown.
        /// </summary>
        public WaitEvent PlayRewardAnimation() {
            _iguanaStill.Visible = false;
            RewardAnimation.Location = new Point(-13, -178.5);
            RewardAnimation.ZIndex = 1;
            RewardAnimation.ChangeParentTo(_iguanaStill);
            RewardAnimation.Visible = true;
           return RewardAnimation.Play(true);
        }

        public WaitEvent PlayBlinkAnimation() {
            _blinkAnimation.Visible = true;
            return _blinkAnimation.Play(true);
        }

        private void BlinkCompleted(object sender, EventArgs args) {
            _blinkAnimation.Visible = false;
        }

		/// <summary>
		/// Unsubscribes from Completed before disposing the blink animation. RewardAnimation is not
		/// disposed here.
		/// </summary>
		public void Dispose() {
            _blinkAnimation.Completed -= BlinkCompleted;

            _iguanaStill.Dispose();
            _iguanaEyes.Dispose();
            _iguanaLeftIris.Dispose();
            _iguanaRightIris.Dispose();
            _blinkAnimation.Dispose();
        }

		private readonly IGraphic _iguanaStill;
        private readonly IGraphic _iguanaEyes;
        private readonly IGraphic _iguanaLeftIris;
        private readonly IGraphic _iguanaRightIris;
        private readonly IAnimation _blinkAnimation;
    }

    public class AssessmentWord : IDisposable {
        /// <summary>
        /// Index of the first "__" in the blank word, or -1 if the word has none.
        /// </summary>
        public readonly int _firstBlank;
        /// <summary>
        /// The second blank is always the character right after the first.
        /// </summary>
        public readonly int _secondBlank;

        private Point _location;

        public IText TargetWord { get; set; }
        public IText PartiallyFilledWord1 { get; set; }
        public IText PartiallyFilledWord2 { get; set; }
        public IText[] IndividualLetters { get; set; }

        public Point Location {
            get { return _location; }
            set { SetLocation(value); }
        }

        public double Width {
            get { return CalculateWidth(); }
        }

        /// <summary>
        /// One text is made per character of blank. With blank "ca__" and target "casa", the blanks
        /// are indices 2 and 3, PartiallyFilledWord1 reads "cas_" and PartiallyFilledWord2 reads
        /// "ca_a". The target must reach index _secondBlank, or the indexing below throws.
        /// </summary>
        public AssessmentWord(SilabasPicaPica activity, string blank, string target) {
            _firstBlank = blank.IndexOf("__", StringComparison.Ordinal);
            _secondBlank = _firstBlank + 1;
            IndividualLetters = new IText[blank.Length];
            for (int i = 0; i < blank.Length; i++) {
                IndividualLetters[i] = activity.InitializeText(string.Concat(blank[i]), null);
                IndividualLetters[i].FontSize = 65;
            }

            TargetWord = activity.InitializeText(target, null);
            TargetWord.FontSize = 65;
            PartiallyFilledWord1 = activity.InitializeText(blank.Replace("__", string.Concat(target[_firstBlank], "_")), null);
            PartiallyFilledWord1.FontSize = 65;
            PartiallyFilledWord2 = activity.InitializeText(blank.Replace("__", string.Concat("_", target[_secondBlank])), null);
            PartiallyFilledWord2.FontSize = 65;

            // Only the individual letters start visible; the three whole-word texts wait for the
            // Display methods.
            TargetWord.Visible = false;
            PartiallyFilledWord1.Visible = false;
            PartiallyFilledWord2.Visible = false;
        }

        /// <summary>
        /// Each "_" takes a fixed 40 of horizontal space and any other letter takes its measured
        /// Width. Letters "c" (30), "a" (28), "_", "_" land at offsets 0, 30, 58 and 98. The three
        /// whole-word texts all sit at the word's origin.
        /// </summary>
        private void SetLocation(Point value) {
            _location = value;
            double currWidth = 0;
            for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Location = new Point(value.X + currWidth, value.Y);

                if (IndividualLetters[i].GetText() == "_") {
                    currWidth += 40;
                }
                else {
                    currWidth += IndividualLetters[i].Width;
                }
            }

            TargetWord.Location = value;
            PartiallyFilledWord1.Location = value;
            PartiallyFilledWord2.Location = value;
        }

        /// <summary>
        /// Adds the same spacing as SetLocation for every letter except the last, and uses 40 when
        /// a letter reports zero width. The last letter adds its NaturalWidth instead. An empty
        /// letter array makes the final index -1 and throws.
        /// </summary>
        private double CalculateWidth() {
            double cumWidth = 0;
            for (int i = 0; i < IndividualLetters.Length - 1; i++) {
                if (IndividualLetters[i].GetText() == "_")
                {
                    cumWidth += 40;
                }
                else if (IndividualLetters[i].Width > 0)
                {
                    cumWidth += IndividualLetters[i].Width;
                }
                else
                {
                    cumWidth += 40;
                }
            }
            return (cumWidth += IndividualLetters[IndividualLetters.Length - 1].NaturalWidth);
        }

        /// <summary>
        /// The enabled state is what IsCollidingWithFirstBlank and IsCollidingWithSecondBlank
        /// check.
        /// </summary>
        public void EnableFirstBlank() {
            IndividualLetters[_firstBlank].Enable();
        }

        public void EnableSecondBlank() {
            IndividualLetters[_secondBlank].Enable();
        }

        public void DisableFirstBlank() {
            IndividualLetters[_firstBlank].Disable();
        }

        public void DisableSecondBlank() {
            IndividualLetters[_secondBlank].Disable();
        }

        /// <summary>
        /// Hides every per-letter text and both partial words, so only the completed word is shown.
        /// </summary>
        public void DisplayTargetWord() {
            for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Visible = false;
            }

            PartiallyFilledWord1.Visible = false;
            PartiallyFilledWord2.Visible = false;
            TargetWord.Visible = true;
        }

		/// <summary>
		/// Shows only the word with the first blank filled.
		/// </summary>
		public void DisplayPartiallyFilledWord1() {
            for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Visible = false;
            }

            PartiallyFilledWord2.Visible = false;
            TargetWord.Visible = false;
            PartiallyFilledWord1.Visible = true;
		}

        /// <summary>
        /// Shows only the word with the second blank filled.
        /// </summary>
        public void DisplayPartiallyFilledWord2() {
            for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Visible = false;
            }

            PartiallyFilledWord1.Visible = false;
            TargetWord.Visible = false;
            PartiallyFilledWord2.Visible = true;
        }

        /// <summary>
        /// True only when the first blank is enabled, the first partial word is not already
        /// showing, and the letter overlaps that blank's text.
        /// </summary>
        public bool IsCollidingWithFirstBlank(IText letter) {
            return IndividualLetters[_firstBlank].IsEnabled && !PartiallyFilledWord1.Visible && IndividualLetters[_firstBlank].IsCollidingWith(letter);
        }
        
        /// <summary>
        /// Same test as the first blank, but checks the second blank and PartiallyFilledWord2.
        /// </summary>
        public bool IsCollidingWithSecondBlank(IText letter) {
            return IndividualLetters[_secondBlank].IsEnabled && !PartiallyFilledWord2.Visible && IndividualLetters[_secondBlank].IsCollidingWith(letter);
        }

        /// <summary>
        /// Highlights the "_" in the first partial word and the first "_" letter, then stops.
        /// </summary>
        public void HighlightFirstBlank() {
            PartiallyFilledWord1.HighlightText("_", 1, true);
            for (int i = 0; i < IndividualLetters.Length; i++) {
                if (IndividualLetters[i].GetText() == "_") {
                    IndividualLetters[i].Highlight();
                    return;
                }
            }
        }

        /// <summary>
        /// Highlights the letter right after the first "_" found, which is the second blank when
        /// the two blanks are adjacent.
        /// </summary>
        public void HighlightSecondBlank() {
            PartiallyFilledWord2.HighlightText("_", 1, true);
            for (int i = 0; i < IndividualLetters.Length; i++) {
                if (IndividualLetters[i].GetText() == "_") {
                    IndividualLetters[i + 1].Highlight();
                    return;
                }
            }
        }

        /// <summary>
        /// Clears highlights on both partial words and on every letter, whichever blank was
        /// highlighted.
        /// </summary>
        public void UnhighlightBlanks() {
            PartiallyFilledWord1.UnHighlightAllText();
            PartiallyFilledWord2.UnHighlightAllText();
            for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Unhighlight();
            }
        }

		/// <summary>
		/// Disposes the three whole-word texts and every per-letter text.
		/// </summary>
		public void Dispose() {
            TargetWord.Dispose();
            PartiallyFilledWord1.Dispose();
            PartiallyFilledWord2.Dispose();
			for (int i = 0; i < IndividualLetters.Length; i++) {
                IndividualLetters[i].Dispose();
            }
        }
    }
}
