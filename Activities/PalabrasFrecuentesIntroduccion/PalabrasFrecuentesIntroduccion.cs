/*
 * Adapts the bug-and-word activity of its base class to a three-word introduction, replacing the
 * base hooks for progress, scoring, fonts and feedback audio. InitializeActivity builds one bug,
 * box, text and audio per word. State 10 then walks each word's bug across the screen and plays
 * the word, advancing `_currentWordIndex` until the last word hands off to state 11. State 11
 * submits the scores, shows all bugs at fixed spots and reads the first three words. Scores build
 * up in `_scoring` through AddScoringForSentence, which is driven by the incorrect-sentence count
 * that the base calls set through the SetFirst/SecondIncorrectSentenceProgress overrides.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.BrilliantBugs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Communication;
using Imagine.Interface.Dataset;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.PalabrasFrecuentesIntroduccion
{
    [ProductFeature(new Product[] { Product.K })]
    [ActivityVisibility(ReleaseLevel.Expedite, ReleaseVisibility.ActivityManager)]
    public class PalabrasFrecuentesIntroduccion : BrilliantBugs.BrilliantBugs
    {
        // DataSet limit for English instructions: instruction-typed English audio and the longer
        // incorrect-find prompt are used only when the student's L1 is English and DataSet is
        // below this value.
        private const int NoMoreEngDataset = 5;

        // Character index of the highlighted digit in the "1 2 3" progress text; each
        // AddProgressForSpanish adds 2 before highlighting, so it moves -2 → 0 → 2 → 4, landing on
        // "1", "2" and "3".
        private int progressIndex = -2;
        private IText _progressText;
        private int _currentSentence = -1;
        // Starts at -1 so the first AddScoringForSentence call matches no scoring branch; that
        // call only advances the sentence index and resets this count to 0.
        private int _incorrectSentenceCount = -1;
        // Skill name → {points earned, points possible}, handed to SetPercentageScoresData at the
        // start of End_State.
        private Dictionary<string, short[]> _scoring;
        // Starts at -1 and is advanced by every AddScoringForSentence call while below 3, so
        // entries are recorded only for indices 0, 1 and 2.
        private int _currentSentenceIndex = -1;

        public PalabrasFrecuentesIntroduccion(ActivityDependencies dependencies, IRandomFactory randomFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, randomFactory, audioSyncHighlighterFactory, progressDotsFactory)
        {
            // The constructor blocks state flow until the shared "BrilliantBugs" media set has
            // been added alongside this activity's own media.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("BrilliantBugs", true));
            _scoring = new Dictionary<string, short[]>();
        }

        [State(10)]
        public void Review_Word_State()
        {
            // Each case starts one step; a step that registers a WaitFor runs to completion before
            // the next interaction number is reached.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Also called from AddProgressForSpanish; the index guard inside it keeps the
                    // number of recorded entries at three at most.
                    AddScoringForSentence();
                    _wordTexts[_currentWordIndex].Visible = true;
                    // Parks the bug one bug-width left of x = 0, fully off the left edge, at a
                    // random height.
                    _bugs[_currentWordIndex].Location = new Point(-(_bugs[_currentWordIndex]).Width, (double)GetRandomYCoordinate());
                    break;

                case 1:
                    // The bug stops left of the word: 400 - (|X| + NaturalWidth/2). For example, X
                    // = -50 and NaturalWidth = 100 give 100, so the bug stops at x = 300, and its
                    // y is set so it is vertically centred on 300.
                    double curWordTextWidth = Math.Abs(_wordTexts[_currentWordIndex].X) + _wordTexts[_currentWordIndex].NaturalWidth / 2;
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(400 - curWordTextWidth, 300 - _bugs[_currentWordIndex].Height / 2f), 2000));
                    // A tilt of 8 with the timer and looping crawl sound plays while the bug
                    // moves; case 2 stops the sound and straightens the bug once the 2000 ms move
                    // is done.
                    _bugs[_currentWordIndex].RotateToAroundPoint(8, 500, new Point(_bugs[_currentWordIndex].Width / 2f, _bugs[_currentWordIndex].Height / 2f), EaseType.Linear);
                    _bugTimer.Start();
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    break;

                case 2:
                    AudioManager.InterruptSfxChannel();
                    _bugs[_currentWordIndex].RotateToAroundPoint(0, 250, new Point(_bugs[_currentWordIndex].Width / 2f, _bugs[_currentWordIndex].Height / 2f), EaseType.Linear);
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[_currentWordIndex]));
                    break;

                case 3:
                    var sequence1 = new AudioSequence(_sayAudio, _wordAudios[_currentWordIndex]);
                    StateManager.WaitFor(AudioManager.Play(sequence1));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 5:
                    // Crawls off toward x = 800 at a new random height, again with tilt, timer and
                    // looping crawl sound.
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(800, GetRandomYCoordinate()), 2000));
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    _bugs[_currentWordIndex].RotateToAroundPoint(8, 500, new Point(_bugs[_currentWordIndex].Width / 2f, _bugs[_currentWordIndex].Height / 2f), EaseType.Linear);
                    _bugTimer.Start();
                    break;

                case 6:
                    AudioManager.InterruptSfxChannel();
                    _bugs[_currentWordIndex].RotateToAroundPoint(0, 250, new Point(_bugs[_currentWordIndex].Width / 2f, _bugs[_currentWordIndex].Height / 2f), EaseType.Linear);
                    // Post-increment hides the current word's text and then advances to the next
                    // word before re-entering this state; after the last word the text stays
                    // visible and flow moves to End_State.
                    if (_currentWordIndex != _numWords - 1)
                    {
                        _wordTexts[_currentWordIndex++].Visible = false;
                        StateManager.GoToState(10);
                    }
                    else
                    {
                        StateManager.GoToState(11);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(11)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Scores are submitted first, so any sentence not yet scored by this point
                    // gets no entry.
                    SetPercentageScoresData(_scoring);
                    int positionNum = 0;
                    // `_endingPositions` holds three points, so this loop expects no more than
                    // three bugs.
                    foreach (IGraphic bug in _bugs)
                    {
                        bug.ChangeParentTo(_background);
                        bug.Location = _endingPositions[positionNum++];
                        // Bugs start transparent here and are faded in together in the next
                        // interaction.
                        bug.Opacity = 0;
                    }
                    for (int i = 0; i < _numWords; i++)
                    {
                        _wordTexts[i].Visible = true;
                        _wordBoxes[i].Visible = false;
                    }
                    break;

                case 1:
                    foreach (IGraphic bug in _bugs)
                    {
                        // Every fade registers a wait, so the next interaction starts after all
                        // bugs have faded in.
                        StateManager.WaitFor(bug.FadeIn(1500));
                    }
                    break;

                case 2:
                    // Cases 2–8 highlight and play words 0, 1 and 2 in turn with short pauses, so
                    // at least three words are required.
                    _wordTexts[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[0]));
                    break;

                case 3:
                    StateManager.WaitFor(Delay(750));
                    break;

                case 4:
                    _wordTexts[0].Unhighlight();
                    _wordTexts[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[1]));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(750));
                    break;

                case 6:
                    _wordTexts[1].Unhighlight();
                    _wordTexts[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[2]));
                    break;

                case 7:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 8:
                    _wordTexts[2].Unhighlight();
                    AudioManager.PlayInstruction(_letsGoAudio);
                    AudioManager.SetLastInstruction(_letsGoLastInst);
                    // Opens input for 15000 ms, then leaves the GoBack button flashing as the way
                    // out of the activity.
                    EnableUserInput(15000, false);
                    NavBar.EnableButton(NavBarButton.GoBack, false);
                    NavBar.LegacyShow(false);
                    NavBar.StartFlashing(NavBarButton.GoBack);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // The progress here is the single `_progressText`, so removing it is just disposing that
        // text.
        protected override void RemoveSpanishProgress()
        {
            _progressText.Dispose();
        }

        protected override void InitProgressDots()
        {
            // Puts the progress text near the bottom-left corner in place of base-class dots.
            _progressText.Location = new Point(15, 550);
        }

        // Creates a numbered text instead of dots; InitProgressDots later positions it, so this
        // must run first.
        protected override void CreateProgressDots()
        {
            CreateProgressText();
        }

        protected override void SetupFontForWord(IText word)
        {
            word.FontFamily = FontFamily.Andika;
        }

        // Per-letter progress is not shown in this activity, so these letter and sentence hooks do
        // nothing.
        protected override void IncorrectLetterIncorrectProgress()
        {
            return;
        }

        protected override void IncorrectLetterProgressIncrement()
        {
            return;
        }

        protected override void CorrectLetterProgress()
        {
            return;
        }

        protected override void SetFirstIncorrectSentenceProgress()
        {
            // With a count of 1 the sentence is scored 6 of 10 when AddScoringForSentence next
            // runs.
            _incorrectSentenceCount = 1;
        }

        protected override void SetSecondIncorrectSentenceProgress()
        {
            // Any count of 2 or more scores the sentence 0 of 10.
            _incorrectSentenceCount = 2;
        }

        protected override void CorrectSentenceProgress()
        {
            return;
        }

        private void CreateProgressText()
        {
            _progressText = InitializeText("1 2 3", 35, null);
            _progressText.FontFamily = FontFamily.Andika;
            _progressText.SetColor(128, 128, 128);
            // Highlights one character at the current `progressIndex`, which is -2 until the first
            // AddProgressForSpanish call.
            _progressText.HighlightSubstring(progressIndex, 1);
        }

        protected override void AudioAfterSentence()
        {
            return;
        }

        protected override void AddProgressForSpanish()
        {
            // Advances to the next digit, clears the old highlight and records the score for the
            // sentence just finished.
            progressIndex += 2;
            _progressText.UnHighlightAllText();
            _progressText.HighlightSubstring(progressIndex, 1);
            AddScoringForSentence();
        }

        private void AddScoringForSentence()
        {
            // Skips scoring once three sentences are recorded. With count 0 a sentence earns {10,
            // 10}, with 1 it earns {6, 10}, and with 2 or more it earns {0, 10}. A count of -1
            // adds nothing. Dictionary.Add throws if two words share a SkillName.
            if (_currentSentenceIndex < 3)
            {
                if (_incorrectSentenceCount == 0)
                {
                    _scoring.Add(_data.Words[_currentSentenceIndex].SkillName, new short[] { 10, 10 });
                }
                else if (_incorrectSentenceCount == 1)
                {
                    _scoring.Add(_data.Words[_currentSentenceIndex].SkillName, new short[] { 6, 10 });
                }
                else if (_incorrectSentenceCount >= 2)
                {
                    _scoring.Add(_data.Words[_currentSentenceIndex].SkillName, new short[] { 0, 10 });
                }
                _currentSentenceIndex++;
                // Resetting after every call means each sentence starts with no misses unless a
                // SetFirst/SecondIncorrect hook runs before the next call.
                _incorrectSentenceCount = 0;
            }
        }

        protected override WaitEvent PlayAudioToFindWordInSentence()
        {
            var sequence = new AudioSequence(_nowFindWordAudio, _wordAudios[_currentWordIndex], _inSentenceAudio);
            // The instruction plays without being awaited; callers wait only on the returned 1000
            // ms delay, so the prompt may still be playing when that wait ends.
            AudioManager.PlayInstruction(sequence);
            return Delay(1000);
        }

        protected override AudioSequence GetAudioSequenceForIncorrectFind()
        {
            // The extra "find word" clip is included only under the same English/DataSet condition
            // used when the clips are loaded.
            if (Student.L1 == Language.EN && base.DataSet < NoMoreEngDataset)
            {
                return new AudioSequence(_nopeAudio, _findWordAudio, _wordAudios[_currentWordIndex]);
            }
            return new AudioSequence(_nopeAudio, _wordAudios[_currentWordIndex]);
        }

        protected override AudioSequence GetLastInstForIncorrectFind()
        {
            // The last-instruction replay always names the word, whatever the language.
            var sequence = new AudioSequence(_findWordAudio, _wordAudios[_currentWordIndex]);
            return sequence;
        }

        protected override void InitializeActivity()
        {
            _introVideo = InitializeVideo("intro");
            _background = InitializeGraphic("bkg");

            _bugs = new List<IGraphic>();
            for (int i = 0; i < _numWords; i++)
            {
                // Graphic keys are one-based ("bug1", "bug2", …) while list indices are
                // zero-based.
                _bugs.Add(InitializeGraphic("bug" + (i + 1)));
            }

            _wordBoxes = new List<IRectangleSprite>();
            for (var i = 0; i < _numWords; i++)
            {
                // Box widths come from `_wordBoxWidths`, which must hold at least `_numWords`
                // entries; every box is 65 high.
                _wordBoxes.Add(InitializeRectangleSprite(new Rect(0, 0, _wordBoxWidths[i], 65)));
            }

            _wordTexts = new List<IText>();
            for (int i = 0; i < _numWords; i++)
            {
                _wordTexts.Add(InitializeText(_data.Words[i].Text));
            }

            _wordAudios = new List<IAudio>();
            for (int i = 0; i < _numWords; i++)
            {
                // Word audio keys are built from the word text itself, e.g. a word "el" loads
                // "PFI_target_el_esp".
                _wordAudios.Add(InitializeAudio("PFI_target_" + _data.Words[i].Text + "_esp"));
            }

            _leaf = InitializeGraphic("leaf");
            _keyboardSprite = InitializeKeyboard("keyboard_base", "keyboard_key", "keyboard_key", "keyboard_key", null, null, null, true);

            _sentenceTexts = new List<IText>();
            for (int i = 0; i < _numWords; i++)
            {
                _sentenceTexts.Add(InitializeText(_data.Words[i].Sentence));
            }

            _sentenceAudios = new List<IAudio>();
            // Only three sentence audios are loaded, whatever `_numWords` is.
            for (int i = 0; i < 3; i++)
            {
                _sentenceAudios.Add(InitializeAudio("PFI_sentence_" + _data.Words[i].Text + "_esp"));
            }

            _letsGoAudio = InitializeAudio("lets_go");
            _letsGoLastInst = InitializeAudio("Lets_go_Last_Inst");

            // English-speaking students below the DataSet limit get the instruction clips loaded
            // as AudioType.Instruction; all other students get the same keys loaded with the
            // default type.
            if (Student.L1 == Language.EN && base.DataSet < NoMoreEngDataset)
            {
                _brilliantAudio = InitializeAudio("brilliant", AudioType.Instruction);
                _findWordAudio = InitializeAudio("find_word", AudioType.Instruction);
                _youSpelledAudio = InitializeAudio("great_spelled", AudioType.Instruction);
                _inSentenceAudio = InitializeAudio("in_sentence", AudioType.Instruction);
                _nopeAudio = InitializeAudio("nope", AudioType.Instruction);
                _nowFindWordAudio = InitializeAudio("now_find", AudioType.Instruction);
                _sayAudio = InitializeAudio("say", AudioType.Instruction);
                _thisIsAudio = InitializeAudio("this_is", AudioType.Instruction);
                _useKeyboardAudio = InitializeAudio("use_keyboard", AudioType.Instruction);
                _yesAudio = InitializeAudio("yes", AudioType.Instruction);
            }
            else
            {
                _brilliantAudio = InitializeAudio("brilliant");
                _findWordAudio = InitializeAudio("find_word");
                _youSpelledAudio = InitializeAudio("great_spelled");
                _inSentenceAudio = InitializeAudio("in_sentence");
                _nopeAudio = InitializeAudio("nope");
                _nowFindWordAudio = InitializeAudio("now_find");
                _sayAudio = InitializeAudio("say");
                _thisIsAudio = InitializeAudio("this_is");
                _useKeyboardAudio = InitializeAudio("use_keyboard");
                _yesAudio = InitializeAudio("yes");
            }

            _correctSfx = InitializeAudio("correct", AudioType.SFX);
            _incorrectSfx = InitializeAudio("incorrect", AudioType.SFX);
            _bugCrawlSfx = InitializeAudio("bug_crawl", AudioType.SFX);

            // One resting spot per bug for End_State, stacked vertically at x = 250.
            _endingPositions = new List<Point>()
            {
                new Point(250,-50),
                new Point(250,140),
                new Point(250,290)
            };
        }
    }
}
