/*
 * Shows either the student's booster-bit count or a timed message in one UI Text, through a state
 * machine that Update advances on each unpaused frame. After ShowMessage, the text is typed out
 * over the fill time. Its alpha then blinks between two levels until the display time passes, and
 * the bit count returns. Student-data events refresh the count and cut off any message in
 * progress. Timers use unscaled time, and Pause and Unpause freeze the sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject; 
namespace Imagine.Mercury
{
	public class uMessageBox : MonoBehaviour, IPauseable, IMessageBox
	{
		private const float FADE_IN_ALPHA = 1.0f;
		private const float FADE_OUT_ALPHA = 0.6f;
		private const float FADE_THRESHOLD = 0.05f;

		[Inject]
		private IPauseableManager _pauseableManager;
		[Inject]
		private IStudentData _studentData;

		public Text DisplayText;

		private int _boosterBitsFontSize = 23;
		private int _messageFontSize = 12;

		/// <summary>
		/// BoosterBits has no case in Update, so the box stays idle in that state until a new
		/// message or tutorial starts.
		/// </summary>
		private MessageBoxState _currentState;
		private string _messageText = string.Empty;
		private int _bits;
		private bool _showingMessage;
		private float _messageTimer;
		private float _fadeInTimer;
		private float _fadeOutTimer;
		private float _fillTime;
		private float _displayTime;
		private int _characterCount;
		private float _characterTime;
		private float _characterTotalTime;
		private bool _paused;
		private float _blinkSpeed = 5.0f;

		private Color _fadeInColor;
		private Color _fadeOutColor;

		public void Start()
		{
			_pauseableManager.Register(this);

			_fadeInColor = new Color(DisplayText.color.r, DisplayText.color.g, DisplayText.color.b, FADE_IN_ALPHA);
			_fadeOutColor = new Color(DisplayText.color.r, DisplayText.color.g, DisplayText.color.b, FADE_OUT_ALPHA);

			_studentData.OnDownloadComplete += (s, e) => UpdateBits(_studentData.BoosterBits);
			_studentData.OnBoosterBitsChanged += () => UpdateBits(_studentData.BoosterBits);
		}

		public void Update()
		{
			if (!_paused)
			{
				if (_showingMessage)
				{
					// The message clock only runs while a message or tutorial is showing.
					// PrepForMessage and DisplayBoosterBits reset it to zero.
					_messageTimer += Time.unscaledDeltaTime;
				}

				switch (_currentState)
				{
					case MessageBoxState.PrepForMessage:
						PrepForMessage();
						break;
					case MessageBoxState.TypingMessage:
						// Types at most one character per frame, once the clock passes the next
						// deadline. For example, 10 characters over 2 s give 0.2 s each, so the
						// third appears once more than 0.6 s has passed.
						if (_messageTimer > _characterTotalTime && _characterCount < _messageText.Length)
						{
							TypeMessage();
						}
						// When the fill time passes, PrepForBlink writes the whole text, so
						// characters that a slow frame rate left untyped still appear.
						if (_messageTimer > _fillTime)
						{
							_currentState = MessageBoxState.PrepForBlink;
						}
						break;
					case MessageBoxState.PrepForBlink:
						PrepForBlink();
						break;
					case MessageBoxState.BlinkMessageOut:
						if (_messageTimer > _displayTime)
						{
							_currentState = MessageBoxState.MessageFinished;
						}
						// Fades toward 0.6 alpha until it is within 0.05 of it, then snaps to the
						// dim colour and starts fading back up.
						if (DisplayText.color.a > FADE_OUT_ALPHA + FADE_THRESHOLD)
						{
							FadeMessageOut();
						}
						else
						{
							DisplayText.color = _fadeOutColor;
							_fadeInTimer = 0;
							_currentState = MessageBoxState.BlinkMessageIn;
						}
						break;
					case MessageBoxState.BlinkMessageIn:
						if (_messageTimer > _displayTime)
						{
							_currentState = MessageBoxState.MessageFinished;
						}
						if (DisplayText.color.a < FADE_IN_ALPHA - FADE_THRESHOLD)
						{
							FadeMessageIn();
						}
						else
						{
							DisplayText.color = _fadeInColor;
							_fadeOutTimer = 0;
							_currentState = MessageBoxState.BlinkMessageOut;
						}
						break;
					case MessageBoxState.MessageFinished:
						DisplayBoosterBits();
						break;
				}
			}
		}

		protected void UpdateBits(int bits)
		{
			_bits = bits;
			if(DisplayText != null)
				DisplayBoosterBits();
		}

		/// <summary>
		/// This box draws into its own DisplayText, set in the inspector, so an NGUI label handed
		/// over here is not used.
		/// </summary>
		public void SetLabel(IUILabel label)
		{
		}

		public void ShowMessage(string message, float fillTime, float displayTime)
		{
			_messageText = message;
			_fillTime = fillTime;
			// Display time is counted from the start of the message: a fill of 2 s and a display
			// of 3 s end the blinking after 5 s.
			_displayTime = fillTime + displayTime;
			_currentState = MessageBoxState.PrepForMessage;
		}

		public void ShowTutorial(bool toggle)
		{
			if(toggle)
			{
				DisplayText.fontSize = _boosterBitsFontSize;
				DisplayText.alignment = TextAnchor.MiddleCenter;
				_messageText = "TUTORIAL";
				_displayTime = float.MaxValue;
				_showingMessage = true;
				_currentState = MessageBoxState.PrepForBlink;
			}
			else
			{
				_displayTime = 0;
				_messageText = string.Empty;
				DisplayBoosterBits();
			}
		}

		private void PrepForMessage()
		{
			DisplayText.text = string.Empty;
			DisplayText.fontSize = _messageFontSize;
			DisplayText.color = _fadeInColor;
			DisplayText.alignment = TextAnchor.UpperLeft;
			_messageTimer = 0;
			_showingMessage = true;
			// An empty message divides by zero to infinity, so nothing is typed and the state
			// moves on once a positive fill time passes.
			_characterTime = _fillTime / _messageText.Length;
			_characterTotalTime = _characterTime;
			_currentState = MessageBoxState.TypingMessage;
		}

		private void TypeMessage()
		{
			DisplayText.text += _messageText[_characterCount];
			_characterCount++;
			_characterTotalTime += _characterTime;
		}

		private void PrepForBlink()
		{
			DisplayText.text = _messageText;
			_characterCount = 0;
			_currentState = MessageBoxState.BlinkMessageOut;
		}

		private void FadeMessageOut()
		{
			_fadeOutTimer += Time.unscaledDeltaTime;
			// Lerp clamps its factor at 1, so at blink speed 5 a fade spans 0.2 s. Alpha 1 − 0.4t
			// reaches the 0.65 cut-off at t = 0.875, about 0.175 s in.
			float alpha = Mathf.Lerp(FADE_IN_ALPHA, FADE_OUT_ALPHA, _fadeOutTimer * _blinkSpeed);
			Color tempColor = new Color(DisplayText.color.r, DisplayText.color.g, DisplayText.color.b, alpha);
			DisplayText.color = tempColor;
		}

		private void FadeMessageIn()
		{
			_fadeInTimer += Time.unscaledDeltaTime;
			float alpha = Mathf.Lerp(FADE_OUT_ALPHA, FADE_IN_ALPHA, _fadeInTimer * _blinkSpeed);
			Color tempColor = new Color(DisplayText.color.r, DisplayText.color.g, DisplayText.color.b, alpha);
			DisplayText.color = tempColor;
		}

		private void DisplayBoosterBits()
		{
			_messageTimer = 0f;
			_showingMessage = false;
			DisplayText.color = _fadeInColor;
			DisplayText.fontSize = _boosterBitsFontSize;
			// Groups thousands, so 12345 shows as 12,345 and 0 shows as 0.
			DisplayText.text = _bits.ToString("#,#0");
			DisplayText.alignment = TextAnchor.MiddleCenter;
			_currentState = MessageBoxState.BoosterBits;
		}
		
		public void Pause()
		{
			_paused = true;
		}

		public void Unpause()
		{
			_paused = false;
		}
	}
}
