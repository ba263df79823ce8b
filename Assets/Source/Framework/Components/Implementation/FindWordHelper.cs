/*
 * Shows and narrates a full-screen helper card for a target word, optionally with a clue. The
 * constructor starts downloading shared media: a background and four narration prompts. Each
 * DisplayAndReadInfo call disposes the previous entry's media, creates text and audio for the new
 * target and clue, arranges them in one of four layouts and sets a flag. Update waits for both
 * shared and per-entry downloads, then shows the background and plays one sequence built by Read.
 * The background hides again when that sequence stops, and the target and clue audio highlight
 * their text while they play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public class FindWordHelper : ComponentBase, IDownloadable
    {
        private readonly IMediaSet _mediaSet;
        private readonly IGraphicFactory _graphicFactory;
        private readonly IAudioFactory _audioFactory;
        private readonly IAudioManager _audioManager;
        private readonly ITextFactory _textFactory;
        
        private IGraphic _background;
        private IGraphic _clueIcon;
        private IText _target;
        private IText _clue;
        private IAudio _targetAudio;
        private IAudio _targetIntroAudio;
        private IAudio _clueAudio;
        private IAudio _clueIntroAudio;
        private IAudio _clueTargetAudio;
        private IAudio _wordPartAudio;
        private readonly AudioSequence _fullAudio;
        /// <summary>
        /// Shared media waits are added once in the constructor; per-entry waits are cleared and
        /// refilled on every DisplayAndReadInfo call.
        /// </summary>
        private readonly List<DownloadWaitEvent> _componentMediaDownloadWaitEvents;
        private readonly List<DownloadWaitEvent> _entryMediaDownloadWaitEvents;

        private bool _clueIsWordPart;
        /// <summary>
        /// Set at the end of DisplayAndReadInfo and cleared in Update before Read, so each entry is
        /// read once.
        /// </summary>
        private bool _timeToRead;

        public FindWordHelper(GameObjectBase gameObject, IMediaSet mediaSet, IGraphicFactory graphicFactory, IAudioFactory audioFactory, IAudioManager audioManager, ITextFactory textFactory) : base(gameObject)
        {
            _mediaSet = mediaSet;
            _graphicFactory = graphicFactory;
            _audioFactory = audioFactory;
            _audioManager = audioManager;
            _textFactory = textFactory;

            _componentMediaDownloadWaitEvents = new List<DownloadWaitEvent>();
            _entryMediaDownloadWaitEvents = new List<DownloadWaitEvent>();
            _fullAudio = new AudioSequence();
            // Subscribed once here because the same sequence object is reused for every entry.
            _fullAudio.Stopped += FullAudioOnStopped;

            DownloadComponentMedia();
        }

        public void DisplayAndReadInfo(string target, string clue = null, bool clueIsWordPart = false)
        {
            // The previous entry's handlers are removed before its audio and text are disposed, so
            // old audio cannot highlight text that has been disposed.
            CleanupMedia();

            _clueIsWordPart = clueIsWordPart;

            _target = _textFactory.Create(target, _background);
            _targetAudio = _audioFactory.Create(_mediaSet, TargetAudioName(target), AudioType.NarratorVO);
            _targetAudio.Started += TargetAudioOnStarted;
            _targetAudio.Stopped += TargetAudioOnStopped;
            _target.TextAlignment = TextAlignment.Center;
            _entryMediaDownloadWaitEvents.Add(_targetAudio.Download());

            if (clue != null)
            {
                _target.FontSize = 56.0;

                // The clue audio name is built from the trimmed target, not from the clue text;
                // for example, target "Don't" gives "booster_dont_family".
                _clueAudio = _audioFactory.Create(_mediaSet, "booster_" + TrimTarget(target) + "_family", AudioType.NarratorVO);
                _clueAudio.Started += ClueAudioOnStarted;
                _clueAudio.Stopped += ClueAudioOnStopped;
                _entryMediaDownloadWaitEvents.Add(_clueAudio.Download());

                _clue = _textFactory.Create(clue, _background);
                _clue.TextAlignment = TextAlignment.Center;
                _clue.FontSize = 56.0;

                // Three layouts are possible when there is a clue: the clue equals the target, the
                // clue is a word part, or a clue icon is shown beside the clue.
                if (target == clue)
                {
                    _target.Location = new Point(410.0, 225.0);

                    _clue.Width = 300.0;
                    _clue.Height = 200.0;
                    _clue.Location = new Point(410.0, 290.0);

                    // In these two layouts the clue gets its own highlight color; the icon layout
                    // does not set one.
                    _clue.SetHighlightColor(new Color(255, 0, 0, 255));
                }
                else if (clueIsWordPart)
                {
                    _target.Width = 400.0;
                    _target.Height = 300.0;
                    _target.Location = new Point(200.0, 108.0);

                    _clue.Width = 400.0;
                    _clue.Height = 300.0;
                    _clue.Location = new Point(200.0, 192.0);

                    _clue.SetHighlightColor(new Color(255, 0, 0, 255));
                }
                else
                {
                    _target.Width = 300.0;
                    _target.Height = 200.0;
                    _target.Location = new Point(410.0, 225.0);

                    // The icon name is the trimmed target plus "_clue_icon", and its download
                    // joins the per-entry waits so reading waits for it too.
                    _clueIcon = _graphicFactory.Create(_mediaSet, TrimTarget(target) + "_clue_icon", _background);
                    _entryMediaDownloadWaitEvents.Add(_clueIcon.Download());
                    _clueIcon.Location = new Point(125.0, 200.0);

                    _clue.Width = 300.0;
                    _clue.Height = 200.0;
                    _clue.Location = new Point(410.0, 290.0);
                }
            }
            else
            {
                // With no clue, the target fills an 800 by 600 area from the origin, centered
                // horizontally and vertically at a larger size.
                _target.Width = 800.0;
                _target.Height = 600.0;
                _target.Location = Point.Origin;
                _target.FontSize = 72.0;
                _target.VerticalContentAlignment = VerticalContentAlignment.Center;
                _target.TextAlignment = TextAlignment.Center;
            }

            // Update acts on this flag only after both sets of downloads report complete.
            _timeToRead = true;
        }

        private void CleanupMedia()
        {
            _entryMediaDownloadWaitEvents.Clear();

            if (_targetAudio != null)
            {
                _targetAudio.Started -= TargetAudioOnStarted;
                _targetAudio.Stopped -= TargetAudioOnStopped;
                _targetAudio.Dispose();
                _targetAudio = null;
            }

            if (_clueAudio != null)
            {
                _clueAudio.Started -= ClueAudioOnStarted;
                _clueAudio.Stopped -= ClueAudioOnStopped;
                _clueAudio.Dispose();
                _clueAudio = null;
            }

            if (_clueIcon != null)
            {
                _clueIcon.Dispose();
                _clueIcon = null;
            }

            if (_target != null)
            {
                _target.Dispose();
                _target = null;
            }
            if (_clue != null)
            {
                _clue.Dispose();
                _clue = null;
            }
        }

        /// <summary>
        /// Created once per helper. The background also serves as the parent for each entry's text
        /// and icon, and stays hidden until a read starts.
        /// </summary>
        private void DownloadComponentMedia()
        {
            _background = _graphicFactory.Create(_mediaSet, "Booster_screen");
            _background.Location = Point.Origin;
            _background.Visible = false;
            _componentMediaDownloadWaitEvents.Add(_background.Download());

            _targetIntroAudio = _audioFactory.Create(_mediaSet, "DBS_1_booster", AudioType.NarratorVO);
            _componentMediaDownloadWaitEvents.Add(_targetIntroAudio.Download());

            _clueIntroAudio = _audioFactory.Create(_mediaSet, "DBS_2_booster", AudioType.NarratorVO);
            _componentMediaDownloadWaitEvents.Add(_clueIntroAudio.Download());

            _clueTargetAudio = _audioFactory.Create(_mediaSet, "DBS_7_booster", AudioType.NarratorVO);
            _componentMediaDownloadWaitEvents.Add(_clueTargetAudio.Download());

            _wordPartAudio = _audioFactory.Create(_mediaSet, "DBS_8_booster", AudioType.NarratorVO);
            _componentMediaDownloadWaitEvents.Add(_wordPartAudio.Download());
        }

        /// <summary>
        /// Covers only the shared media; per-entry media is checked separately in Update, so the
        /// event from Download can finish before an entry's media is ready.
        /// </summary>
        public bool IsDownloaded
        {
            get { return _componentMediaDownloadWaitEvents.All(waitEvent => waitEvent.IsDownloaded); }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        protected override void Update()
        {
            if (_timeToRead && IsDownloaded)
            {
                if (_entryMediaDownloadWaitEvents.All(waitEvent => waitEvent.IsDownloaded))
                {
                    _background.Visible = true;
                    _timeToRead = false;

                    Read();
                }
            }
        }

        private void Read()
        {
            // The sequence is rebuilt on each read: intro, target, then, if there is a clue, one
            // of three prompts followed by the clue audio.
            _fullAudio.Audios.Clear();

            _fullAudio.Audios.Add(_targetIntroAudio);
            _fullAudio.Audios.Add(_targetAudio);

            if (_clue != null)
            {
                // Compares the displayed texts, matching the target equals clue choice made in
                // DisplayAndReadInfo.
                if (_target.GetText() == _clue.GetText())
                {
                    _fullAudio.Audios.Add(_clueTargetAudio);
                }
                else if (_clueIsWordPart)
                {
                    _fullAudio.Audios.Add(_wordPartAudio);
                }
                else
                {
                    _fullAudio.Audios.Add(_clueIntroAudio);
                }
                
                _fullAudio.Audios.Add(_clueAudio);
            }

            _audioManager.Play(_fullAudio);
        }

        private string TrimTarget(string target)
        {
	        // Strips spaces, apostrophes and double quotes, then lowercases. The ToLower runs
	        // before the ñ replacement, so an uppercase Ñ is lowered first and then becomes n.
	        // Commas are kept, so "Lights, Camera, and Action" becomes "lights,camera,andaction",
	        // which the special case then maps.
	        target = Regex.Replace(target, @"[ '\""]", string.Empty).ToLower();
	        target = Regex.Replace(target, @"ñ", @"n").ToLower();

	        if (target == "lights,camera,andaction")
		        target = "lightscameraandaction";
	        else if (target == "an-tiem")
		        target = "an_tiem";

	        return target;
        }

        private string TargetAudioName(string target)
        {
	        var audioName = "booster_";

	        // A lone punctuation mark is given a spoken name, so "?" gives "booster_questionmark".
	        // Otherwise the trimmed word is used, so "Dog" gives "booster_dog". Trimming an
	        // apostrophe or quote alone would leave nothing.
	        if (target.Length == 1 && char.IsPunctuation(target[0]))
	        {
		        switch (target)
		        {
			        case "?":
				        audioName += "questionmark";
				        break;
			        case "!":
				        audioName += "exclamationmark";
				        break;
			        case "\"":
				        audioName += "quotationmarks";
				        break;
			        case ",":
				        audioName += "comma";
				        break;
			        case "'":
				        audioName += "apostrophe";
				        break;
		        }
	        }
	        else
	        {
		        audioName += TrimTarget(target);
	        }

	        return audioName;
        }

        public IMediaElementLoader MediaElementLoader { get { return null; } }

        private void TargetAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _target.HighlightAllText();
        }

        private void TargetAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _target.UnHighlightAllText();
        }

        private void ClueAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _clue.HighlightAllText();
            // The icon exists only in the icon layout, hence the null check.
            if (_clueIcon != null)
                _clueIcon.Highlight();
        }

        private void ClueAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _clue.UnHighlightAllText();
            if (_clueIcon != null)
                _clueIcon.Unhighlight();
        }

        private void FullAudioOnStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            _background.Visible = false;
        }

        public override void Dispose()
        {
            // Disposes the current entry's media first, then the shared background.
            CleanupMedia();
            _background.Dispose();
        }
    }
}
