/*
 * Runs a run of lesson states: it checks the dragged cause answer, asks a signal-word question,
 * plays an outro, then starts a cause/effect review with comics, labels and a soccer-ball
 * signal-word screen. Each state method is called repeatedly, and StateManager.Interaction steps
 * through its numbered cases, one setup or wait step per case. The default case repeats the
 * interaction, so a state stays put until a handler or a final case calls GoToState. Handlers are
 * subscribed when a step starts and unsubscribed before the next state, so an earlier question's
 * handlers stop firing. First-try results collect in _scores_3 under a skill name, and
 * OutroState_3 passes them to SetPercentageScoresData.
 */
using System;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects : Activity
    {
        /// <summary>
        /// Handles the end of a drag of the cause text. A drop counts as an attempt only if the
        /// cause box's container sprite is under the release point.
        /// </summary>
        private void OnDraggableReleasedFromCause2_3(object sender, PressEventArgs e)
        {
            if (e.SpritesUnderPoint.AllSprites.Contains(_causeBox_3.ContainerSprite))
            {
                _causeAttempts_3++;
                _passageText_3.Enable();
                _passageText_3.ClearSelections();
                // Finds the passage key whose mapped value equals the dragged text and removes its
                // first occurrence, so that word can't be dragged again. Single throws if no pair
                // or more than one pair maps to that text.
                _passageText_3.RemoveChoice(_selectablesPairs_3.Single(x => x.Value == _draggable_3.GetText()).Key, 1);
                // Parks the draggable far off-screen instead of disposing it, so a later drag can
                // reuse it.
                _draggable_3.Location = new Point(-10000, -10000);

                if (SELECTABLES_CAUSE_3 == _draggable_3.GetText())
                {
                    // Only the first attempt is scored. Later attempts only update the progress
                    // dots and audio.
                    if (_causeAttempts_3 == 1)
                    {
                        var data = new ActivityPercentageData
                        {
                            NumCorrect = 1
                        };
                        // The recorded response is the 1-based position of the dropped text in
                        // SELECTABLES_CORRECTED_3. For example, text at index 2 is stored as
                        // response 3.
                        data.Responses.Add(new ActivityQuestionInfo((short)1, (short)1, (short)(SELECTABLES_CORRECTED_3.IndexOf(x => x == _draggable_3.GetText()) + 1)));
                        _scores_3.Add(CAUSE_SKILL_NAME, data);
                    }

                    _causeBox_3.SetText(_draggable_3.GetText());
                    _causeBox_3.Unhighlight();
                    _causeBox_3.Disable();
                    SetProgressDots(_progressDots_3, 1, _causeAttempts_3, true);
                    // Input stays off while the correct feedback plays. The Stopped handler then
                    // moves to the signal question.
                    DisableUserInput(true);
                    _endCauseSequence_3 = new AudioSequence(_correctSfx, GetRandomPositive());
                    AudioManager.Play(_endCauseSequence_3, false);
                    _endCauseSequence_3.Stopped += OnInstructCauseAudioStopped2_3;
                }
                else
                {
                    if (_causeAttempts_3 == 1)
                    {
                        var data = new ActivityPercentageData
                        {
                            NumCorrect = 0
                        };
                        data.Responses.Add(new ActivityQuestionInfo((short)1, (short)1, (short)(SELECTABLES_CORRECTED_3.IndexOf(x => x == _draggable_3.GetText()) + 1)));
                        _scores_3.Add(CAUSE_SKILL_NAME, data);
                    }

                    // On a miss the dots are set one past the attempt count. After the first miss
                    // they show step 2.
                    SetProgressDots(_progressDots_3, 1, _causeAttempts_3 + 1, false);

                    // The first miss gets a try-again prompt. From the second miss on, every
                    // choice but the correct cause is removed and that one is highlighted, which
                    // reveals the answer.
                    if (_causeAttempts_3 == 1)
                    {
                        AudioManager.Play(new AudioSequence(_incorrectSfx, _tryCauseAgainAudio_3), false);
                    }
                    else
                    {
                        AudioManager.Play(new AudioSequence(_incorrectSfx, _clickHereAudio_3), false);
                        _passageText_3.RemoveAllChoices();
                        _passageText_3.AddChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_CAUSE_3).Key, 1, true, false);
                        _passageText_3.HighlightChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_CAUSE_3).Key, 1);
                    }

                    // Sets the prompt that is replayed when the user goes idle.
                    AudioManager.SetLastInstruction(_selectAndDragCauseTimeoutAudio_3);
                }
            }
            else
            {
                // Dropped outside the box: the draggable is re-centred on the text backdrop. With
                // a midpoint of (400,300) and a 200×60 draggable, it lands at (300,270).
                _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new Point(_draggable_3.Width / 2, _draggable_3.Height / 2);
            }
        }

        /// <summary>
        /// Closing the draggable cancels the drag without counting an attempt and turns passage
        /// selection back on.
        /// </summary>
        private void OnDraggableClosedFromCause2_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            AudioManager.SetLastInstruction(_selectAndDragCauseTimeoutAudio_3);
            _passageText_3.Enable();
            _passageText_3.ClearSelections();

            // After two or more attempts the answer has been revealed, so the correct choice is
            // highlighted again once selections are cleared.
            if (_causeAttempts_3 >= 2)
            {
                _passageText_3.HighlightChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_CAUSE_3).Key, 1);
            }

            _draggable_3.Location = new Point(-10000, -10000);
        }

        /// <summary>
        /// Unsubscribes first, so this sequence's Stopped event can't trigger the state change a
        /// second time.
        /// </summary>
        private void OnInstructCauseAudioStopped2_3(object sender, AudioSequenceEventArgs e)
        {
            _endCauseSequence_3.Stopped -= OnInstructCauseAudioStopped2_3;
            GoToState(QUESTION_SIGNAL_STATE_3);
        }

        [State(QUESTION_SIGNAL_STATE_3)]
        public void QuestionSignalState_3()
        {
            // Case 0 loads media and rewires handlers, case 1 plays the instruction, and case 2
            // opens input. The default case holds the state until a choice handler moves on.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disposes and nulls any try-again audio left from an earlier entry before
                    // reloading it, and resets the attempt counter.
                    _trySignalAgainAudio_3.SafeDispose();
                    _trySignalAgainAudio_3 = null;
                    _signalAttempts_3 = 0;
                    _instructSignalAudio_3 = InitializeAudio("questionSignalInstruct", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _trySignalAgainAudio_3 = InitializeAudio("trySignalAgain", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _signalTimeoutAudio_3 = InitializeAudio("selectSignal", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _yesSignalIsBecauseAudio_3 = InitializeAudio("yesSignalIsBecause", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    // Detaches the cause-drag handlers and swaps the passage's choice handler from
                    // cause to signal, so presses now score the signal question.
                    _draggable_3.Closed -= OnDraggableClosedFromCause2_3;
                    _draggable_3.PressEnded -= OnDraggableReleasedFromCause2_3;
                    _passageText_3.ChoicePressed -= OnChoicePressedFromCause2_3;
                    _passageText_3.ChoicePressed += OnChoicePressedFromSignal2_3;
                    _passageText_3.RemoveAllChoices();

                    foreach (var choice in SELECTABLES_SIGNALS_3)
                    {
                        // The occurrence number counts copies of the same text already added. A
                        // word listed twice in SELECTABLES_SIGNALS_3 gets occurrences 1 and 2,
                        // which keeps each one separately addressable.
                        _passageText_3.AddChoice(choice, _passageText_3.GetChoices().Count(x => x == choice) + 1, true, false);
                    }

                    _passageText_3.Toggle = true;
                    break;
                case 1:
                    WaitForAudio(_instructSignalAudio_3);
                    AudioManager.SetLastInstruction(_signalTimeoutAudio_3);
                    break;
                case 2:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Every press counts as an attempt and removes that exact occurrence, so the same choice
        /// can't be picked twice.
        /// </summary>
        private void OnChoicePressedFromSignal2_3(object sender, ChoicePressEventArgs e)
        {
            _signalAttempts_3++;
            _passageText_3.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);

            if (SELECTABLES_SIGNALS_CORRECT_3 == e.ChoicePressed)
            {
                if (_signalAttempts_3 == 1)
                {
                    var data = new ActivityPercentageData
                    {
                        NumCorrect = 1
                    };
                    // As with the cause, only the first attempt is recorded, with the 1-based
                    // position of the pressed text in SELECTABLES_SIGNALS_3.
                    data.Responses.Add(new ActivityQuestionInfo((short)1, (short)1, (short)(SELECTABLES_SIGNALS_3.IndexOf(x => x == e.ChoicePressed) + 1)));
                    _scores_3.Add(SIGNAL_SKILL_NAME, data);
                }
                SetProgressDots(_progressDots_3, 2, _signalAttempts_3, true);
                DisableUserInput(true);
                // The correct path plays the correct sound plus the explanation. When it stops,
                // OnInstructSignalAudioStopped2_3 moves to the outro.
                _endSignalSequence_3 = new AudioSequence(_correctSfx, _yesSignalIsBecauseAudio_3);
                AudioManager.Play(_endSignalSequence_3, false);
                _endSignalSequence_3.Stopped += OnInstructSignalAudioStopped2_3;
            }
            else
            {
                if (_signalAttempts_3 == 1)
                {
                    var data = new ActivityPercentageData
                    {
                        NumCorrect = 0
                    };
                    data.Responses.Add(new ActivityQuestionInfo((short)1, (short)1, (short)(SELECTABLES_SIGNALS_3.IndexOf(x => x == e.ChoicePressed) + 1)));
                    _scores_3.Add(SIGNAL_SKILL_NAME, data);
                }
                SetProgressDots(_progressDots_3, 2, _signalAttempts_3 + 1, false);

                // The first miss prompts a retry. Later misses clear the passage down to the
                // single correct signal word and highlight it.
                if (_signalAttempts_3 == 1)
                {
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _trySignalAgainAudio_3), false);
                }
                else
                {
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _signalTimeoutAudio_3), false);
                    _passageText_3.ClearSelections();
                    _passageText_3.RemoveAllChoices();
                    _passageText_3.AddChoice(SELECTABLES_SIGNALS_CORRECT_3, 1, true, false);
                    _passageText_3.HighlightChoice(SELECTABLES_SIGNALS_CORRECT_3, 1);
                }
            }
        }

        private void OnInstructSignalAudioStopped2_3(object sender, AudioSequenceEventArgs e)
        {
            // Both subscriptions are removed here, so passage presses no longer reach the signal
            // handler once the outro starts.
            _passageText_3.ChoicePressed -= OnChoicePressedFromSignal2_3;
            _endSignalSequence_3.Stopped -= OnInstructSignalAudioStopped2_3;
            GoToState(OUTRO_STATE_3);
        }

        [State(OUTRO_STATE_3)]
        public void OutroState_3()
        {
            // Case 0 loads media, disables input and submits the collected scores. Cases 1–2 place
            // and play the outro video. Case 3 enables the LetsGo nav button and prompts for it.
            // The default case repeats with no GoToState, so leaving this state relies on the nav
            // bar.
            switch (StateManager.Interaction)
            {
                case 0:
                    _outroVideo_3 = InitializeVideo("outro", null, true);
                    _clickLetsGoAudio_3 = InitializeAudio("clickLetsGo", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    FadeOutElements(0, true);
                    DisableUserInput(true);
                    // Scores are handed over here, once both questions have added their first-try
                    // entries.
                    SetPercentageScoresData(_scores_3);
                    break;
                case 1:
                    _progressDots_3.Hide();
                    _outroVideo_3.Location = new Point(0, 0);
                    FadeInElements(0, true);
                    break;
                case 2:
                    StateManager.WaitFor(_outroVideo_3.Play());
                    break;
                case 3:
                    FadeOutElements(0, true);
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(_clickLetsGoAudio_3, false);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CAUSE_EFFECT_REVIEW_1_STATE_4)]
        public void CauseEffectReview1State_4()
        {
            // Plays the review video full-frame, fades out over 500, disposes the video, then
            // moves to the second review step.
            switch (StateManager.Interaction)
            {
                case 0:
                    _reviewCauseEffectVideo_4 = InitializeVideo("reviewCauseEffect", null, true);
                    break;
                case 1:
                    _reviewCauseEffectVideo_4.Location = new Point(0, 0);
                    FadeInElements(0, true);
                    break;
                case 2:
                    StateManager.WaitFor(_reviewCauseEffectVideo_4.Play());
                    break;
                case 3:
                    FadeOutElements(500, true);
                    break;
                case 4:
                    _reviewCauseEffectVideo_4.SafeDispose();
                    GoToState(CAUSE_EFFECT_REVIEW_2_STATE_4);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CAUSE_EFFECT_REVIEW_2_STATE_4)]
        public void CauseEffectReview2State_4()
        {
            // Case 0 loads the comics, labels and audio, case 1 lays them out, case 2 plays the
            // prompt and highlights the cause label, and case 3 opens input. OnCauseLabelPressed_4
            // leaves the state.
            switch (StateManager.Interaction)
            {
                case 0:
                    _rememberCauseAudio_4 = InitializeAudio("rememberCause", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _clickCauseAudio_4 = InitializeAudio("clickCause", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _comic1Animation_4 = base.InitializeAnimation("comic1", (ISprite)null, true);
                    _comic2Animation_4 = base.InitializeAnimation("comic2", (ISprite)null, true);
                    _causeLabel_4 = base.InitializeButtonSprite("causeLabel", (string)null, "causeLabel_hi", (ISprite)null, true);
                    _effectLabel_4 = base.InitializeButtonSprite("effectLabel", (string)null, "effectLabel_hi", (ISprite)null, true);
                    break;
                case 1:
                    // Only comic1 is placed here. Comic2 is sized now but given its location in
                    // the clean state, after its animation is started.
                    _comic1Animation_4.Location = new Point(50, 50);
                    _comic1Animation_4.Resize(700, 287);
                    _comic2Animation_4.Resize(700, 287);
                    _causeLabel_4.Location = new Point(42, 303);
                    // Both labels sit at ZIndex -1. Only the cause label is enabled and wired at
                    // this point, so the effect label can't be pressed yet.
                    _causeLabel_4.ZIndex = -1;
                    _causeLabel_4.Enable();
                    _causeLabel_4.Pressed += OnCauseLabelPressed_4;
                    _effectLabel_4.Location = new Point(462, 303);
                    _effectLabel_4.ZIndex = -1;
                    FadeInElements(0, true);
                    break;
                case 2:
                    WaitForAudio(_rememberCauseAudio_4);
                    AudioManager.SetLastInstruction(_clickCauseAudio_4);
                    _causeLabel_4.Highlight();
                    break;
                case 3:
                    EnableUserInput(TINY_TIMEOUT, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes and disables the label so a second press can't trigger the transition
        /// again.
        /// </summary>
        private void OnCauseLabelPressed_4(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            _causeLabel_4.Unhighlight();
            _causeLabel_4.Disable();
            _causeLabel_4.Pressed -= OnCauseLabelPressed_4;
            GoToState(CAUSE_EFFECT_REVIEW_3_STATE_4);
        }

        [State(CAUSE_EFFECT_REVIEW_3_STATE_4)]
        public void CauseEffectReview3State_4()
        {
            // The effect label is wired in case 0 but highlighted only after comic1's animation
            // and the remember-effect audio finish, in cases 1–2.
            switch (StateManager.Interaction)
            {
                case 0:
                    _rememberEffectAudio_4 = InitializeAudio("rememberEffect", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _clickEffectAudio_4 = InitializeAudio("clickEffect", AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    _effectLabel_4.Enable();
                    _effectLabel_4.Pressed += OnEffectLabelPressed_4;
                    break;
                case 1:
                    StateManager.WaitFor(_comic1Animation_4.Play(true, -1, -1));
                    break;
                case 2:
                    WaitForAudio(_rememberEffectAudio_4);
                    AudioManager.SetLastInstruction(_clickEffectAudio_4);
                    _effectLabel_4.Highlight();
                    break;
                case 3:
                    EnableUserInput(TINY_TIMEOUT, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Same one-shot pattern as the cause label: the press is consumed, then the state moves on
        /// to clean up the review.
        /// </summary>
        private void OnEffectLabelPressed_4(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            _effectLabel_4.Unhighlight();
            _effectLabel_4.Disable();
            _effectLabel_4.Pressed -= OnEffectLabelPressed_4;
            GoToState(CAUSE_EFFECT_REVIEW_CLEAN_STATE_4);
        }

        [State(CAUSE_EFFECT_REVIEW_CLEAN_STATE_4)]
        public void CauseEffectReviewCleanState_4()
        {
            // Case 0 is listed last and does nothing. Interaction still advances past it, so the
            // real work starts at case 1. Case order in the switch doesn't affect which case runs.
            switch (StateManager.Interaction)
            {
                case 1:
                    // The location is set right after the animation starts, so comic2 takes
                    // comic1's position at (50,50).
                    StateManager.WaitFor(_comic2Animation_4.Play(true, -1, -1));
                    _comic2Animation_4.Location = new Point(50, 50);
                    break;
                case 2:
                    FadeOutElements(0, true);
                    break;
                case 3:
                    // Cases 3 and 4 run on separate interactions, so disposal happens after the
                    // fade-out in case 2 and before the signal setup begins.
                    DisposeMany(_causeLabel_4, _effectLabel_4, _comic1Animation_4, _comic2Animation_4);
                    DisposeMany(_rememberCauseAudio_4, _rememberEffectAudio_4, _clickCauseAudio_4, _clickEffectAudio_4);
                    break;
                case 4:
                    GoToState(SIGNAL_SETUP_STATE_4);
                    break;
                case 0:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SIGNAL_SETUP_STATE_4)]
        public void SignalSetupState_4()
        {
            // Case 0 creates the sprites and audio, case 1 lays them out, cases 2–3 play the
            // instructions and highlight the balls, and case 4 turns the highlights off and opens
            // input.
            switch (StateManager.Interaction)
            {
                case 0:
                    _signalTextHeader_4 = InitializeText("Signal Words", (ISprite)null);

                    // Fills every slot of an array sized elsewhere, with numbered asset names
                    // starting at 1 ("signalInstruct1", and so on).
                    for (var i = 0; i < _signalInstructAudios_4.Count(); i++)
                    {
                        _signalInstructAudios_4[i] = InitializeAudio("signalInstruct" + (i + 1), AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    }

                    // Each ball index i ties together a ball, its highlight, plate and label
                    // (created as children of the ball), a signal sentence text and a sentence
                    // audio. SOCCER_LABELS_4 and SIGNAL_TEXTS_BEFORE_4 need at least as many
                    // entries as there are balls.
                    for (var i = 0; i < _soccerBalls_4.Count(); i++)
                    {
                        _soccerBalls_4[i] = base.InitializeGraphic("soccerBall", (ISprite)null, false, true);
                        _soccerBalls_4[i].HighlightSprite = InitializeGraphic("soccerBall_hi", _soccerBalls_4[i], false, true);
                        _soccerPlates_4[i] = InitializeGraphic("soccerPlate", _soccerBalls_4[i], false, true);
                        _soccerLabels_4[i] = InitializeText(SOCCER_LABELS_4[i], _soccerBalls_4[i]);
                        _signalTexts_4[i] = InitializeText(SIGNAL_TEXTS_BEFORE_4[i], (ISprite)null);
                        _soccerSentences_4[i] = InitializeAudio("soccerSentence" + (i + 1), AudioType.SfxOrInstruct, AudioRequirement.Optional, true);
                    }
                    break;
                case 1:
                    _signalTextHeader_4.FontSize = 32;
                    // Centres the header on x = 400. A header 200 wide lands at x = 300.
                    _signalTextHeader_4.Location = new Point(400 - _signalTextHeader_4.Width / 2, 30);
                    var signalY = 80;

                    for (var j = 0; j < _soccerBalls_4.Count(); j++)
                    {
                        // Lays the balls in a row at y = 400 with 10 between them, using the first
                        // ball's width. For a width of 100, x is 65, 175, 285 and so on.
                        _soccerBalls_4[j].Location = new Point(65 + _soccerBalls_4.First().Width * j + 10 * j, 400);
                        _soccerBalls_4[j].Enable();
                        _soccerBalls_4[j].Pressed += OnSoccerBallPressed_4;
                        _soccerBalls_4[j].ZIndex = 5;
                        _soccerBalls_4[j].HighlightSprite.ZIndex = 0;
                        // The highlight is a child of the ball, offset 3 up and left of the ball's
                        // origin, and drawn below the ball through ZIndex.
                        _soccerBalls_4[j].HighlightSprite.Location = new Point(-3, -3);
                        // Centres the plate inside its ball. An 80×80 plate in a 100×100 ball sits
                        // at (10,10).
                        _soccerPlates_4[j].Location = new Point(_soccerBalls_4[j].Width / 2 - _soccerPlates_4[j].Width / 2, _soccerBalls_4[j].Height / 2 - _soccerPlates_4[j].Height / 2);
                        _soccerPlates_4[j].Enable();
                        // The plate and label pass events through, so presses on them still reach
                        // the ball's Pressed handler.
                        _soccerPlates_4[j].PassthroughEvents = true;
                        _soccerLabels_4[j].Location = new Point(10, 65);
                        _soccerLabels_4[j].FontSize = 19;
                        _soccerLabels_4[j].FontFamily = FontFamily.SansSerif;
                        // The label width comes from the first plate, minus the 10 used as its x
                        // offset, and the label is centred within that width.
                        _soccerLabels_4[j].Width = _soccerPlates_4.First().Width - 10;
                        _soccerLabels_4[j].Center();
                        _soccerLabels_4[j].Enable();
                        _soccerLabels_4[j].PassthroughEvents = true;
                        _signalTexts_4[j].Location = new Point(30, signalY);
                        _signalTexts_4[j].FontFamily = FontFamily.SansSerif;
                        _signalTexts_4[j].Width = 740;
                        _signalTexts_4[j].SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
                        // Stacks the signal sentences down the screen, 20 apart, using each text's
                        // height after its width is fixed. With heights of 40 they sit at y = 80,
                        // 140 and 200.
                        signalY += (int)(_signalTexts_4[j].Height + 20);
                    }

                    FadeInElements(0, true);
                    break;
                case 2:
                    // The first two instruction clips play before the balls are highlighted.
                    WaitForAudio(_signalInstructAudios_4[0], _signalInstructAudios_4[1]);
                    break;
                case 3:
                    // The third clip is set as the instruction while every ball is highlighted to
                    // show where to press.
                    WaitForInstruction(_signalInstructAudios_4[2]);

                    foreach (var soccerBall in _soccerBalls_4)
                    {
                        soccerBall.Highlight();
                    }
                    break;
                case 4:
                    foreach (var soccerBall in _soccerBalls_4)
                    {
                        soccerBall.Unhighlight();
                    }

                    // Highlights are removed before input opens, so the user starts from an
                    // unhighlighted row of balls.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
