/*
 * Three state handlers of the activity run one switch case per call, picked by
 * StateManager.Interaction, and share their sprites, texts and audio through fields of the partial
 * class. LikeMirror creates the assets for the sentence exercise, lays them out, plays the
 * instructions with the phrases and blanks highlighted, then makes the five phrases draggable.
 * Three phrases end in DropCorrectWord and two in DropIncorrectWord. LikeMirrorPlayAudio reads
 * back the completed sentence from the three-slot _dragSentenceAudioArray, disposes the exercise
 * visuals and moves to IntroCreateSimilePicture. That state shows the pond sentence on a banner
 * over a curtain and castle, reads it aloud and hands over to CreateSimilePictureState.
 */
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Manager;
using QuaviTix;
using Imagine.Interface.Media;
using Color = QuaviTix.Color;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Data;
using Imagine.Interface.Components;

namespace Imagine.Activities.FigurativelySpeaking
{
    public partial class FigurativelySpeaking : Activity
    {
        #region State Changes

        /// <summary>
        /// Intro state to 'A pond is like a mirror'
        /// </summary>
        [State(LikeMirrorState)]
        public void LikeMirror()
        {
            // Later cases use objects made by earlier ones, so the cases must run in order; the
            // ones that call StateManager.WaitFor hand it the playback of their audio.
            switch (StateManager.Interaction)
            {
                // This case only creates assets; sizes, positions and playback are set in the
                // later cases.
                case 0:
                    // Set up audio
                    _letsFirstThinkMirrorsAudio = InitializeAudio("LetsFirstThinkMirrors", AudioType.Dialogue, AudioRequirement.Required, true);
                    _dragThreePhrasesMirrorsAudio = InitializeAudio("DragThreePhrasesMirrors", AudioType.Dialogue, AudioRequirement.Required, true);
                    _totheSentenceAudio = InitializeAudio("ToTheSentence", AudioType.Dialogue, AudioRequirement.Required, true);
                    _areFlatAudio = InitializeAudio("AreFlat", AudioType.Dialogue, AudioRequirement.Required, true);
                    _keepYouCoolAudio = InitializeAudio("KeepYouCool", AudioType.Dialogue, AudioRequirement.Required, true);
                    _showYourReflectionAudio = InitializeAudio("ShowYourReflection", AudioType.Dialogue, AudioRequirement.Required, true);
                    _areFluffyAudio = InitializeAudio("Arefluffy", AudioType.Dialogue, AudioRequirement.Required, true);
                    _areSmoothAudio = InitializeAudio("AreSmooth", AudioType.Dialogue, AudioRequirement.Required, true);
                 
                    // The connecting words "Mirrors" and "and" are spoken between the three chosen
                    // phrases when LikeMirrorPlayAudio reads the sentence back.
                    _mirrorAudio = InitializeAudio("Mirrors", AudioType.Dialogue, AudioRequirement.Required, true);
                    _andAudio = InitializeAudio("And", AudioType.Dialogue, AudioRequirement.Required, true);

                    // Set up graphics
                    _topScrollGraphic = InitializeGraphic("TopScroll", _backgroundGraphic, false, true);
                    // The mirror picture is parented to the top scroll rather than the background.
                    _mirrorGraphic = InitializeGraphic("Mirror", _topScrollGraphic, false, true);
                    _bannerGraphic = InitializeGraphic("Banner", _backgroundGraphic, false, true);

                    // Set up text
                    _dragOptionOneText = InitializeText("are flat", _backgroundGraphic);
                    // The five draggable phrase choices; which of them count as correct is decided
                    // by the PressEnded handlers wired in case 3.
                    _dragOptionTwoText = InitializeText("keep you cool", _backgroundGraphic);
                    _dragOptionThreeText = InitializeText("show your reflection", _backgroundGraphic);
                    _dragOptionFourText = InitializeText("are fluffy", _backgroundGraphic);
                    _dragOptionFiveText = InitializeText("are smooth", _backgroundGraphic);

                    // setup blank rec sprite
                    _recBlankText1Sprite = InitializeRectangleSprite(_bannerGraphic);
                    // Three rectangles on the banner, sized and placed in case 1 to sit under the
                    // three blanks of the sentence.
                    _recBlankText2Sprite = InitializeRectangleSprite(_bannerGraphic);
                    _recBlankText3Sprite = InitializeRectangleSprite(_bannerGraphic);

                    // These blanks have no parent and are used only for their text: the next step
                    // joins their ten-underscore runs into "Mirrors __________ , __________ , and
                    // __________ ." on the banner.
                    _blank1Text = InitializeText("__________",null);
                    _blank2Text = InitializeText("__________",null);
                    _blank3Text = InitializeText("__________",null);

                    // the sentence the users should drag the word to
                    _dragDropText = InitializeText("Mirrors " + _blank1Text.GetText() + " , " + _blank2Text.GetText() + " , and " + _blank3Text.GetText() +" .", _bannerGraphic);
                    break;
                // Layout pass for everything created in case 0, ending with the first line of
                // dialogue.
                case 1:
                    // Resize and position the images
                    _topScrollGraphic.Location = new Point(0, 20);

                    // Resize and position text                    
                    _dragOptionOneText.FontSize = 32;
                    _dragOptionTwoText.FontSize = 32;
                    _dragOptionThreeText.FontSize = 32;
                    _dragOptionFourText.FontSize = 32;
                    _dragOptionFiveText.FontSize = 32;

                    // highlight the text
                    _dragOptionOneText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionTwoText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionThreeText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionFourText.SetHighlightColor(_defaultHighlightColor);
                    _dragOptionFiveText.SetHighlightColor(_defaultHighlightColor);

                    // The phrases form one column at x 400, spaced 50 pixels apart from y 70 down
                    // to y 270.
                    _dragOptionOneText.Location = new Point(400, 70);                    
                    _dragOptionTwoText.Location = new Point(400, 120);
                    _dragOptionThreeText.Location = new Point(400, 170);
                    _dragOptionFourText.Location = new Point(400, 220);
                    _dragOptionFiveText.Location = new Point(400, 270);

                    // the banner
                    _bannerGraphic.Location = new Point(-10, 310);

                    // the blank rec sprite
                    _recBlankText1Sprite.Width = 165;
                    _recBlankText1Sprite.Height = 35;

                    // The first rectangle is 165 wide and the other two are 265; the first two
                    // share row y 99 and the third sits on a lower row at y 138.
                    _recBlankText1Sprite.Location = new Point(205, 99);

                    _recBlankText2Sprite.Width = 265;
                    _recBlankText2Sprite.Height = 35;

                    _recBlankText2Sprite.Location = new Point(393, 99);

                    _recBlankText3Sprite.Width = 265;
                    _recBlankText3Sprite.Height = 35;

                    _recBlankText3Sprite.Location = new Point(98, 138);

                    // Scaled before it is placed at 90,50.
                    _mirrorGraphic.Resize(233.5, 227.5);
                    _mirrorGraphic.Location = new Point(90, 50);

                    // Play audio
                    StateManager.WaitFor(AudioManager.Play(_letsFirstThinkMirrorsAudio));
                    break;
                // Sentence layout and the two-part instruction; the highlight handlers are
                // attached before PlayInstruction starts the sequence.
                case 2:
                    _dragDropText.Width = 645;
                    _dragDropText.FontSize = 32;
                    _dragDropText.Location = new Point(100, 95);
                    // The two clips are chained, so the phrase highlights come first and the blank
                    // highlights follow.
                    var sequence = InitializeAudioSequence(_dragThreePhrasesMirrorsAudio, _totheSentenceAudio);

                    // highlight dragdrop
                    _dragDropText.SetHighlightColor(_defaultHighlightColor);

                    // onStarted highlight the sentences when onPlay

                    _dragThreePhrasesMirrorsAudio.Started += (sender, args) => _dragOptionOneText.Highlight();

                    // The Started handlers highlight all five phrases together, and the Stopped
                    // handlers clear them. These are += subscriptions, so running this case again
                    // would add another set rather than replace them.
                    _dragThreePhrasesMirrorsAudio.Stopped += (sender, args) => _dragOptionOneText.Unhighlight();
                    _dragThreePhrasesMirrorsAudio.Started += (sender, args) => _dragOptionTwoText.Highlight();
                    _dragThreePhrasesMirrorsAudio.Stopped += (sender, args) => _dragOptionTwoText.Unhighlight();
                    _dragThreePhrasesMirrorsAudio.Started += (sender, args) => _dragOptionThreeText.Highlight();
                    _dragThreePhrasesMirrorsAudio.Stopped += (sender, args) => _dragOptionThreeText.Unhighlight();
                    _dragThreePhrasesMirrorsAudio.Started += (sender, args) => _dragOptionFourText.Highlight();
                    _dragThreePhrasesMirrorsAudio.Stopped += (sender, args) => _dragOptionFourText.Unhighlight();
                    _dragThreePhrasesMirrorsAudio.Started += (sender, args) => _dragOptionFiveText.Highlight();
                    _dragThreePhrasesMirrorsAudio.Stopped += (sender, args) => _dragOptionFiveText.Unhighlight();
                    // HighlightText is called with 1, 2 and 3 for the three blanks, so all three
                    // light up while "to the sentence" plays; Stopped clears the whole sentence in
                    // one call.
                    _totheSentenceAudio.Started += (sender, args) => _dragDropText.HighlightText("__________",1);
                    _totheSentenceAudio.Started += (sender, args) => _dragDropText.HighlightText("__________",2);
                    _totheSentenceAudio.Started += (sender, args) => _dragDropText.HighlightText("__________",3);
                    _totheSentenceAudio.Stopped += (sender, args) => _dragDropText.Unhighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(sequence));                    
                    break;
                case 3:
                    // Three empty slots, one per blank. LikeMirrorPlayAudio reads all three by
                    // index, so they must be filled before that state runs.
                    _dragSentenceAudioArray = new IAudio[3];
                    _dragOptionOneText.Dragging.IsEnabled = true;
                    _dragOptionTwoText.Dragging.IsEnabled = true;
                    _dragOptionThreeText.Dragging.IsEnabled = true;
                    _dragOptionFourText.Dragging.IsEnabled = true;
                    _dragOptionFiveText.Dragging.IsEnabled = true;

                    // Set up the Pressed Began & Pressed ended big text for function         
                    _dragOptionOneText.PressBegan += OnItemPickedUp;
                    _dragOptionTwoText.PressBegan += OnItemPickedUp;
                    _dragOptionThreeText.PressBegan += OnItemPickedUp;
                    _dragOptionFourText.PressBegan += OnItemPickedUp;
                    _dragOptionFiveText.PressBegan += OnItemPickedUp;
                    
                    // "are flat", "show your reflection" and "are smooth" drop through
                    // DropCorrectWord; "keep you cool" and "are fluffy" drop through
                    // DropIncorrectWord.
                    _dragOptionOneText.PressEnded += DropCorrectWord;
                    _dragOptionTwoText.PressEnded += DropIncorrectWord;
                    _dragOptionThreeText.PressEnded += DropCorrectWord;
                    _dragOptionFourText.PressEnded += DropIncorrectWord;
                    _dragOptionFiveText.PressEnded += DropCorrectWord;

                    // Enable the draggable phrases
                    _dragOptionOneText.Enable();
                    _dragOptionTwoText.Enable();
                    _dragOptionThreeText.Enable();
                    _dragOptionFourText.Enable();
                    _dragOptionFiveText.Enable();
                    // Input is enabled only after dragging and both press handlers are in place on
                    // every phrase.
                    EnableUserInput(15000, false);
                    break;
                // Any interaction past the last case repeats the current one instead of advancing.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the filled sentence back after the exercise, then tears the exercise down.
        /// </summary>
        [State(LikeMirrorPlayAudioState)]
        public void LikeMirrorPlayAudio()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Order of the read-back: the correct sound, "Mirrors", slot 0, slot 1, "and",
                    // slot 2, matching the blanks left to right.
                    var sequence = InitializeAudioSequence(_correctSfxAudio,_mirrorAudio,_dragSentenceAudioArray[0],_dragSentenceAudioArray[1],_andAudio,_dragSentenceAudioArray[2]);

                    StateManager.WaitFor(AudioManager.Play(sequence));
                    break;
                case 1:
                    //Dispose the visible and hidden
                    _backgroundGraphic.Dispose();
                    _dragOptionTwoText.Dispose();
                    _dragOptionFourText.Dispose();
                    _dragDropText.Dispose();      
                    break;
                case 2:
                    // Go to the next intro state
                    StateManager.GoToState(IntroCreateSimilePictureState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Create Simile Picture State

        /// <summary>
        /// Introduces the picture task with the sentence "The pond was like a mirror." before
        /// CreateSimilePictureState takes over.
        /// </summary>
        [State(IntroCreateSimilePictureState)]
        public void IntroCreateSimilePicture()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Set up audio
                    _createAPictureAudio = InitializeAudio("CreateAPicture", AudioType.Dialogue, AudioRequirement.Required, true);
                    _pondLikeMirrorAudio = InitializeAudio("PondLikeMirror", AudioType.Dialogue, AudioRequirement.Required, true);

                    // Set up graphics
                    _curtainGraphic = base.InitializeGraphic("Curtain", null, false, true);
                    // This replaces the banner created in LikeMirror, whose parent background was
                    // disposed; the new curtain and banner have no parent.
                    _bannerGraphic = base.InitializeGraphic("Banner", null, false, true);
                    // The sentence comes from _paragraphTextFactory rather than InitializeText, so
                    // its text settings are reached through TextObject.
                    _selectWhatWordText = _paragraphTextFactory.Create("The pond was like a mirror.");
                    // the castle graphic
                    _castleGraphic = InitializeGraphic("PondScene_Castle", _curtainGraphic, false, true);
                    break;
                case 1:
                    // The curtain and banner are at ZIndex 0 and the castle at 15.
                    _curtainGraphic.ZIndex = 0;
                    _curtainGraphic.Location = new Point(0, 0);
                    // the banner GRAPHIC
                    _bannerGraphic.Location = new Point(-10, 290);
                    _bannerGraphic.ZIndex = 0;
                    // the castle Graphic
                    _castleGraphic.Location = new Point(0, 0);
                    _castleGraphic.ZIndex = 15;

                    // Resize text to fit box
                    _selectWhatWordText.ChangeParentTo(_bannerGraphic, false);
                    _selectWhatWordText.TextObject.FontSize = 45;
                    _selectWhatWordText.Location = new Point(115, 100);

                    StateManager.WaitFor(AudioManager.Play(_createAPictureAudio));
                    break;
                case 2:
                    // highlight the sentence first
                    _selectWhatWordText.TextObject.SetHighlightColor(_defaultHighlightColor);
                    _selectWhatWordText.TextObject.Highlight();

                    StateManager.WaitFor(AudioManager.Play(_pondLikeMirrorAudio));
                    break;
                case 3:
                    // unhighlight the sentence
                    _selectWhatWordText.TextObject.Unhighlight();

                    // Go to next state
                    StateManager.GoToState(CreateSimilePictureState);
                    break;
                // Interactions past case 3 repeat the current one; case 3 normally leaves through
                // GoToState first.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
    }
}
