/*
 * Runs a five-state clay-stretching word activity driven by StateManager, where each state method
 * is re-entered once per interaction number and switches on it. State 1 plays an intro video, then
 * slides toy pieces across the floor while instructions play. States 2 to 4 run once per question:
 * show its picture, space the target word out on a clay ball, play fast and slow word audio over
 * four arm animations, and reveal one toy piece. State 5 shows the assembled toy with reward
 * audio. _questionNum indexes both _questions and _toy.Pieces, and the green-button handler added
 * in state 1 sends every later press to state 2.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Exceptions;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Imagine.Activities.SoundStretch
{
    [ProductFeature(new[] { Product.Baseline })]
    [ActivityVisibility(ReleaseLevel.Preview, ReleaseVisibility.Show)]
    public class SoundStretch : Activity
    {
        #region Member Variables

        #region Private variables
        // Z-order used throughout: clay and toy pieces at 1, icon panel at 5, green button and the
        // lifted word at 6, question picture at 10, arm animations at 11, so an animation covers
        // everything but the intro video at 999.
        private const int CLAYBALL_Z_INDEX = 1;
        private const int PANEL_Z_INDEX = 5;
        private const int BUTTON_Z_INDEX = 6;
        private const int ANIM_Z_INDEX = 11;
        private const int CONVEYOR_BELT_HEIGHT = 34;
        // Opacity step for FadeInOut, so a full fade from 0 to 1 takes about 20 passes of the same
        // interaction.
        private const double INCREMENT_AMOUNT = 0.05;

        // Set once state 3 interaction 8 has spaced out and lifted the word, so that happens a
        // single time per question; reset in interactions 7 and 9.
        private bool _placedWordGraphic = false;
        // Guards interaction 6 of state 3 so the slow word audio starts only once per question;
        // cleared in interaction 0.
        private bool _playedSlow = false;

        // Index of the last toy piece paraded in state 1; pre-incremented before use, so starting
        // at 0 the first piece shown is element 1.
        private int _prevNum;
        // Zero-based index of the current question, also used to pick the toy piece revealed for
        // it and to choose which instruction clips play.
        private int _questionNum = 0;
        private string _clayColor;

        private IGraphic _background;
        private IGraphic _clayBall;
        private IGraphic _iconPanel;
        private IGraphic _toyPiece;

        private IButtonSprite _greenButton;

        private List<IAnimation> _armAnimations;

        private List<SoundStretchQuestion> _questions;
        private SoundStretchQuestion _currentQuestion;

        private SoundStretchToy _toy;

        // Maps each clay colour to the asset prefix of its toy; Init picks the colour by position
        // among these keys, so the order of entries decides which DataSet gets which toy.
        private readonly Dictionary<string, string> _toyPrefixes = new Dictionary<string, string>
        {
                {"blue", "SST_ToyBooster"},
                {"yellow", "SST_ToyCastle"},
                {"green", "SST_ToyDinosaur"},
                {"red", "SST_ToyCar" },
                {"orange", "SST_ToyJackintheBox"}
        };

        // Instruction numbers loaded as Narration; every other instruction number is loaded as
        // Voice.
        private readonly List<int> _l1Audios = new List<int> { 1, 2, 4, 5, 6, 7, 8 };

        private List<IAudio> _instructions;

        private IAudio _letsGo;
        private IAudio _toyName;
        private IAudio _reward;

        private IText _currentWord;
        // Keeps the scale and move of the lifted word in state 3 interaction 8 from being
        // restarted on every poll.
        private bool _wordScaling = false;

        // Location and registration point of the word while it sits on the clay ball, saved in
        // state 3 interaction 4 and restored in interaction 13 after the word has been moved,
        // spaced and scaled.
        private Point _currentWordBlobLoc;
        private Point _nonSpacedRegPoint;

        private IVideo _introVideo;

        private readonly SoundStretchDataProvider _dataProvider;

        private IAudio _displayToy;
      #endregion

        #region Protected
        protected IButtonSprite GreenButton
        {
            get { return _greenButton; }
        }
        #endregion
        #endregion

        #region Life cycle methods
        public SoundStretch(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _dataProvider = new SoundStretchDataProvider(DynamicDataProvider);
        }

        protected override void Init()
        {
            // DataSet is expected to run from 1 to 10, with 6 to 10 reusing the five colours. For
            // example DataSet 3 gives key index 2 and DataSet 7 gives index 1, the same colour as
            // DataSet 2. A value of 0 or above 10 makes ElementAt throw.
            _clayColor = DataSet < 6 ? _toyPrefixes.Keys.ElementAt(DataSet - 1) : _toyPrefixes.Keys.ElementAt(DataSet - 6);

            _toy = new SoundStretchToy(this, _toyPrefixes[_clayColor], _toyPrefixes[_clayColor]);

            _toyName = InitializeAudio(_toyPrefixes[_clayColor]);
            
            _questions = _dataProvider.GetQuestionsForDataSet(this, DataSet);
            // Media for every question is set up here once, so later states only show, hide or
            // play it.
            _questions.ForEach(q => q.InitializeMedia());

            _background = InitializeGraphic("SST_background");

            _clayBall = InitializeGraphic(String.Format("SST_{0}_clayball", _clayColor));

            _iconPanel = InitializeGraphic("SST_icon_panel");


            _greenButton = InitializeButtonSprite("SST_yes_button_normal", "SST_yes_button_hi", "SST_yes_button_pressed");

            // Four arm animations per colour, used in order: 1 and 2 in state 3, 3 while the word
            // returns, 4 in state 4. They are not looped, so polling code can wait for
            // CurrentFrame to reach LastFrame.
            _armAnimations = new List<IAnimation>(4);
            for (var i = 1; i <= 4; i++)
            {
                _armAnimations.Add(InitializeAnimation(String.Format("SST_{0}_arm_anim_{1}", _clayColor, i)));
                _armAnimations[i - 1].Loop = false;
            }

            // Slot i-1 holds clip SST_i for i from 1 to 14; slot 2 (instruction 3) is left null,
            // so GetInstruction(3) falls through to the name search there.
            _instructions = new List<IAudio>(14);
            for (var i = 1; i <= 14; i++)
            {
                if (i == 3)
                {
                    _instructions.Add(null);
                }
                else
                {
                    _instructions.Add(InitializeAudio(String.Format("SST_{0}", i), _l1Audios.Contains(i)
                        ? AudioType.Narration
                        : AudioType.Voice));
                }
            }

            var rewardNumber = RandomFactory.Next(1, 7);
            _reward = InitializeAudio(String.Format("SST_reward{0}", rewardNumber));
            _letsGo = InitializeAudio("SST_letsgo", AudioType.Narration);

            // Highlight readers button during instructions
            _letsGo.Started += (s, e) => NavBar.Highlight(NavBarButton.LetsGo);
            _letsGo.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.LetsGo);

           _introVideo = InitializeVideo("SST_Intro_Animation");
        }
        #endregion

        #region State Machine
        #region State 1 - Intro Video
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
              case 0:
                // Registered once, when state 1 starts. From then on every enabled press of the
                // green button starts the next question in state 2, including the presses that
                // state 4 waits for.
                _greenButton.Pressed += ((s, e) => StateManager.GoToState(2));

                _introVideo.Location = new Point(0,0);
                _introVideo.ZIndex = 999;
                StateManager.WaitFor(_introVideo.Play());
                break;
                // The intro video is moved off screen and disposed before the interface is laid
                // out, and instruction 13 must finish before the toy parade starts.
                case 1:
                _introVideo.Location = SpriteConstants.OffscreenLocation;
                _introVideo.Dispose();
                ShowInterface();
                StateManager.WaitFor(AudioManager.Play(GetInstruction(13), false));
                break;
              case 2:
                // Not waited for: instruction 14 keeps playing while interactions 3 and 4 parade
                // toy pieces, and interaction 4 checks whether it has ended.
                AudioManager.Play(GetInstruction(14), false);
                break;
              case 3:
                HideToyPiece();
                // When _prevNum passes the last piece, ElementAtOrDefault returns null; the audio
                // is then cut off and the first question starts at once.
                _toyPiece = _toy.Pieces.ElementAtOrDefault(++_prevNum);
                if (_toyPiece == null)
                {
                  AudioManager.InterruptAudio();
                  StateManager.GoToState(2);
                  return;
                }
                _toyPiece.ZIndex = CLAYBALL_Z_INDEX;
                _toyPiece.Resize(230, 230, true, true, false);
                Rect screenRect = _toyPiece.ScreenRect;
                // Pieces are fitted into 230 by 230, and the y is 766 minus the scaled height, so
                // a piece 200 high is placed at y 566 before it slides to x 1000.
                int floorHeight = (int)(766 - screenRect.Height);
                _toyPiece.RegPoint = new Point(_toyPiece.Width/2, _toyPiece.Height);
                _toyPiece.Location = new Point(0, floorHeight);
                StateManager.WaitFor(_toyPiece.MoveTo(new Point(1000, floorHeight), 950));
                break;
              case 4:
                // Loops back to interaction 3 for the next piece while instruction 14 is still
                // playing; once it has finished, control falls through to interaction 5, which
                // hides the last piece.
                if (!AudioManager.IsFinished)
                {
                  StateManager.GoToInteraction(3);
                  return;
                }
                break;
              case 5:
                HideToyPiece();
                StateManager.GoToState(2);
                break;
              default:
                StateManager.RepeatInteraction();
                break;
            }
        }
        #endregion

        #region State 2 - Setting up question (T10)
        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input and flashing are cleared and the previous question's picture hidden
                    // before the next one is shown, so only one picture is visible at a time.
                    if (_greenButton.IsFlashing)
                    {
                        _greenButton.StopFlashing();
                    }

                    if (_currentQuestion != null)
                    {
                        HideQuestion(_currentQuestion);
                    }

                    DisableUserInput();

                    _currentQuestion = _questions[_questionNum];
                    ShowQuestion(_currentQuestion);

                    // Only the first question hears instruction 1; later questions go straight to
                    // stretching.
                    if (_questionNum >= 1)
                    {   
                        StateManager.GoToState(3);
                        return;
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(GetInstruction(1), false));
                    break;
                case 2:
                    StateManager.GoToState(3);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 3 - Pushing and stretching clay (T10 - T15, T16a)
        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                #region T9/T14
                case 0:
                    AudioManager.InterruptAudio();
                    _playedSlow = false;
                    DisableUserInput();
                    // The word is created with the clay ball as its parent, so its location is set
                    // relative to the ball, at half its width and a third of its height.
                    _currentWord = InitializeText(_currentQuestion.TargetWord, _clayBall);
                    _currentWord.FontSize = 48;
                    _currentWord.SetColor(new Color(255, 255, 255));
                    _currentWord.CenterRegPoint(false, true, false);
                    _currentWord.Location = new Point(_clayBall.Width/2, _clayBall.Height/3);
                    _currentWord.ZIndex = CLAYBALL_Z_INDEX;
                    break;
                case 1:
                    // The word is spaced out in interaction 1 and closed up again in interaction
                    // 2, just before the clay ball moves 500 pixels right over 1000 ms.
                    StretchWord(_currentWord);
                    break;
                case 2:
                    StretchWord(_currentWord, false);
                    StateManager.WaitFor(_clayBall.MoveTo(new Point(_clayBall.X + 500, _clayBall.Y), 1000));
                    break;
                #endregion

                #region T10/T11
                case 3:
                    // Questions 0 and 1 hear the fast word then instruction 2, questions 2 and 3
                    // the fast word then instruction 4, and questions 4 and 5 only the fast word;
                    // any other index plays nothing and does not wait.
                    switch (_questionNum)
                    {
                        case 0:
                        case 1:
                            StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_currentQuestion.WordFast, GetInstruction(2)), false));
                            break;
                        case 2:
                        case 3:
                            StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_currentQuestion.WordFast, GetInstruction(4)), false));
                            break;
                        case 4:
                        case 5:
                            StateManager.WaitFor(AudioManager.Play(_currentQuestion.WordFast, false));
                            break;
                    }
                    break;
                #endregion

                #region T12/T13
                case 4:
                    PlayAnimation(1);
                 
                    // Removes any parent to avoid screen clearing problems.
                    _currentWord.ChangeParentTo(null, false);

                    // The unspaced registration point and location are kept so interaction 13 can
                    // put the word back on the clay ball after it has been moved, spaced and
                    // scaled.
                    _nonSpacedRegPoint = _currentWord.RegPoint;
                    _currentWordBlobLoc = _currentWord.Location;
                    _currentWord.ZIndex = BUTTON_Z_INDEX;
                    _clayBall.Visible = false;
                    break;
                case 5:
                    // Fades the word out by repeating this interaction until its opacity is no
                    // longer above 0, while the first arm animation plays.
                    FadeInOut(false);
                    break;
                case 6:
                    var armAnim = _armAnimations[0];
                    // Polls until the first arm animation has reached its last frame, then starts
                    // the slow word without waiting and returns without repeating, which lets the
                    // state move on to interaction 7.
                    if (armAnim.CurrentFrame >= armAnim.LastFrame && !_playedSlow)
                    {
                        _playedSlow = true;
                        AudioManager.Play(_currentQuestion.WordSlow, false);
                        return;
                    }

                    StateManager.RepeatInteraction();
                    break;

                case 7:
                    RemoveAnimation(1);
                    _placedWordGraphic = false;
                    PlayAnimation(2);

                    break;
                #endregion

                #region T16
                case 8:
                    var secondArmAnimation = _armAnimations[1];
                    if (secondArmAnimation.CurrentFrame < secondArmAnimation.LastFrame)
                    {
                        // The word reappears once the second animation is about a third of the way
                        // in: with LastFrame 70 that is from frame 20 onward. It is spaced out,
                        // made fully opaque, raised 250 pixels and drawn just above the animation.
                        if (secondArmAnimation.CurrentFrame >= secondArmAnimation.LastFrame / 3.5 && !_placedWordGraphic)
                        {
                            StretchWord(_currentWord, true);

                            var targetLoc = new Point(_currentWord.Location.X, _currentWord.Location.Y - 250);
                            _currentWord.Opacity = 1;
                            _currentWord.Location = targetLoc;
                            _currentWord.ZIndex = secondArmAnimation.ZIndex + 1;

                            _placedWordGraphic = true;
                        }

                        if (_placedWordGraphic && !_wordScaling)
                        {
                            // Growing to 1.4 times while moving up and left by a fifth of the
                            // width and height keeps the larger word roughly in place. It starts
                            // once, and the interaction keeps repeating until the animation ends.
                            _currentWord.ScaleTo(1.4, 1000);
                            _currentWord.MoveTo(
                                new Point(_currentWord.Location.X - (_currentWord.Width * 0.2),
                                    _currentWord.Location.Y - (_currentWord.Height * 0.2)), 1000);
                            _wordScaling = true;
                        }

                        StateManager.RepeatInteraction();
                        break;
                    }

                    break;
                case 9:
                    // Clears both flags so the next question's interaction 8 lifts and scales its
                    // word again.
                    _wordScaling = false;
                    _placedWordGraphic = false;
                    break;
                case 10:
                    RemoveAnimation(2);
                    var thirdArmAnimation = _armAnimations[2];
                    // The third animation is shown at frame 0 but not played until interaction 12,
                    // after the closing instruction.
                    ShowAnimation(thirdArmAnimation);

                    break;
                case 11:
                    // The closing instruction follows the same question grouping: 0 and 1 hear
                    // instruction 6, 2 and 3 instruction 7, 4 and 5 instruction 5.
                    switch (_questionNum)
                    {
                        case 0:
                        case 1:
                            StateManager.WaitFor(AudioManager.Play(GetInstruction(6), false));
                            break;
                        case 2:
                        case 3:
                            StateManager.WaitFor(AudioManager.Play(GetInstruction(7), false));
                            break;
                        case 4:
                        case 5:
                            StateManager.WaitFor(AudioManager.Play(GetInstruction(5), false));
                            break;
                    }
                    break;
                #endregion

                #region 19-21
                case 12:
                    // The word is hidden, shrunk back to scale 1 in 100 ms and closed up before
                    // the third animation plays, and the state waits for that animation to finish.
                    _currentWord.Opacity = 0;
                    _currentWord.ScaleTo(1, 100);
                    StretchWord(_currentWord, false);
                    PlayAnimation(3, true);
                    break;
                case 13:
                    // Restores the values saved in interaction 4 and shows the clay ball again, so
                    // the word sits back on the ball.
                    _currentWord.RegPoint = _nonSpacedRegPoint;
                    _currentWord.Location = _currentWordBlobLoc;
                    _clayBall.Visible = true;
                    RemoveAnimation(3);
                    break;
                case 14:
                    FadeInOut(true);
                    break;
                case 15:
                    // The fast word is replayed only for the first four questions; later ones go
                    // straight to the delay.
                    if (_questionNum < 4)
                    {
                        StateManager.WaitFor(AudioManager.Play(_currentQuestion.WordFast, false));
                        break;
                    }
                    break;
                case 16:
                    StateManager.WaitFor(Delay(2000, true));
                    break;
                case 17:
                    StateManager.GoToState(4);
                    break;
                #endregion
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 4 - Pull Clayball and reward (T17-T18)
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The word is dropped back to the clay layer so the fourth arm animation
                    // covers it.
                    _currentWord.ZIndex = CLAYBALL_Z_INDEX;
                    PlayAnimation(4);
                    break;
                case 1:
                    var fourthArmAnimation = _armAnimations[3];
                    // Polls until the fourth animation is halfway through, then pauses it so the
                    // toy piece can be put in place before it resumes.
                    if (fourthArmAnimation.CurrentFrame < (fourthArmAnimation.LastFrame / 2))
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }

                    (fourthArmAnimation).Pause();
                    break;
                case 2:

                    // The piece revealed is indexed by _questionNum, so the toy needs at least as
                    // many pieces as there are questions. The clay ball moves back the 500 pixels
                    // it moved in state 3, and the word is disposed here and recreated in state 3
                    // for the next question.
                    _toyPiece = _toy.Pieces[_questionNum];
                    _toyPiece.ZIndex = CLAYBALL_Z_INDEX;
                    _toyPiece.Resize(230, 230, true, true, false);
                    _toyPiece.RegPoint = new Point(_toyPiece.Width/2, _toyPiece.Height);

                    Rect rect = _toyPiece.ScreenRect;
                    _toyPiece.Location = new Point(525, 766 - rect.Height);
                    _clayBall.Location = new Point(_clayBall.X - 500, _clayBall.Y);
            
                    _currentWord.Dispose();
                    _currentWord = null;

                    break;

                case 3:

                    var animation = _armAnimations[3];
                    animation.Resume();

                    break;
                case 4:
                    var finalArmAnimation = _armAnimations[3];

                    if (finalArmAnimation.CurrentFrame < finalArmAnimation.LastFrame)
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }

                    break;

                case 5:
                    // The first question also plays instruction 9 before the two-second delay.
                    if (_questionNum == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(GetInstruction(9), false));
                    }

                    StateManager.WaitFor(Delay(2000, true));
                    break;
                case 6:
                    StateManager.WaitFor(_toyPiece.MoveTo(new Point(_toyPiece.X + 500, _toyPiece.Y), 500));
                    break;
                case 7:
                    // Moves to the next question. If one is left, the state stays here with the
                    // button flashing until a press triggers the handler from state 1; after the
                    // last question it goes to the final state.
                    if (++_questionNum < _questions.Count)
                    {
                        AudioManager.PlayInstruction(GetInstruction(8));
                        _greenButton.StartFlashing();
                        EnableUserInput();
                    }
                    else
                    {
                        StateManager.GoToState(5);
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The toy display sound is only created once all questions are done.
                    _displayToy = InitializeAudio("SST_display_toy_sfx", AudioType.SoundEffect);

                    _greenButton.StopFlashing();
                    if (_currentQuestion != null)
                    {
                        HideQuestion(_currentQuestion);
                    }

                    DisableUserInput();
                    // The last question's picture is hidden and input disabled before the reward
                    // clip and instruction 10 play.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_reward, GetInstruction(10)), false));
                    break;
                case 1:
                    // The assembled toy is sized and placed at x 1000, then slid to x 260 over
                    // 1000 ms while its sound effect plays.
                    _toy.AssembledToy.Location = new Point(1000, 0);
                    _toy.AssembledToy.Resize(536, 533);
                    _toy.AssembledToy.ZIndex = CLAYBALL_Z_INDEX;
                    break;
                case 2:
                    _toy.AssembledToy.MoveTo(new Point(260, 0), 1000);

                    StateManager.WaitFor(AudioManager.Play(_displayToy, false));
                    break;
                case 3:
                    // ANIM_Z_INDEX is 11, so this plays instruction 11 and then the toy's name.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(GetInstruction(ANIM_Z_INDEX), _toyName), false));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(GetInstruction(12), false));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    // Wait 15 seconds for user interaction before timing out
                    EnableUserInput(15000);

                    // The base override's EnableUserInput also enables the green button, so it is
                    // disabled again here to leave only the nav bar usable.
                    _greenButton.Disable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        #region Private methods

        #region Question helpers
        // Fits the picture into 200 by 146, centres its registration point and shows it at (130,
        // 130) above the panel and button but under the animations.
        private static void ShowQuestion(SoundStretchQuestion question)
        {
            question.QuestionGraphic.Resize(200, 146, true, true, false);
            question.QuestionGraphic.RegPoint = new Point(question.QuestionGraphic.Width / 2, question.QuestionGraphic.Height / 2);
            question.QuestionGraphic.Location = new Point(130, 130);
            question.QuestionGraphic.ZIndex = 10;
            question.QuestionGraphic.Visible = true;
        }

        private static void HideQuestion(SoundStretchQuestion question)
        {
            question.QuestionGraphic.Visible = false;

        }

        #endregion

        #region Animation helpers
        // Takes a one-based index, so PlayAnimation(1) plays the first arm animation. With
        // makeStateWait the state waits until the animation's playback finishes.
        private void PlayAnimation(int index, bool makeStateWait = false)
        {
            index--;
            var animation = _armAnimations[index];

            ShowAnimation(animation);
            var evt = animation.Play(true);
            if (makeStateWait)
            {
                StateManager.WaitFor(evt);
            }
        }

        // Resets an animation to frame 0 at the screen origin on the animation layer, so replaying
        // it for a later question starts from the beginning.
        private static void ShowAnimation(IAnimation anim)
        {
            anim.Location = new Point(0, 0);
            anim.Seek(0);
            anim.ZIndex = ANIM_Z_INDEX;
            anim.Visible = true;
        }

        // One-based like PlayAnimation; it only hides the animation, so ShowAnimation can reuse it
        // later.
        private void RemoveAnimation(int index)
        {
            index--;
            _armAnimations[index].Visible = false;
        }
        #endregion

        // Moves the piece far off screen and clears the reference, so a second call does nothing.
        private void HideToyPiece()
        {
            if (_toyPiece == null)
            {
                return;
            }

            _toyPiece.Location = new Point(-10000, -10000);
            _toyPiece = null;
        }

        // Each call changes opacity by one step and repeats the current interaction until the
        // bound is reached. The bound is checked on _currentWord even when another sprite is
        // passed in, so the default case, which fades _currentWord itself, is the one that ends.
        private void FadeInOut(bool fadeIn, ISprite s = null)
        {
            s = s ?? _currentWord;

            if (fadeIn)
            {
                if (_currentWord.Opacity < 1)
                {
                    s.Opacity += INCREMENT_AMOUNT;
                    StateManager.RepeatInteraction();
                }
            }
            else
            {
                if (_currentWord.Opacity > 0)
                {
                    s.Opacity -= INCREMENT_AMOUNT;
                    StateManager.RepeatInteraction();
                }
            }
        }

        // Instructions are numbered from 1: GetInstruction(13) reads slot 12, which holds SST_13.
        // A null slot or one out of range falls back to a search by name, and if nothing matches
        // an ArgumentOutOfRangeException is thrown.
        private IAudio GetInstruction(int i)
        {
            var zeroBasedIndex = i - 1;
            var instruction = _instructions.ElementAtOrDefault(zeroBasedIndex);
            if (instruction == null)
            {
                instruction = _instructions.SingleOrDefault(x => x.AudioName.Equals(String.Format("SST_{0}", i)));
                if (instruction == null)
                {
                    throw new ArgumentOutOfRangeException(string.Format("There is no such instruction \"SST_{0}\"", i));
                }
            }

            return instruction;
        }

        // Lays out the static screen once after the intro. The button is centred on (132, 410),
        // and the clay ball starts at x -150, from where state 3 moves it 500 right and state 4
        // moves it back.
        private void ShowInterface()
        {
            _background.Location = new Point(0, 0);
            _iconPanel.Location = new Point(0, 0);
            _iconPanel.ZIndex = PANEL_Z_INDEX;
            _greenButton.RegPoint = new Point(_greenButton.Width / 2, _greenButton.Height / 2);
            _greenButton.ZIndex = BUTTON_Z_INDEX;
            _greenButton.Location = new Point(132, 410);
            _clayBall.Location = new Point(-150, 385);
            _clayBall.ZIndex = CLAYBALL_Z_INDEX;
        }

        // Spacing adds a blank after every character, so "cat" becomes "c a t " with a trailing
        // space. Closing up removes all spaces, including any inside the target word. The
        // registration point is recentred horizontally after both changes, since the text width
        // changes.
        private void StretchWord(IText word, bool stretch = true)
        {
            if (stretch)
            {
                var text = word.GetText();
                var newText = text.Aggregate(String.Empty, (current, t) => current + (t + " "));
                word.SetText(newText);
            }
            else
            {
                word.SetText(Regex.Replace(word.GetText(), @" ", ""));
            }

            word.CenterRegPoint(false, true, false);
        }
        #endregion
        #region (Protected) Overriden methods

        // The green button is enabled before the base input handling and its timeout begin.
        public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
        {
            _greenButton.Enable();
            base.EnableUserInput(timeOutIntervalMs);
        }

        // The button is unhighlighted as well as disabled, so no hover state is left over when
        // input comes back.
        public override void DisableUserInput(bool hideNavBar = true)
        {
            _greenButton.Unhighlight();
            _greenButton.Disable();
            base.DisableUserInput(hideNavBar);
        }

        #endregion
  }
}
