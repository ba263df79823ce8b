/*
 * Runs a sequence of lesson screens as state handlers. Each method is tied to a state constant by
 * the State attribute and switches on StateManager.Interaction, doing one step per value. Case 0
 * usually creates assets, the middle cases place and play them, and the last case disposes
 * finished objects and calls StateManager.GoToState. Where a Play, Download or Delay result is
 * passed to StateManager.WaitFor, the next step is tied to that result, and any Interaction value
 * past the last case calls RepeatInteraction. The handlers share the partial class's fields, so
 * one state uses or disposes objects that another created: _metaphorText is made in MetaphorIs and
 * disposed in MetaphorUseIs, and _dragSentenceAudioArray is allocated in LikeClown and read by
 * LikeClownPlayAudio.
 */
namespace Imagine.Activities.FigurativelySpeaking
{   using System;

   using QuaviTix;
   using Imagine.Interface;
   using Imagine.Interface.Attributes;
   using Imagine.Interface.Enum;
   using Imagine.Interface.Event;
   using Imagine.Interface.Sprites;
   using Imagine.Interface.Media;

    public partial class FigurativelySpeaking : Activity
    {

        #region SimileWrapUp
        /// <summary>
        /// Closes the simile part in four steps: it loads Video2, plays it from the origin,
        /// releases the quiz objects, then leaves for EndState.
        /// </summary>
        [State(SimileWrapUpState)]
        public void SimileWrapUp()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _video2 = InitializeVideo("Video2");
                    break;

                case 1:
                    _video2.Location = new Point(0, 0);
                    // The quiz objects that case 2 disposes are still in place while this step's
                    // playback is waited on.
                    StateManager.WaitFor(_video2.Play());
                    break;

                case 2:
                    // These are the simile quiz prompt, the question, the four answer texts and
                    // the check button graphic. No later state in this class refers to them.
                    _whatDoesThisMeanText.Dispose();
                    _quizQuestionText.Dispose();
                    _quizAText.Dispose();
                    _quizBText.Dispose();
                    _quizCText.Dispose();
                    _quizDText.Dispose();
                    _checkButtonGraphic.Dispose();
                    break;

                case 3:
                    // Control goes to EndState. IntroMetaphor is reached through its own state
                    // constant, not from this method.
                    StateManager.GoToState(EndState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion SimileWrapUp

        #region IntroMetaphor
        /// <summary>
        /// Starts the metaphor part. It swaps the splash screen for the metaphor video, waits for
        /// the download, plays the video, then disposes it and moves to MetaphorIsState.
        /// </summary>
        [State(IntroMetaphorState)]
        public void IntroMetaphor()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The splash screen is released before the video is created. The download
                    // result is waited on so that case 1 plays a video that has been fetched.
                    _splashScreen.Dispose();
                    _metaphorVideo = InitializeVideo("Video3");
                    StateManager.WaitFor(_metaphorVideo.Download());
                    break;

                case 1:
                    // Background, scroll and video are all reset to (0, 0). The following states
                    // parent their text to _scrollGraphic, so this fixes where that text appears.
                    _backgroundGraphic.Location = new Point(0, 0);
                    _scrollGraphic.Location = new Point(0, 0);
                    _metaphorVideo.Location = new Point(0, 0);

                    StateManager.WaitFor(_metaphorVideo.Play());
                    break;

                case 2:
                    // The video is disposed after its playback step and before MetaphorIs creates
                    // its audio.
                    _metaphorVideo.Dispose();
                    StateManager.GoToState(MetaphorIsState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion IntroMetaphor

        #region MetaphorIs
        /// <summary>
        /// Shows the word "metaphor" on the scroll, narrates what a metaphor is, flashes the word
        /// while the child is told to select it, then waits for a press handled by MetaphorPressed.
        /// </summary>
        [State(MetaphorIsState)]
        public void MetaphorIs()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _metaphorsAudio = InitializeAudio("Metaphors");
                    _likeSimilesAudio = InitializeAudio("LikeSimiles");
                    _anAuthorUsesMetaphorsToCompareAudio = InitializeAudio("AuthorsUseIToCompareTwo");
                    _metaphorsDontUseAudio = InitializeAudio("MetaphorsDontUseLikeOrAs");
                    _selectTheWordMetaphorAudio = InitializeAudio("SelectTheWordMetaphor");
                    // Only the click sound is created with AudioType.Sfx. The other five clips are
                    // created without an audio type argument.
                    _clickSfxAudio = InitializeAudio("ClickSFX", AudioType.Sfx);

                    // The word is parented to _scrollGraphic, which IntroMetaphor placed at the
                    // origin.
                    _metaphorText = InitializeText("metaphor", _scrollGraphic);
                    break;

                case 1:
                    _scrollGraphic.Location = new Point(0, 0);
                    _metaphorText.FontSize = 122;
                    _metaphorText.Location = new Point(109, 120);
                    _metaphorText.SetHighlightColor(_defaultHighlightColor);

                    // The clip is started without being waited on. The step instead waits on a
                    // 2000 ms delay, so case 2 is tied to that delay rather than to the clip's
                    // length.
                    AudioManager.Play(_metaphorsAudio, false);

                    StateManager.WaitFor(Delay(2000, true));
                    break;

                case 2:

                    AudioSequence audioSequence = InitializeAudioSequence( new IAudio[] { _likeSimilesAudio,
                                                                            _anAuthorUsesMetaphorsToCompareAudio,
                                                                            _metaphorsDontUseAudio, 
                                                                            _selectTheWordMetaphorAudio } );

                    // Flashing is bound to the last clip of the sequence only. It starts when
                    // "SelectTheWordMetaphor" begins and stops when that clip stops, so the first
                    // three clips play with the word still.
                    _selectTheWordMetaphorAudio.Started += (object sender, AudioEventArgs args) =>
                    {
                        HighlightableHelperMethods.StartFlashing(_metaphorText);
                    };
                    _selectTheWordMetaphorAudio.Stopped += (object sender, AudioEventArgs args) =>
                    {
                        HighlightableHelperMethods.StopFlashing(_metaphorText);
                    };

                    // The press handler is attached here, but the text is only enabled in case 3,
                    // after the sequence step.
                    _metaphorText.Pressed += MetaphorPressed;

                    StateManager.WaitFor(AudioManager.Play(audioSequence,false));
                    break;

                case 3:
                    _metaphorText.Enable();
                    // Input opens with a 15000 ms (15 s) timeout. What follows a press is decided
                    // by MetaphorPressed, not by this switch.
                    EnableUserInput(timeOutIntervalMs: 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion MetaphorIs 

        #region MetaphorUseIs
        /// <summary>
        /// Explains that a metaphor says one thing is another, showing "is" under the "metaphor"
        /// word. It then disposes both words and moves to MetaphorWhatWordState.
        /// </summary>
        [State(MetaphorUseIsState)]
        public void MetaphorUseIs()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _inMetaphorsAudio = InitializeAudio("SayingOneThingIsSomethingElse");
                    _letsLookExample = InitializeAudio("LetsLookAtExample");
                    // "is" is parented to the scroll and placed at (370, 280) with font size 88.
                    // That puts it below "metaphor", which sits at (109, 120) with size 122.
                    _isText = InitializeText("is", _scrollGraphic);
                    break;

                case 1:

                    AudioSequence audioSequence = InitializeAudioSequence( new IAudio[] {   _inMetaphorsAudio, _letsLookExample } );

                    _isText.Location = new Point(370, 280);
                    _isText.FontSize = 88;

                    StateManager.WaitFor(AudioManager.Play(audioSequence,false));
                    break;

                case 2:
                    // Both words are disposed here, so _metaphorText must not be used after this
                    // state. The scroll itself stays for MetaphorWhatWord.
                    _metaphorText.Dispose();
                    _isText.Dispose();
                    StateManager.GoToState(MetaphorWhatWordState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion MetaphorUseIs 

        #region MetaphorWhatWord
        /// <summary>
        /// Shows the sentence "Paula is a clown." on the scroll and reads it. The sentence is
        /// highlighted during the question, and the child then selects the compared word, which
        /// WhatWordClicked handles.
        /// </summary>
        [State(MetaphorWhatWordState)]
        public void MetaphorWhatWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _readThisMetaphorAudio = InitializeAudio("ReadThisMetaphorWithMe");
                    _paulaIsAClownAudio = InitializeAudio("PaulaIsAClown");
                    _whatWordPaulaComparedToAudio = InitializeAudio("SelectWordPaulaCompared");

                    // The sentence comes from _paragraphTextFactory, and AddChoice registers
                    // "clown" as a choice in it. The sentence is attached to the scroll by
                    // ChangeParentTo just below.
                    _selectWhatWordText = _paragraphTextFactory.Create("Paula is a clown.");  

                    _selectWhatWordText.AddChoice("clown", 1, true, false);

                    _selectWhatWordText.TextObject.ChangeParentTo(_scrollGraphic, false);
                    break;

                case 1:
                    // Styling goes through TextObject, while Location and Enable are called on the
                    // paragraph object itself.
                    _selectWhatWordText.TextObject.SetHighlightColor(_defaultHighlightColor);
                    _selectWhatWordText.TextObject.FontSize = 76;
                    _selectWhatWordText.TextObject.Width = 650;
                    _selectWhatWordText.Location = new Point(91, 225);

                    // The sentence is highlighted only while the last clip of case 2's sequence
                    // plays. These handlers are attached one step before that sequence starts.
                    _whatWordPaulaComparedToAudio.Started += (object sender, AudioEventArgs args) =>
                    {
                        HighlightableHelperMethods.Highlight(_selectWhatWordText.TextObject);
                    };
                    _whatWordPaulaComparedToAudio.Stopped += (object sender, AudioEventArgs args) =>
                    {
                        HighlightableHelperMethods.Unhighlight(_selectWhatWordText.TextObject);
                    };
                    break;

                case 2:
                    AudioSequence audioSequence = InitializeAudioSequence( new IAudio[] {   _readThisMetaphorAudio,
                                                                                         _paulaIsAClownAudio,
                                                                                         _whatWordPaulaComparedToAudio } );

                    StateManager.WaitFor(AudioManager.Play(audioSequence,false));
                    break;

                case 3:
                    // The question clip is recorded as the last instruction before input opens.
                    // Input uses the same 15000 ms timeout as MetaphorIs.
                    AudioManager.SetLastInstruction(_whatWordPaulaComparedToAudio);

                    _selectWhatWordText.TextObject.Pressed += WhatWordClicked;

                    _selectWhatWordText.Enable();
                    EnableUserInput(timeOutIntervalMs: 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion MetaphorWhatWord 

        #region MetaphorWhatWordCorrect
        /// <summary>
        /// Feedback for a correct pick: the correct sound and praise, the statement that Paula is
        /// compared to a clown, then the meaning question.
        /// </summary>
        [State(MetaphorWhatWordCorrectState)]
        public void MetaphorWhatWordCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _youNoticedAudio = InitializeAudio("YouNoticed");
                    _paulaComparedToClownAudio = InitializeAudio("PaulaComparedToClown");
                    _whatDoesThisMetaphorMeanAudio = InitializeAudio("WhatDoesThisMetaphorMean");
                    break;

                case 1:
                    AudioSequence audioSequence = InitializeAudioSequence( new IAudio[] {   _correctSfxAudio, 
                                                                                            _youNoticedAudio,
                                                                                            _paulaComparedToClownAudio } );

                    // The feedback sequence and the question clip are waited on in separate steps,
                    // so they play one after the other.
                    StateManager.WaitFor(AudioManager.Play(audioSequence,false));
                    break;
 
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_whatDoesThisMetaphorMeanAudio,false));
                    break;

                case 3:
                    // Both answer branches release the scroll and sentence here and continue at
                    // LikeClownState. The next state therefore does not depend on which answer was
                    // given.
                    _scrollGraphic.Dispose();
                    _selectWhatWordText.Dispose();
                    StateManager.GoToState(LikeClownState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion MetaphorWhatWordCorrect 

        #region MetaphorWhatWordIncorrect
        /// <summary>
        /// Feedback for a wrong pick. It differs from the correct branch by its sounds and
        /// encouragement clips and by highlighting the answer before the question.
        /// </summary>
        [State(MetaphorWhatWordIncorrectState)]
        public void MetaphorWhatWordIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _oopsAudio = InitializeAudio("Oops");
                    _keepWorkingAudio = InitializeAudio("KeepWorkingAndYoullGetIt");
                    // Each branch creates its own copies of the two clips it shares with the other
                    // branch, writing to the same fields.
                    _paulaComparedToClownAudio = InitializeAudio("PaulaComparedToClown");
                    _whatDoesThisMetaphorMeanAudio = InitializeAudio("WhatDoesThisMetaphorMean");
                    break;

                case 1:
                    AudioSequence audioSequence = InitializeAudioSequence( new IAudio[] {   _incorrectSfx2Audio, 
                                                                                            _oopsAudio,
                                                                                            _keepWorkingAudio,
                                                                                            _paulaComparedToClownAudio } );
                    StateManager.WaitFor(AudioManager.Play(audioSequence,false));
                    break;

                case 2:
                    // Highlights 5 characters from index 11 of "Paula is a clown.". Counting P as
                    // 0, the space before "clown" is at 10, so characters 11 to 15 are "clown",
                    // the word the child was meant to pick.
                    _selectWhatWordText.TextObject.HighlightSubstring(11,5);                
                    StateManager.WaitFor(AudioManager.Play(_whatDoesThisMetaphorMeanAudio,false));
                    break;

                case 3:
                    _scrollGraphic.Dispose();
                    _selectWhatWordText.Dispose();
                    StateManager.GoToState(LikeClownState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion MetaphorWhatWordIncorrect

        #region LikeClown
        /// <summary>
        /// Builds a drag-and-drop task with five phrase options and a "Clowns ___, ___, and ___."
        /// sentence on a banner. It narrates the instructions over several steps, then enables
        /// dragging with per-option drop handlers.
        /// </summary>
        [State(LikeClownState)]
        public void LikeClown()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _letsFirstThinkClownsAudio = InitializeAudio("LetsFirstThinkClowns");
                    _dragThreePhrasesClownsAudio = InitializeAudio("DragThreePhrasesClowns");
                    _clownsAudio = InitializeAudio("Clowns");
                    _totheSentenceAudio = InitializeAudio("ToTheSentence");
                    _keepYouCoolAudio = InitializeAudio("KeepYouCool");
                    _makePeopleLaughAudio = InitializeAudio("MakePeopleLaugh");
                    _showYourReflectionAudio = InitializeAudio("ShowYourReflection");
                    _doTricksAudio = InitializeAudio("DoTricks");
                    _areSillyAudio = InitializeAudio("AreSilly");
                    _andAudio = InitializeAudio("And");

                    _topScrollGraphic = InitializeGraphic("TopScroll", _backgroundGraphic);
                    _clownGraphic = InitializeGraphic("Clown", _backgroundGraphic);
                    _bannerGraphic = InitializeGraphic("Banner", _backgroundGraphic);
                    // The drag area and the five options are parented to _backgroundGraphic. The
                    // three blank rectangles and the sentence are parented to _bannerGraphic.
                    _recDragAreaSprite = InitializeRectangleSprite(_backgroundGraphic);
                    _dragOptionOneText = InitializeText("keep you cool", _backgroundGraphic);
                    _dragOptionTwoText = InitializeText("make people laugh", _backgroundGraphic);
                    _dragOptionThreeText = InitializeText("show your reflection", _backgroundGraphic);
                    _dragOptionFourText = InitializeText("do tricks", _backgroundGraphic);
                    _dragOptionFiveText = InitializeText("are silly", _backgroundGraphic);
                    _recBlankText1Sprite = InitializeRectangleSprite(_bannerGraphic);
                    _recBlankText2Sprite = InitializeRectangleSprite(_bannerGraphic);
                    _recBlankText3Sprite = InitializeRectangleSprite(_bannerGraphic);
                    // The blank texts get no parent. They only supply the underscore strings
                    // joined into _dragDropText below.
                    _blank1Text = InitializeText("__________");
                    _blank2Text = InitializeText("__________");
                    _blank3Text = InitializeText("__________");

                    // Builds "Clowns __________ , __________ , and __________ ." as a single text.
                    // The three rectangles set up in case 1 are separate sprites, each sized for
                    // one blank.
                    _dragDropText = InitializeText("Clowns "+ _blank1Text.GetText() + " , " + _blank2Text.GetText() +" , and " + _blank3Text.GetText()+ " .", _bannerGraphic);
                    break;

                case 1:
                    _topScrollGraphic.Location = new Point(0, 0);

                    // The 380 by 450 drag area starts at x 400, the same x as every option. The
                    // options at y 50, 100, 150, 200 and 250 (50 apart) therefore fall within its
                    // height.
                    _recDragAreaSprite.Width = 380;
                    _recDragAreaSprite.Height = 450;
                    _recDragAreaSprite.Location = new Point(400,0);

                    _dragOptionOneText.FontSize = 32;
                    _dragOptionTwoText.FontSize = 32;
                    _dragOptionThreeText.FontSize = 32;
                    _dragOptionFourText.FontSize = 32;
                    _dragOptionFiveText.FontSize = 32;

                    _dragOptionOneText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionTwoText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionThreeText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionFourText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionFiveText.SetHighlightColor(_defaultHighlightColor);

                    _dragOptionOneText.Location = new Point(400, 50);
                    _dragOptionTwoText.Location = new Point(400, 100);
                    _dragOptionThreeText.Location = new Point(400, 150);
                    _dragOptionFourText.Location = new Point(400, 200);
                    _dragOptionFiveText.Location = new Point(400, 250);


                    _bannerGraphic.Location = new Point(-10, 310);

                    // Blank 1 spans x 210 to 405 and blank 2 spans x 410 to 760, both on the row
                    // at y 65. Blank 3 starts a second row at y 135, which is 70 lower and matches
                    // the 70 height.
                    _recBlankText1Sprite.Width = 195;
                    _recBlankText1Sprite.Height = 70;
                    _recBlankText1Sprite.Location = new Point(210, 65);

                    _recBlankText2Sprite.Width = 350;
                    _recBlankText2Sprite.Height = 70;
                    _recBlankText2Sprite.Location = new Point(410, 65);

                    _recBlankText3Sprite.Width = 250;
                    _recBlankText3Sprite.Height = 70;
                    _recBlankText3Sprite.Location = new Point(100, 135);

                    _clownGraphic.Resize(211, 226);
                    _clownGraphic.Location = new Point(115, 55);

                    StateManager.WaitFor(AudioManager.Play(_letsFirstThinkClownsAudio,false));
                    break;

                case 2:
                    _dragDropText.Width = 640;
                    _dragDropText.FontSize = 32;
                    _dragDropText.Location = new Point(100, 95);
                    _dragDropText.SetHighlightColor(_defaultHighlightColor);

                    // All five options are highlighted during the "drag three phrases" instruction
                    // and cleared in case 3.
                    HighlightableHelperMethods.Highlight(_dragOptionOneText);
                    HighlightableHelperMethods.Highlight(_dragOptionTwoText);
                    HighlightableHelperMethods.Highlight(_dragOptionThreeText);
                    HighlightableHelperMethods.Highlight(_dragOptionFourText);
                    HighlightableHelperMethods.Highlight(_dragOptionFiveText);

                    StateManager.WaitFor(AudioManager.Play(_dragThreePhrasesClownsAudio, false));
                    break;

                case 3:

                    HighlightableHelperMethods.Unhighlight(_dragOptionOneText);
                    HighlightableHelperMethods.Unhighlight(_dragOptionTwoText);
                    HighlightableHelperMethods.Unhighlight(_dragOptionThreeText);
                    HighlightableHelperMethods.Unhighlight(_dragOptionFourText);
                    HighlightableHelperMethods.Unhighlight(_dragOptionFiveText);
                    StateManager.WaitFor(AudioManager.Play(_totheSentenceAudio, false));
                    // The sentence highlight is set in the same step as the "to the sentence" clip
                    // and stays until case 4 clears it.
                    HighlightableHelperMethods.Highlight(_dragDropText);

                    break;

                case 4:
                    // A new three-slot array is made each time this step runs. LikeClownPlayAudio
                    // reads slots 0, 1 and 2, so three entries are expected before that state
                    // runs.
                    _dragSentenceAudioArray = new IAudio[3];
                    HighlightableHelperMethods.Unhighlight(_dragDropText);
                    _dragOptionOneText.Dragging.IsEnabled = true;
                    _dragOptionTwoText.Dragging.IsEnabled = true;
                    _dragOptionThreeText.Dragging.IsEnabled = true;
                    _dragOptionFourText.Dragging.IsEnabled = true;
                    _dragOptionFiveText.Dragging.IsEnabled = true;

                    // Every option reports a pickup to OnItemPickedUp. Only the drop handler
                    // differs between options.
                    _dragOptionOneText.PressBegan += OnItemPickedUp;
                    _dragOptionTwoText.PressBegan += OnItemPickedUp;
                    _dragOptionThreeText.PressBegan += OnItemPickedUp;
                    _dragOptionFourText.PressBegan += OnItemPickedUp;
                    _dragOptionFiveText.PressBegan += OnItemPickedUp;


                    // Which options count as correct depends on _startPoint. At or below
                    // SimileSentenceMeaning, options one, three and five get DropCorrectWord; from
                    // MetaphorIdentify to MetaphorImage, options two, four and five do. For any
                    // other value, no PressEnded handler is attached.
                    if ( _startPoint <= (int)StartingPoint.SimileSentenceMeaning )
                     { 
                         _dragOptionOneText.PressEnded += DropCorrectWord;
                         _dragOptionTwoText.PressEnded += DropIncorrectWord;
                         _dragOptionThreeText.PressEnded += DropCorrectWord;
                         _dragOptionFourText.PressEnded += DropIncorrectWord;
                         _dragOptionFiveText.PressEnded += DropCorrectWord;
                    }
                    else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage)
                    {
                        _dragOptionOneText.PressEnded += DropIncorrectWord;
                        _dragOptionTwoText.PressEnded += DropCorrectWord;
                        _dragOptionThreeText.PressEnded += DropIncorrectWord;
                        _dragOptionFourText.PressEnded += DropCorrectWord;
                        _dragOptionFiveText.PressEnded += DropCorrectWord;

                    }


                    // The options are enabled only after both press handlers are attached. Input
                    // then opens with the same 15000 ms timeout.
                    _dragOptionOneText.Enable();
                    _dragOptionTwoText.Enable();
                    _dragOptionThreeText.Enable();
                    _dragOptionFourText.Enable();
                    _dragOptionFiveText.Enable();

                        EnableUserInput(timeOutIntervalMs: 15000);
                    break;

            default:
                StateManager.RepeatInteraction();
                break;
            }
        }
        #endregion LikeClown

        #region LikeClownPlayAudio
        /// <summary>
        /// Plays the finished sentence back, releases the drag screen objects, and moves on to
        /// IntroCreateMetaphorPictureState.
        /// </summary>
        [State(LikeClownPlayAudioState)]
        public void LikeClownPlayAudio()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The playback order is the correct sound, "Clowns", the first two dropped
                    // phrases, "and", then the third phrase, so it reads as "Clowns A, B and C".
                    AudioSequence audioSequenceSFX = InitializeAudioSequence( new IAudio[]{   _correctSfxAudio, _clownsAudio, _dragSentenceAudioArray[0],
                        _dragSentenceAudioArray[1], _andAudio,_dragSentenceAudioArray[2]}  );
                    StateManager.WaitFor(AudioManager.Play(audioSequenceSFX, false));

                    break;

                case 1:
                    // Releases the background and some of the texts parented to it. This happens
                    // in its own step, before case 2 changes state.
                    _backgroundGraphic.Dispose();
                    _dragOptionOneText.Dispose();
                    _dragOptionThreeText.Dispose();
                    _dragDropText.Dispose();
                    break;

                case 2:
                    StateManager.GoToState(IntroCreateMetaphorPictureState);
                    break;
   
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion LikeClownPlayAudio

    }

}
