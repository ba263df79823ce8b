/*
 * Drives one label that normally shows the booster bits count and can switch for a while to a
 * message. The message is typed out character by character, then blinks between full and 60% alpha
 * until its display time runs out, and then the label returns to the count. Update steps a state
 * machine each frame using unscaled time and does nothing while paused; ShowMessage and
 * ShowTutorial only set state for Update to act on. SetLabel must be called before anything can be
 * shown.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class MessageBox : IPauseable, IMessageBox
    {
        /// <summary>
        /// Message flow runs PrepForMessage, TypingMessage, PrepForBlink, then alternates
        /// BlinkMessageOut and BlinkMessageIn, and ends with MessageFinished returning to the idle
        /// BoosterBits state.
        /// </summary>
        private enum MessageBoxState
        {
            BoosterBits,
            PrepForMessage,
            TypingMessage,
            PrepForBlink,
            BlinkMessageIn,
            BlinkMessageOut,
            MessageFinished
        }

        private const float FADE_IN_ALPHA = 1.0f;
        private const float FADE_OUT_ALPHA = 0.6f;
        /// <summary>
        /// A fade counts as done once alpha is within 0.01 of its target, and alpha is then snapped
        /// to that target.
        /// </summary>
        private const float FADE_THRESHOLD = 0.01f;

        private int _boosterBitsFontSize = 25;
        private int _messageFontSize = 13;
        /// <summary>
        /// Fade time is multiplied by this before Lerp, so each fade lasts 1/5 = 0.2 seconds.
        /// </summary>
        private float _blinkSpeed = 5.0f;

        protected IUILabel _display;

        private MessageBoxState _currentState;
        private int _bits;
        private bool _showingMessage = false;
        private string _messageText = string.Empty;
        /// <summary>
        /// Counts unscaled seconds since the message began and is compared against both _fillTime
        /// and _displayTime.
        /// </summary>
        private float _messageTimer;
        private float _fadeInTimer = 0.0f;
        private float _fadeOutTimer = 0.0f;
        private float _fillTime;
        private float _displayTime;
        private int _characterCount;
        private float _characterTime;
        private float _characterTotalTime;

        private bool _paused = false;

        public MessageBox(IStudentData studentData)
        {
            studentData.OnDownloadComplete += (s, e) =>
             {
                 UpdateBits(studentData.BoosterBits);
             };

            studentData.OnBoosterBitsChanged += () => 
            {
                UpdateBits(studentData.BoosterBits);
            };
        }

        public void Update()
        {
            if (!_paused)
            {
                if (_showingMessage)
                {
                    _messageTimer += Time.unscaledDeltaTime;
                }

                switch (_currentState)
                {
                    case MessageBoxState.PrepForMessage: 
                        PrepForMessage();
                        break;
                    case MessageBoxState.TypingMessage:
                        // At most one character is typed per frame. Once the fill time passes, the
                        // state moves on anyway, and PrepForBlink shows the full text.
                        if (_messageTimer > _characterTotalTime && _characterCount < _messageText.Length)
                        {
                            TypeMessage();
                        }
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
                        if (_display.alpha > FADE_OUT_ALPHA + FADE_THRESHOLD)
                        {
                            FadeMessageOut();
                        }
                        else
                        {
                            // Resetting the fade-in timer makes the next Lerp start from 0.6.
                            _display.alpha = FADE_OUT_ALPHA;
                            _fadeInTimer = 0.0f;
                            _currentState = MessageBoxState.BlinkMessageIn;
                        }
                        break;
                    case MessageBoxState.BlinkMessageIn:
                        if (_messageTimer > _displayTime)
                        {
                            _currentState = MessageBoxState.MessageFinished;
                        }
                        if (_display.alpha < FADE_IN_ALPHA - FADE_THRESHOLD)
                        {
                            FadeMessageIn();
                        }
                        else
                        {
                            _display.alpha = FADE_IN_ALPHA;
                            _fadeOutTimer = 0.0f;
                            _currentState = MessageBoxState.BlinkMessageOut;
                        }
                        break;
                    case MessageBoxState.MessageFinished:
                        DisplayBoosterBits();
                        break;
                    default:
                        break;
                }
            }
        }

        protected void UpdateBits(int bits)
        {
            _bits = bits;

            if (_display != null)
            {
                DisplayBoosterBits();
            }
        }

        public void SetLabel(IUILabel label)
        {
            _display = label;
            DisplayBoosterBits();
        }

        public void ShowMessage(string message, float fillTime, float displayTime)
        {
            _messageText = message;
            _fillTime = fillTime;
            // Stored as total seconds from the start: with fillTime 2 and displayTime 3, typing
            // ends at 2 seconds and blinking stops at 5.
            _displayTime = fillTime + displayTime; 
            _currentState = MessageBoxState.PrepForMessage;
        }

        public void ShowTutorial(bool toggle)
        {
            if (toggle)
            {
                // The tutorial skips typing and blinks "TUTORIAL" with a display time of
                // float.MaxValue. _showingMessage is set here because PrepForMessage is bypassed
                // and the timer still has to advance.
                _display.fontSize = _boosterBitsFontSize;
                _display.pivot = UIWidget.Pivot.Center;
                _messageText = "TUTORIAL";
                _displayTime = float.MaxValue;
                _showingMessage = true;
                _currentState = MessageBoxState.PrepForBlink;
            }
            else
            {
                // Clearing the display time ends the blinking; DisplayBoosterBits also puts the
                // state back to BoosterBits.
                _displayTime = 0.0f;
                _messageText = string.Empty;
                DisplayBoosterBits();
            }
        }

        private void PrepForMessage()
        {
            _display.text = string.Empty;
            _display.fontSize = _messageFontSize;
            _display.alpha = FADE_IN_ALPHA;
            _display.pivot = UIWidget.Pivot.TopLeft;
            _messageTimer = 0.0f;
            _showingMessage = true;

            // Spreads typing evenly over the fill time: 2 seconds for 8 characters gives 0.25 s,
            // so character n appears once the timer passes n × 0.25.
            _characterTime = _fillTime / _messageText.Length;
            _characterTotalTime = _characterTime;

            _currentState = MessageBoxState.TypingMessage;
        }

        private void TypeMessage()
        {
            // _characterCount is reset only in PrepForBlink, so each message is typed from its
            // first character.
            _display.text += _messageText[_characterCount];
            _characterCount++;
            _characterTotalTime += _characterTime;
        }

        private void PrepForBlink()
        {
            _display.text = _messageText;
            _characterCount = 0;
            _currentState = MessageBoxState.BlinkMessageOut;
        }

        private void FadeMessageOut()
        {
            _fadeOutTimer += Time.unscaledDeltaTime;
            _display.alpha = Mathf.Lerp(FADE_IN_ALPHA, FADE_OUT_ALPHA, _fadeOutTimer * _blinkSpeed);
        }

        private void FadeMessageIn()
        {
            _fadeInTimer += Time.unscaledDeltaTime;
            _display.alpha = Mathf.Lerp(FADE_OUT_ALPHA, FADE_IN_ALPHA, _fadeInTimer * _blinkSpeed);
        }

        private void DisplayBoosterBits()
        {
            // Stops the timer and restores the large, centred font used for the count.
            _messageTimer = 0.0f;
            _showingMessage = false;
            _display.alpha = FADE_IN_ALPHA;
            _display.fontSize = _boosterBitsFontSize;
            _display.text = _bits.ToString();
            _display.pivot = UIWidget.Pivot.Center;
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
