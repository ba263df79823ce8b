/*
 * Runs a vocabulary activity as a numbered state machine: state 1 plays an intro and builds a row
 * of clip hotspots, state 2 waits for a click on an unplayed hotspot, state 3 plays that clip with
 * word and sentence audio, optional state 5 shows a cue animation, and state 4 reviews every word
 * once all clips are played. Each state method switches on StateManager.Interaction, so each case
 * is one step, and StateManager.WaitFor, GoToState, GoToInteraction and RepeatInteraction decide
 * what runs next. The hotspot Pressed handler records the 1-based clip number in _lastClipClicked
 * and marks it in _clipPlayed. Later states read both fields to pick assets and to decide whether
 * to return to state 2 or move to state 4.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.WordVideos
{
    using Event = Imagine.Interface.Event;

    /// <summary>
    /// A learning activity that highlights vocabulary in the context of short video clips.  
    /// </summary>
    [ActivitySequenceName("IntroductionToVocabulary")]
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Public)]
    [ProductFeature(Product.StandaloneLesson)]
    public class WordVideos : Activity
    {
        // Image constants that are independent of layout data
        private const int CUE_SCREEN_ZINDEX = 31;
        /// <summary>
        /// Both cue layers sit above the clip still (20) and the clip video (21), so the cue screen
        /// covers the playback view.
        /// </summary>
        private const int CUE_ZINDEX = 32;

        // Visual assets
        private IGraphic _background1;
        private IGraphic _background2;
        private IGraphic _cueBackground;
        private IRectangleSprite _blackBackground;
        private IGraphic _clipStill;
        private List<IGraphic> _clipFrameList;
        private List<IGraphic> _clipSmallStillList;

        // Media assets
        private IVideo _introAnimation;
        private IVideo _clip;
        private IVideo _replay;
        private IAnimation _cue;
        private IText _text;

        // Audio assets
        private IAudio _introAudio;
        private IAudio _ITV_5;
        private IAudio _ITV_6;
        private IAudio _ITV_7;
        private IAudio _ITV_8;
        private IAudio _ITV_9;
        private IAudio _letsGo;
        private IAudio _wordTest;
        private IAudio _wordTestTranslation;
        private IAudio _contextSentence;
        private IAudio _contextSentenceTranslation;
        private IAudio _reward;

        /// <summary>
        /// Counts passes through interaction 1 of state 2, so only the first pass uses the
        /// first-run instructions.
        /// </summary>
        private int _timesThroughState2;
        /// <summary>
        /// Holds one flag per hotspot, indexed by hotspot number minus 1, filled with false in
        /// state 1 interaction 3.
        /// </summary>
        private List<bool> _clipPlayed;

        /// <summary>
        /// Holds the 1-based hotspot currently reviewed in the reward loop, stepping from 1 to
        /// NumHotspots.
        /// </summary>
        private int _finalWordsLearnedCounter;

        /// <summary>
        /// Holds the 1-based hotspot number read from the pressed still's media name, for example 3
        /// for "ClipStill3".
        /// </summary>
        private int _lastClipClicked;

        private readonly WordVideosDataProvider _dynamicDataProvider;

        private WordVideosLayoutData _layoutData;
        private WordVideosData[] _wordData;

        #region Properties for testing

        /// <summary>
        /// Protected read-only accessors let a derived test class inspect private state without
        /// changing it.
        /// </summary>
        protected IGraphic test_clipStill
        {
            get { return _clipStill; }
        }

        protected List<IGraphic> test_clipSmallHighlightList
        {
            get { return _clipSmallStillList; }
        }

        protected IText test_text
        {
            get { return _text; }
        }

        protected WordVideosData[] test_wordsList
        {
            get { return _wordData; }
        }

        protected Color test_textHighlightColor
        {
            get { return _layoutData.TextHighlightColor; }
        }

        protected WordVideosDataProvider test_dynamicDataProvider
        {
            get { return _dynamicDataProvider; }
        }

        protected int test_lastClipClicked
        {
            get { return _lastClipClicked; }
        }

        #endregion

        public WordVideos(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Wraps the base class's DynamicDataProvider so every data lookup in this activity
            // goes through one activity-specific provider.
            _dynamicDataProvider = new WordVideosDataProvider(DynamicDataProvider);
        }

        protected override void Init()
        {
            // The layout depends on both the data set and the vocabulary type derived from the
            // data set number, so one activity class covers noun, verb and preposition sets.
            _layoutData = _dynamicDataProvider.GetLayoutData(DataSet, GetVocabType());
            _wordData = _dynamicDataProvider.GetWordsForDataSet(DataSet);
        }

        

        /// <summary>
        /// Introduction state
        /// Loads and plays the introduction (which may or may not contain audio in addition to video).
        /// It also prepares for the next state by loading the video frame looks and locations.
        /// </summary>
        [State(1)]
        public void Introduction()
        {
            
            switch (StateManager.Interaction)
            {
                case 0:
                    // Which intro asset gets loaded depends on the data set, and the same
                    // HasIntroAnimation test is repeated in interactions 1 and 3 to choose the
                    // matching branch.
                    _background1 = InitializeGraphic("Background");
                    
                    if(_dynamicDataProvider.HasIntroAnimation(DataSet))
                    {
                        _introAnimation = InitializeVideo("IntroAnimation");
                        
                    }
                    else
                    {
                        _introAudio = InitializeAudio("IntroAudio", AudioType.VO, AudioRequirement.Compulsory);
                    }

                    

                    // Input stays off until state 2 enables it, so nothing can be pressed before
                    // the hotspots are laid out.
                    DisableUserInput();
                    break;

                case 1:
                    if(_dynamicDataProvider.HasIntroAnimation(DataSet))
                    {
                        _introAnimation.Location = new Point(0, 0);

                        StateManager.WaitFor(_introAnimation.Play());
                    }

                    break;
                case 2:
                    // The 800 by 600 black rectangle matches the stage size used elsewhere (the
                    // text is centred on 800 and the cue on 400,300), and it is shown by
                    // State2TearDown to cover the screen during playback.
                    _blackBackground = InitializeRectangleSprite();
                    _blackBackground.SetColor(Colors.Black);
                    _blackBackground.Width = 800;
                    _blackBackground.Height = 600;

                    _clipFrameList = new List<IGraphic>();
                    _clipSmallStillList = new List<IGraphic>();

                    // This loop counts from 1 because the still names are 1-based ("ClipStill1" to
                    // "ClipStillN"), and the Pressed handler reads that number back.
                    for (var i = 1; i <= _layoutData.NumHotspots; i++)
                    {
                        var clipSmallFrame = InitializeGraphic("ClipSmallFrame");
                        // A single highlight sprite is assigned to both the frame and its still,
                        // so highlighting either lights the same graphic.
                        var clipSmallHighlight = InitializeGraphic("ClipSmallHighlight", clipSmallFrame);
                        clipSmallFrame.HighlightSprite = clipSmallHighlight;
                        _clipFrameList.Add(clipSmallFrame);

                        var clipSmallStill = InitializeGraphic("ClipStill" + i, clipSmallFrame);
                        clipSmallStill.HighlightSprite = clipSmallHighlight;
                        _clipSmallStillList.Add(clipSmallStill);
                    }

                    break;
                case 3:
                    if(!_dynamicDataProvider.HasIntroAnimation(DataSet))
                    {
                        // When there is no animation, the intro audio plays here instead, and the
                        // layout work below still runs in this same step after the wait is
                        // registered.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_introAudio));
                    }
                    else
                    {
                        // The animation already finished in interaction 1, so it is released here.
                        _introAnimation.Dispose();
                    }
                    
                    _background1.Location = new Point(0, 0);
                    _clipPlayed = new List<bool>();
                    
                    // This loop is 0-based and positions the graphics created 1-based in
                    // interaction 2, so list index i holds "ClipStill" + (i + 1).
                    for (var i = 0; i < _layoutData.NumHotspots; i++)
                    {
                        _clipFrameList[i].Resize(_layoutData.ClipFrameWidth, _layoutData.ClipFrameHeight);
                        _clipFrameList[i].Location = _layoutData.ClipFrameLocs[i];

                        _clipFrameList[i].HighlightSprite.Resize(_layoutData.ClipFrameHiWidth, _layoutData.ClipFrameHiHeight);
                        _clipFrameList[i].HighlightSprite.RegPoint = _layoutData.ClipFrameHighlightOffset;
                        _clipFrameList[i].HighlightSprite.Location = new Point(0, 0);

                        _clipSmallStillList[i].Resize(_layoutData.ClipSmallWidth, _layoutData.ClipSmallHeight);
                        _clipSmallStillList[i].Location = _layoutData.ClipOffset;

                        // This effect is what Gray applies, and the Pressed handler and the reward
                        // review use Gray to mark a still.
                        _clipSmallStillList[i].GrayEffect = new BrightnessContrastEffect{Brightness = 0.08f, Contrast = 0.12f};
                        _clipPlayed.Add(false);


                        _clipSmallStillList[i].Pressed += (s, e) =>
                            {
                                var sprite = (IGraphic) s;
                                // "ClipStill" is nine characters long, so the character at index 9
                                // is the hotspot digit, for example "ClipStill4" gives 4. Only one
                                // character is read, so this parsing covers hotspots 1 to 9.
                                _lastClipClicked = Convert.ToInt32(sprite.MediaName.Substring(9,1));

                                // Mark the hotspot as having been played
                                _clipPlayed[_lastClipClicked - 1] = true;

                                // Disable and gray the current hotspot
                                sprite.Disable();
                                // A played hotspot stays disabled, and state 2 re-enables only the
                                // stills whose _clipPlayed flag is still false.
                                sprite.Gray();

                                // Leaves the idle loop of state 2 directly from the click, by
                                // moving to state 3.
                                State2TearDown();
                            };
                    }
                    break;

                case 4:
                    StateManager.GoToState(2);
                    break;
            }
        }
        
        /// <summary>
        /// Experiment view state
        /// Allows the student to click on an un-played hotspot and watch the video clip.
        /// </summary>
        [State(2)]
        public void ChooseVid()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The null checks load each prompt and attach its handlers only on the first
                    // entry, because this state is re-entered after every clip and repeated
                    // attaching would stack the handlers.
                    if (_ITV_5 == null)
                    {
                        _ITV_5 = InitializeAudio("ITV_5", AudioType.VO, AudioRequirement.Compulsory);

                        // highlight accompanies this audio
                        _ITV_5.Started += _ITV_5_Started;
                        _ITV_5.Stopped += _ITV_5_Stopped;
                    }

                    if (_ITV_6 == null)
                    {
                        _ITV_6 = InitializeAudio("ITV_6", AudioType.VO, AudioRequirement.Compulsory);

                        // highlight accompanies this audio
                        _ITV_6.Started += _ITV_6_Started;
                        _ITV_6.Stopped += _ITV_6_Stopped;
                    }

                    if (_ITV_7 == null)
                    {
                        _ITV_7 = InitializeAudio("ITV_7", AudioType.VO, AudioRequirement.Compulsory);

                        // highlight accompanies this audio
                        _ITV_7.Started += _ITV_7_Started;
                        _ITV_7.Stopped += _ITV_7_Stopped;
                    }

                    break;

                case 1:
                    // Only unplayed hotspots are re-enabled, so each clip can be chosen once per
                    // run.
                    for (var i = 0; i < _layoutData.NumHotspots; i++)
                    {
                        if (!_clipPlayed[i])
                        {
                            _clipSmallStillList[i].Enable();
                        }
                    }

                    _timesThroughState2++;

                    // First time we come through here, only use ITV_5 first time activity is run
                    if (_timesThroughState2 == 1)
                    {
                        // On the first pass no prompt is played here; the last-instruction prompt
                        // is set to ITV_5 on a learner's first ever run and to ITV_6 otherwise.
                        // Later passes play ITV_7 directly.
                        if (IsFirstTimeEver)
                        {
                            AudioManager.SetLastInstruction(_ITV_5);
                        }
                        else
                        {
                            AudioManager.SetLastInstruction(_ITV_6);
                        }
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ITV_7));
                    }

                    break;

                        // Authorize user input for access to the Nav Bar and hotspots
                case 2:
                    // Interaction 3 then repeats until a Pressed handler moves to state 3.
                    EnableUserInput(15000);
                    break;

                case 3:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Video playback state
        /// This is where the main playback of the clip and the other assets used during video playback are loaded and 
        /// unloaded.  This state also plays the word test audio and (optionally) the context sentence along with any 
        /// needed context sentence highlighting.
        /// </summary>
        [State(3)]
        public void PlayVid()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _background2 = InitializeGraphic("Background2");
                    // The full-size still carries the same number as the pressed hotspot, and it
                    // stays behind the clip video during playback.
                    _clipStill = InitializeGraphic("ClipStill" + _lastClipClicked);

                    break;

                case 1:
                    _background2.Location = new Point(0, 0);
                    _clipStill.Resize(_layoutData.ClipWidth, _layoutData.ClipHeight);
                    _clipStill.Location = _layoutData.ClipLoc;
                    _clipStill.ZIndex = 20;

                    _clip = InitializeVideo("Clip" + _lastClipClicked);
                    // The clip is drawn at 21, above the still at 20, so the still shows only when
                    // the video is hidden.
                    _clip.ZIndex = 21;

                    // Word and sentence stuff

                    _text = InitializeText();

                    _text.TextAlignment = TextAlignment.Center;
                    _text.VerticalContentAlignment = VerticalContentAlignment.Middle;
                    // The word list is 0-based while hotspot numbers are 1-based, hence the minus
                    // 1.
                    _text.SetText(_wordData[_lastClipClicked - 1].Word);
                    _text.Width = 590;
                    _text.Height = (_layoutData.TextMaxY - _layoutData.TextMinY);
                    _text.FontSize = _layoutData.WordFontSize;
                    _text.SetColor(_layoutData.TextColor.R, _layoutData.TextColor.G, _layoutData.TextColor.B, 255);
                    _text.SetHighlightColor(_layoutData.TextHighlightColor.R, _layoutData.TextHighlightColor.G, _layoutData.TextHighlightColor.B);
                    // The 590-wide box is centred on the 800-wide stage, so x = (800 - 590) / 2 =
                    // 105, and its top sits at TextMinY.
                    _text.Location = new Point((800 - _text.Width)/2, _layoutData.TextMinY);
                    _text.Visible = true;
                    break;

                case 2:
                    _wordTest = InitializeAudio("Word" + _lastClipClicked, AudioType.VO, AudioRequirement.Compulsory);
                    _contextSentence = InitializeAudio("Sentence" + _lastClipClicked, AudioType.VO, AudioRequirement.Compulsory);

                    // Word translations are played in all cases, excepting prepositions where the sentence is translated instead to ensure context.
                    // Note: If the translation is already the 1L, we don't play a translation.
                    if (Student.L1 != Language.English)
                    {
                        if (_layoutData.VocabTypeNum != VocabType.Prep)
                        {
                            _wordTestTranslation = InitializeAudio("WordTranslation" + _lastClipClicked, AudioType.Feedback, AudioRequirement.Compulsory);
                        }
                        else
                        {
                            _contextSentenceTranslation = InitializeAudio("SentenceTranslation" + _lastClipClicked, AudioType.Feedback, AudioRequirement.Compulsory);
                        }
                    }

                    _ITV_8 = InitializeAudio("ITV_8", AudioType.VO, AudioRequirement.Compulsory);

                    _clip.Resize(_layoutData.ClipWidth, _layoutData.ClipHeight);
                    _clip.Location = _layoutData.ClipLoc;

                    StateManager.WaitFor(_clip.Play());
                    break;

                case 3:
                    // Hiding and disposing the played clip reveals the still beneath it; a new
                    // video instance is created for the replay in interaction 11.
                    _clip.Visible = false;
                    _clip.Dispose();

                    StateManager.WaitFor(AudioManager.Play(_wordTest));
                    break;

                case 4:
                    // Word translation may not exist
                    if (_layoutData.VocabTypeNum != VocabType.Prep && Student.L1 != Language.English)
                        StateManager.WaitFor(AudioManager.Play(_wordTestTranslation));

                    break;

                case 5:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_ITV_8));
                    break;

                case 7:
                    // The word audio plays a second time after the ITV_8 prompt, followed by a 2.5
                    // second pause.
                    StateManager.WaitFor(AudioManager.Play(_wordTest));
                    break;

                case 8:
                    StateManager.WaitFor(Delay(2500));
                    break;

                case 9:
                    var word = _wordData[_lastClipClicked - 1].Word;
                    // The adjustment lets the highlighted form match the inflected word in the
                    // sentence, for example a plural.
                    word = PrepWordForHighlighting(word);

                    _text.SetText(_wordData[_lastClipClicked - 1].Sentence);

                    // The sentence is sized before IsWrapped is checked, so the alignment decision
                    // uses the sentence font size.
                    _text.FontSize = _layoutData.SentenceFontSize;

                    // Left align when the text wraps
                    if (_text.IsWrapped)
                    {
                        _text.TextAlignment = TextAlignment.Left;
                    }

                    _text.HighlightText(word, 1, true, true);

                    StateManager.WaitFor(AudioManager.Play(_contextSentence));
                    break;

                case 10:
                            // Plays only for a preposition set when the learner's first language
                            // is not English, matching where the sentence translation was loaded
                            // in interaction 2.
                            var isPrepositionInEnglish = _layoutData.VocabTypeNum == VocabType.Prep && Student.L1 != Language.English;

                    if (isPrepositionInEnglish)
                    {
                        StateManager.WaitFor(AudioManager.Play(_contextSentenceTranslation));
                    }

                    break;

                case 11:
                    // Restores the word view (text, centring and font size) that interaction 9
                    // changed, before the replay.
                    _text.SetText(_wordData[_lastClipClicked - 1].Word);
                    _text.TextAlignment = TextAlignment.Center;
                    _text.FontSize = _layoutData.WordFontSize;

                    // Instantiate video for replay of the clip
                    _replay = InitializeVideo("Clip" + _lastClipClicked);
                    break;

                case 12:
                    // During the replay the still is hidden and the replay video is shown;
                    // interaction 13 reverses this.
                    _clipStill.Visible = false;
                    _replay.Location = _layoutData.ClipLoc;
                    _replay.Resize(_layoutData.ClipWidth, _layoutData.ClipHeight);
                    _replay.Visible = true;

                    StateManager.WaitFor(_replay.Play());
                    break;

                case 13:
                    _clipStill.Visible = true;
                    _replay.Visible = false;

                    StateManager.WaitFor(AudioManager.Play(_wordTest));
                    break;

                case 14:
                    var cueList = _dynamicDataProvider.GetCueList(DataSet);

                    // A true entry for this clip sends play through state 5, whose last step does
                    // the same teardown. Without a cue list or a true entry, play continues to
                    // interaction 15.
                    if (cueList != null && cueList[_lastClipClicked - 1])
                    {
                        StateManager.GoToState(5);
                        break;
                    }
                    break;
                case 15:
                    EndOfWordTearDown();
                    break;
            }
        }

        /// <summary>
        /// Reward state
        /// Once every clip has been viewed, a reward sound is played to boost self confidence in the students 
        /// ability to succeed at the activity, followed by a review of each word.
        /// </summary>
        [State(4)]
        public void Reward()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Adding 1 makes the asset names start at "Reward_1".
                    var randomReward = RandomFactory.Next(7) + 1;

                    _reward = InitializeAudio("Reward_" + randomReward, AudioType.VO, AudioRequirement.Compulsory);

                    _ITV_9 = InitializeAudio("ITV_9", AudioType.VO, AudioRequirement.Compulsory);

                    _letsGo = InitializeAudio("LetsGo", AudioType.VO, AudioRequirement.Compulsory);
                    _letsGo.Started += Lets_Go_Started;
                    _letsGo.Stopped += Lets_Go_Stopped;

                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_reward));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_ITV_9));
                    break;

                case 3:
                    // Interactions 3 to 6 form a loop: load the word audio for hotspot n, light
                    // and ungray still n while it plays, gray it again, pause 500 ms, then jump
                    // back to 3 until n reaches NumHotspots. With 5 hotspots the loop runs five
                    // times before jumping to 10.
                    _finalWordsLearnedCounter++;

                    _wordTest = InitializeAudio("Word" + _finalWordsLearnedCounter, AudioType.VO, AudioRequirement.Compulsory);
                    break;

                case 4:
                    _clipSmallStillList[_finalWordsLearnedCounter - 1].Ungray();
                    _clipSmallStillList[_finalWordsLearnedCounter - 1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_wordTest));
                    break;

                case 5:
                    _clipSmallStillList[_finalWordsLearnedCounter - 1].Gray();
                    _clipSmallStillList[_finalWordsLearnedCounter - 1].Unhighlight();
                    StateManager.WaitFor(Delay(500));
                    break;

                case 6:
                    if (_finalWordsLearnedCounter < _layoutData.NumHotspots)
                    {
                        // Cases 7 to 9 are never reached, because this step always jumps either to
                        // 3 or to 10.
                        StateManager.GoToInteraction(3);
                    }
                    else
                    {
                        StateManager.GoToInteraction(10);
                    }
                    break;

                case 10:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    EnableUserInput(15000);
                    break;

                case 11:
                    // Playing LetsGo triggers the Started and Stopped handlers, which highlight
                    // and then unhighlight the Let's Go nav button.
                    AudioManager.PlayInstruction(_letsGo);
                    break;

                default:
                    // Holds the activity idle at the end after the closing prompt.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Cue state
        /// This state plays the loaded cue animation, asset set ups, and activity closure.
        /// </summary>
        [State(5)]
        public void CueBooster()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _cueBackground = InitializeGraphic("BoosterScreen");
                    // The cue animation is numbered by the clip just played and is created with
                    // the booster screen as its parent.
                    _cue = InitializeAnimation("Cue" + _lastClipClicked, _cueBackground);
                    break;

                case 1:
                    break;

                case 2:
                    // cue background
                    _cueBackground.Location = new Point(0, -600);
                    _cueBackground.ZIndex = CUE_SCREEN_ZINDEX;

                    var width = _cue.Width;
                    var height = _cue.Height;

                    // resize if larger than 618 or 464
                    if (width > 618 || height > 464)
                    {
                        var w1 = width != 0 ? 618 / width : 1;
                        var h1 = height != 0 ? 464 / height : 1;
                        var ratio = 1.0;

                        if (w1 < h1)
                        {
                            ratio = w1;
                        }
                        else
                        {
                            ratio = h1;
                        }

                        width *= ratio;
                        height *= ratio;

                        _cue.Resize((int)width, (int)height);
                    }


                    // cue
                    _cue.RegPoint = new Point(_cue.Width / 2, _cue.Height / 2);
                    _cue.Location = new Point(400, 300);
                    _cue.ZIndex = CUE_ZINDEX;

                    break;

                case 3:
                    StateManager.WaitFor(_cueBackground.SlideTo(new Point(0, 0), 1500, 0));
                    break;

                case 4:
                    StateManager.WaitFor(_cue.Play());
                    break;

                case 5:
                    StateManager.WaitFor(_cueBackground.SlideTo(new Point(0, -600), 1500, 0));
                    break;

                case 6:
                    _cue.Dispose();
                    _cueBackground.Dispose();
                    break;

                case 7:
                    EndOfWordTearDown();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private VocabType GetVocabType()
        {
            // Data sets below 26 are nouns, 26 to 59 are verbs, and 60 and above are prepositions;
            // for example, 30 gives Verb and 60 gives Prep.
            if (DataSet < 26)
                return VocabType.Noun;

            if (DataSet >= 26 && DataSet < 60)
                return VocabType.Verb;

            return VocabType.Prep;
        }

        private void State2TearDown()
        {
            // Hides the hotspot frames and covers the screen with the black backdrop before
            // playback starts; EndOfWordTearDown reverses both.
            foreach (var clipIcon in _clipFrameList)
            {
                clipIcon.Visible = false;
            }

            _blackBackground.Location = new Point(0, 0);
            _blackBackground.Visible = true;

            StateManager.GoToState(3);
        }

        private void EndOfWordTearDown()
        {
            // The per-word assets are released here, which is why state 3 creates them again for
            // every clip.
            _replay.Dispose();
            _clipStill.Dispose();
            _background2.Dispose();

            _text.Dispose();

            // The cue assets exist only if state 5 ran, so the null-conditional calls allow this
            // method to be reached straight from state 3.
            _cue?.Dispose();
            _cueBackground?.Dispose();

            if (_blackBackground != null) _blackBackground.Visible = false;

            var allPlayed = true;
            // A clip is unplayed when its flag is still false; if any clip is unplayed play
            // returns to the hotspot choice, otherwise it moves to the reward review.
            foreach (var played in _clipPlayed)
            {
                if (!played)
                {
                    allPlayed = false;
                }
            }

            foreach (var clipIcon in _clipFrameList)
            {
                clipIcon.Visible = true;
            }

            foreach (var clipIcon in _clipSmallStillList)
            {
                clipIcon.Visible = true;
            }

            if (allPlayed)
            {
                StateManager.GoToState(4);
            }
            else
            {
                StateManager.GoToState(2);
            }
        }

        /// <summary>
        /// This method takes a root word and pluralizes/conjugates it based on a few conditions being met.
        /// </summary>
        /// <param name="word">The word to pluralize/conjugate.</param>
        /// <returns>The word string (possibly modified if pertinant).</returns>
        private string PrepWordForHighlighting(string word)
        {
            // Trimming first means the suffix attaches directly to the word, with no trailing
            // space between them.
            word = word.Trim();

            // A fixed table of data set and clip pairs needs a suffix in the sentence. For
            // example, data set 4 with clip 5 gives word + "s", and data set 55 with clip 1 gives
            // word + "d". Every other pair returns the trimmed word unchanged.
            switch (DataSet)
            {
                case 4:
                    if (_lastClipClicked == 1 || _lastClipClicked == 5)
                        word = word + "s";
                    break;

                case 13:
                    if (_lastClipClicked == 1)
                        word = word + "s";
                    break;

                case 14:
                    if (_lastClipClicked == 2)
                        word = word + "s";
                    break;

                case 18:
                    if (_lastClipClicked == 5)
                        word = word + "s";
                    break;

                case 20:
                    if (_lastClipClicked == 2 || _lastClipClicked == 5)
                        word = word + "s";
                    break;

                case 24:
                    if (_lastClipClicked == 2)
                        word = word + "s";
                    break;

                case 55:
                    if (_lastClipClicked == 1)
                        word = word + "d";
                    break;
            }

            return word;
        }

        private void Lets_Go_Started(object sender, AudioEventArgs e)
        {
            NavBar.Highlight(NavBarButton.LetsGo);
        }

        private void Lets_Go_Stopped(object sender, AudioEventArgs e)
        {
            NavBar.Unhighlight(NavBarButton.LetsGo);
        }

        private void _ITV_5_Started(object sender, AudioEventArgs e)
        {
            // Lights every hotspot while the first-run prompt plays; the Stopped handler clears
            // them all again.
            foreach (var smallStillCue in _clipSmallStillList)
            {
                smallStillCue.Highlight();
            }
        }

        private void _ITV_5_Stopped(object sender, AudioEventArgs e)
        {
            foreach (var smallStillCue in _clipSmallStillList)
            {
                smallStillCue.Unhighlight();
            }
        }

        private void _ITV_6_Started(object sender, AudioEventArgs e)
        {
            foreach (var smallStillCue in _clipSmallStillList)
            {
                smallStillCue.Highlight();
            }
        }

        private void _ITV_6_Stopped(object sender, AudioEventArgs e)
        {
            foreach (var smallStillCue in _clipSmallStillList)
            {
                smallStillCue.Unhighlight();
            }
        }

        private void _ITV_7_Started(object sender, AudioEventArgs e)
        {
            // Lights only the hotspots not yet played, so the repeat prompt points at the
            // remaining choices.
            for (var index = 0; index < _layoutData.NumHotspots; ++index)
            {
                if (!_clipPlayed[index])
                {
                    _clipSmallStillList[index].Highlight();
                }
            }
        }

        private void _ITV_7_Stopped(object sender, AudioEventArgs e)
        {
            // Unhighlights every still, which also covers those that were never lit.
            foreach (var smallStillCue in _clipSmallStillList)
            {
                smallStillCue.Unhighlight();
            }
        }
    }
}
