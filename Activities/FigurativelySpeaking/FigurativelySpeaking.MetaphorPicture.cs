/*
 * Runs the steps of the metaphor-picture lesson as a chain of states: an intro with the "Paula is
 * a clown." banner, a side scroll where the player picks student and Paula pictures, praise, a
 * recap with two clown pictures, and an alert video. Each state method switches on
 * StateManager.Interaction, so each case is one step in order. Case 0 usually loads audio and
 * graphics, the middle cases place them and pass play or move handles to StateManager.WaitFor, the
 * last numbered case calls GoToState for the next state, and default calls RepeatInteraction. The
 * graphics live in shared fields that one state creates and a later state disposes or hides, so
 * the states must run in the order their GoToState calls set.
 */
using System.Linq;
using Imagine.Activities.EvidenceNeeded;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FigurativelySpeaking
{
    public partial class FigurativelySpeaking : Activity
    {
        /*
        * Introduction
        *  1. The classroom background appears.
        *  2. A banner appears with the text "Paula is a clown."
        *  3. The narrator introduces creating a picture from the metaphor.
        */
        [State(IntroCreateMetaphorPictureState)]
        public void IntroCreateMetaphorPicture()
        {
            // Each case runs for one Interaction value; a new case must go before default and keep
            // the numbers contiguous, or the step order changes.
            switch (StateManager.Interaction)
            {
                // Only loads assets here; nothing is placed or played until case 1, so every field
                // below is set before any later case uses it.
                case 0:

                    // Create audio
                    _createAPictureMetaphorAudio = InitializeAudio("CreateAPictureMetaphor", AudioType.Effect, AudioRequirement.Required, true);
                    // Both clips are played one after another in cases 1 and 2, each awaited
                    // separately.
                    _paulaIsAClownAudio = InitializeAudio("PaulaIsAClown", AudioType.Effect, AudioRequirement.Required, true);

                    // Create graphic
                    _background2Graphic = InitializeGraphic("CR_Background", null, false, true);

                    // Initialize banner
                    _bannerGraphic = InitializeGraphic("Banner", null, false, true);
                    // The banner text is created on its own and only attached to the banner in
                    // case 1.
                    _selectWhatWordText = _paragraphTextFactory.Create("Paula is a clown.");
                 
                    break;

                // The classroom background goes at the origin with ZIndex 0 so it sits below the
                // banner and text.
                case 1:
                    // Position the background and banner and add the text
                    _background2Graphic.Location = new Point(0, 0);
                    _background2Graphic.ZIndex = 0;
                    // The banner starts at x = -10; the next state slides it to x = -900, taking
                    // it off the left side.
                    _bannerGraphic.Location = new Point(-10, 290);

                    // Parenting the text to the banner ties it to the banner graphic; its
                    // (100,100) location is set after this parent change.
                    _selectWhatWordText.ChangeParentTo(_bannerGraphic, false);
                    _selectWhatWordText.TextObject.FontSize = 45;
                    _selectWhatWordText.Location = new Point(100, 100);
                    //Play the audio
                    StateManager.WaitFor(AudioManager.Play(_createAPictureMetaphorAudio, false));
                    break;

                case 2:
                    // The spoken metaphor follows the introduction clip rather than playing with
                    // it, because the two clips are awaited in separate steps.
                    StateManager.WaitFor(AudioManager.Play(_paulaIsAClownAudio, false));
                    break;

                case 3:
                    // Both the classroom background and the banner stay alive into the next state,
                    // which parents the picture layers to the background and slides the banner
                    // away.
                    StateManager.GoToState(CreateMetaphorPictureState);
                    break;

                // Reached once Interaction passes the last numbered case.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
        * Part 9c: Create a Picture
        *  1. Display "Side scroll" with the class options on the left and the Paula options on the right.
        *     "Choose the students and Paula; Make the image the author wants readers to see."
        *  2. The options are highlighted while their names are spoken.
        *  3. Player chooses an option; user input is enabled for 15 seconds.
        */
        [State(CreateMetaphorPictureState)]
        public void CreateMetaphorPicture()
        {
            switch (StateManager.Interaction)
            {
                // Creates every audio clip and graphic for the choice screen before any is shown
                // or moved.
                case 0:

                    //Initialize Audio
                    _chooseTheAudio = InitializeAudio("ChooseThe", AudioType.Effect, AudioRequirement.Required, true);
                    _studentsAudio = InitializeAudio("Students", AudioType.Effect, AudioRequirement.Required, true);
                    _paulaAudio = InitializeAudio("Paula", AudioType.Effect, AudioRequirement.Required, true);
                    _makeImageAuthorWantsAudio = InitializeAudio("MakeImageAuthorWants", AudioType.Effect, AudioRequirement.Required, true);

                    // Initialize graphics
                    _sideScrollGraphic = InitializeGraphic("SideScroll", null, false, true);

                    // The six scene layers (three of Paula, three of the class) are children of
                    // the classroom background, not of the side scroll, so disposing the scroll
                    // later leaves them in place.
                    _paulaReadingGraphic = InitializeGraphic("CR_Paula_Reading", _background2Graphic, false, true);

                    _paulaReportGraphic = InitializeGraphic("CR_Paula_Report", _background2Graphic, false, true);
                    _paulaSillyGraphic = InitializeGraphic("CR_Paula_Silly", _background2Graphic, false, true);
                    _classAttentionGraphic = InitializeGraphic("CR_Class_Attention", _background2Graphic, false, true);
                    _classWritingGraphic = InitializeGraphic("CR_Class_Writing", _background2Graphic, false, true);
                    _classLaughingGraphic = InitializeGraphic("CR_Class_Laughing", _background2Graphic, false, true);

                    // The thought bubble, clown, six choice buttons, check button and divider are
                    // all children of the side scroll.
                    _smallThoughtGraphic = InitializeGraphic("SmallThoughtBubble", _sideScrollGraphic, false, true);
                    _clownGraphic = InitializeGraphic("Clown", _smallThoughtGraphic, false, true);
                    _leftChoice1Graphic = InitializeGraphic("CR_Button_Attention", _sideScrollGraphic, false, true);
                    _leftChoice2Graphic = InitializeGraphic("CR_Button_Writing", _sideScrollGraphic, false, true);
                    _leftChoice3Graphic = InitializeGraphic("CR_Button_Laughing", _sideScrollGraphic, false, true);
                    _rightChoice1Graphic = InitializeGraphic("CR_Button_Paula_Reading", _sideScrollGraphic, false, true);
                    _rightChoice2Graphic = InitializeGraphic("CR_Button_Paula_Report", _sideScrollGraphic, false, true);
                    _rightChoice3Graphic = InitializeGraphic("CR_Button_Paula_Silly", _sideScrollGraphic, false, true);
                    _checkButtonGraphic = InitializeGraphic("CheckButton", _sideScrollGraphic, false, true);
                    // Each button gets a highlight sprite and the six choices also get a dimmed
                    // sprite, each parented to its own button; Highlight(), Unhighlight() and
                    // Enable() in later cases act on these buttons.
                    _checkButtonGraphic.HighlightSprite = InitializeGraphic("CheckButton_hi", _checkButtonGraphic, false, true);
                    _leftChoice1Graphic.HighlightSprite = InitializeGraphic("CR_Button_Attention_hi", _leftChoice1Graphic, false, true);
                    _leftChoice2Graphic.HighlightSprite = InitializeGraphic("CR_Button_Writing_hi", _leftChoice2Graphic, false, true);
                    _leftChoice3Graphic.HighlightSprite = InitializeGraphic("CR_Button_Laughing_hi", _leftChoice3Graphic, false, true);
                    _rightChoice1Graphic.HighlightSprite = InitializeGraphic("CR_Button_Paula_Reading_hi", _rightChoice1Graphic, false, true);
                    _rightChoice2Graphic.HighlightSprite = InitializeGraphic("CR_Button_Paula_Report_hi", _rightChoice2Graphic, false, true);
                    _rightChoice3Graphic.HighlightSprite = InitializeGraphic("CR_Button_Paula_Silly_hi", _rightChoice3Graphic, false, true);
                    _leftChoice1Graphic.GraySprite = InitializeGraphic("CR_Button_Attention_dim", _leftChoice1Graphic, false, true);
                    _leftChoice2Graphic.GraySprite = InitializeGraphic("CR_Button_Writing_dim", _leftChoice2Graphic, false, true);
                    _leftChoice3Graphic.GraySprite = InitializeGraphic("CR_Button_Laughing_dim", _leftChoice3Graphic, false, true);
                    _rightChoice1Graphic.GraySprite = InitializeGraphic("CR_Button_Paula_Reading_dim", _rightChoice1Graphic, false, true);
                    _rightChoice2Graphic.GraySprite = InitializeGraphic("CR_Button_Paula_Report_dim", _rightChoice2Graphic, false, true);
                    _rightChoice3Graphic.GraySprite = InitializeGraphic("CR_Button_Paula_Silly_dim", _rightChoice3Graphic, false, true);
                    _dividerGraphic = InitializeGraphic("Divider", _sideScrollGraphic, false, true);

                    break;

                // The six scene layers start hidden and stacked at the background origin.
                case 1:
                    //Turn off the visibility
                    _classAttentionGraphic.Visible = false;
                    _classLaughingGraphic.Visible = false;
                    _classWritingGraphic.Visible = false;
                    _paulaReadingGraphic.Visible = false;
                    _paulaReportGraphic.Visible = false;
                    _paulaSillyGraphic.Visible = false;

                    _classAttentionGraphic.Location = new Point(0, 0);
                    _classLaughingGraphic.Location = new Point(0, 0);
                    _classWritingGraphic.Location = new Point(0, 0);
                    _paulaReadingGraphic.Location = new Point(0, 0);
                    _paulaReportGraphic.Location = new Point(0, 0);
                    _paulaSillyGraphic.Location = new Point(0, 0);

                    break;

                case 2:

                    // The scroll starts 340 units left of its final x = 0, so the slide in case 3
                    // moves it 340 units right.
                    _sideScrollGraphic.Location = new Point(-340, 0);
                    _smallThoughtGraphic.Location = new Point(75, 50);
                    // The clown is scaled to fit inside the small thought bubble it is parented
                    // to.
                    _clownGraphic.Resize(70.05, 68.25);
                    _clownGraphic.Location = new Point(56, 23);
                    _dividerGraphic.Resize(22, 204);
                    _dividerGraphic.Location = new Point(174, 193);
                    // Buttons form two columns (x = 55 and x = 200) of three rows spaced 90 units
                    // apart (y = 160, 250, 340), with the divider between the columns and the
                    // check button below at y = 430.
                    _leftChoice1Graphic.Location = new Point(55, 160);
                    _leftChoice2Graphic.Location = new Point(55, 250);
                    _leftChoice3Graphic.Location = new Point(55, 340);
                    _rightChoice1Graphic.Location = new Point(200, 160);
                    _rightChoice2Graphic.Location = new Point(200, 250);
                    _rightChoice3Graphic.Location = new Point(200, 340);
                    _checkButtonGraphic.Location = new Point(148, 430);
                    break;

                // Both moves are awaited together: the scroll slides from x = -340 to 0 while the
                // banner slides from x = -10 to -900, each over 1500, the same millisecond unit as
                // the 15000 passed to EnableUserInput.
                case 3:
                    //Move the scene from right to left
                    StateManager.WaitFor(
                        _sideScrollGraphic.MoveTo(new Point(0, 0), 1500),
                        _bannerGraphic.MoveTo(new Point(-900, 290), 1500)
                        );
                    break;

                case 4:
                    // All three student buttons hang on the one _studentsAudio clip, so they light
                    // together while that word is spoken and dim when it stops; the Paula buttons
                    // do the same on _paulaAudio.
                    _studentsAudio.Started += (sender, args) => _leftChoice1Graphic.Highlight();
                    _studentsAudio.Stopped += (sender, args) => _leftChoice1Graphic.Unhighlight();

                    // These handlers must be attached before case 5 plays the sequence, or the
                    // buttons would not light during the narration.
                    _studentsAudio.Started += (sender, args) => _leftChoice2Graphic.Highlight();
                    _studentsAudio.Stopped += (sender, args) => _leftChoice2Graphic.Unhighlight();

                    _studentsAudio.Started += (sender, args) => _leftChoice3Graphic.Highlight();
                    _studentsAudio.Stopped += (sender, args) => _leftChoice3Graphic.Unhighlight();

                    _paulaAudio.Started += (sender, args) => _rightChoice1Graphic.Highlight();
                    _paulaAudio.Stopped += (sender, args) => _rightChoice1Graphic.Unhighlight();

                    _paulaAudio.Started += (sender, args) => _rightChoice2Graphic.Highlight();
                    _paulaAudio.Stopped += (sender, args) => _rightChoice2Graphic.Unhighlight();

                    _paulaAudio.Started += (sender, args) => _rightChoice3Graphic.Highlight();
                    _paulaAudio.Stopped += (sender, args) => _rightChoice3Graphic.Unhighlight();

                    break;

                case 5:
                    // The sequence plays the instruction words in order, with the highlight
                    // handlers from case 4 firing as the student and Paula clips start and stop.
                    AudioSequence sound =
                        InitializeAudioSequence(
                            _chooseTheAudio,
                            _studentsAudio,
                            _andAudio,
                            _paulaAudio,
                            _makeImageAuthorWantsAudio
                            );
                    //Play the audio
                    StateManager.WaitFor(AudioManager.PlayInstruction(sound, false));
                    break;

                // All six choice buttons share one Pressed handler, BannerChoiceclicked, attached
                // before the buttons are enabled.
                case 6:
                    _leftChoice1Graphic.Pressed += BannerChoiceclicked;
                    _leftChoice2Graphic.Pressed += BannerChoiceclicked;
                    _leftChoice3Graphic.Pressed += BannerChoiceclicked;
                    _rightChoice1Graphic.Pressed += BannerChoiceclicked;
                    _rightChoice2Graphic.Pressed += BannerChoiceclicked;
                    _rightChoice3Graphic.Pressed += BannerChoiceclicked;
                    _leftChoice1Graphic.Enable();
                    _leftChoice2Graphic.Enable();
                    _leftChoice3Graphic.Enable();
                    _rightChoice1Graphic.Enable();
                    _rightChoice2Graphic.Enable();
                    _rightChoice3Graphic.Enable();
                    // 15000 matches the 15-second input window in the header comment.
                    EnableUserInput(15000);
                    break;


                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * Part 10b: Done Creating Metaphor Picture
         *  1. Remove the side scroll.
         *  2. Play "SFX_correct", then "Good work! You created an image of Paula like a clown."
         *  3. Exit Part 10b and go to the recap.
         */
        [State(DoneCreateMetaphorPictureState)]
        public void DoneCreateMetaphorPicture()
        {
            switch (StateManager.Interaction)
            {
                // Loads the praise clips and removes the side scroll, which also held the thought
                // bubble, clown and buttons as its children.
                case 0:
                    
                    _goodJobAudio = InitializeAudio("GoodWork", AudioType.Effect, AudioRequirement.Required, true);
                    _createdImageOfClownAudio = InitializeAudio("CreatedPaulaLikeClown", AudioType.Effect, AudioRequirement.Required, true);
                    
                    _sideScrollGraphic.Dispose();
                    
                    break;

                case 1:
                    // The correct sound, then the two praise clips, play as one sequence, so one
                    // WaitFor holds the step until all three finish.
                    AudioSequence sound = InitializeAudioSequence(
                            _correctSfxAudio,
                            _goodJobAudio,
                            _createdImageOfClownAudio
                            );

                    //Play the audio
                    StateManager.WaitFor(AudioManager.Play(sound, false));
                    break;

                case 2:

                    // The classroom background and banner are still alive here; the recap state
                    // disposes them first.
                    StateManager.GoToState(RecapClownAndPaulaState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
        *Part 11: Recap
	        1. Display the scene and the recap
		        a. Narrator says, "Here's how I used the words. 
            First I thought about clowns."
		        b. The clown appears.
		        c. Narrator says, "Then I made a picture of Paula being silly."
		        d. The clown picture changes to the final picture.
        */
        [State(RecapClownAndPaulaState)]
        public void RecapClownAndPaula()
        {
            switch (StateManager.Interaction)
            {
                // Clears the classroom scene before building the recap, so the old background and
                // banner are gone before the new background is created.
                case 0:

                    _background2Graphic.Dispose();
                    _bannerGraphic.Dispose();

                    _howIUsedMetaphorAudio = InitializeAudio("HeresHowIUsedTheWords", AudioType.Effect, AudioRequirement.Required, true);

                    _firstIThoughtClownAudio = InitializeAudio("FirstIThoughtAboutClowns", AudioType.Effect, AudioRequirement.Required, true);
                    _madePictureofClownAudio = InitializeAudio("ThenMadePaulaBeingSilly", AudioType.Effect, AudioRequirement.Required, true);

                    _backgroundGraphic = InitializeGraphic("Background", null, false, true);
                    _scrollGraphic = InitializeGraphic("Scroll", _backgroundGraphic, false, true);
                    // _clownGraphic is reassigned here to a new clown under the recap scroll; the
                    // earlier clown belonged to the side scroll disposed in the previous state.
                    _clownGraphic = InitializeGraphic("Clown", _scrollGraphic, false, true);
                    _finalClownGraphic = InitializeGraphic("FinalClown", _scrollGraphic, false, true);

                    break;

                // Both clown pictures start hidden so they can be revealed one at a time in cases
                // 2 and 3.
                case 1:

                    // The new background is stretched to the full activity size.
                    _backgroundGraphic.Resize(ActivityWidth, ActivityHeight);

                    _clownGraphic.Visible = false;
                    _finalClownGraphic.Visible = false;

                    _backgroundGraphic.Location = new Point(0, 0);
                    _scrollGraphic.Location = new Point(0, 0);
                    _clownGraphic.Location = new Point(194, 65);
                    _finalClownGraphic.Location = new Point(121, 50);
                    break;

                case 2:
                    AudioSequence sound = InitializeAudioSequence(
                            _howIUsedMetaphorAudio,
                            _firstIThoughtClownAudio
                            );

                    // The clown becomes visible as the two-clip narration starts, matching step b
                    // of the header.
                    _clownGraphic.Visible = true;
                    //Play the audio
                    StateManager.WaitFor(AudioManager.Play(sound, false));
                    break;

                case 3:
                    // The first clown is disposed, not just hidden, as the final picture replaces
                    // it, so the scroll shows only one picture at a time.
                    _clownGraphic.Dispose();
                    _finalClownGraphic.Visible = true;

                    //Play the audio
                    StateManager.WaitFor(AudioManager.Play(_madePictureofClownAudio, false));
                    break;

                case 4:
                    // The final clown and the scroll stay on screen into the alert state, which
                    // clears them.
                    StateManager.GoToState(AlertWarningMetaphorState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * Part 12: Alert! Warning Metaphor
         * 1. Clear the scene.
         * 2. The "Alert" video plays.
         * 3. The "Alert! Warning" audio plays.
         * 4. Go to the next state.
         */
        [State(AlertWarningMetaphorState)]
        public void AlertWarningMetaphor()
        {
            switch (StateManager.Interaction)
            {
                // The final clown is disposed but the scroll is only hidden, so _scrollGraphic
                // remains a live object after this state.
                case 0:
                
                    //We need to clear the scene first
                    _finalClownGraphic.Dispose();
                    _scrollGraphic.Hide();

                    //Add the alert video
                    _alertVideo = InitializeVideo("Alert");

                    _alertWarningAudio = InitializeAudio("AlertWarning", AudioType.Effect, AudioRequirement.Required, true);
                    break;

                case 1:
                    // Place the video, play and wait for video to end
                    _alertVideo.Location = new Point(0, 0);
                    // The next step waits for the alert video to finish playing.
                    StateManager.WaitFor(_alertVideo.Play());
                    break;

                // The video is disposed before the alert audio starts, so the video and audio do
                // not overlap.
                case 2:
                    //Destroy the alert video
                    _alertVideo.Dispose();
                    
                    //Play the alert audio
                    StateManager.WaitFor(AudioManager.Play(_alertWarningAudio, false));
                    
                    break;

                case 3:
                    // Leaves this part and moves on to the first which-sentence-is-a-metaphor
                    // state.
                    StateManager.GoToState(WhichSentenceIsMetaphor1State);
                    break;

                default:
                    StateManager.RepeatInteraction(); 
                    break;
            }
        }
    }
}
