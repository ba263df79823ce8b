/*
 * Records mouse input frame by frame as entries that do not depend on screen size, or replays a
 * JSON recording of such entries. During replay it sends pointer events and mouse messages to
 * whatever object lies under each replayed position. Record and Play both go through Run, which
 * sets the mode and calls Setup to reset timing and, for playback, to load and sort the entries.
 * Update then calls PlaybackUpdate or RecordUpdate each frame until Stop. As the IInput service it
 * reports the recorded mouse state during playback and passes every other query straight to
 * Unity's Input.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using UnityEngine;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using Zenject;

namespace Imagine.Mercury
{
    /// <summary>
    /// Recording of the input of a player, which can then play it back to test through automation.
    /// </summary>
    public class ReplayableInput : MonoBehaviour, IInput
    {
        #region Data

        public bool IsRunning { get { return _running; } }

        /// <summary>
        /// Set by Run and also read by OnGUI, which checks only this, so the playback marker keeps
        /// drawing after Stop.
        /// </summary>
        private InputMode _mode;
        /// <summary>
        /// Time.time at the last Setup; GetTime measures entry times from here, so both recording
        /// and playback start at zero.
        /// </summary>
        private float _startTime;
        private bool _running;

        /// <summary>
        /// Sorted by depth with the highest first, so the camera drawn on top is tried first in
        /// GetGameObjectUnderInput.
        /// </summary>
        private Camera[] _cameras;
        private EventSystem _eventSystem;
        /// <summary>
        /// When the scene has no current EventSystem, all UI raycasts and pointer events are
        /// skipped, and only physics raycasts and SendMessage calls are used.
        /// </summary>
        private bool _usingEventSystem { get { return _eventSystem != null; } }

        /// <summary>
        /// Entries loaded for playback in ascending Time order; _playbackIndex points at the first
        /// one not yet consumed.
        /// </summary>
        private InputEntry[] _recordingsToPlayback;
        /// <summary>
        /// Entries captured by RecordUpdate since the last Setup.
        /// </summary>
        private List<InputEntry> _recordings = new List<InputEntry>();
        private int _playbackIndex = 0;

        /// <summary>
        /// The current entry as of the previous playback frame; comparing it with _inputRecording
        /// gives the press-began, held and released transitions.
        /// </summary>
        private InputEntry _inputRecordingLastFrame;
        private InputEntry _inputRecording;
        private InputEntry _inputRecordingPressBegan;
        /// <summary>
        /// The object that received the last press; drags go to it, and pointer up is sent to it
        /// even if the pointer has moved off.
        /// </summary>
        private GameObject _gameObjectOnPressBegin;

        [Inject]
        Imagine.Interface.Framework.ILogger _logger;

        public TextAsset RecordedInput;
        public Texture InputVisualizationNormal;
        public Texture InputVisualizationHeld;

        private Vector3 _recordedMousePosition
        {
            get
            {
                // After PlaybackUpdate the entry holds pixel coordinates, so this is a screen
                // position like Input.mousePosition, with z set to 0.
                return new Vector3(_inputRecording.PositionX, _inputRecording.PositionY);
            }
        }

        #endregion

        #region Events

        public event Action EndOfPlaybackReached;

        #endregion

        #region Control

        /// <summary>
        /// Can also be called on its own; it resets the recording and the playback position without
        /// changing _running or _mode.
        /// </summary>
        public void Setup()
        {
            _recordings.Clear();
            _playbackIndex = 0;
            _startTime = Time.time;
            if(_mode == InputMode.Playback)
            {
                var cams = new List<Camera>(Camera.allCameras);
                cams.Sort((a, b) => b.depth.CompareTo(a.depth));
                _cameras = cams.ToArray();
                _eventSystem = EventSystem.current;

                _recordingsToPlayback = new InputEntry[0];
                if(RecordedInput != null)
                {
                    // The file is expected to be a JSON array of InputEntry. A recording is only
                    // loaded when RecordedInput is set. Without one, playback has no entries and
                    // ends on the first update.
                    var recordings = JsonConvert.DeserializeObject<List<InputEntry>>(RecordedInput.text);
                    // Playback consumes entries in order while their Time is below the elapsed
                    // time, so the list must be sorted for entries to be replayed on schedule.
                    recordings.Sort((a, b) => a.Time.CompareTo(b.Time));
                    _recordingsToPlayback = recordings.ToArray();
                }
            }
        }

        public void Record()
        {
            Run(InputMode.Record);
        }
        public void Play()
        {
            Run(InputMode.Playback);
        }
        public void Play(TextAsset recordedInput)
        {
            // Stored before Play so that Setup reads the new recording.
            RecordedInput = recordedInput;
            Play();
        }

        private void Run(InputMode mode)
        {
            _running = true;
            _mode = mode;
            Setup();
        }
        public void Stop()
        {
            _running = false;
        }

        #endregion

        #region Update

        public void Update()
        {
            if (_running == false)
            {
                return;
            }

            if (_mode == InputMode.Playback)
            {
                PlaybackUpdate();
            }
            else if (_mode == InputMode.Record)
            {
                RecordUpdate();
            }
        }

        /// <summary>
        /// True only while running in playback; the IInput mouse members use this to choose between
        /// recorded and live input.
        /// </summary>
        bool DoingPlayback()
        {
            return _running && _mode == InputMode.Playback;
        }

        void PlaybackUpdate()
        {
            // Before new entries are consumed, the current entry becomes last frame's, so
            // transitions compare consecutive frames.
            _inputRecordingLastFrame = _inputRecording;

            float time = GetTime();

            Vector2 mousePositionInput = new Vector2();
            int _playbackIndexStart = _playbackIndex;

            // Consumes every entry that is due and keeps the last one as current. With entries at
            // 0.1, 0.2 and 0.3 seconds and 0.25 seconds elapsed, the first two are consumed and
            // the 0.2 entry is current. Only the current entry's press state counts, so a press
            // and release that both fall due within one frame send no events.
            while(_playbackIndex < _recordingsToPlayback.Length && _recordingsToPlayback[_playbackIndex].Time < time)
            {
                _inputRecording = _recordingsToPlayback[_playbackIndex];
                mousePositionInput = DeNormalizeInput(_inputRecording);

                // The pixel position is written back into the entry so that MousePosition and
                // OnGUI read screen coordinates.
                _inputRecording.PositionX = mousePositionInput.x;
                _inputRecording.PositionY = mousePositionInput.y;

                _playbackIndex++;
            }

            // The end handler runs before Stop, and the rest of this frame's dispatch still
            // happens.
            if(_playbackIndex >= _recordingsToPlayback.Length)
            {
                EndOfPlaybackReached.RaiseAction();
                Stop();
            }

            GameObject interactedGameObject = GetGameObjectUnderInput(mousePositionInput);
            // Builds a parent/name label that is used only in the debug log lines.
            string gameObjectGuessList = String.Empty;
            if (interactedGameObject != null)
            {
                if(interactedGameObject.transform.parent != null)
                {
                    gameObjectGuessList = interactedGameObject.transform.parent.name + "/";
                }
                gameObjectGuessList += interactedGameObject.name;
            }

            PointerEventData pointerEventData = null;
            if (_usingEventSystem)
            {
                pointerEventData = new PointerEventData(_eventSystem);
                pointerEventData.position = mousePositionInput;
            }

            // Press began: the object under the pointer gets pointer down and OnMouseDown, and it
            // is remembered for the drag and release that follow.
            if(_inputRecording.Pressed && _inputRecordingLastFrame.Pressed == false)
            {
                _inputRecordingPressBegan = _inputRecording;

                if (interactedGameObject == null)
                {
                    _logger.Debug("Press Began, but there was no game object to receive it.");
                    // No object holds this press, so the previous one is cleared before returning.
                    _gameObjectOnPressBegin = null;
                    return;
                }

                _gameObjectOnPressBegin = interactedGameObject;

                if(_usingEventSystem)
                {
                    ExecuteEvents.Execute(interactedGameObject, pointerEventData, ExecuteEvents.pointerDownHandler);
                }
                interactedGameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);

                _logger.Debug("Sending UGUIDown, OnPress-true, and OnMouseDown to " + gameObjectGuessList);
            }
            else if(_inputRecording.Pressed && _inputRecordingLastFrame.Pressed)
            {
                // Held: OnMouseDrag goes to the object the press began on, not to the one
                // currently under the pointer.
                if (_gameObjectOnPressBegin == null)
                {
                    _logger.Debug("Drag, but there was no game object to receive it.");
                    return;
                }

                _gameObjectOnPressBegin.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
            }
            else if(_inputRecording.Pressed == false && _inputRecordingLastFrame.Pressed)
            {
                // Released: pointer up always goes to the object the press began on, even when the
                // pointer has left it.
                if (_usingEventSystem && _gameObjectOnPressBegin != null)
                {
                    ExecuteEvents.Execute(_gameObjectOnPressBegin, pointerEventData, ExecuteEvents.pointerUpHandler);
                }

                if (interactedGameObject == null)
                {
                    _logger.Debug("Press Began, but there was no game object to receive it.");
                    return;
                }

                // A click and OnMouseUpAsButton follow only when the release lands on the same
                // object the press began on; otherwise the object under the pointer gets
                // OnMouseUp.
                if (interactedGameObject == _gameObjectOnPressBegin)
                {
                    if(_usingEventSystem)
                    {
                        ExecuteEvents.Execute(interactedGameObject, pointerEventData, ExecuteEvents.pointerClickHandler);
                    }
                    interactedGameObject.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                    _logger.Debug("Sending UGUIClick, OnPress-false, and OnMouseUpAsButton to " + gameObjectGuessList);
                }
                else
                {
                    interactedGameObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    _logger.Debug("Sending OnMouseUp to " + gameObjectGuessList);
                }
            }
            else if (_inputRecording.Pressed == false && _inputRecordingLastFrame.Pressed == false)
            {
                // Do nothing.
            }
        }

        void RecordUpdate()
        {
            // Adds one entry per frame, with the position normalized so it can be replayed at
            // another resolution.
            InputEntry entry = new InputEntry();

            Vector2 normalizedInput = NormalizeInput(Input.mousePosition);
            entry.PositionX = normalizedInput.x;
            entry.PositionY = normalizedInput.y;
            entry.Pressed = Input.GetMouseButton(0);
            entry.Time = GetTime();

            _recordings.Add(entry);
        }

        #endregion

        #region Utility

        Vector2 NormalizeInput(Vector3 mousePosition)
        {
            // X is measured across a centered square whose side is Screen.height, and Y across the
            // full height. On a 1920 by 1080 screen the extra width is 840, so x = 960 becomes
            // (960 - 420) / 1080 = 0.5 and y = 540 becomes 0.5.
            float gameViewHeight = 1.0f * Screen.height;
            float gameViewWidthExtra = Screen.width - gameViewHeight;

            float normalizedX = (mousePosition.x - (gameViewWidthExtra / 2)) / gameViewHeight;
            float normalizedY = mousePosition.y / Screen.height;

            return new Vector2(normalizedX, normalizedY);
        }

        Vector2 DeNormalizeInput(InputEntry inputEntry)
        {
            float gameViewHeight = 1.0f * Screen.height;
            float gameViewWidthExtra = Screen.width - gameViewHeight;

            // Inverse of NormalizeInput for the current screen: on a 1280 by 720 screen, x = 0.5
            // maps to 0.5 * 720 + 280 = 640, the horizontal center.
            float deNormalizedX = ((inputEntry.PositionX * gameViewHeight) + (gameViewWidthExtra / 2));
            float deNormalizedY = (inputEntry.PositionY * Screen.height);

            return new Vector2(deNormalizedX, deNormalizedY);
        }

        float GetTime()
        {
            // Seconds since the last Setup.
            return Time.time - _startTime;
        }

        GameObject GetGameObjectUnderInput(Vector2 inputPosition)
        {
            if (_usingEventSystem)
            {
                var pointerEventData = new PointerEventData(_eventSystem);
                pointerEventData.position = inputPosition;

                var results = new List<RaycastResult>();
                _eventSystem.RaycastAll(pointerEventData, results);

                for(int r = 0; r < results.Count; r++)
                {
                    // UI hits are checked in the order RaycastAll returns them, and the first one
                    // that can handle clicks wins, so elements that cannot handle clicks are
                    // passed over.
                    if(ExecuteEvents.CanHandleEvent<IPointerClickHandler>(results[r].gameObject))
                    {
                        return results[r].gameObject;
                    }
                }
            }

            // Without a UI hit, each enabled camera casts a physics ray in depth order, and the
            // first camera that hits anything decides the result.
            for (int j = 0; j < _cameras.Length; j++)
            {
                if (_cameras[j] == null || _cameras[j].enabled == false)
                {
                    continue;
                }

                Ray ray = _cameras[j].ScreenPointToRay(inputPosition);

                var hits = Physics.RaycastAll(ray);

                if(hits.Length > 0)
                {
                    RaycastHit hit = hits[0];

                    // Physics.RaycastAll does not return hits sorted by distance, so the nearest
                    // hit is picked here.
                    foreach(var resultHit in hits)
                    {
                        if(resultHit.distance < hit.distance)
                        {
                            hit = resultHit;
                        }
                    }

                    return hit.collider.gameObject;
                }
            }

            // Null when neither the UI nor physics finds an object.
            return null;
        }

        #endregion



        #region Recording Visualizer

        public void OnGUI()
        {
            if(_mode == InputMode.Playback)
            {
                // The marker is a square a tenth of the screen height, 108 pixels on a 1080-pixel
                // screen, centered on the replayed position.
                float buttonSize = (Screen.height * 0.1f);
                float width = buttonSize;
                float height = buttonSize;

                float x = _inputRecording.PositionX - (width / 2);
                // GUI coordinates grow downward while input positions grow upward, so Y is
                // flipped.
                float y = Screen.height - _inputRecording.PositionY - (height / 2);

                Rect drawRect = new Rect(x, y, width, height);

                // A different texture is shown while the recorded button is held.
                Texture tex = _inputRecording.Pressed ? InputVisualizationHeld : InputVisualizationNormal;

                GUI.DrawTexture(drawRect, tex);
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// During playback this is the replayed pixel position; otherwise it is the live mouse
        /// position.
        /// </summary>
        public Vector3 MousePosition { get { return DoingPlayback() ? _recordedMousePosition : Input.mousePosition; } }
        public bool AnyKey { get { return Input.anyKey; } }
        public bool AnyKeyDown { get { return Input.anyKeyDown; } }
        public string InputString { get { return Input.inputString; } }
        public Vector3 Acceleration { get { return Input.acceleration; } }
        public AccelerationEvent[] AccelerationEvents { get { return Input.accelerationEvents; } }
        public int AccelerationEventCount { get { return Input.accelerationEventCount; } }
        public InputTouch[] Touches
        {
            get
            {
                // Copies each Unity touch into the framework's InputTouch type; this member and
                // the other non-mouse members pass through to live Input even during playback.
                var touches = new InputTouch[Input.touches.Length]; 
                for(int i = 0; i < Input.touches.Length; i++)
                {
                    touches[i] = new InputTouch() {
                        DeltaPosition = Input.touches[i].deltaPosition,
                        DeltaTime = Input.touches[i].deltaTime,
                        FingerId = Input.touches[i].fingerId,
                        Phase = Input.touches[i].phase,
                        Position = Input.touches[i].position,
                        TapCount = Input.touches[i].tapCount,
                    };
                }
                return touches;
            }
        }
        public int TouchCount { get { return Input.touchCount; } }
        public bool MultiTouchEnabled { get { return Input.multiTouchEnabled; } }
        public float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }

        public float GetAxisRaw(string name)
        {
            return Input.GetAxisRaw(name);
        }

        public bool GetButton(string name)
        {
            return Input.GetButton(name);
        }

        public bool GetButtonDown(string name)
        {
            return Input.GetButtonDown(name);
        }

        public bool GetButtonUp(string name)
        {
            return Input.GetButtonUp(name);
        }

        public bool GetKey(string name)
        {
            return Input.GetKey(name);
        }

        public bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

        public bool GetKeyDown(string name)
        {
            return Input.GetKeyDown(name);
        }

        public bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        public bool GetKeyUp(string name)
        {
            return Input.GetKeyUp(name);
        }

        public bool GetKeyUp(KeyCode key)
        {
            return Input.GetKeyUp(key);
        }

        public string[] GetJoystickNames()
        {
            return Input.GetJoystickNames();
        }

        public bool GetMouseButton(int button)
        {
            if (DoingPlayback())
            {
                if (button != 0)
                {
                    return false;
                }
                // Only button 0 is replayed, and its held state comes from last frame's entry.
                return _inputRecordingLastFrame.Pressed;
            }
            else
            {
                return Input.GetMouseButton(button);
            }
        }

        public bool GetMouseButtonDown(int button)
        {
            if (DoingPlayback())
            {
                if (button != 0)
                {
                    return false;
                }
                // Uses the same transition as the press-began branch of PlaybackUpdate.
                return _inputRecordingLastFrame.Pressed == false && _inputRecording.Pressed;
            }
            else
            {
                return Input.GetMouseButtonDown(button);
            }
        }

        public bool GetMouseButtonUp(int button)
        {
            if (DoingPlayback())
            {
                if (button != 0)
                {
                    return false;
                }
                // Uses the same transition as the release branch of PlaybackUpdate.
                return _inputRecordingLastFrame.Pressed && _inputRecording.Pressed == false;
            }
            else
            {
                return Input.GetMouseButtonUp(button);
            }
        }

        public void ResetInputAxes()
        {
            Input.ResetInputAxes();
        }

        public AccelerationEvent GetAccelerationEvent(int index)
        {
            return Input.GetAccelerationEvent(index);
        }

        public Touch GetTouch(int index)
        {
            return Input.GetTouch(index);
        }

        #endregion
    }
}
