/*
 * Runs a letter-sound lesson as an eight-state machine. Each state method switches on
 * StateManager.Interaction and moves on with GoToInteraction or GoToState. Introduction and
 * instruction show a letter with four sample pictures under clouds, and the learner taps every
 * cloud; when the last tap's audio ends, the lesson moves to hear-again, a say-it-with-me video,
 * and a six-picture exploration where a cloud is chosen and confirmed with a check mark. The
 * correct and incorrect states keep per-set and total tallies. After three correct picks, either
 * the MoveOn button loads the next letter set back into state 2, or the reward state reports the
 * score.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;

namespace Imagine.Activities.DiscoverSimilarSounds
{
    /// <summary>
    /// Shared base for the lesson. It holds all sprites, audio and tallies as protected fields so
    /// subclass hooks can reach them, while subclasses supply asset names, the skill name and the
    /// abstract interaction steps.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification="The regions give some needed organization.")]
    public abstract class DiscoverAndMeetSimilarSounds : Activity
    {
        protected DiscoverAndMeetSimilarSounds(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        /// <summary>
        /// Loads the introduction assets in interaction 0 and plays the intro over the title. It
        /// then drops the title and plays the first instruction before handing over to state 2.
        /// BackgroundExploration is loaded here but only placed on screen in state 4.
        /// </summary>
        [State(1)]
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1202:ElementsMustBeOrderedByAccess", Justification="State methods should be defined in order.")]
        public void State1_Introduction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    Intro = InitializeAudio("intro", AudioType.Narration, AudioRequirement.Mandatory);
                    BackgroundInstruction = InitializeGraphic("backgroundInstruction");
                    Title = InitializeGraphic("title");
                    BackgroundExploration = InitializeGraphic("backgroundExploration");
                    Instruct1 = InitializeAudio("Instruct1");

                    break;
                case 1:
                    BackgroundInstruction.Location = new Point(0, 0);
                    Title.Location = new Point(-70, 0);
                    StateManager.WaitFor(AudioManager.Play(Intro, false));
                    break;
                case 2:
                    // The title is disposed here and is not touched again by any later state.
                    Title.Dispose();
                    BackgroundInstruction.Location = new Point(0, 0);
                    StateManager.WaitFor(AudioManager.Play(Instruct1, false));
                    break;
                case 3:
                    StateManager.GoToState(2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Teaches the letter with four sample pictures. Interactions 100 to 102 loop once per
        /// picture, revealing a cloud and then its picture and audio. Interactions 200 to 203 play
        /// the instructions and arm the clouds for tapping. Subclass hooks run at 0, 202 and 204.
        /// </summary>
        [State(2)]
        public void State2_Instruction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Creates one cloud animation per picture slot; the count must match
                    // InstructionGraphicLocs, which holds exactly four positions.
                    Clouds = new List<IAnimation>();
                    for (int i = 0; i < InstructionPictureCount; i++)
                    {
                        IAnimation cloud = InitializeAnimation("clouds");
                        Clouds.Add(cloud);
                    }

                    InstructionGraphics = new List<IGraphic>();
                    // InstructionGraphicNames and InstructionAudioNames need at least
                    // InstructionPictureCount entries each, since both lists are later indexed by
                    // PicIndex up to 3.
                    foreach (string graphicName in InstructionGraphicNames)
                    {
                        InstructionGraphics.Add(InitializeGraphic(graphicName));
                    }

                    InstructionAudios = new List<IAudio>();
                    foreach (var audioName in InstructionAudioNames)
                    {
                        InstructionAudios.Add(InitializeAudio(audioName, AudioType.Content, AudioRequirement.Mandatory));
                    }

                    // Asset names carry the set number, so with LetterSetIndex 2 these load
                    // letterSound2 and letterGraphic2; moving on raises the index and replays this
                    // state with the next set.
                    LetterSound = InitializeAudio("letterSound" + LetterSetIndex, AudioType.Content, AudioRequirement.Mandatory);
                    LetterGraphic = InitializeGraphic("letterGraphic" + LetterSetIndex);
                    Instruct2 = InitializeAudio("Instruct2");
                    // Instruct3 wraps the letter sound between two instruction clips, so the same
                    // LetterSound object is played in the middle of the sequence.
                    Instruct3 = InitializeAudioSequence(
                        InitializeAudio("Instruct3a", AudioType.Instruction, AudioRequirement.None),
                        LetterSound,
                        InitializeAudio("Instruct3b", AudioType.Instruction, AudioRequirement.None));

                    State2_Int0();
                    break;
                case 1:
                    // Resets PicIndex before the reveal loop, since it is also the cursor that
                    // interactions 100 to 102 advance.
                    PicIndex = 0;
                    LetterGraphic.Location = InstructionLetterGraphicPoint;
                    StateManager.WaitFor(AudioManager.Play(LetterSound, false));
                    break;
                case 2:
                    StateManager.GoToInteraction(100);
                    break;
                case 100:
                    // Each cloud plays at its slot first, and interaction 101 places the picture
                    // over it only once this animation has been waited on.
                    Clouds[PicIndex].Location = InstructionGraphicLocs[PicIndex];
                    StateManager.WaitFor(Clouds[PicIndex].Play(true, -1, -1));
                    break;
                case 101:
                    InstructionGraphics[PicIndex].CenterRegPoint();
                    // CenterRegPoint puts the picture's registration point at its centre, so
                    // adding half the cloud's size centres it on the cloud. A 160 by 140 cloud at
                    // (355, 144) puts the picture's centre at (435, 214).
                    InstructionGraphics[PicIndex].Location = InstructionGraphicLocs[PicIndex] +
                        new Point(Clouds[PicIndex].Width / 2, Clouds[PicIndex].Height / 2);
                    StateManager.WaitFor(AudioManager.Play(InstructionAudios[PicIndex], false));
                    break;
                case 102:
                    PicIndex++;
                    // After the fourth picture PicIndex becomes 4, which fails the test and leaves
                    // the loop for 200; otherwise 100 runs again for the next slot.
                    StateManager.GoToInteraction(PicIndex < InstructionPictureCount ? 100 : 200);
                    break;
                case 200:
                    StateManager.WaitFor(AudioManager.Play(Instruct2, false));
                    break;
                case 201:
                    StateManager.WaitFor(AudioManager.Play(Instruct3, false));
                    break;
                case 202:
                    State2_Int202();
                    break;
                case 203:

                    // Counts taps so the Pressed handler can tell when every cloud has been
                    // tapped.
                    CloudsClicked = 0;

                    for (int i = 0; i < InstructionPictureCount; i++)
                    {
                        // The index is stored on each cloud because the handlers below are
                        // lambdas, and a C# for-loop variable is one variable shared by all
                        // iterations. Capturing i would make every handler see 4.
                        Clouds[i].Vars["index"] = i;
                        Clouds[i].HighlightEffect = TintEffect;
                        InstructionGraphics[i].HighlightEffect = TintEffect;

                        // Press start and end tint the cloud and its picture together with the
                        // shared TintEffect.
                        Clouds[i].PressBegan += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            cloud.Highlight();
                            InstructionGraphics[index].Highlight();
                        };

                        Clouds[i].PressEnded += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            cloud.Unhighlight();
                            InstructionGraphics[index].Unhighlight();
                        };

                        Clouds[i].Pressed += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            CloudsClicked++;

                            // Disabling the tapped cloud keeps one cloud from being counted twice,
                            // so CloudsClicked reaches 4 only after four different clouds are
                            // tapped.
                            cloud.Disable(true);
                            InstructionGraphics[index].Gray();

                            // On the last tap, input is shut off and the stop handler is attached
                            // before the audio plays. State 3 therefore begins only once this
                            // final picture's audio has finished.
                            if (CloudsClicked == InstructionPictureCount)
                            {
                                DisableUserInput(true);
                                InstructionAudios[index].Stopped += ExampleAudioOnStopped;
                            }

                            AudioManager.Play(InstructionAudios[index], false);
                        };

                        Clouds[i].Enable();
                    }

                    break;
                case 204:
                    State2_Int204();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Detaches itself first so that a later stop of the same audio does not jump to state 3
        /// again, then starts the hear-again state.
        /// </summary>
        protected void ExampleAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            audioEventArgs.Audio.Stopped -= ExampleAudioOnStopped;
            StateManager.GoToState(3);
        }

        /// <summary>
        /// Lets the subclass run interactions 0 to 2, then tears down the instruction clouds and
        /// pictures. Clearing Clouds matters because state 5 appends its six clouds to this list
        /// and indexes them from 0, so leftover clouds would shift every index.
        /// </summary>
        [State(3)]
        public void State3_HearAgain()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State3_Int0();
                    break;
                case 1:
                    State3_Int1();
                    break;
                case 2:
                    State3_Int2();
                    break;
                case 3:
                    foreach (IAnimation cloud in Clouds)
                    {
                        cloud.Dispose();
                    }

                    Clouds.Clear();

                    foreach (IGraphic instructionGraphic in InstructionGraphics)
                    {
                        instructionGraphic.Dispose();
                    }

                    // Slides the letter 140 pixels left; from InstructionLetterGraphicPoint (458,
                    // 0) it ends at (318, 0).
                    LetterGraphic.Location = new Point(LetterGraphic.Location.X - 140, LetterGraphic.Location.Y);

                    StateManager.GoToState(4);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the exploration background and the set's video, plays the video and then
        /// Instruct7. It then stops and plays the video again before disposing it and moving to
        /// state 5.
        /// </summary>
        [State(4)]
        public void State4_SayItWithMe()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    BackgroundExploration.Location = new Point(0, 0);
                    Video = InitializeVideo("video" + LetterSetIndex);
                    Instruct7 = InitializeAudio("Instruct7");
                    break;
                case 1:
                    Video.Resize(1.2);
                    // With the registration point at the video's middle, the Location of (400,
                    // 300) is where its centre lands.
                    Video.RegPoint = new Point(Video.Width / 2, Video.Height / 2);
                    Video.Location = new Point(400, 300);
                    StateManager.WaitFor(Video.Play());
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(Instruct7, false));
                    break;
                case 3:
                    Video.Stop();
                    StateManager.WaitFor(Video.Play());
                    break;
                case 4:
                    Video.Dispose();
                    StateManager.GoToState(5);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds six shuffled choices, three correct and three incorrect, and reveals them with
        /// the same cloud loop as state 2. It then arms the clouds and the check mark. A cloud tap
        /// only selects and plays its item; pressing the check commits that choice and routes to
        /// state 6 or 7.
        /// </summary>
        [State(5)]
        public void State5_Exploration()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    Instruct8 = InitializeAudioSequence(
                        InitializeAudio("Instruct8a", AudioType.Instruction, AudioRequirement.None),
                        LetterSound,
                        InitializeAudio("Instruct8b", AudioType.Instruction, AudioRequirement.None));
                    Instruct9 = InitializeAudio("Instruct9");
                    Instruct10 = InitializeAudioSequence(
                        InitializeAudio("Instruct10a", AudioType.Instruction, AudioRequirement.None),
                        LetterSound,
                        InitializeAudio("Instruct10b", AudioType.Instruction, AudioRequirement.None));
                    CorrectSound = InitializeAudio("correctSound", AudioType.Sfx, AudioRequirement.Mandatory);
                    IncorrectSound = InitializeAudio("incorrectSound", AudioType.Sfx, AudioRequirement.Mandatory);

                    // Appends to the list cleared in state 3 or OnMoveOnButton, so the six new
                    // clouds sit at indices 0 to 5, in line with ExplorationItems and
                    // ExplorationGraphicLocs.
                    for (int i = 0; i < ExplorationPictureCount; i++)
                    {
                        Clouds.Add(InitializeAnimation("clouds"));
                    }

                    // Each set has three correct and three incorrect items numbered 1 to 3;
                    // InitializeExplorationItem builds their asset names.
                    ExplorationItems = new List<ExplorationItem>
                    {
                        InitializeExplorationItem(LetterSetIndex, 1, true),
                        InitializeExplorationItem(LetterSetIndex, 2, true),
                        InitializeExplorationItem(LetterSetIndex, 3, true),
                        InitializeExplorationItem(LetterSetIndex, 1, false),
                        InitializeExplorationItem(LetterSetIndex, 2, false),
                        InitializeExplorationItem(LetterSetIndex, 3, false)
                    };

                    Check = InitializeGraphic("check", null, true);
                    Check.HighlightSprite = InitializeGraphic("check_hi", Check, false);
                    // Shuffling randomises which slot each item lands in; the clouds are not
                    // shuffled, so slot i always shows ExplorationItems[i].
                    ExplorationItems.Shuffle(RandomFactory);
                    PicIndex = 0;
                    // CurrentCorrect counts correct picks for this letter set only, unlike
                    // NumCorrect, which runs across sets.
                    CurrentCorrect = 0;

                    // Moves the letter from where state 3 left it to (352, 0) for the exploration
                    // layout.
                    LetterGraphic.Location = ExplorationLetterGraphicPoint;
                    break;
                case 1:
                    Check.Resize(.6);
                    Check.RegPoint = new Point(Check.Width / 2, 0);
                    StateManager.GoToInteraction(100);
                    break;
                case 100:
                    Clouds[PicIndex].Location = ExplorationGraphicLocs[PicIndex];
                    StateManager.WaitFor(Clouds[PicIndex].Play(true, -1, -1));
                    break;
                case 101:
                    {
                        var item = ExplorationItems[PicIndex];
                        item.IGraphic.CenterRegPoint();
                        item.IGraphic.Location = ExplorationGraphicLocs[PicIndex] +
                            new Point(Clouds[PicIndex].Width / 2, Clouds[PicIndex].Height / 2);
                        StateManager.WaitFor(AudioManager.Play(ExplorationItems[PicIndex].IAudio, false));
                        break;
                    }

                case 102:
                    PicIndex++;
                    // Here the reveal loop runs six times, and PicIndex reaching 6 moves on to
                    // 200.
                    StateManager.GoToInteraction(PicIndex < ExplorationPictureCount ? 100 : 200);
                    break;
                case 200:

                    for (int i = 0; i < ExplorationPictureCount; i++)
                    {
                        // As in state 2, the index lives on the cloud's Vars because the lambdas
                        // cannot capture the shared loop variable.
                        Clouds[i].Vars["index"] = i;
                        Clouds[i].HighlightEffect = TintEffect;
                        ExplorationItems[i].IGraphic.HighlightEffect = TintEffect;

                        Clouds[i].PressBegan += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            cloud.Highlight();
                            ExplorationItems[index].IGraphic.Highlight();
                        };

                        Clouds[i].PressEnded += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            cloud.Unhighlight();
                            ExplorationItems[index].IGraphic.Unhighlight();
                        };

                        Clouds[i].Pressed += (object s, PressEventArgs e) =>
                        {
                            var cloud = (IAnimation)s;
                            int index = (int)cloud.Vars["index"];
                            // Moves the check under the tapped cloud, half the width across and 35
                            // pixels above its bottom. A 150 by 120 cloud at (165, 136) puts the
                            // check's top centre at (240, 221).
                            Check.Location = cloud.Location +
                                new Point(cloud.Width / 2, cloud.Height - 35);
                            // Only the latest tap counts; tapping another cloud moves the check
                            // and replaces the selection without committing anything.
                            ExplorationItemSelected = index;

                            AudioManager.Play(ExplorationItems[index].IAudio, false);
                        };

                        Clouds[i].Enable();
                    }

                    Check.PressBegan += (s, e) => Check.Highlight();
                    Check.PressEnded += (s, e) => Check.Unhighlight();

                    Check.Pressed += (s, e) =>
                    {
                        // Input is shut off and the check is moved offscreen so nothing can be
                        // committed twice while feedback plays.
                        DisableUserInput(true);
                        Check.Location = SpriteConstants.OffscreenLocation;

                        // The chosen cloud is disabled and its picture grayed, so it cannot be
                        // picked again whether it was right or wrong.
                        Clouds[ExplorationItemSelected].Disable(true);
                        var item = ExplorationItems[ExplorationItemSelected];
                        item.IGraphic.Gray();

                        StateManager.GoToState(item.IsCorrect ? 6 : 7);
                    };

                    Check.Enable();

                    // Instruct8 is played without WaitFor and input is opened at once; the next
                    // step is driven by taps rather than by this interaction ending.
                    AudioManager.PlayInstruction(Instruct8, false);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds one exploration choice from the set and picture numbers, adding an in prefix for
        /// incorrect items. Set 2, picture 3 gives correctPict2.3 and correctAudio2.3 when correct,
        /// and incorrectPict2.3 and incorrectAudio2.3 when not.
        /// </summary>
        private ExplorationItem InitializeExplorationItem(int letterSetIndex, int picIndex, bool isCorrect)
        {
            return new ExplorationItem
            {
                IGraphic = InitializeGraphic(string.Format("{0}correctPict{1}.{2}", isCorrect ? string.Empty : "in", letterSetIndex, picIndex)),
                IAudio = InitializeAudio(string.Format("{0}correctAudio{1}.{2}", isCorrect ? string.Empty : "in", letterSetIndex, picIndex), AudioType.Content, AudioRequirement.Mandatory),
                IsCorrect = isCorrect
            };
        }

        /// <summary>
        /// Scores a correct pick, plays the chime and then the item's audio again. Once three
        /// correct picks are found, the set ends and either the reward state or the MoveOn prompt
        /// follows.
        /// </summary>
        [State(6)]
        public void State6_Correct()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A correct pick raises both the set's count and the running totals;
                    // NumPossible also rises in state 7, so it counts every committed pick.
                    CurrentCorrect++;
                    NumCorrect++;
                    NumPossible++;
                    StateManager.WaitFor(AudioManager.Play(CorrectSound, false));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(ExplorationItems[ExplorationItemSelected].IAudio, false));
                    break;
                case 2:
                    // With fewer than three correct items found, nothing happens here and
                    // interaction 3 reopens input for another pick.
                    if (IsExplorationFinished())
                    {
                        // The index is raised before LetterSetExists is asked, so the subclass is
                        // checked for the next set: finishing set 1 asks about set 2.
                        LetterSetIndex++;

                        if (!LetterSetExists())
                        {
                            StateManager.GoToState(8);
                        }
                        else
                        {
                            // The remaining clouds are disabled so the unpicked items cannot be
                            // chosen while the learner is prompted to move on.
                            foreach (var cloud in Clouds)
                            {
                                cloud.Disable();
                            }

                            NavBar.EnableButton(NavBarButton.MoveOn, false);
                            NavBar.LegacyShow(false, false);
                            // The MoveOn button is highlighted only while Instruct9 plays;
                            // OnMoveOnButton then continues with the next set.
                            Instruct9.Started += (s, e) =>
                            {
                                NavBar.Highlight(NavBarButton.MoveOn);
                            };

                            Instruct9.Stopped += (s, e) =>
                            {
                                NavBar.Unhighlight(NavBarButton.MoveOn);
                            };

                            AudioManager.PlayInstruction(Instruct9, false);
                        }
                    }

                    break;
                case 3:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Three matches the three correct items built in state 5. Since picked clouds are
        /// disabled, the count cannot pass 3 within one set.
        /// </summary>
        private bool IsExplorationFinished()
        {
            return (CurrentCorrect >= 3);
        }

        /// <summary>
        /// Counts a wrong pick only in NumPossible, then plays the error sound and Instruct10,
        /// which repeats the letter sound. It reopens input so the learner can choose again from
        /// the clouds still enabled.
        /// </summary>
        [State(7)]
        public void State7_Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    NumPossible++;
                    StateManager.WaitFor(AudioManager.Play(IncorrectSound, false));
                    break;
                case 1:
                    AudioManager.PlayInstruction(Instruct10, false);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reports the totals under SkillName, plays the reward video, and prompts with the Finish
        /// button highlighted while Instruct11 plays.
        /// </summary>
        [State(8)]
        public void State8_Reward()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The totals cover every letter set played; three correct and two wrong picks
                    // in one set report { 3, 5 }.
                    SetPercentageScoresData(new Dictionary<string, short[]>
                    {
                        { SkillName, new short[] { NumCorrect, NumPossible } }
                    });

                    RewardVideo = InitializeVideo("reward");
                    Instruct11 = InitializeAudio("Instruct11");
                    break;
                case 1:
                    RewardVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(RewardVideo.Play());
                    break;
                case 2:
                    NavBar.EnableButton(NavBarButton.Finish, false);
                    NavBar.LegacyShow(false, false);
                    Instruct11.Started += (s, e) =>
                        {
                            NavBar.Highlight(NavBarButton.Finish);
                        };

                    Instruct11.Stopped += (s, e) =>
                        {
                            NavBar.Unhighlight(NavBarButton.Finish);
                        };

                    AudioManager.PlayInstruction(Instruct11, false);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Clears the finished set's exploration sprites and returns to state 2, which loads the
        /// set named by the LetterSetIndex already raised in state 6. LetterGraphic and Check are
        /// disposed because state 2 and state 5 create new ones, and the exploration background is
        /// moved offscreen.
        /// </summary>
        public override void OnMoveOnButton()
        {
            DisableUserInput(true);
            NavBar.DisableButton(NavBarButton.MoveOn, true);

            foreach (var cloud in Clouds)
            {
                cloud.Dispose();
            }

            Clouds.Clear();

            foreach (var item in ExplorationItems)
            {
                item.IGraphic.Dispose();
            }

            ExplorationItems.Clear();
            LetterGraphic.Dispose();
            Check.Dispose();

            BackgroundExploration.Location = SpriteConstants.OffscreenLocation;
            StateManager.GoToState(2);
        }

        #region Instruction
        /// <summary>
        /// Holds one top-left position per instruction cloud in a two-by-two grid; its length must
        /// equal InstructionPictureCount.
        /// </summary>
        protected readonly Point[] InstructionGraphicLocs =
        {
            new Point(355, 144),
            new Point(540, 144),
            new Point(355, 313),
            new Point(540, 313)
        };
        protected readonly Point InstructionLetterGraphicPoint = new Point(458, 0);

        /// <summary>
        /// Cursor for the reveal loops in states 2 and 5, running from 0 up to the picture count.
        /// </summary>
        protected int PicIndex;

        /// <summary>
        /// Loaded per set in state 2 and reused inside the Instruct3, Instruct8 and Instruct10
        /// sequences.
        /// </summary>
        protected IAudio LetterSound;
        protected IGraphic LetterGraphic;
        #endregion

        #region Exploration
        /// <summary>
        /// Six cloud positions in two rows of three; the length must equal ExplorationPictureCount.
        /// </summary>
        protected readonly Point[] ExplorationGraphicLocs =
        {
            new Point(165, 136),
            new Point(343, 136),
            new Point(524, 136),
            new Point(165, 345),
            new Point(343, 345),
            new Point(524, 345)
        };
        protected readonly Point ExplorationLetterGraphicPoint = new Point(352, 0);
        #endregion

        #region Score
        protected IGraphic Check;

        /// <summary>
        /// Tap count for the instruction clouds in state 2.
        /// </summary>
        protected int CloudsClicked;
        /// <summary>
        /// Index of the last tapped exploration cloud, read when the check is pressed and again in
        /// state 6.
        /// </summary>
        protected int ExplorationItemSelected;

        /// <summary>
        /// Correct picks in the current letter set, reset in state 5 and compared with 3 by
        /// IsExplorationFinished.
        /// </summary>
        protected short CurrentCorrect;

        /// <summary>
        /// Total correct answers
        /// </summary>
        protected short NumCorrect;

        /// <summary>
        /// Total possible answers asked
        /// </summary>
        protected short NumPossible;

        /// <summary>
        /// Pairs a picture with its audio and whether it belongs to the letter. Being a struct, an
        /// item read from the list is a copy, and items are only read after creation.
        /// </summary>
        protected struct ExplorationItem
        {
            public IGraphic IGraphic { get; set; }

            public IAudio IAudio { get; set; }

            public bool IsCorrect { get; set; }
        }
        #endregion

        #region Audio
        protected IAudio CorrectSound;
        protected IAudio IncorrectSound;
        #endregion

        #region Reward
        protected IVideo RewardVideo;
        #endregion

        #region Test
        /// <summary>
        /// These accessors hand out the live lists and sprite rather than copies, so changes made
        /// through them affect the running activity.
        /// </summary>
        protected List<ExplorationItem> test_ExplorationItems
        {
            get
            {
                return ExplorationItems;
            }
        }

        protected List<IGraphic> test_InstructionGraphics
        {
            get
            {
                return InstructionGraphics;
            }
        }

        protected List<IAnimation> test_Clouds
        {
            get
            {
                return Clouds;
            }
        }

        protected IGraphic test_Check
        {
            get
            {
                return Check;
            }
        }
        #endregion

        protected IGraphic Title;
        protected IGraphic BackgroundInstruction;

        protected IAudio Intro;
        protected IAudio Instruct1;
        protected IAudio Instruct2;
        protected AudioSequence Instruct3;
        protected AudioSequence Instruct4;
        protected AudioSequence Instruct5;
        protected AudioSequence Instruct6;
        protected IAudio Instruct7;
        protected AudioSequence Instruct8;
        protected IAudio Instruct9;
        protected AudioSequence Instruct10;
        protected IAudio Instruct11;
        protected List<IGraphic> InstructionGraphics;
        protected List<IAudio> InstructionAudios;
        protected List<IAnimation> Clouds;
        protected IVideo Video;
        protected IGraphic BackgroundExploration;
        /// <summary>
        /// Starts at 1 and is raised by state 6 after each finished set; it selects the letter
        /// sound, letter graphic, video and exploration asset names.
        /// </summary>
        protected int LetterSetIndex = 1;
        protected List<ExplorationItem> ExplorationItems;

        /// <summary>
        /// One tint instance is shared by every highlighted cloud and picture.
        /// </summary>
        protected readonly TintEffect TintEffect = new TintEffect { TintColor = new Color(255, 204, 204) };

        /// <summary>
        /// These values match the numbers in the State attributes, though the state methods use the
        /// literal numbers.
        /// </summary>
        protected const int Introduction = 1;
        protected const int Instruction = 2;
        protected const int HearAgain = 3;
        protected const int SayItWithMe = 4;
        protected const int Exploration = 5;
        protected const int Correct = 6;
        protected const int Incorrect = 7;
        protected const int Reward = 8;

        /// <summary>
        /// These counts drive the loops and must stay in step with the two location arrays and with
        /// the six items built in state 5.
        /// </summary>
        protected const int InstructionPictureCount = 4;
        protected const int ExplorationPictureCount = 6;

        /// <summary>
        /// Key under which state 8 reports the score.
        /// </summary>
        protected abstract string SkillName { get; }

        protected abstract string[] InstructionGraphicNames { get; }

        protected abstract string[] InstructionAudioNames { get; }

        /// <summary>
        /// Hook called at the end of interaction 0 of state 2, after all instruction assets are
        /// loaded.
        /// </summary>
        protected abstract void State2_Int0();

        /// <summary>
        /// Hook run at interaction 202, after Instruct3 has played.
        /// </summary>
        protected abstract void State2_Int202();

        /// <summary>
        /// Hook run at interaction 204, after the instruction clouds are armed.
        /// </summary>
        protected abstract void State2_Int204();

        /// <summary>
        /// These three hooks fill the first interactions of state 3, before the instruction sprites
        /// are disposed.
        /// </summary>
        protected abstract void State3_Int0();

        protected abstract void State3_Int1();

        protected abstract void State3_Int2();

        /// <summary>
        /// Asked in state 6 after LetterSetIndex has been raised; false leads to the reward state.
        /// </summary>
        protected abstract bool LetterSetExists();
    }
}
