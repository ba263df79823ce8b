/*
 * Runs a video-and-phrase activity as four states that StateManager steps through one interaction
 * at a time. Initial plays a music video, shows the dataset still and plays every phrase's
 * LangAudio in order. Intro plays the dataset video and shows the first phrase's still. Phrases
 * runs once per phrase, playing its audio and video and preloading the next still and video. Final
 * replays the dataset video, an optional IntroReplay and the let's-go prompt. State changes happen
 * only in Pressed handlers on the stills, which also advance the shared _currentPhrase counter.
 */
using System;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RockNTalk
{
    [ProductFeature(Product.Ignore)]
    [ActivityVisibility]
    public class RockNTalk : Activity
    {
        #region State Consts
        /// <summary>
        /// State ids used by the State attributes and by GoToState; the flow is Initial, then
        /// Intro, then Phrases (re-entered once per phrase), then Final.
        /// </summary>
        protected const int Initial = 1;
        protected const int Intro = 2;
        protected const int Phrases = 3;
        protected const int Final = 4;
        #endregion

        /// <summary>
        /// Every displayed video and still is fitted to this 755 by 423 frame by RelocateSprite.
        /// </summary>
        private const int PhraseMaxWidth = 755;
        private const int PhraseMaxHeight = 423;

        /// <summary>
        /// Screen point on which RelocateSprite centres each sprite.
        /// </summary>
        private static readonly Point PhraseLocation = new Point(400, 259);

        private IGraphic _background;
        private IGraphic _highlightBackground;
        /// <summary>
        /// Holds RNT_1 to RNT_7, with index i loading RNT_(i+1); the audio event handlers match by
        /// name, so index 1 is RNT_2, the clip that drives the background highlight.
        /// </summary>
        private readonly IAudio[] _instructionalAudios = new IAudio[7];
        private IGraphic _introVideoStill;
        private IGraphic _phraseVidStill;
        private IGraphic _convoVidStill;

        /// <summary>
        /// Index into _rockData.PhraseDatas for the Phrases state; only the Pressed handler in
        /// Phrases advances it, and only while a further phrase exists, so it stays within 0 to
        /// Count-1.
        /// </summary>
        private int _currentPhrase;
        private readonly RockNTalkData _rockData;

        private IVideo _musicVideo;
        private IVideo _introVideo;
        private IVideo _phraseVideo;

        /// <summary>
        /// LangAudio of the current phrase, loaded in Phrases interaction 0 and played in
        /// interaction 1.
        /// </summary>
        private IAudio _audioToPlay;
        private AudioSequence _phraseSequence;

        private IVideo _replayVideo;
        private IAudio _letsGo;

        /// <summary>
        /// Protected read access to the three stills for derived activities.
        /// </summary>
        protected IGraphic IntroVideoStill { get { return _introVideoStill; } }
        protected IGraphic PhaseVidStill { get { return _phraseVidStill; } }
        protected IGraphic ConvoVidStill { get { return _convoVidStill; } }

        public RockNTalk(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Dataset data is read once for the activity's DataSet, so every state works from the
            // same phrase list.
            _rockData = new RockNTalkDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        [State(Initial)]
        public void InitialState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Loads the music video, both backgrounds and all seven instruction audios
                        // before any of them is shown or played.
                        _musicVideo = InitializeVideo(GetMusicVideoName());
                        _background = InitializeGraphic("RNT_background");
                        _highlightBackground = InitializeGraphic("RNT_background_hi");

                        for (var i = 0; i < _instructionalAudios.Length; i++)
                            _instructionalAudios[i] = InitializeAudio("RNT_" + (i + 1));
                        break;
                    }
                case 1:
                    {
                        // Pairs the highlight graphic with the background; the press handlers and
                        // the RNT_2 audio events later call Highlight and Unhighlight on the
                        // background.
                        _background.HighlightSprite = _highlightBackground;
                        _musicVideo.Width = PhraseMaxWidth;
                        _musicVideo.Height = PhraseMaxHeight;
                        RelocateSprite(_musicVideo);
                        StateManager.WaitFor(_musicVideo.Play());
                        break;
                    }
                case 2:
                    {
                        // The music video is disposed and nulled once its play has been waited
                        // for, before the intro media is loaded.
                        if (_musicVideo != null)
                        {
                            _musicVideo.Dispose();
                            _musicVideo = null;
                        }

                        _background.Location = Point.Origin;
                        _introVideo = InitializeVideo(_rockData.Video);
                        _introVideoStill = InitializeGraphic(_rockData.StillShot);
                        // The highlight graphic gets its own offset, because the background was
                        // just moved to the origin.
                        _background.HighlightSprite.Location = new Point(-4, 23);
                        break;
                    }
                case 3:
                    {
                        RelocateSprite(_introVideoStill);
                        StateManager.WaitFor(AudioManager.Play(_instructionalAudios[0]));
                        break;
                    }
                case 4:
                    {
                        // Loads each phrase's LangAudio as shared audio and chains the clips in
                        // PhraseDatas order; with three phrases the sequence holds three clips,
                        // played back to back in interaction 5.
                        _phraseSequence = new AudioSequence(_rockData.PhraseDatas
                                                                   .Select(phrase => InitializeAudio(phrase.LangAudio, AudioType.Shared))
                                                                   .ToArray());
                        break;
                    }
                case 5:
                    {
                        StateManager.WaitFor(AudioManager.Play(_phraseSequence));
                        break;
                    }
                case 6:
                    {
                        // RNT_2 is the press prompt; its start and stop events highlight and
                        // unhighlight the background.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudios[1]));

                        // While the intro still is held down the background is highlighted; a
                        // completed press moves to Intro and disables the still.
                        _introVideoStill.PressBegan += (s, e) => _background.Highlight();

                        _introVideoStill.PressEnded += (s, e) => _background.Unhighlight();

                        _introVideoStill.Pressed += (s, e) => {
                            StateManager.GoToState(Intro);
                            _introVideoStill.Disable();
                        };
                        _introVideoStill.Enable();
                        break;
                    }
                case 7:
                    {
                        // Input is enabled only after the handlers are attached and the still is
                        // enabled; later interactions fall to the default and repeat.
                        EnableUserInput();
                        break;
                    }
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Intro)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Input stays disabled through the intro video and the prompts, and is
                        // re-enabled at interaction 4 once the phrase still is wired.
                        DisableUserInput(true);
                        // The intro still is moved off screen, not disposed: Phrases reuses this
                        // object as the last phrase's still and Final disposes it.
                        _introVideoStill.Location = SpriteConstants.OffscreenLocation;
                        RelocateSprite(_introVideo);
                        StateManager.WaitFor(_introVideo.Play());
                        break;
                    }
                case 1:
                    {
                        if (_introVideo != null)
                        {
                            _introVideo.Dispose();
                            _introVideo = null;
                        }

                        // PhraseDatas needs at least one entry, since index _currentPhrase (0
                        // here) is read without a check.
                        _phraseVidStill = InitializeGraphic(_rockData.PhraseDatas[_currentPhrase].PhraseStillShot);
                        break;
                    }
                case 2:
                    {
                        RelocateSprite(_phraseVidStill);
                        StateManager.WaitFor(AudioManager.Play(_instructionalAudios[2]));

                        // The first phrase video is loaded while the prompt plays; it is played
                        // later, in Phrases interaction 3.
                        _phraseVideo = InitializeVideo(_rockData.PhraseDatas[_currentPhrase].PhraseVideo);
                        break;
                    }
                case 3:
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructionalAudios[1]));

                        // Same press wiring as the intro still, but a completed press enters
                        // Phrases for phrase _currentPhrase.
                        _phraseVidStill.PressBegan += (s, e) => _background.Highlight();

                        _phraseVidStill.PressEnded += (s, e) => _background.Unhighlight();

                        _phraseVidStill.Pressed += (s, e) =>
                        {
                            StateManager.GoToState(Phrases);
                            _phraseVidStill.Disable();
                        };
                        _phraseVidStill.Enable();
                        break;
                    }
                case 4:
                    {
                        EnableUserInput();
                        break;
                    }
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(Phrases)]
        public void PhrasesState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Each pass through Phrases handles the phrase at _currentPhrase; the
                        // press at the end either re-enters this state with the counter advanced
                        // or moves to Final.
                        DisableUserInput(true);

                        // The handlers increment _currentPhrase only while a next phrase exists,
                        // so on entry this test holds and the convo still for the current phrase
                        // is loaded.
                        if (_currentPhrase < _rockData.PhraseDatas.Count)
                            _convoVidStill = InitializeGraphic(_rockData.PhraseDatas[_currentPhrase].PhraseStillShot);
                        else
                            _introVideoStill = InitializeGraphic(_rockData.StillShot);

                        // The current phrase's LangAudio is loaded as shared audio, like the clips
                        // in the Initial sequence.
                        _audioToPlay = InitializeAudio(_rockData.PhraseDatas[_currentPhrase].LangAudio, AudioType.Shared);

                        break;
                    }
                case 1:
                    {
                        // The convo still takes the frame, and the previous phrase still, which
                        // was pressed to get here, is moved off screen.
                        if (_currentPhrase < _rockData.PhraseDatas.Count) { 
                            RelocateSprite(_convoVidStill);
                        _phraseVidStill.Location = SpriteConstants.OffscreenLocation;
                    }
                        else
                            RelocateSprite(_introVideo);

                        StateManager.WaitFor(AudioManager.Play(_audioToPlay));

                        break;
                    }
                case 2:
                    {
                        // The convo still covers the frame only while the phrase audio plays; the
                        // phrase video now takes the frame and is stopped, and the still is
                        // disposed and nulled.
                        if (_convoVidStill != null)
                        {
                            RelocateSprite(_phraseVideo);

                            _phraseVideo.Stop();
                            _convoVidStill.Dispose();
                            _convoVidStill = null;
                        }

                        // The RNT_4 prompt is skipped when the student's L1 is Catalan, and the
                        // phrase video then follows without it.
                        if(Student.L1 != Language.Catalan)
                            StateManager.WaitFor(AudioManager.Play(_instructionalAudios[3]));

                        break;
                    }
                case 3:
                    {
                        // Plays the phrase video for _currentPhrase, loaded earlier in Intro or in
                        // the previous pass.
                        StateManager.WaitFor(_phraseVideo.Play());
                        break;
                    }
                case 4:
                    {
                        // Example with three phrases: at _currentPhrase 0 or 1 the next phrase's
                        // still is loaded; at 2 there is no phrase 3, so the intro still loaded in
                        // Initial is reused as the button that leads to Final.
                        if (_currentPhrase + 1 < _rockData.PhraseDatas.Count)
                            _phraseVidStill = InitializeGraphic(_rockData.PhraseDatas[_currentPhrase + 1].PhraseStillShot);
                        else
                            _phraseVidStill = _introVideoStill;

                        break;
                    }
                case 5:
                    {
                        // The played video is released before the next one is preloaded; after the
                        // last phrase _phraseVideo stays null, and Final's null check then has
                        // nothing to dispose.
                        if (_phraseVideo != null)
                        {
                            _phraseVideo.Dispose();
                            _phraseVideo = null;
                        }

                        if (_currentPhrase + 1 < _rockData.PhraseDatas.Count)
                            _phraseVideo = InitializeVideo(_rockData.PhraseDatas[_currentPhrase + 1].PhraseVideo);

                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudios[1]));
                        // Handlers are attached to whichever still was chosen in interaction 4.
                        RelocateSprite(_phraseVidStill);

                        _phraseVidStill.PressBegan += (s, e) => _background.Highlight();

                        _phraseVidStill.PressEnded += (s, e) => _background.Unhighlight();

                        // A press advances _currentPhrase and re-enters Phrases when a next phrase
                        // exists, or else moves to Final; with three phrases, presses at 0 and 1
                        // advance to 1 and 2, and the press at 2 goes to Final.
                        _phraseVidStill.Pressed += (s, e) =>
                        {
                            if (_currentPhrase + 1 < _rockData.PhraseDatas.Count)
                            {
                                _currentPhrase++;
                                StateManager.GoToState(Phrases);
                            }
                            else
                            {
                                StateManager.GoToState(Final);
                            }
                            _phraseVidStill.Disable();
                        };
                        _phraseVidStill.Enable();
                        break;
                    }
                case 6:
                    {
                        EnableUserInput();
                        break;
                    }
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(Final)]
        public void FinalState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Releases the phrase video if one is still held; after the last phrase,
                        // Phrases interaction 5 has already left it null.
                        if (_phraseVideo != null)
                        {
                            _phraseVideo.Dispose();
                            _phraseVideo = null;
                        }

                        DisableUserInput(true);

                        // The dataset's main Video is loaded again for the closing play, because
                        // Intro disposed the earlier instance.
                        _introVideo = InitializeVideo(_rockData.Video);
                        _letsGo = InitializeAudio("letsgo", AudioType.Shared);
                        break;
                    }
                case 1:
                    {
                        RelocateSprite(_introVideo);
                        // The last phrase's still, the one pressed to get here, is moved off
                        // screen while the video plays.
                        _phraseVidStill.Location = SpriteConstants.OffscreenLocation;
                        StateManager.WaitFor(_introVideo.Play());
                        break;
                    }
                case 2:
                    {
                        if (_introVideo != null)
                        {
                            _introVideo.Dispose();
                            _introVideo = null;
                        }

                        if (_convoVidStill != null) { 
                            _convoVidStill.Dispose();
                            _convoVidStill = null;
                        }

                        // With no IntroReplay the replay video stays null, so interactions 3 and 4
                        // do nothing and the flow goes straight to the let's-go prompt.
                        if (_rockData.IntroReplay != null)
                        {
                            // Loads the replay and plays RNT_6 before it; RNT_7 follows the replay
                            // in interaction 4.
                            _replayVideo = InitializeVideo(_rockData.IntroReplay);
                            StateManager.WaitFor(AudioManager.Play(_instructionalAudios[5]));
                        }

                        break;
                    }
                case 3:
                    {
                        if (_replayVideo != null)
                        {
                            RelocateSprite(_replayVideo);
                            StateManager.WaitFor(_replayVideo.Play());
                        }

                        break;
                    }
                case 4:
                    {
                        if (_replayVideo != null)
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudios[6]));

                        break;
                    }
                case 5:
                    {
                        // Disposes the intro still, which after the last phrase is also the object
                        // _phraseVidStill points at.
                        if (_introVideoStill != null)
                        {
                            _introVideoStill.Dispose();
                            _introVideoStill = null;
                        }

                        if (_replayVideo != null)
                        {
                            _replayVideo.Dispose();
                            _replayVideo = null;
                        }

                        // The letsgo clip's start and stop events highlight and unhighlight the
                        // LetsGo navigation button.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                        EnableUserInput();
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        NavBar.LegacyShow(false, false);
                        break;
                    }

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Chooses the music video by DataSet. A DataSet of 1 gives RNT_musicvideo_1. A value not
        /// divisible by 10 gives a short clip numbered DataSet % 4 + 1, so 7 gives
        /// RNT_musicvideo_short_4. A multiple of 10 gives RNT_musicvideo_ with DataSet / 10
        /// appended, so 20 gives RNT_musicvideo_2.
        /// </summary>
        private string GetMusicVideoName()
        {
            if (DataSet == 1)
                return "RNT_musicvideo_" + 1;

            if (DataSet % 10 != 0)
                return "RNT_musicvideo_short_" + (DataSet % 4 + 1);

            return "RNT_musicvideo_" + (DataSet / 10);
        }

        /// <summary>
        /// Fits a sprite into the shared frame: it is resized to 755 by 423, its registration point
        /// is set to the middle (377, 211 after integer division), and that point is placed at 400,
        /// 259.
        /// </summary>
        private static void RelocateSprite(ISprite sprite)
        {
            sprite.Resize(PhraseMaxWidth, PhraseMaxHeight, false, true, false);
            sprite.RegPoint = new Point(PhraseMaxWidth / 2, PhraseMaxHeight / 2);
            sprite.Location = new Point(PhraseLocation.X, PhraseLocation.Y);
        }

        /// <summary>
        /// The background is disposed and nulled before the base LetsGo handling, and the null
        /// check keeps a second call from disposing it twice.
        /// </summary>
        public override void OnLetsGoButton()
        {
            if(_background != null)
            {
                _background.Dispose();
                _background = null;
            }

            base.OnLetsGoButton();
        }

        /// <summary>
        /// Audio events are matched by name: while RNT_2, the press prompt, plays, the background
        /// is highlighted, and while letsgo plays, the LetsGo nav button is highlighted.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if(e.Audio.AudioName == "RNT_2")
                _background.Highlight();
            if (e.Audio.AudioName == "letsgo")
                NavBar.Highlight(NavBarButton.LetsGo);
        }

        /// <summary>
        /// Clears the same highlights that AudioManager_AudioStarted set when RNT_2 or letsgo
        /// stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "RNT_2")
                _background.Unhighlight();
            if (e.Audio.AudioName == "letsgo")
                NavBar.Unhighlight(NavBarButton.LetsGo);
        }
    }
}
