/*
 * Runs the opening stretch of the activity as a chain of states: a splash video, an intro video,
 * then the simile lessons built from narration, graphics on a scroll and selectable text. Each
 * state method switches on StateManager.Interaction, and its numbered cases read as steps. WaitFor
 * hands the manager the download, playback or animation that a step waits on, and GoToState moves
 * to the next state. Steps depend on earlier ones, because assets created in one case are placed
 * or played in later cases and often in later states. Fields such as the scroll graphic, the
 * highlight color, the click sound and _highlighter are shared across states, and later states
 * dispose what earlier ones left on screen.
 */
using System;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
    #region Activity - Class

    /// <summary>
    /// Figuratively Speaking v2.
    /// </summary>
    public partial class FigurativelySpeaking : Activity
    {
        #region State - Splash

        /// <summary>
        /// Step 0 loads assets that later states reuse. The correct and incorrect sounds play only
        /// in the what-word feedback states, and the background and scroll are first placed in
        /// SimileExample.
        /// </summary>
        [State(SplashSceenState)]
        public void SplashScreen()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Audio
                        _letsGoAudio = InitializeAudio("LetsGo", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _correctSfxAudio = InitializeAudio("CorrectSFX", AudioType.SFX, AudioRequirement.Mandatory, true);
                        _incorrectSfx2Audio = InitializeAudio("IncorrectSFX2", AudioType.SFX, AudioRequirement.Mandatory, true);

                        // Graphic
                        _backgroundGraphic = InitializeGraphic("Background", null, false, true);
                        _scrollGraphic = InitializeGraphic("Scroll", null, false, true);

                        // Video
                        _splashScreen = InitializeVideo("SplashScreen", null, true);
                        // Step 1 positions and plays this video, so its download is awaited first.
                        StateManager.WaitFor(_splashScreen.Download());

                        // This is the scroll's large-layout position, which SimileExample step 0
                        // assigns to the scroll.
                        _largeScrollPoint = new Point(0, 0);

                        // One highlight color is reused by each text that sets a highlight color
                        // in the states below.
                        _defaultHighlightColor = new Color(65, 150, 225);

                        break;
                    }
                case 1:
                    {
                        // Position Splash Screen Video
                        _splashScreen.Location = new Point(0, 0);

                        // Playback is awaited, so the jump in step 2 happens only once the splash
                        // video has finished.
                        StateManager.WaitFor(_splashScreen.Play());
                        break;
                    }
                case 2:
                    {
                        #region Switch - _startPoint

                        // The start point picks the section to jump to after the splash video.
                        // Any value not listed, including zero, goes to the intro state 100.
                        switch (_startPoint)
                        {
                            // Fast start from First Half Intro Simile
                            case 1:
                                // This has the same target as the default case, so a start point
                                // of 1 follows the normal path of splash followed by intro video.
                                StateManager.GoToState(IntroSimileState);
                                break;
                            // Fast start from Second Half Intro Simile
                            case 2:
                                StateManager.GoToState(SimileSecondHalfState);
                                break;
                            // Fast start from Intro Metaphor
                            case 3:
                                StateManager.GoToState(IntroMetaphorState);
                                break;
                            // Fast start from Middle Half Metaphor
                            case 4:
                                StateManager.GoToState(MetaphorSecondHalfState);
                                break;
                            // Fast start from Intro metaphor And Simile
                            case 5:
                                StateManager.GoToState(IntroMetaphorAndSimileState);
                                break;
                            // No Fast Start
                            default:
                                StateManager.GoToState(IntroSimileState);
                                break;
                        }

                        #endregion

                        break;
                    }
                // This is reached once the switch above runs past its last case without leaving
                // the state. It repeats the current interaction instead of moving on.
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Intro

        /// <summary>
        /// Frees the splash video, then downloads, places and plays the first intro video before
        /// moving on to SimileExampleState. _video1 stays alive until the first step of that state
        /// disposes it.
        /// </summary>
        [State(IntroSimileState)]
        public void IntroSimile()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _splashScreen.Dispose();
                        break;
                    }
                case 1:
                    {
                        // Video
                        _video1 = InitializeVideo("Video1", null, true);
                        // The download is awaited before step 2 sets the location and step 3 plays
                        // the video.
                        StateManager.WaitFor(_video1.Download());
                        break;
                    }
                case 2:
                    {
                        // Position Video
                        _video1.Location = new Point(0, 0);
                        break;
                    }
                case 3:
                    {
                        StateManager.WaitFor(_video1.Play());
                        break;
                    }
                case 4:
                    {                       
                        StateManager.GoToState(SimileExampleState);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Simile Example

        /// <summary>
        /// Builds the first simile example on the scroll. A big 'simile' word shrinks to a heading,
        /// the sentence and lamb fade in, narration highlights along the sentence, and the child is
        /// asked to select 'white'. The last step only arms input, so what follows depends on
        /// WhiteClicked.
        /// </summary>
        [State(SimileExampleState)]
        public void SimileExample()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _backgroundGraphic.Location = new Point(0, 0);
                        // _largeScrollPoint is (0, 0), set in SplashScreen, so the scroll sits at
                        // the same origin as the background.
                        _scrollGraphic.Location = _largeScrollPoint;

                        // The intro video is disposed here rather than in IntroSimile, so it stays
                        // until the scroll scene takes its place.
                        _video1.Dispose();

                        _simileOneKindOrFlAudio = InitializeAudio("SimileOneKindOfFl", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _letsSeeExampleAudio = InitializeAudio("LetsSeeExample", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _maryHadALambAudio = InitializeAudio("MaryHadALamb", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _fleeceWhiteAudio = InitializeAudio("FleeceWhite", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _selectHereAudio = InitializeAudio("SelectHere", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _clickSfxAudio = InitializeAudio("ClickSFX", AudioType.SFX, AudioRequirement.Mandatory, true);

                        _lambGraphic = InitializeGraphic("Lamb", _scrollGraphic, false, true);

                        _maryHadALambText = _paragraphTextFactory.Create("Mary had a little lamb. Its fleece was white.");
                        // Only 'white' is registered as a choice, so it is the one word meant to
                        // be selected once step 9 enables the text.
                        _maryHadALambText.AddChoice("white", 1, true, false);

                        _simileText = InitializeText("simile", _scrollGraphic);
                        break;
                    }
                case 1:
                    {
                        // Position Sprites
                        _lambGraphic.Opacity = 0;
                        // The lamb starts fully transparent so step 4 can fade it in together with
                        // the sentence.
                        _lambGraphic.Location = new Point(440, 40);

                        _simileText.FontSize = 200;
                        _simileText.Location = new Point(135, 135);
                        break;
                    }
                case 2:
                    {
                        var narrationSequence = InitializeAudioSequence(new IAudio[] { _simileOneKindOrFlAudio, _letsSeeExampleAudio });
                        StateManager.WaitFor(AudioManager.Play(narrationSequence));
                        break;
                    }
                // Both tweens run for 1000 with the same easing and are awaited together. The word
                // set at font size 200 ends at half scale, about 100, while its location goes from
                // (135, 135) to (150, 50).
                case 3:
                    {
                        // Move and scale down the simile word
                        StateManager.WaitFor(_simileText.MoveTo(new Point(150, 50), 1000, EaseType.EaseOutQuadratic),
                                             _simileText.ScaleTo(0.5, 1000, EaseType.EaseOutQuadratic));
                        break;
                    }
                case 4:
                    {
                        // Layout is set while the sentence is still at opacity 0, and then it
                        // fades in over 1500 alongside the lamb.
                        _maryHadALambText.Width = 400;
                        _maryHadALambText.TextObject.FontSize = 44;
                        _maryHadALambText.TextObject.SetHighlightColor(_defaultHighlightColor);
                        _maryHadALambText.TextObject.Opacity = 0;

                        _maryHadALambText.Location = new Point(75, 200);

                        StateManager.WaitFor(_maryHadALambText.TextObject.FadeIn(1500, 0),
                                             _lambGraphic.FadeIn(1500, 0));
                        break;
                    }
                case 5:
                    {
                        var narrationSequence = InitializeAudioSequence(new IAudio[] { _maryHadALambAudio, _fleeceWhiteAudio });

                        // The highlighter follows the two-clip sequence across the sentence's text
                        // object. It is kept in the shared _highlighter field so step 6 can
                        // dispose it.
                        _highlighter = _audioSyncHighlighterFactory.Create(narrationSequence, _maryHadALambText.TextObject);
                        StateManager.WaitFor(AudioManager.Play(narrationSequence));
                        break;
                    }
                case 6:
                    {
                        // The synced highlighter is released after its narration finishes and
                        // before the sentence is highlighted by hand.
                        _highlighter.Dispose();

                        _maryHadALambText.TextObject.SetHighlightColor(_defaultHighlightColor);
                        // The handler is subscribed before the instruction plays, so the highlight
                        // of 'white.' appears as that narration starts.
                        _selectHereAudio.Started += (sender, args) =>
                            {
                                _maryHadALambText.TextObject.HighlightText("white.", 1, false, true, true);
                            };
                        StateManager.WaitFor(AudioManager.PlayInstruction(_selectHereAudio));
                        break;
                    }
                case 7:
                    {
                        // This holds the instruction highlight on screen for a short pause before
                        // step 8 clears it.
                        StateManager.WaitFor(Delay(500, true));
                        break;
                    }
                case 8:
                    {
                        _maryHadALambText.TextObject.Unhighlight();
                        break;
                    }
                case 9:
                    {
                        // The handler is attached before the text is enabled, so the first press
                        // already reaches WhiteClicked.
                        _maryHadALambText.TextObject.Pressed += WhiteClicked;
                        _maryHadALambText.Enable();

                        // The same 15000 value is passed in each selection step of these states.
                        EnableUserInput(15000);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Selected - Simile Example

        /// <summary>
        /// Plays the click sound, then swaps the plain lamb for the white lamb at the same (440,
        /// 40) spot while the narration plays, and then moves to SimileLikeAsState.
        /// </summary>
        [State(SelectedSimileExampleState)]
        public void SelectedSimileExample()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Click sfx
                        StateManager.WaitFor(AudioManager.Play(_clickSfxAudio));

                        // These loads share the step with the awaited click sound, and both assets
                        // are first used in step 1.
                        _fleeceWhiteAsSnowAudio = InitializeAudio("FleeceWhiteAsSnow", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _lambWhiteGraphic = InitializeGraphic("WhiteLamb", _scrollGraphic, false, true);
                        break;
                    }
                case 1:
                    {
                        _lambGraphic.Dispose();
                        _lambWhiteGraphic.Location = new Point(440, 40);

                        StateManager.WaitFor(AudioManager.Play(_fleeceWhiteAsSnowAudio));
                        break;
                    }
                case 2:
                    {
                        StateManager.GoToState(SimileLikeAsState);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }

            }
        }

        #endregion

        #region Simile - Like / As

        /// <summary>
        /// Clears the example, then shows a large selectable 'simile' word. It highlights the word
        /// during the instruction and then arms input with SimileTextClicked.
        /// </summary>
        [State(SimileLikeAsState)]
        public void SimileLikeAs()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _lambWhiteGraphic.Dispose();
                        _simileText.Dispose();
                        // The sentence and the 'simile' heading are freed here, while the scroll
                        // itself stays for the next states.
                        _maryHadALambText.Dispose();

                        _authorsUseSimilesToCompareAudio = InitializeAudio("AuthorsUseSimilesToCompare", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _selectTheWordSimileAudio = InitializeAudio("SelectTheWordSimile", AudioType.Narration, AudioRequirement.Mandatory, true);

                        _simileSelectText = _paragraphTextFactory.Create("simile");
                        _simileSelectText.AddChoice("simile", 1, true, false);
                        break;
                    }
                case 1:
                    {
                        _simileSelectText.TextObject.FontSize = 122;
                        _simileSelectText.Location = new Point(235, 120);

                        StateManager.WaitFor(AudioManager.Play(_authorsUseSimilesToCompareAudio));
                        break;
                    }
                case 2:
                    {
                        // Unlike the sentence in SimileExample, the whole word is highlighted at
                        // once, with no audio sync.
                        _simileSelectText.HighlightColor = _defaultHighlightColor;
                        _simileSelectText.TextObject.Highlight();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_selectTheWordSimileAudio));
                        break;
                    }
                case 3:
                    {
                        _simileSelectText.TextObject.Pressed += SimileTextClicked;

                        // The text holds the single word 'simile', so enabling all words enables
                        // just that choice.
                        _simileSelectText.TextObject.EnableAllWords();

                        EnableUserInput(15000);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Simile Text Selected

        /// <summary>
        /// Explains 'like' and 'as'. Each word lights up on a cue point in its own narration, stays
        /// lit for a pause, then is cleared before the words and the earlier 'simile' text are
        /// freed.
        /// </summary>
        [State(SimileTextSelectedState)]
        public void SimileTextSelected()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Click sfx
                        StateManager.WaitFor(AudioManager.Play(_clickSfxAudio));

                        _inSimilesThingsAreComparedUsingLikeAudio = InitializeAudio("InSimilesThingsAreComparedUsingLike", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _orAsAudio = InitializeAudio("OrAs", AudioType.Narration, AudioRequirement.Mandatory, true);

                        _likeText = InitializeText("like", _scrollGraphic);
                        _asText = InitializeText("as", _scrollGraphic);
                        break;
                    }
                case 1:
                    {
                        _likeText.FontSize = 88;
                        _likeText.Location = new Point(235, 280);
                        _likeText.SetHighlightColor(_defaultHighlightColor);

                        _asText.FontSize = 88;
                        _asText.Location = new Point(475, 280);
                        _asText.SetHighlightColor(_defaultHighlightColor);

                        // The handler is subscribed one step before playback starts in step 2, so
                        // the cue point cannot pass before the handler exists.
                        _inSimilesThingsAreComparedUsingLikeAudio.CuePointReached += (sender, args) =>
                            {
                                _likeText.Highlight();
                            };
                        break;
                    }
                case 2:
                    {
                        StateManager.WaitFor(AudioManager.Play(_inSimilesThingsAreComparedUsingLikeAudio));

                        // This is attached while the first narration plays; it only has to exist
                        // before step 4 plays _orAsAudio.
                        _orAsAudio.CuePointReached += (sender, args) =>
                        {
                            _asText.Highlight();
                        };
                        break;
                    }
                case 3:
                    {
                        // Keeps 'like' lit for 750 after its narration ends, and step 4 clears it
                        // as the 'or as' clip begins.
                        StateManager.WaitFor(Delay(750, true));

                        break;
                    }
                case 4:
                    {
                        _likeText.Unhighlight();
                        StateManager.WaitFor(AudioManager.Play(_orAsAudio));

                        break;
                    }
                case 5:
                    {
                        // The longer 1250 pause holds 'as' before step 6 clears it.
                        StateManager.WaitFor(Delay(1250, true));

                        break;
                    }
                case 6:
                    {
                        _asText.Unhighlight();

                        // _simileSelectText, created in SimileLikeAs, is kept on screen through
                        // this explanation and freed only now.
                        _simileSelectText.Dispose();
                        _likeText.Dispose();
                        _asText.Dispose();

                        StateManager.GoToState(SimileWhatWordState);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Simile - What Word

        /// <summary>
        /// Shows 'The pond was like a mirror.' on the scroll and reads it with synced highlighting.
        /// It then plays the instruction and arms WhatWordClicked for the child's choice.
        /// </summary>
        [State(SimileWhatWordState)]
        public void SimileWhatWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _letsReadThisSimileAudio = InitializeAudio("LetsReadThisSimile", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _pondLikeMirrorAudio = InitializeAudio("PondLikeMirror", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _tellsThatComparisonIsSimileAudio = InitializeAudio("TellsThatComparisonIsSimile", AudioType.Narration, AudioRequirement.Mandatory, true);
                        // This clip is loaded here but played only in the Correct and Incorrect
                        // states, which both build their feedback sequence from it.
                        _theWordsLikeOrAsUsedInSimilesAudio = InitializeAudio("TheWordsLikeOrAsUsedInSimiles", AudioType.Narration, AudioRequirement.Mandatory, true);

                        _selectWhatWordText = _paragraphTextFactory.Create("The pond was like a mirror.");
                        _selectWhatWordText.AddChoice("like", 1, true, false);
                        // The text is reparented to the scroll, which is the same parent the other
                        // texts are given through InitializeText.
                        _selectWhatWordText.TextObject.ChangeParentTo(_scrollGraphic);
                        break;
                    }
                case 1:
                    {
                        _selectWhatWordText.TextObject.FontSize = 76;
                        _selectWhatWordText.TextObject.Width = 650;
                        _selectWhatWordText.Location = new Point(150, 170);
                        _selectWhatWordText.HighlightColor = _defaultHighlightColor;

                        StateManager.WaitFor(AudioManager.Play(_letsReadThisSimileAudio));
                        break;
                    }
                case 2:
                    {
                        // Reuses the shared _highlighter field; the SimileExample highlighter was
                        // disposed in that state's step 6 before this one replaces it.
                        _highlighter = _audioSyncHighlighterFactory.Create(_pondLikeMirrorAudio, _selectWhatWordText.TextObject);
                        StateManager.WaitFor(AudioManager.Play(_pondLikeMirrorAudio));

                        break;
                    }
                case 3:
                    {
                        // Clears any highlight left by the synced reading before the instruction
                        // plays.
                        _selectWhatWordText.TextObject.Unhighlight();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_tellsThatComparisonIsSimileAudio));

                        break;
                    }
                case 4:
                    {
                        // The highlighter is disposed only after the instruction, so it lives
                        // through steps 2 and 3.
                        _highlighter.Dispose();

                        _selectWhatWordText.TextObject.Pressed += WhatWordClicked;
                        _selectWhatWordText.Enable();

                        EnableUserInput(15000);

                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Simile - What Word - Correct

        /// <summary>
        /// Plays the correct sound and praise, then the shared explanation and question. It then
        /// frees the scroll and the sentence and hands off to LikeMirrorState.
        /// </summary>
        [State(SimileWhatWordCorrectState)]
        public void SimileWhatWordCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _youRememberedAudio = InitializeAudio("YouRemembered", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _whatDoesSimileMeanAudio = InitializeAudio("WhatDoesSimileMean", AudioType.Narration, AudioRequirement.Mandatory, true);

                        break;
                    }
                case 1:
                    {
                        // Clips play in this order: correct sound, praise, the 'like or as' line
                        // loaded in SimileWhatWord, then the question.
                        var correctSequenceAudio = InitializeAudioSequence(new IAudio[] { _correctSfxAudio, _youRememberedAudio, _theWordsLikeOrAsUsedInSimilesAudio, _whatDoesSimileMeanAudio });
                        StateManager.WaitFor(AudioManager.Play(correctSequenceAudio));
                        break;
                    }
                case 2:
                    {
                        // Both answer states free the scroll and the sentence in the same way
                        // before LikeMirrorState.
                        _scrollGraphic.Dispose();
                        _selectWhatWordText.Dispose();

                        StateManager.GoToState(LikeMirrorState);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion

        #region Simile - What Word - Incorrect

        /// <summary>
        /// Follows the same layout as the correct state, with the second incorrect sound and
        /// encouraging lines in place of praise, and ends in the same LikeMirrorState.
        /// </summary>
        [State(SimileWhatWordIncorrectState)]
        public void SimileWhatWordIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        _oopsAudio = InitializeAudio("Oops", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _dontWorryYoullGetItAudio = InitializeAudio("DontWorryYoullGetIt", AudioType.Narration, AudioRequirement.Mandatory, true);
                        _rememberAudio = InitializeAudio("Remember", AudioType.Narration, AudioRequirement.Mandatory, true);
                        // Each answer state loads this question clip itself in its step 0.
                        _whatDoesSimileMeanAudio = InitializeAudio("WhatDoesSimileMean", AudioType.Narration, AudioRequirement.Mandatory, true);

                        break;
                    }
                case 1:
                    {
                        // Six clips play in order: incorrect sound, 'oops', encouragement,
                        // 'remember', the shared 'like or as' line, then the question.
                        var incorrectSequenceAudio = InitializeAudioSequence(new IAudio[] { _incorrectSfx2Audio, _oopsAudio, _dontWorryYoullGetItAudio, _rememberAudio, _theWordsLikeOrAsUsedInSimilesAudio, _whatDoesSimileMeanAudio });
                        StateManager.WaitFor(AudioManager.Play(incorrectSequenceAudio));
                        break;
                    }
                case 2:
                    {
                        _scrollGraphic.Dispose();
                        _selectWhatWordText.Dispose();

                        StateManager.GoToState(LikeMirrorState);
                        break;
                    }
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        #endregion
    }
    
    #endregion
}
