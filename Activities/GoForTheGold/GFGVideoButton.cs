/*
 * A word button for a video activity. It wraps a button sprite that holds a play icon and a text
 * label, and sends presses on either through one Pressed event tagged WordButton or PlayButton.
 * Initialize returns the sprite download waits. SetWord fills the label, clears the dimmed state
 * and starts loading the spoken audio. Dim greys and locks the button, and until the next SetWord
 * the cleared _enabled flag makes Highlight and Unhighlight do nothing.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.GoForTheGold
{
	/// <summary>
	/// This is the one used for GFG three screen video activity.
	/// </summary>
	public class GFGVideoButton : IDisposable
	{
		private readonly IMediaSet _mediaSet;
		private readonly IAudioFactory _audioFactory;

		private readonly IButtonSprite _button;
		private readonly IButtonSprite _play;
		private readonly IText _text;

		private EventHandler<GFGVideoButtonArgs> _pressed;
		public event EventHandler<GFGVideoButtonArgs> Pressed
		{
			add { _pressed += value; }
			remove { _pressed -= value; }
		}

		private IAudio _audio;
		public bool IsCorrectAnswer { get; private set; }
		public string Word { get { return _text.GetText(); } }
		public IButtonSprite test_play { get { return _play; } }

		#region Constructor
		public GFGVideoButton(string button, string buttonHighlight, string buttonDim, string playIcon, string playIconHighlight, IMediaSet mediaSet, IButtonFactory buttonFactory, ITextFactory textFactory, IAudioFactory audioFactory)
		{
			_mediaSet = mediaSet;
			_audioFactory = audioFactory;

			_button = buttonFactory.Create(mediaSet, button, buttonHighlight, buttonDim, null);
			// The icon is created with _button as its parent, and its highlight image is reused
			// for the dim state.
			_play = buttonFactory.Create(mediaSet, playIcon, playIconHighlight, playIconHighlight, _button);

			_play.Location = new Point(205, 20);
			_play.Visible = false;

			_text = textFactory.Create("", _button);
			_text.Location = new Point(22, 18);
			_text.FontSize = 23;

			Index = -1; // this is not yet set by the activity

			_button.Pressed += ButtonOnPressed;
			_play.Pressed += PlayOnPressed;
		}

		private void PlayOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Both handlers raise the same event with this button as sender, so subscribers tell
			// the word from the play icon only by FireEvent.
			_pressed.RaiseEvent(this, new GFGVideoButtonArgs(FireEvent.PlayButton));
		}

		private void ButtonOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			_pressed.RaiseEvent(this, new GFGVideoButtonArgs(FireEvent.WordButton));
		}
		#endregion

		#region Public Methods/Properties
		public WaitEvent[] Initialize()
		{
			return new[] { _button.Download(), _play.Download() };
		}

		public WaitEvent SetWord(string word, bool isAnswer = false)
		{
			IsCorrectAnswer = isAnswer;

			// Re-arms Dim, Highlight and Unhighlight after a previous word left the button dimmed.
			_enabled = true;

			_text.SetColor(Colors.Black);
			// Underscores in the word key are shown as spaces, while the raw key still names the
			// audio below.
			_text.SetText(word.Replace("_", " "));
			// The label's width ends where the play icon starts: with the icon at X 205 and the
			// text at X 22, the centred text gets 183 pixels.
			_text.Width = _play.Location.X - _text.Location.X;
			_text.TextAlignment = TextAlignment.Center;
			_audio = _audioFactory.Create(_mediaSet, word, AudioType.Spoken, AudioRequirement.Optional);
			// The audio is optional, and callers can wait on the returned event before playing
			// IAudio.
			return _audio.Download();
		}
		
		public ISprite ISprite { get { return _button.ButtonNormal; } }
		public Point Location { get { return _button.Location; } set { _button.Location = value; } }
		public int ZIndex { get { return _button.ZIndex; } set { _button.ZIndex = value; } }
		public int Index { get; set; }
		public bool Visible { get { return _button.Visible; } set { _button.Visible = value; } }
		public IAudio IAudio { get { return _audio; } }
		#endregion

		#region Enable/Disable Methods and fields

		private bool _enabled = true;
		private readonly Color _grey = new Color(160, 160, 160);

		/// <summary>
		/// These change only the sprite, not _enabled, so a dimmed button still ignores Highlight
		/// after Enable.
		/// </summary>
		public void Enable() { _button.Enable(); }
		public void Disable() { _button.Disable(); }

		public void Dim()
		{
			// Makes Dim act once per word; later calls return until SetWord resets the flag.
			if (!_enabled)
				return;

            _text.SetColor(_grey);

            _button.Disable();

			_button.ShowDepressed();

			_enabled = false;
		}

		#endregion

		#region Play button toggle methods

		public void ShowVideoButton()
		{
			_play.Visible = true;
			_play.Enable();
		}

		public void HideVideoButton()
		{
			_play.Visible = false;
			_play.Disable();
		}

		#endregion

		#region Highlight/Unhighlight Methods

		public void Highlight()
		{
			if (!_enabled) return;
			_button.Highlight();
		}

		public void Unhighlight()
		{
			if (!_enabled) return;
			_button.Unhighlight();
		}

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			// Handlers are removed before the sprites are disposed.
			_button.Pressed -= ButtonOnPressed;
			_play.Pressed -= PlayOnPressed;

			_button.Dispose();
			_play.Dispose();

			_text.Dispose();

			// _audio stays null until SetWord has run.
			if (_audio != null)
				_audio.Dispose();
		}

		#endregion

		public void HighlightPlay()
		{
			// Unlike Highlight, this is not gated by the dimmed state.
			_play.Highlight();
		}

		public void UnHighlightPlay()
		{
			_play.Unhighlight();
		}
	}
}
