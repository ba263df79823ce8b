/*
 * Turns mouse and touch input into one pressed or released pointer in world coordinates and raises
 * began, moved and ended events from changes between frames. Each Update reads the scroll wheel
 * and then calls SetCurrentInput, which picks touch or mouse and sets InputPoint and the pressed
 * flag. Update compares that with last frame's saved state to fire at most one pointer event,
 * saves the state, and then checks keyboard shortcuts and a corner touch gesture.
 * CheckForDoubleTap times releases, and its result travels in the event arguments. Dispose drops
 * every event subscriber.
 */
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using QuaviTix.Extensions;
using Imagine.Interface;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityInputController : ComponentBase, IInputController
    {
        private readonly IDateTime _dateTime;
        private readonly IInput _input;
        private readonly ICameras _cameras;
        private readonly IScreen _screen;

        public UnityInputController(GameObjectBase gameObject, IInput input, ICameras cameras, IDateTime dateTime, IScreen screen)
            : base(gameObject)
        {
            gameObject.Name = "InputController";

            _dateTime = dateTime;
            _input = input;
            _cameras = cameras;
            _screen = screen;
        }

        #region Members

        private QuaviTix.Point _lastMousePoint;
        private QuaviTix.Point _lastInputPoint;
        /// <summary>
        /// Touch count from the last frame that took the touch path; it lets the first frame after
        /// the last finger lifts still take that path and release the press.
        /// </summary>
        private int _lastTouchCount;
        private bool _inputIsPressed;
        /// <summary>
        /// Pressed state at the end of the previous frame; Update compares it with _inputIsPressed
        /// to choose which event to fire.
        /// </summary>
        private bool _inputWasPressed;
        /// <summary>
        /// Set only when a touch or mouse button is released, and carried in every later event's
        /// arguments until the next release.
        /// </summary>
        private bool _inputWasDoubleTapped;
        private int _lastTouchIndex;

        #endregion

        #region Events

        public event EventHandler<InputControllerEventArgs> InputBegan;
        public event EventHandler<InputControllerEventArgs> InputMoved;
        public event EventHandler<InputControllerEventArgs> InputEnded;
        public event EventHandler<ProtectedKeysEventArgs> ProtectedKeys;
        public event EventHandler<MouseWheelEventArgs> MouseWheelMoved;

        #endregion

        #region Properties

        public QuaviTix.Point InputPoint { get; protected set; }

        #endregion

        #region Methods

        private bool _oneClick;
        private long _firstTapTime;
        /// <summary>
        /// Called once per release. A release within 500 ms of the first one is a double tap and
        /// clears the pending state; a slower one restarts the window at its own time. Example:
        /// releases at 1000, 1700 and 1900 ms give false, then false (700 ms is too slow, so the
        /// window restarts at 1700), then true (200 ms).
        /// </summary>
        protected bool CheckForDoubleTap()
        {
            bool doubleTap = false;

            // Check for double tapping
            if (_oneClick)
            {
                // Check if the tap was taken before the double tap timeout.  
                // If so, double tap 
                if ((_dateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - _firstTapTime < 500)
                {
                    doubleTap = true;
                    _oneClick = false;
                }
                else
                {
                    // Because the time has passed, reset the timer and double tap capability to register a new possible double tap.
                    _firstTapTime = (_dateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
                }
            }
            else
            {
                // The first click of a new tap
                _oneClick = true;
                _firstTapTime = (_dateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
            }

            return doubleTap;
        }

        public void ResetInput()
        {
            // With both flags cleared, the next pressed frame counts as a new begin rather than a
            // move.
            _inputIsPressed = _inputWasPressed = false;
        }

        protected override void Update()
        {
            #region Scroll Wheel

            var scrollWheel = _input.GetAxis("Mouse ScrollWheel");

            // This runs before SetCurrentInput, so the event carries last frame's pointer
            // position.
            if (scrollWheel != 0)
            {
                FireMouseWheelMoved(new MouseWheelEventArgs(scrollWheel, InputPoint));
            }

            #endregion

            #region Input

            SetCurrentInput();
            // Holds the touch index this frame used. SetCurrentInput compares against it on the
            // next frame, so it must be set after that call.
            _lastTouchIndex = _input.TouchCount - 1;

            // Input has just begun this frame
            if (_inputIsPressed && !_inputWasPressed)
            {
                // A touch that starts and ends before the controller sees it pressed fires only
                // ended, because the touch path sets _inputWasPressed when it sees the Ended
                // phase.
                FireInputBegan();
            }

            // Input has moved this frame and is still pressed
            else if (_inputIsPressed && _inputWasPressed && _lastInputPoint != InputPoint)
            {
                // Moved needs the point to differ from the one saved last frame; a held pointer
                // that stays still fires nothing.
                FireInputMoved();
            }

            // Input has just ended this frame
            else if (!_inputIsPressed && _inputWasPressed)
            {
                FireInputEnded();
            }

            // These must be saved after firing, because GetCurrentArgs reports _lastInputPoint as
            // the previous position.
            _lastInputPoint = InputPoint;
            _inputWasPressed = _inputIsPressed;

            #endregion

            CheckForProtectedKeys();
        }

        protected void FireInputBegan()
        {
            InputBegan.RaiseEvent(this, GetCurrentArgs());
        }

        protected void FireInputMoved()
        {
            InputMoved.RaiseEvent(this, GetCurrentArgs());
        }

        protected void FireInputEnded()
        {
            InputEnded.RaiseEvent(this, GetCurrentArgs());
        }

        protected void FireProtectedKeys(ProtectedKeysEventArgs protectedKeysEventArgs)
        {
            ProtectedKeys.RaiseEvent(this, protectedKeysEventArgs);
        }

        protected void FireMouseWheelMoved(MouseWheelEventArgs mouseWheelEventArgs)
        {
            MouseWheelMoved.RaiseEvent(this, mouseWheelEventArgs);
        }

        private InputControllerEventArgs GetCurrentArgs()
        {
            return new InputControllerEventArgs(InputPoint, _lastInputPoint, _inputWasDoubleTapped);
        }

        private void SetCurrentInput()
        {
            // The touch path also runs on the first frame without touches after a touch frame, so
            // the press is released at the last touch position rather than jumping to the mouse.
            if (_lastTouchCount > 0 || _input.TouchCount > 0)
            {
                if (_input.TouchCount > 0)
                {
                    // Only the highest-index touch drives the pointer; other fingers are ignored
                    // here.
                    int index = _input.TouchCount - 1;
                    var touch = _input.Touches[index];

                    InputPoint = _cameras.Main.ScreenToWorldPoint(touch.Position).ToCommonPoint(true);

                    // Compared with the index saved after the previous frame's call.
                    if (_lastTouchCount > 0 && index != _lastTouchIndex)
                    {
                        // When the tracked touch index changes, the current press ends here. Both
                        // flags are now false, so a touch that is still active sets pressed again
                        // below, and Update fires began for it.
                        ResetInput();
                        FireInputEnded();
                    }

                    if (touch.Phase == TouchPhase.Ended)
                    {
                        _inputIsPressed = false;
                        // Forcing the previous-pressed flag makes Update fire ended even if this
                        // press was never seen as held.
                        _inputWasPressed = true;
                        _inputWasDoubleTapped = CheckForDoubleTap();
                    }
                    else if (touch.Phase == TouchPhase.Canceled)
                    {
                        ResetInput();
                    }
                    else
                    {
                        _inputIsPressed = true;
                    }
                }
                else
                {
                    InputPoint = _lastInputPoint;
                    _inputIsPressed = false;
                }

                // This becomes 0 on the first frame without touches, so the mouse path takes over
                // on the next frame.
                _lastTouchCount = _input.TouchCount;
            }
            else
            {
                var inputChanged = false;
                var mousePoint = _cameras.Main.ScreenToWorldPoint(_input.MousePosition).ToCommonPoint(true);

                // Down is checked before up, so a button pressed and released in the same frame
                // counts only as a press.
                if (_input.GetMouseButtonDown(0) || _input.GetMouseButtonDown(1))
                {
                    _inputIsPressed = true;
                    inputChanged = true;
                }
                else if (_input.GetMouseButtonUp(0) || _input.GetMouseButtonUp(1))
                {
                    _inputIsPressed = false;
                    _inputWasDoubleTapped = CheckForDoubleTap();
                    inputChanged = true;
                }

                if (_lastMousePoint != mousePoint)
                {
                    inputChanged = true;
                }

                if (inputChanged)
                {
                    _lastMousePoint = InputPoint = mousePoint;
                }
            }
        }

        #region Protected Keys

        public void CheckForProtectedKeys()
        {
            CheckForProtectedKeysKeyboard();
            CheckForProtectedKeysTouch();
        }

        public void CheckForProtectedKeysKeyboard()
        {
            // Either Ctrl key and either Shift key count.
            var controlDown = _input.GetKey("left ctrl") || _input.GetKey("right ctrl");
            var shiftDown = _input.GetKey("left shift") || _input.GetKey("right shift");

            // Recenter
            if (controlDown && shiftDown && _input.GetKeyUp("e"))
            {
                // These Ctrl+Shift checks fire on key release and are separate ifs, so more than
                // one can fire in the same frame.
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.ReinitializeCamera));
            }
               
            // Space
            if (controlDown && shiftDown && _input.GetKeyUp("space"))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.ReinitializeCameraRotation));
            }

            // Undo
            if (controlDown && shiftDown && _input.GetKeyUp("z"))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.BackupLayer));
            }

            // Screenshot
            if (controlDown && shiftDown && _input.GetKeyUp("s"))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.TakeScreenshot));
            }

            // Next
            if (controlDown && shiftDown && _input.GetKeyUp("]"))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.SkipToEnd));
            }

            #region Capture Screenshot

            // F6 or Ctrl+6 captures a screenshot, and holding Shift picks SkipType.ToSurvey
            // instead of ToVisitStep. This check and the F8 and F9 checks below form one else-if
            // chain, so at most one of the three fires per frame, with this one first.
            var captureScreenshot = _input.GetKeyUp("f6") || (controlDown && _input.GetKeyUp("6"));

            if (captureScreenshot)
            {
                var skipType = shiftDown ? SkipType.ToSurvey : SkipType.ToVisitStep;
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.CaptureScreenshot, skipType));
            }
            
            #endregion

            #region Assessment Activities

            else if (_input.GetKeyUp("f8") || (controlDown && _input.GetKeyUp("8")))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.Assessments));
            }

            #endregion

            #region Amazon Store

            else if (_input.GetKeyUp("f9") || (controlDown && _input.GetKeyUp("9")))
            {
                FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.AmazonUpsell));
            }

            #endregion
        }

        public void CheckForProtectedKeysTouch()
        {
            // The gesture needs at least three simultaneous touches.
            if (_input.TouchCount > 2)
            {
                // Touch positions are mapped onto an 800 by 600 grid with Y flipped, so 0 is the
                // top edge; each corner region is a 50-unit square.
                int width = 50;
                int xres = 800;
                int yres = 600;

                int count = 0;

                foreach (InputTouch touch in _input.Touches)
                {
                    // get current screen pos based on screen size vs 800x600
                    float touchx = RangeMap(touch.Position.x, 0f, _screen.Width, 0f, xres);
                    // Example: on a 1600 by 1200 screen, a touch at (1580, 1190) maps to (790, 5)
                    // and lands in the upper-right square.
                    float touchy = RangeMap(touch.Position.y, 0f, _screen.Height, yres, 0f);
                    QuaviTix.Point touchpos = new QuaviTix.Point(touchx, touchy); 

                    // upper left
                    if (touchpos.X >= 0 && touchpos.X <= width && touchpos.Y >= 0 && touchpos.Y <= width)
                    {
                        // A touch counts in any corner, and several touches in the same corner
                        // each count.
                        ++count;
                        continue;
                    }

                    // upper right
                    if (touchpos.X >= (xres - width) && touchpos.X <= xres && touchpos.Y >= 0 && touchpos.Y <= width)
                    {
                        ++count;
                        continue;
                    }

                    // lower left
                    if (touchpos.X >= 0 && touchpos.X <= width && touchpos.Y >= (yres - width) && touchpos.Y <= yres)
                    {
                        ++count;
                        continue;
                    }

                    // lower right
                    if (touchpos.X >= (xres - width) && touchpos.X <= xres && touchpos.Y >= (yres - width) && touchpos.Y <= yres)
                    {
                        ++count;
                        continue;
                    }
                }

                // Three or more touches inside corner squares trigger a camera reinitialization.
                if (count > 2)
                {
                    FireProtectedKeys(new ProtectedKeysEventArgs(ProtectedKeyAction.ReinitializeCamera));
                }
            }
        }

        #endregion

        #endregion

        #region Destroy

        public override void Dispose()
        {
            // Clearing the events releases every subscriber before the base component is disposed.
            InputBegan = InputMoved = InputEnded = null;
            ProtectedKeys = null;
            MouseWheelMoved = null;

            base.Dispose();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps input linearly from [minA, maxA] onto [minB, maxB]; a reversed target range flips
        /// the direction, as the Y mapping does. Example: 300 from [0, 1200] onto [600, 0] gives
        /// 600 + 0.25 × -600 = 450.
        /// </summary>
        static float RangeMap(float input, float minA, float maxA, float minB, float maxB)
        {
            // Figure out how 'wide' each range is
            float leftSpan = maxA - minA;
            float rightSpan = maxB - minB;

            // Convert the left range into a 0-1 range (float)
            float valueScaled = (input - minA) / leftSpan;

            // Convert the 0-1 range into a value in the right range.
            return minB + (valueScaled * rightSpan);
        }

        #endregion
    }
} 
