/*
 * Drives two four-choice quizzes, a set of cue-point handlers and a drag-to-blank sentence builder
 * for the activity, and moves it on by calling StateManager.GoToState. A choice handler stores the
 * pressed text in _quizAnswerText and arms the check button. The matching check handler reads that
 * field to pick a correct, first-wrong or second-wrong state, and _secondTry and _finalTry carry
 * the attempt count between presses. The simile quiz treats _quizAText as right and the metaphor
 * quiz treats _quizBText as right. Cue-point handlers only move, resize, show or hide words.
 * FillInWord writes a dragged phrase into one of three blanks and advances once all three are
 * filled.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Assets;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Localization;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
    public partial class FigurativelySpeaking : Activity
    {
        /// <summary>
        /// Runs when a simile choice text is pressed. It clears every choice and bullet highlight
        /// first, so only the newly pressed choice and its child graphics stay lit.
        /// </summary>
        private void SimileQuizChoiceClicked(object sender, PressEventArgs e)
        {
            AudioManager.Play(_clickSfxAudio);
            _quizAText.Unhighlight();
            _quizBText.Unhighlight();
            _quizCText.Unhighlight();
            _quizDText.Unhighlight();
            _bulletAGraphic.Unhighlight();
            _bulletBGraphic.Unhighlight();
            _bulletCGraphic.Unhighlight();
            _bulletDGraphic.Unhighlight();
            // The sender must be an IText, or the cast throws. CheckSimileQuizClicked later
            // compares this field by reference against _quizAText.
            _quizAnswerText = (IText)sender;
            _quizAnswerText.Highlight();
            // Detaching before the re-attach below leaves the check button with at most one
            // subscription from this handler. Without it, pressing several choices in a row would
            // make a single check press run the grading more than once.
            _checkButtonGraphic.Pressed -= CheckSimileQuizClicked;
            foreach(IGraphic graphic in _quizAnswerText.Children)
            {
                graphic.Highlight();
            }
            // After two wrong checks, B, C and D are unhooked in CheckSimileQuizClicked, so only
            // _quizAText can still reach this handler. Picking it goes straight to the wrap-up
            // state.
            if(_quizAnswerText == _quizAText && _finalTry)
            {
                StateManager.GoToState(SimileWrapUpState);
            }
            _checkButtonGraphic.Highlight();
            _checkButtonGraphic.Pressed += CheckSimileQuizClicked;
            _checkButtonGraphic.Enable();
        }

        /// <summary>
        /// Grades the stored choice. It detaches itself and disables input before any state change,
        /// so a second press cannot grade the same answer twice.
        /// </summary>
        private void CheckSimileQuizClicked(object sender, PressEventArgs e)
        {
            _checkButtonGraphic.Unhighlight();
            _checkButtonGraphic.Pressed -= CheckSimileQuizClicked;
            DisableUserInput(true);
            if(_quizAnswerText == _quizAText)
            {
                StateManager.GoToState(SimileQuizCorrectState);
            }
            else
            {
                _quizAnswerText.Unhighlight();
                foreach(IGraphic graphic in _quizAnswerText.Children)
                {
                    graphic.Unhighlight();
                }
                // First wrong answer: greys out and disables just that choice, fades its children
                // to half opacity, and sets _secondTry so the next wrong answer takes the else
                // branch.
                if(!_secondTry)
                {
                    _secondTry = true;
                    _quizAnswerText.SetColor(Colors.Gray);
                    foreach(IGraphic graphic in _quizAnswerText.Children)
                    {
                        graphic.Opacity = 0.5;
                        graphic.Disable();
                    }
                    _quizAnswerText.Disable();
                    StateManager.GoToState(SimileQuizIncorrect1State);
                }
                else
                {
                    // Second wrong answer: unhooks and greys B, C and D with their bullets,
                    // leaving _quizAText the only live choice. It also sets _finalTry so that
                    // SimileQuizChoiceClicked sends a pick of A to the wrap-up state.
                    _finalTry = true;
                    _quizBText.Pressed -= SimileQuizChoiceClicked;
                    _quizCText.Pressed -= SimileQuizChoiceClicked;
                    _quizDText.Pressed -= SimileQuizChoiceClicked;
                    _quizBText.Disable();
                    _quizCText.Disable();
                    _quizDText.Disable();
                    _quizBText.SetColor(Colors.Gray);
                    _quizCText.SetColor(Colors.Gray);
                    _quizDText.SetColor(Colors.Gray);
                    _bulletBGraphic.SetColor(Colors.Gray);
                    _bulletCGraphic.SetColor(Colors.Gray);
                    _bulletDGraphic.SetColor(Colors.Gray);
                    _checkButtonGraphic.Pressed -= CheckSimileQuizClicked;
                    _checkButtonGraphic.Disable();
                    StateManager.GoToState(SimileQuizIncorrect2State);
                }
            }
        }

        /// <summary>
        /// Maps a pressed bullet to its choice text, so bullets and texts share
        /// MetaphorQuizChoiceClicked. The sender must be an IGraphic, and a sender matching no
        /// bullet is ignored.
        /// </summary>
        private void MetaphorQuizChoiceBullletClicked(object sender, PressEventArgs e)
        {
            IGraphic graphic = (IGraphic)sender;
            if(graphic == _bulletAGraphic)
            {
                MetaphorQuizChoiceClicked(_quizAText , e);
            }
            else if(graphic == _bulletBGraphic)
            {
                MetaphorQuizChoiceClicked(_quizBText, e);
            }
            else if(graphic == _bulletCGraphic)
            {
                MetaphorQuizChoiceClicked(_quizCText, e);
            }
            else if(graphic == _bulletDGraphic)
            {
                MetaphorQuizChoiceClicked(_quizDText, e);
            }
        }

        /// <summary>
        /// Same flow as SimileQuizChoiceClicked, but on the final try the wrap-up shortcut fires
        /// for _quizBText, the metaphor quiz's correct choice.
        /// </summary>
        private void MetaphorQuizChoiceClicked(object sender, PressEventArgs e)
        {
            AudioManager.Play(_clickSfxAudio);
            _quizAText.Unhighlight();
            _quizBText.Unhighlight();
            _quizCText.Unhighlight();
            _quizDText.Unhighlight();
            _bulletAGraphic.Unhighlight();
            _bulletBGraphic.Unhighlight();
            _bulletCGraphic.Unhighlight();
            _bulletDGraphic.Unhighlight();
            _quizAnswerText = (IText)sender;
            _quizAnswerText.Highlight();
            // Detached first for the same reason as in the simile handler: it keeps at most one
            // check subscription.
            _checkButtonGraphic.Pressed -= CheckMetaphorQuizClicked;
            foreach(IGraphic graphic in _quizAnswerText.Children)
            {
                graphic.Highlight();
            }
            if(_quizAnswerText == _quizBText && _finalTry)
            {
                StateManager.GoToState(MetaphorWrapUpState);
            }
            _checkButtonGraphic.Highlight();
            _checkButtonGraphic.Pressed += CheckMetaphorQuizClicked;
            _checkButtonGraphic.Enable();
        }

        /// <summary>
        /// Mirrors CheckSimileQuizClicked, with _quizBText as the right answer.
        /// </summary>
        private void CheckMetaphorQuizClicked(object sender, PressEventArgs e)
        {
            _checkButtonGraphic.Unhighlight();
            _checkButtonGraphic.Pressed -= CheckMetaphorQuizClicked;
            DisableUserInput(true);
            if(_quizAnswerText == _quizBText)
            {
                StateManager.GoToState(MetaphorQuizCorrectState);
            }
            else
            {
                _quizAnswerText.Unhighlight();
                foreach(IGraphic graphic in _quizAnswerText.Children)
                {
                    graphic.Unhighlight();
                }
                // This is the same _secondTry flag that CheckSimileQuizClicked reads and sets.
                if(!_secondTry)
                {
                    _secondTry = true;
                    _quizAnswerText.SetColor(Colors.Gray);
                    foreach(IGraphic graphic in _quizAnswerText.Children)
                    {
                        graphic.Opacity = 0.5;
                        graphic.Disable();
                    }
                    _quizAnswerText.Disable();
                    StateManager.GoToState(MetaphorQuizIncorrect1State);
                }
                else
                {
                    // On the second miss, A, C and D are greyed and unhooked, leaving B the only
                    // live choice.
                    _finalTry = true;
                    _quizAText.Pressed -= MetaphorQuizChoiceClicked;
                    _quizCText.Pressed -= MetaphorQuizChoiceClicked;
                    _quizDText.Pressed -= MetaphorQuizChoiceClicked;
                    _quizAText.Disable();
                    _quizCText.Disable();
                    _quizDText.Disable();
                    _quizAText.SetColor(Colors.Gray);
                    _quizCText.SetColor(Colors.Gray);
                    _quizDText.SetColor(Colors.Gray);
                    _bulletAGraphic.SetColor(Colors.Gray);
                    _bulletCGraphic.SetColor(Colors.Gray);
                    _bulletDGraphic.SetColor(Colors.Gray);
                    _checkButtonGraphic.Pressed -= CheckMetaphorQuizClicked;
                    _checkButtonGraphic.Disable();
                    StateManager.GoToState(MetaphorQuizIncorrect2State);
                }
            }
        }

        /// <summary>
        /// From here, cue-point handlers set fixed positions and font sizes for the headline words
        /// as playback reaches each cue.
        /// </summary>
        private void ShowSimiles(object sender, CuePointReachedEventArgs args)
        {
            _simileText.FontSize = 122;
            _simileText.Location = new Point(210d, 100d);
        }

        private void ShowLike(object sender, CuePointReachedEventArgs args)
        {
            _likeText.Location = new Point(235d, 280d);
            _likeText.FontSize = 88;
        }

        private void ShowAs(object sender, CuePointReachedEventArgs args)
        {
            _asText.Location = new Point(475d, 280d);
            _asText.FontSize = 88;
        }

        private void ShowMetaphors(object sender, CuePointReachedEventArgs args)
        {
            _metaphorText.FontSize = 122;
            _metaphorText.Location = new Point(95d, 275d);
        }

        /// <summary>
        /// Places _isText small (48) and higher up. ShowIsDatasetFive below puts the same text at
        /// size 88 on the y 280 row that ShowLike and ShowAs use.
        /// </summary>
        private void ShowIs(object sender, CuePointReachedEventArgs args)
        {
            _isText.Location = new Point(395d, 175d);
            _isText.FontSize = 48;
        }

        private void ShowIsDatasetFive(object sender, CuePointReachedEventArgs args)
        {
            _isText.Location = new Point(375d, 280d);
            _isText.FontSize = 88;
        }

        /// <summary>
        /// Hides the simile words and shows _metaphorText on the top row (y 100), the row where
        /// ShowSimiles puts _simileText.
        /// </summary>
        private void SwitchSimileWithMetaphor(object sender, CuePointReachedEventArgs args)
        {
            _simileText.Visible = false;
            _likeText.Visible = false;
            _asText.Visible = false;
            _metaphorText.Visible = true;
            _metaphorText.Location = new Point(85d, 100d);
        }

        /// <summary>
        /// One-shot handler: it unhooks and disables _metaphorText before moving to
        /// MetaphorsOtherFormsState, so it cannot fire again.
        /// </summary>
        private void SelectMetaphor(object sender, PressEventArgs e)
        {
            _metaphorText.Unhighlight();
            _metaphorText.Pressed -= SelectMetaphor;
            _metaphorText.Disable();
            DisableUserInput(true);
            StateManager.GoToState(MetaphorsOtherFormsState);
        }

        /// <summary>
        /// Writes the phrase of the currently dragged option into blank 1, 2 or 3 and stores its
        /// audio in the matching slot of _dragSentenceAudioArray. Which options count depends on
        /// _startPoint. Up to SimileSentenceMeaning, the mirror phrases apply; from
        /// MetaphorIdentify through MetaphorImage, the clown phrases apply.
        /// </summary>
        private void FillInWord(int blankPosition)
        {
            string sentenceText = "";
            // Maps blanks 1–3 to array indexes 0–2. Any other value leaves _dragSentenceArrayIndex
            // as it was.
            switch(blankPosition)
            {
                case 1:
                    _dragSentenceArrayIndex = 0;
                    break;
                case 2:
                    _dragSentenceArrayIndex = 1;
                    break;
                case 3:
                    _dragSentenceArrayIndex = 2;
                    break;
            }
            if(_startPoint <= (int)StartingPoint.SimileSentenceMeaning)
            {
                // Each match plays the correct sound, the subject audio and the phrase audio as
                // one sequence, then disposes the dragged option sprite.
                if(_currentWordSprite == _dragOptionOneText)
                {
                    sentenceText = "are flat";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _mirrorAudio, _areFlatAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _areFlatAudio;
                    _dragOptionOneText.Dispose();
                }
                else if(_currentWordSprite == _dragOptionThreeText)
                {
                    sentenceText = "show your reflection";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _mirrorAudio, _showYourReflectionAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _showYourReflectionAudio;
                    _dragOptionThreeText.Dispose();
                }
                else if(_currentWordSprite == _dragOptionFiveText)
                {
                    sentenceText = "are smooth";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _mirrorAudio, _areSmoothAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _areSmoothAudio;
                    _dragOptionFiveText.Dispose();
                }
            }
            else if(_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage)
            {
                // _dragOptionFiveText appears in both ranges, and its phrase depends only on which
                // _startPoint range applies.
                if(_currentWordSprite == _dragOptionTwoText)
                {
                    sentenceText = "make people laugh";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _clownsAudio, _makePeopleLaughAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _makePeopleLaughAudio;
                    _dragOptionTwoText.Dispose();
                }
                else if(_currentWordSprite == _dragOptionFourText)
                {
                    sentenceText = "do tricks";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _clownsAudio, _doTricksAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _doTricksAudio;
                    _dragOptionFourText.Dispose();
                }
                else if(_currentWordSprite == _dragOptionFiveText)
                {
                    sentenceText = "are silly";
                    AudioManager.Play(new AudioSequence(_correctSfxAudio, _clownsAudio, _areSillyAudio));
                    _dragSentenceAudioArray[_dragSentenceArrayIndex] = _areSillyAudio;
                    _dragOptionFiveText.Dispose();
                }
            }
            // If _currentWordSprite matched no option in the active range, sentenceText stays
            // empty, yet the chosen blank is still set and marked full.
            switch(blankPosition)
            {
                case 1:
                    _blank1Text.SetText(sentenceText);
                    // _slotsFull is indexed 0–2, so blankPosition 2 sets _slotsFull[1].
                    _slotsFull[blankPosition - 1] = true;
                    break;
                case 2:
                    _blank2Text.SetText(sentenceText);
                    _slotsFull[blankPosition - 1] = true;
                    break;
                case 3:
                    _blank3Text.SetText(sentenceText);
                    _slotsFull[blankPosition - 1] = true;
                    break;
            }
            if(_startPoint <= (int)StartingPoint.SimileSentenceMeaning)
            {
                // Rebuilds the whole sentence from all three blanks each time. For example, blanks
                // "are flat", "are smooth" and "show your reflection" give "Mirrors are flat, are
                // smooth, and show your reflection."
                _dragDropText.SetText("Mirrors " + _blank1Text.GetText() + ", " + _blank2Text.GetText() + ", and " + _blank3Text.GetText() + ".");
                if(_slotsFull[0] && _slotsFull[1] && _slotsFull[2])
                {
                    // Input is disabled before the state change, and only once every slot is full.
                    DisableUserInput(true);
                    StateManager.GoToState(LikeMirrorPlayAudioState);
                }
            }
            else if(_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage)
            {
                // Clown version of the same sentence; once all three slots are full it moves to
                // LikeClownPlayAudioState.
                _dragDropText.SetText("Clowns " + _blank1Text.GetText() + ", " + _blank2Text.GetText() + ", and " + _blank3Text.GetText() + ".");
                if(_slotsFull[0] && _slotsFull[1] && _slotsFull[2])
                {
                    DisableUserInput(true);
                    StateManager.GoToState(LikeClownPlayAudioState);
                }
            }
        }
    }
}
