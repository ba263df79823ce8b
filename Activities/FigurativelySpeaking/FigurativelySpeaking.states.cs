/*
 * Runs the closing steps of a simile lesson as a chain of state methods. Each method is a switch
 * on StateManager.Interaction: case 0 creates audio and graphics, later cases place, animate, play
 * or wire them, and any interaction past the last case calls RepeatInteraction.
 * CreateSimilePicture builds a side panel of pond and sky choice buttons over a hidden pond scene
 * and opens the buttons for pressing. DoneCreateSimilePicture gives praise and moves to
 * RecapMirrorAndPond, which swaps a mirror image for a final pond image; AlertWarning then plays
 * an alert video and voice line. The integer _startPoint, compared against StartingPoint, decides
 * what AlertWarning disposes and which question state comes next.
 */
using Imagine.Activities.EvidenceNeeded;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    namespace FigurativelySpeaking
    {
        public partial class FigurativelySpeaking
        {
            /// <summary>
            /// Where a dataset starts: datasets up to SimileSentenceMeaning are simile lessons, and
            /// MetaphorIdentify through MetaphorImage are metaphor lessons (the dataset is the start
            /// point).
            /// </summary>
            private enum StartingPoint
            {
                /// <summary>
                /// The numeric values matter, because AlertWarning compares _startPoint to them
                /// with &lt;= and &gt;= as an integer range rather than by name.
                /// </summary>
                SimileSentenceMeaning = 2,
                MetaphorIdentify = 3,
                MetaphorImage = 4
            }

            /// <summary>
            /// Sets up the pond-picture exercise over seven interactions: 0 loads assets, 1 and 2
            /// lay them out, 3 slides the panel in, 4 links narration to button highlights, 5 plays
            /// the instruction and 6 opens the buttons for pressing. This method never calls
            /// GoToState; interaction 6 attaches BannerChoiceclicked to all six choice buttons.
            /// </summary>
            [State(CreateSimilePictureState)]
            public void CreateSimilePicture()
            {
                // Case 0 has to run before the others, because later cases read the fields it
                // assigns without checking them for null.
                switch (StateManager.Interaction)
                {
                    case 0:
                        _chooseTheAudio = InitializeAudio("ChooseThe", AudioType.VO, AudioRequirement.Mandatory);
                        _waterAudio = InitializeAudio("Water", AudioType.VO, AudioRequirement.Mandatory);
                        _skyAudio = InitializeAudio("Sky", AudioType.VO, AudioRequirement.Mandatory);
                        _makeImageAuthorWantsAudio = InitializeAudio("MakeImageAuthorWants", AudioType.VO, AudioRequirement.Mandatory);
                        // _sideScrollGraphic is created first, with no parent argument, because
                        // the thought bubble, choice buttons, check button and divider below are
                        // all created under it.
                        _sideScrollGraphic = InitializeGraphic("SideScroll");

                        // The six scene layers are created under _curtainGraphic, one pond or sky
                        // layer for each choice button, and interaction 1 hides them all.
                        _pondIcyGraphic = InitializeGraphic("PondScene_Pond_Icy", _curtainGraphic);
                        _pondMirrorGraphic = InitializeGraphic("PondScene_Pond_Mirror", _curtainGraphic);
                        _pondWavyGraphic = InitializeGraphic("PondScene_Pond_Wavy", _curtainGraphic);
                        _skyRainGraphic = InitializeGraphic("PondScene_Sky_Rain", _curtainGraphic);
                        _skySunnyGraphic = InitializeGraphic("PondScene_Sky_Sunny", _curtainGraphic);
                        _skyWindyGraphic = InitializeGraphic("PondScene_Sky_Windy", _curtainGraphic);

                        // The mirror is nested in the small thought bubble, which sits under the
                        // side scroll; interaction 2 resizes it to 70.05 by 68.25 and places it at
                        // (56, 23).
                        _smallThoughtGraphic = InitializeGraphic("SmallThoughtBubble", _sideScrollGraphic);
                        _mirrorGraphic = InitializeGraphic("Mirror", _smallThoughtGraphic);

                        _leftChoice1Graphic = InitializeGraphic("PS_Button_Pond_Waves", _sideScrollGraphic);
                        _leftChoice2Graphic = InitializeGraphic("PS_Button_Pond_Icy", _sideScrollGraphic);
                        _leftChoice3Graphic = InitializeGraphic("PS_Button_Pond_Mirror", _sideScrollGraphic);
                        _rightChoice1Graphic = InitializeGraphic("PS_Button_Sky_Sunny", _sideScrollGraphic);
                        _rightChoice2Graphic = InitializeGraphic("PS_Button_Sky_Windy", _sideScrollGraphic);
                        _rightChoice3Graphic = InitializeGraphic("PS_Button_Sky_Rain", _sideScrollGraphic);
                        _checkButtonGraphic = InitializeGraphic("CheckButton", _sideScrollGraphic);
                        // Each highlight sprite is created as a child of the button it belongs to
                        // and then assigned to that button's HighlightSprite.
                        _checkButtonGraphic.HighlightSprite = InitializeGraphic("CheckButton_hi", _checkButtonGraphic);

                        _leftChoice1Graphic.HighlightSprite = InitializeGraphic("PS_Button_Pond_Waves_hi", _leftChoice1Graphic);
                        _leftChoice2Graphic.HighlightSprite = InitializeGraphic("PS_Button_Pond_Icy_hi", _leftChoice2Graphic);
                        _leftChoice3Graphic.HighlightSprite = InitializeGraphic("PS_Button_Pond_Mirror_hi", _leftChoice3Graphic);
                        _rightChoice1Graphic.HighlightSprite = InitializeGraphic("PS_Button_Sky_Sunny_hi", _rightChoice1Graphic);
                        _rightChoice2Graphic.HighlightSprite = InitializeGraphic("PS_Button_Sky_Windy_hi", _rightChoice2Graphic);
                        _rightChoice3Graphic.HighlightSprite = InitializeGraphic("PS_Button_Sky_Rain_hi", _rightChoice3Graphic);

                        // Gray sprites are attached the same way, one per choice button; the check
                        // button gets a highlight sprite but no gray one.
                        _leftChoice1Graphic.GraySprite = InitializeGraphic("PS_Button_Pond_Waves_gray", _leftChoice1Graphic);
                        _leftChoice2Graphic.GraySprite = InitializeGraphic("PS_Button_Pond_Icy_gray", _leftChoice2Graphic);
                        _leftChoice3Graphic.GraySprite = InitializeGraphic("PS_Button_Pond_Mirror_gray", _leftChoice3Graphic);
                        _rightChoice1Graphic.GraySprite = InitializeGraphic("PS_Button_Sky_Sunny_gray", _rightChoice1Graphic);
                        _rightChoice2Graphic.GraySprite = InitializeGraphic("PS_Button_Sky_Windy_gray", _rightChoice2Graphic);
                        _rightChoice3Graphic.GraySprite = InitializeGraphic("PS_Button_Sky_Rain_gray", _rightChoice3Graphic);

                        _dividerGraphic = InitializeGraphic("Divider", _sideScrollGraphic);
                        break;
                    case 1:
                        // Hides all six scene layers and puts them at the origin, so whichever one
                        // is later shown lines up with the others at (0, 0).
                        _pondIcyGraphic.Visible = false;
                        _pondMirrorGraphic.Visible = false;
                        _pondWavyGraphic.Visible = false;
                        _skyRainGraphic.Visible = false;
                        _skySunnyGraphic.Visible = false;
                        _skyWindyGraphic.Visible = false;

                        _pondIcyGraphic.Location = new Point(0, 0);
                        _pondMirrorGraphic.Location = new Point(0, 0);
                        _pondWavyGraphic.Location = new Point(0, 0);
                        _skyRainGraphic.Location = new Point(0, 0);
                        _skySunnyGraphic.Location = new Point(0, 0);
                        _skyWindyGraphic.Location = new Point(0, 0);
                        break;
                    case 2:
                        // The panel starts at x = -340, so the move to x = 0 in interaction 3
                        // shifts it 340 units right. The buttons form two columns at x = 55 and x
                        // = 200 with rows 90 apart (160, 250, 340). The divider sits between the
                        // columns at x = 174, and the check button is below them at y = 420.
                        _sideScrollGraphic.Location = new Point(-340, 0);
                        _smallThoughtGraphic.Location = new Point(75, 50);
                        _mirrorGraphic.Resize(70.05, 68.25);
                        _mirrorGraphic.Location = new Point(56, 23);
                        _dividerGraphic.Resize(22, 204);
                        _dividerGraphic.Location = new Point(174, 193);
                        _leftChoice1Graphic.Location = new Point(55, 160);
                        _leftChoice2Graphic.Location = new Point(55, 250);
                        _leftChoice3Graphic.Location = new Point(55, 340);
                        _rightChoice1Graphic.Location = new Point(200, 160);
                        _rightChoice2Graphic.Location = new Point(200, 250);
                        _rightChoice3Graphic.Location = new Point(200, 340);
                        _checkButtonGraphic.Location = new Point(148, 420);
                        break;
                    case 3:
                        // Both moves use the same 1500 duration and go to one WaitFor call, so the
                        // panel slides in while the banner moves to (-900, 290).
                        StateManager.WaitFor(
                            _sideScrollGraphic.MoveTo(new Point(0, 0), 1500),
                            _bannerGraphic.MoveTo(new Point(-900, 290), 1500));
                        break;
                    case 4:
                        // Each clip lights a whole column. When _waterAudio starts, all three pond
                        // buttons highlight, and they unhighlight when it stops; _skyAudio does
                        // the same for the three sky buttons. These handlers are attached one
                        // interaction before the sequence containing both clips is played.
                        _waterAudio.Started += (sender, args) => _leftChoice1Graphic.Highlight();
                        _waterAudio.Stopped += (sender, args) => _leftChoice1Graphic.Unhighlight();
                        _waterAudio.Started += (sender, args) => _leftChoice2Graphic.Highlight();
                        _waterAudio.Stopped += (sender, args) => _leftChoice2Graphic.Unhighlight();
                        _waterAudio.Started += (sender, args) => _leftChoice3Graphic.Highlight();
                        _waterAudio.Stopped += (sender, args) => _leftChoice3Graphic.Unhighlight();
                        _skyAudio.Started += (sender, args) => _rightChoice1Graphic.Highlight();
                        _skyAudio.Stopped += (sender, args) => _rightChoice1Graphic.Unhighlight();
                        _skyAudio.Started += (sender, args) => _rightChoice2Graphic.Highlight();
                        _skyAudio.Stopped += (sender, args) => _rightChoice2Graphic.Unhighlight();
                        _skyAudio.Started += (sender, args) => _rightChoice3Graphic.Highlight();
                        _skyAudio.Stopped += (sender, args) => _rightChoice3Graphic.Unhighlight();
                        break;
                    case 5:
                        // Clips play in the listed order, and because _waterAudio and _skyAudio
                        // are among them, the column highlights from interaction 4 fire during
                        // this instruction.
                        AudioSequence instructionAudioSeq = InitializeAudioSequence(
                            _chooseTheAudio, _waterAudio, _andAudio, _skyAudio, _makeImageAuthorWantsAudio);
                        StateManager.WaitFor(AudioManager.Play(instructionAudioSeq));
                        break;
                    case 6:
                        // The instruction stored with SetLastInstruction differs from the one just
                        // played: it puts _pondLikeMirrorAudio before the same five clips.
                        AudioSequence instructionAudioSeqForBannerButton = InitializeAudioSequence(
                            _pondLikeMirrorAudio, _chooseTheAudio, _waterAudio, _andAudio, _skyAudio, _makeImageAuthorWantsAudio);
                        AudioManager.SetLastInstruction(instructionAudioSeqForBannerButton);
                        // All six buttons share the one handler, BannerChoiceclicked. It is
                        // attached only here, after the interaction that plays the instruction,
                        // and the buttons are enabled right after.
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
                        EnableUserInput(15000, false);
                        break;
                    default:
                        // Interaction numbers beyond the last case call RepeatInteraction rather
                        // than running any setup again.
                        StateManager.RepeatInteraction();
                        break;
                }
            }

            /// <summary>
            /// Loads two praise clips, disposes the side-scroll panel, plays the correct sound
            /// followed by the praise, then goes to RecapMirrorAndPondState.
            /// </summary>
            [State(DoneCreateSimilePictureState)]
            public void DoneCreateSimilePicture()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        _goodJobAudio = InitializeAudio("GoodJob", AudioType.VO, AudioRequirement.Mandatory);
                        _createdImageOfPondAudio = InitializeAudio("CreatedImageOfPond", AudioType.VO, AudioRequirement.Mandatory);

                        // _sideScrollGraphic is the graphic that the choice buttons, divider,
                        // check button and thought-bubble mirror were created under. The curtain
                        // and its scene layers stay until the recap state disposes them.
                        _sideScrollGraphic.Dispose();
                        break;
                    case 1:
                        // _correctSfxAudio is listed first, so the correct sound plays before the
                        // two praise clips.
                        AudioSequence instructionAudioSeq = InitializeAudioSequence(
                            _correctSfxAudio, _goodJobAudio, _createdImageOfPondAudio);
                        StateManager.WaitFor(AudioManager.Play(instructionAudioSeq));
                        break;
                    case 2:
                        StateManager.GoToState(RecapMirrorAndPondState);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }

            /// <summary>
            /// Recaps the simile: shows the mirror image during two narration clips, then replaces
            /// it with the final pond image for a third clip, and moves on to AlertWarningState.
            /// </summary>
            [State(RecapMirrorAndPondState)]
            public void RecapMirrorAndPond()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        // The curtain, which is the parent of the six pond and sky layers, and the
                        // banner are both disposed before the recap background is built.
                        _curtainGraphic.Dispose();
                        _bannerGraphic.Dispose();
                        _howIUsedSimileAudio = InitializeAudio("HowIUsedSimile", AudioType.VO, AudioRequirement.Mandatory);
                        _firstIThoughtMirrorAudio = InitializeAudio("FirstIThoughtMirror", AudioType.VO, AudioRequirement.Mandatory);
                        _madePictureOfPondAudio = InitializeAudio("MadePictureOfPond", AudioType.VO, AudioRequirement.Mandatory);

                        _backgroundGraphic = InitializeGraphic("Background");
                        _scrollGraphic = InitializeGraphic("Scroll", _backgroundGraphic);
                        // _mirrorGraphic is reassigned to a new graphic under _scrollGraphic. The
                        // earlier mirror sat inside the thought bubble on the side scroll that
                        // DoneCreateSimilePicture disposed.
                        _mirrorGraphic = InitializeGraphic("Mirror", _scrollGraphic);
                        _finalPondGraphic = InitializeGraphic("FinalPond", _scrollGraphic);
                        break;
                    case 1:
                        AudioSequence instructionAudioSeq = InitializeAudioSequence(_howIUsedSimileAudio, _firstIThoughtMirrorAudio);
                        // The final pond is parked at x = -2000 during the first narration and is
                        // only moved in, to (122, 50), in interaction 2.
                        _finalPondGraphic.Location = new Point(-2000, 0);
                        // The background is stretched to ActivityWidth by ActivityHeight at the
                        // origin, so it spans the whole activity area.
                        _backgroundGraphic.Resize(ActivityWidth, ActivityHeight);
                        _backgroundGraphic.Location = new Point(0, 0);
                        _mirrorGraphic.Location = new Point(160, 31);
                        StateManager.WaitFor(AudioManager.Play(instructionAudioSeq));
                        break;
                    case 2:
                        // The mirror is disposed as the pond moves in, so the pond takes its place
                        // in the scroll while _madePictureOfPondAudio plays.
                        _mirrorGraphic.Dispose();
                        _finalPondGraphic.Location = new Point(122, 50);
                        StateManager.WaitFor(AudioManager.Play(_madePictureOfPondAudio));
                        break;
                    case 3:
                        StateManager.GoToState(AlertWarningState);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }

            /// <summary>
            /// Plays the Alert video at the origin, disposes it, plays the warning voice clip, then
            /// picks the next question state from _startPoint.
            /// </summary>
            [State(AlertWarningState)]
            public void AlertWarning()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        // Only simile start points (values up to 2) dispose the final pond here.
                        // For example, _startPoint 2 disposes it, while 3 leaves it in place. In
                        // both cases the scroll is hidden rather than disposed.
                        if(_startPoint <= (int)StartingPoint.SimileSentenceMeaning)
                        {
                            _finalPondGraphic.Dispose();
                        }
                        _scrollGraphic.Hide();
                        _alertVideo = InitializeVideo("Alert", null, true);
                        _alertWarningAudio = InitializeAudio("AlertWarning", AudioType.VO, AudioRequirement.Mandatory);
                        break;
                    case 1:
                        _alertVideo.Location = new Point(0, 0);
                        // The video is disposed in the next interaction, after the WaitFor on its
                        // Play call.
                        StateManager.WaitFor(_alertVideo.Play());
                        break;
                    case 2:
                        _alertVideo.Dispose();
                        StateManager.WaitFor(AudioManager.Play(_alertWarningAudio));
                        break;
                    case 3:
                        // Branches on the same ranges as interaction 0: _startPoint 1 or 2 goes to
                        // WhichSentenceIsSimile1State, and 3 or 4 goes to
                        // WhichSentenceIsMetaphor1State. A value above 4 matches neither branch,
                        // so no GoToState call is made in this interaction.
                        if(_startPoint <= (int)StartingPoint.SimileSentenceMeaning)
                        {
                            StateManager.GoToState(WhichSentenceIsSimile1State);
                        }
                        else if (_startPoint >= (int)StartingPoint.MetaphorIdentify && _startPoint <= (int)StartingPoint.MetaphorImage)
                        {
                            StateManager.GoToState(WhichSentenceIsMetaphor1State);
                        }
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
        }
    }
}
