/*
 * Runs the third activity's intro and signal-word section as a chain of state methods, each a
 * switch on StateManager.Interaction whose cases are ordered steps and whose default repeats the
 * interaction. Control passes Intro1 → Intro2 → ExplainIntro → Intro3 → Intro4 → IntroClean →
 * SignalSetup → CleanSignal → PRACTICE_1_EFFECT_STATE_3, sometimes straight from a step and
 * sometimes from a Pressed or audio handler calling GoToState. The _3 fields hold sprites and
 * audio shared across these states: an earlier state creates them, later states replay, hide or
 * rewind them, and a clean-up state disposes them. The soccer-ball arrays are parallel, so one
 * index links a ball, its plate, label, signal sentence text and sentence audio.
 */
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects : Activity
    {
        #region Activity 3

        #region Intro

        /// <summary>
        /// First intro state: step 0 loads the backdrop, comic, button, text and two audios, step 1
        /// lays them out and fades them in, then the cause narration plays before the flashing
        /// button appears. The state only ends when OnClickHerePressed_3 calls GoToState.
        /// </summary>
        [State(INTRO_1_STATE_3)]
        public void Intro1State_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the comic and backdrop are disposed in this state chain's IntroClean
                    // step; Intro2 and Intro3 reuse them, so they must survive the states in
                    // between.
                    _textBackdropGraphic_3 = InitializeGraphic("textBackdrop", null, false, true);
                    _comic1Animation_3 = InitializeAnimation("comic1");
                    _clickHereButton_3 = InitializeButtonSprite("clickHereButton", mediaNameHighlight: "clickHereButton_hi");
                    _causeEffectText_3 = InitializeText(TEXT_BEFORE_3, _textBackdropGraphic_3);
                    _causeSoccerAudio_3 = InitializeAudio("causeSoccer");
                    _clickHereAudio_3 = InitializeAudio("clickHere");
                    break;

                case 1:
                    _textBackdropGraphic_3.Location = new Point(30, 390);
                    _comic1Animation_3.Location = new Point(50, 50);
                    _comic1Animation_3.Resize(700, 287);
                    _clickHereButton_3.Location = new Point(466.8, 211.9);
                    _clickHereButton_3.Resize(283, 131);
                    // The button is wired to its handler while still hidden and is only shown in
                    // step 3, after the narration has finished.
                    _clickHereButton_3.Visible = false;
                    _clickHereButton_3.Enable();
                    _clickHereButton_3.Pressed += OnClickHerePressed_3;
                    _causeEffectText_3.Location = new Point(10, 10);
                    _causeEffectText_3.FontFamily = FontFamily.Roboto;
                    _causeEffectText_3.Width = 720;
                    _causeEffectText_3.FitTextToHeight(80);
                    FadeInElements();
                    break;

                case 2:
                    WaitForAudio(_causeSoccerAudio_3);
                    break;

                case 3:
                    // Registered as the last instruction before the 1500 ms delay is handed to the
                    // state manager as this step's wait.
                    AudioManager.SetLastInstruction(_clickHereAudio_3);
                    StateManager.WaitFor(Delay(1500));
                    _clickHereButton_3.Visible = true;
                    _clickHereButton_3.StartFlashing();
                    break;

                case 4:
                    _clickHereButton_3.StopFlashing();
                    // Stops the flashing and waits up to 15000 ms for input; leaving this state
                    // depends on the button press.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Hides the button and unsubscribes before switching state, so a second press cannot
        /// trigger another GoToState.
        /// </summary>
        private void OnClickHerePressed_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            _clickHereButton_3.Visible = false;
            _clickHereButton_3.Pressed -= OnClickHerePressed_3;
            GoToState(INTRO_2_STATE_3);
        }

        /// <summary>
        /// Second intro state: plays both comic animations in turn, plays the effect narration
        /// while swapping the caption to TEXT_AFTER_3, then fades out and hides everything.
        /// </summary>
        [State(INTRO_2_STATE_3)]
        public void Intro2State_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _comic2Animation_3 = InitializeAnimation("comic2");
                    _effectSoccerAudio_3 = InitializeAudio("effectSoccer");
                    break;

                case 1:
                    StateManager.WaitFor(_comic1Animation_3.Play());
                    break;

                case 2:
                    StateManager.WaitFor(_comic2Animation_3.Play());
                    // The size and position of comic2 are set after Play is requested, in the same
                    // step that waits on that animation.
                    _comic2Animation_3.Location = new Point(50, 50);
                    _comic2Animation_3.Resize(700, 287);
                    break;

                case 3:
                    WaitForAudio(_effectSoccerAudio_3);
                    _causeEffectText_3.SetText(TEXT_AFTER_3);
                    break;

                case 4:
                    FadeOutElements(500);
                    break;

                case 5:
                    // Hidden rather than disposed: Intro3 shows comic1 again and replays both
                    // comics, and IntroClean disposes all four.
                    _comic1Animation_3.Visible = false;
                    _comic2Animation_3.Visible = false;
                    _textBackdropGraphic_3.Visible = false;
                    _causeEffectText_3.Visible = false;
                    GoToState(EXPLAIN_INTRO_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        /// <summary>
        /// Shows the explanation video full-frame from (0, 0), waits for it to finish, fades out,
        /// then releases it before moving on.
        /// </summary>
        [State(EXPLAIN_INTRO_STATE_3)]
        public void ExplainIntroState_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _explainIntroVideo_3 = InitializeVideo("explainIntro");
                    break;

                case 1:
                    _explainIntroVideo_3.Location = new Point(0, 0);
                    FadeInElements();
                    break;
                
                case 2:
                    StateManager.WaitFor(_explainIntroVideo_3.Play());
                    break;

                case 3:
                    FadeOutElements(500);
                    break;

                case 4:
                    // The video is released here, once its fade-out step is done.
                    _explainIntroVideo_3.SafeDispose();
                    GoToState(INTRO_3_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Third intro state: rewinds the comics, which earlier states played to the end, and adds
        /// Cause and Effect labels. Only the Cause label accepts presses here; pressing it moves to
        /// Intro4.
        /// </summary>
        [State(INTRO_3_STATE_3)]
        public void Intro3State_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Without rewinding, the later Play calls in Intro4 and IntroClean would start
                    // from where the earlier playback stopped.
                    _comic1Animation_3.Rewind();
                    _comic2Animation_3.Rewind();
                    _causeLabelGraphic_3 = InitializeButtonSprite("causeLabel", mediaNameHighlight: "causeLabel_hi");
                    _effectLabelGraphic_3 = InitializeButtonSprite("effectLabel", mediaNameHighlight: "effectLabel_hi");
                    _explainCauseAudio_3 = InitializeAudio("explainCause");
                    _clickCauseAudio_3 = InitializeAudio("clickCause");
                    break;

                case 1:
                    // Comic1 was hidden in Intro2's last step, so it has to be made visible again.
                    _comic1Animation_3.Visible = true;
                    _causeLabelGraphic_3.Location = new Point(42, 303);
                    _causeLabelGraphic_3.ZIndex = -1;
                    _causeLabelGraphic_3.Enable();
                    _causeLabelGraphic_3.Pressed += OnCauseLabelPressed_3;
                    // The Effect label is positioned and faded in now, but it is not enabled or
                    // wired until Intro4, so only Cause can be pressed first.
                    _effectLabelGraphic_3.Location = new Point(462, 303);
                    _effectLabelGraphic_3.ZIndex = -1;
                    FadeInElements();
                    break;
                
                case 2:
                    WaitForAudio(_explainCauseAudio_3);
                    AudioManager.SetLastInstruction(_clickCauseAudio_3);
                    // The highlight guides the child to the label the clickCause instruction
                    // refers to.
                    _causeLabelGraphic_3.Highlight();
                    break;
                
                case 3:
                    EnableUserInput(TINY_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disables the Cause label and unsubscribes, so it cannot be pressed again, then moves to
        /// Intro4.
        /// </summary>
        private void OnCauseLabelPressed_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            _causeLabelGraphic_3.Disable();
            _causeLabelGraphic_3.Pressed -= OnCauseLabelPressed_3;
            GoToState(INTRO_4_STATE_3);
        }
        
        /// <summary>
        /// Fourth intro state: enables the Effect label, replays comic1, plays the effect
        /// explanation, then waits for the Effect press, whose handler moves on to IntroClean.
        /// </summary>
        [State(INTRO_4_STATE_3)]
        public void Intro4State_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _explainEffectAudio_3 = InitializeAudio("explainEffect");
                    _clickEffectAudio_3 = InitializeAudio("clickEffect");
                    //Note: ^We don't wait for the effect audios yet so that clicking on the Cause label gives us some time to buffer
                    _effectLabelGraphic_3.Enable();
                    // Wired in step 0, so a press is handled even if it comes before the
                    // explanation audio finishes.
                    _effectLabelGraphic_3.Pressed += OnEffectLabelPressed_3;
                    break;

                case 1:
                    // The rewind in Intro3 makes comic1 play from its start.
                    StateManager.WaitFor(_comic1Animation_3.Play());
                    break;
                
                case 2:
                    WaitForAudio(_explainEffectAudio_3);
                    AudioManager.SetLastInstruction(_clickEffectAudio_3);
                    _effectLabelGraphic_3.Highlight();
                    break;
                
                case 3:
                    EnableUserInput(TINY_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnCauseLabelPressed_3: disables and unwires the Effect label, then moves to the
        /// intro clean-up state.
        /// </summary>
        private void OnEffectLabelPressed_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            _effectLabelGraphic_3.Disable();
            _effectLabelGraphic_3.Pressed -= OnEffectLabelPressed_3;
            GoToState(INTRO_CLEAN_STATE_3);
        }

        /// <summary>
        /// Clean-up state for the intro: shows and plays comic2 a last time, fades out instantly,
        /// disposes every intro field, and only then moves to the signal-word setup.
        /// </summary>
        [State(INTRO_CLEAN_STATE_3)]
        public void IntroCleanState_3()
        {
            switch (StateManager.Interaction)
            {
                // Step 0 does nothing, so the visible work starts at step 1.
                case 0:
                    break;

                case 1:
                    _comic2Animation_3.Visible = true;
                    StateManager.WaitFor(_comic2Animation_3.Play());
                    break;

                case 2:
                    FadeOutElements(0);
                    break;

                case 3:
                    // Every intro field is disposed in one call, including objects that earlier
                    // states only hid.
                    DisposeMany(_textBackdropGraphic_3, _causeLabelGraphic_3, _effectLabelGraphic_3, _clickHereButton_3,
                        _causeEffectText_3, _comic1Animation_3, _comic2Animation_3, _explainIntroVideo_3, _causeSoccerAudio_3,
                        _clickHereAudio_3, _effectSoccerAudio_3, _explainCauseAudio_3, _clickCauseAudio_3, _explainEffectAudio_3, _clickEffectAudio_3);
                    break;

                case 4:
                    // The state change comes one step after the disposal step.
                    GoToState(SIGNAL_SETUP_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Signal Words

        /// <summary>
        /// Signal-word setup: step 0 creates the header, instruction audios and per-ball objects,
        /// step 1 lays them out and wires the ball presses, and later steps play the instructions
        /// and flash the balls before waiting for input.
        /// </summary>
        [State(SIGNAL_SETUP_STATE_3)]
        //Variables are set up here so that all the objects do not show up at once
        public void SignalSetupState_3()
        {
            // One counter is shared by every loop in the switch.
            int i;
            switch (StateManager.Interaction)
            {
                case 0:
                    _signalTextHeader_3 = InitializeText("Signal Words");
                    // Steps 2 and 3 use indices 0, 1 and 2, so _signalInstructAudios_3 must hold
                    // at least three entries; audio names are numbered from 1, e.g. index 0 loads
                    // "signalInstruct1".
                    for (i = 0; i < _signalInstructAudios_3.Count(); i++)
                    {
                        _signalInstructAudios_3[i] = InitializeAudio($"signalInstruct{i + 1}");
                    }
                    // The loop runs over the ball count and fills the plates, labels, signal texts
                    // and sentence audios at the same index, so those arrays and SOCCER_LABELS_3
                    // and SIGNAL_TEXTS_BEFORE_3 must be at least as long as _soccerBalls_3.
                    for (i = 0; i < _soccerBalls_3.Count(); i++)
                    {
                        _soccerBalls_3[i] = InitializeGraphic("soccerBall", null, false, true);
                        _soccerBalls_3[i].HighlightSprite = InitializeGraphic("soccerBall_hi", _soccerBalls_3[i], false, true);
                        _soccerPlates_3[i] = InitializeGraphic("soccerPlate", _soccerBalls_3[i], false, true);
                        _soccerLabels_3[i] = InitializeText(SOCCER_LABELS_3[i], _soccerBalls_3[i]);
                        _signalTexts_3[i] = InitializeText(SIGNAL_TEXTS_BEFORE_3[i]);
                        _soccerSentences_3[i] = InitializeAudio($"soccerSentence{i + 1}");
                    }
                    break;

                case 1:
                    _signalTextHeader_3.FontSize = 32;
                    // Centres the header about x = 400; for example, a 200-wide header is placed
                    // at x = 300.
                    _signalTextHeader_3.Location = new Point(400 - _signalTextHeader_3.Width / 2, 30);
                    for (i = 0; i < _soccerBalls_3.Count(); i++)
                    {
                        // Balls sit in a row at y = 400, each one first-ball width plus 10 further
                        // right; with a 160-wide ball, x is 65, 235, 405 for i = 0, 1, 2.
                        _soccerBalls_3[i].Location = new Point(65 + (_soccerBalls_3.First().Width * i) + 10 * i, 400);
                        _soccerBalls_3[i].Enable();
                        _soccerBalls_3[i].Pressed += OnSoccerBallPressed_3;
                        _soccerBalls_3[i].ZIndex = 5;
                        _soccerBalls_3[i].HighlightSprite.ZIndex = 0;
                        _soccerBalls_3[i].HighlightSprite.Location = new Point(-3, -3);

                        // Centres the plate on the ball's own width and height; a 160-wide ball
                        // with a 120-wide plate gives an x of 20.
                        _soccerPlates_3[i].Location = new Point(_soccerBalls_3[i].Width / 2 - _soccerPlates_3[i].Width / 2, _soccerBalls_3[i].Height / 2 - _soccerPlates_3[i].Height / 2);
                        _soccerPlates_3[i].Enable();
                        // Plates and labels get no Pressed handler and pass events through; only
                        // the balls' Pressed events drive this section.
                        _soccerPlates_3[i].PassthroughEvents = true;

                        _soccerLabels_3[i].Location = new Point(10, 65);
                        _soccerLabels_3[i].FontFamily = FontFamily.Roboto;
                        _soccerLabels_3[i].Width = _soccerPlates_3.First().Width - 10;
                        _soccerLabels_3[i].Center();
                        _soccerLabels_3[i].Enable();
                        _soccerLabels_3[i].PassthroughEvents = true;

                        // Sentences are stacked one per row using the first text's height plus a
                        // 20 gap; with a 40-high text the rows start at y = 80, 140, 200.
                        _signalTexts_3[i].Location = new Point(30, 80 + (_signalTexts_3.First().Height * i) + 20 * i);
                        _signalTexts_3[i].FontFamily = FontFamily.Roboto;
                        _signalTexts_3[i].Width = 740;
                        _signalTexts_3[i].SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
                    }
                    FadeInElements();
                    break;

                case 2:
                    WaitForAudio(_signalInstructAudios_3[0], _signalInstructAudios_3[1]);
                    break;

                case 3:
                    // The third instruction is played while every ball is highlighted, and the
                    // next step removes the highlight.
                    WaitForInstruction(_signalInstructAudios_3[2]);
                    foreach (var ball in _soccerBalls_3)
                    {
                        ball.Highlight();
                    }
                    break;

                case 4:
                    foreach (var ball in _soccerBalls_3)
                    {
                        ball.Unhighlight();
                    }
                    // Leaves the ball presses as the only way forward; OnSoccerAudioStopped_3
                    // makes the exit.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a ball press: finds the ball's index, flies the ball into the blank of its
        /// matching sentence while shrinking its plate and label, and blocks input until the move
        /// completes.
        /// </summary>
        private void OnSoccerBallPressed_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);

            foreach (var text in _signalTexts_3)
            {
                text.UnHighlightAllText();
            }

            // The sender is matched by reference against the ball array, and the same index is
            // then used for the plate, label and sentence.
            int index = _soccerBalls_3.IndexOf(x => x == sender as IGraphic);
            if (index > -1 )
            {
                var ball = _soccerBalls_3[index];
                // Unsubscribed at once so the same ball cannot start a second flight.
                ball.Pressed -= OnSoccerBallPressed_3;
                
                // The target is the screen point of the first '_' in the sentence's text, offset
                // by (5, 5).
                Point target = _signalTexts_3[index].Location + _signalTexts_3[index].ConvertPositionToLocation(_signalTexts_3[index].GetText().IndexOf('_')) + new Point(5,5);     //Center target on blank spot

                ball.MoveTo(target, FADE_TIME);
                // The ball shrinks over 500 ms while moving over FADE_TIME; the plate and label
                // are sent to (0, 0) and faded out in 166.5 ms.
                ball.ResizeTo(0.01, 500);
                ball.MoveCompleted += OnSoccerBallMoveCompleted_3;

                _soccerPlates_3[index].MoveTo(new Point(0, 0), FADE_TIME);
                _soccerPlates_3[index].ResizeTo(0.01, 500);
                _soccerPlates_3[index].FadeOut(166.5f);

                _soccerLabels_3[index].MoveTo(new Point(0,0), FADE_TIME);
                _soccerLabels_3[index].ScaleTo(0.01, FADE_TIME);
                _soccerLabels_3[index].FadeOut(166.5f);
                // Input stays disabled until OnSoccerBallMoveCompleted_3 enables it again.
                DisableUserInput();
            }
            else
            {
                // Reached only if the sender is not one of the balls.
                throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
            }
        }

        /// <summary>
        /// Runs when a ball lands: plays that sentence's audio, hides the ball, fills in the
        /// sentence with SIGNAL_TEXTS_AFTER_3 and highlights its signal words.
        /// </summary>
        private void OnSoccerBallMoveCompleted_3(object sender, EventArgs e)
        {
            int index = _soccerBalls_3.IndexOf(x => x == sender as IGraphic);
            if (index > -1)
            {
                // The Stopped handler is attached per sentence and removed again in
                // OnSoccerAudioStopped_3.
                AudioManager.Play(_soccerSentences_3[index]);
                _soccerSentences_3[index].Stopped += OnSoccerAudioStopped_3;
                var ball = _soccerBalls_3[index];
                ball.Disable();
                // The hidden state of the balls is what OnSoccerAudioStopped_3 checks to decide
                // whether every ball has been used.
                ball.Visible = false;
                ball.MoveCompleted -= OnSoccerBallMoveCompleted_3;
                _signalTexts_3[index].SetText(SIGNAL_TEXTS_AFTER_3[index]);
                // Along with SELECTABLES_SIGNALS_CORRECT_3, the words "so", "since", "If" and
                // "then" are highlighted in every completed sentence, not just the one that
                // contains them.
                _signalTexts_3[index].HighlightText(SELECTABLES_SIGNALS_CORRECT_3, 1);
                _signalTexts_3[index].HighlightText("so", 1);
                _signalTexts_3[index].HighlightText("since", 1);
                _signalTexts_3[index].HighlightText("If", 1);
                _signalTexts_3[index].HighlightText("then", 1);
                // Input is back on while the sentence is still playing, so another ball can be
                // pressed before it ends.
                EnableUserInput(15000);
            }
            else
            {
                throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
            }
        }

        /// <summary>
        /// When a sentence audio stops, its handler is removed, and once every ball is hidden the
        /// section moves on. The first sentence to stop with all balls hidden triggers the state
        /// change.
        /// </summary>
        private void OnSoccerAudioStopped_3(object sender, AudioEventArgs e)
        {
            int index = _soccerSentences_3.IndexOf(x => x == e.Audio);
            if (index > -1)
            {
                _soccerSentences_3[index].Stopped -= OnSoccerAudioStopped_3;
                // With three balls, the stop of the first two sentences does nothing; the stop
                // after the last ball has landed calls GoToState.
                if (_soccerBalls_3.All(x => !x.Visible))
                {
                    GoToState(CLEAN_SIGNAL_STATE_3);
                }
            }
            else
            {
                // Thrown when the stopped audio is not one of the sentence audios.
                throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
            }
        }
        #endregion

        /// <summary>
        /// Clean-up for the signal-word section: fades out, disposes the header and every per-ball
        /// array, then moves to the first practice state in a separate step.
        /// </summary>
        [State(CLEAN_SIGNAL_STATE_3)]
        public void CleanSignalState_3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    FadeOutElements();
                    break;

                case 2:
                    DisposeMany(_signalTextHeader_3);
                    // Each element is cast to IDisposable to build the array DisposeMany takes.
                    DisposeMany(_soccerBalls_3.Select(x => x as IDisposable).ToArray());
                    DisposeMany(_soccerPlates_3.Select(x => x as IDisposable).ToArray());
                    DisposeMany(_soccerLabels_3.Select(x => x as IDisposable).ToArray());
                    DisposeMany(_signalTexts_3.Select(x => x as IDisposable).ToArray());
                    DisposeMany(_signalInstructAudios_3.Select(x => x as IDisposable).ToArray());
                    DisposeMany(_soccerSentences_3.Select(x => x as IDisposable).ToArray());
                    break;
                    
                case 3:
                    // This state change comes after the disposal step has run.
                    GoToState(PRACTICE_1_EFFECT_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
    }
}
