/*
 * Sends log messages and exceptions to an overlay drawn with Unity's immediate-mode GUI. All
 * OnScreenLogger instances share one static screen component, which the first constructor creates.
 * WriteToScreen only splits text into colored lines and queues them. Update decides each frame
 * whether the overlay shows, from the "LogOnScreen" preference or a five-second window opened by
 * Show. OnGUI merges the queue into the history only while visible, trims old lines, and draws a
 * scrollable list that jumps to the bottom when the line count changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Uniject;
using Uniject.Impl;
using Color = UnityEngine.Color;
using Rect = UnityEngine.Rect;


namespace Assets.Plugins.Uniject.Implementation
{
    public class OnScreenLogger : LoggerBase
    {
        public OnScreenLogger(IGameObjectFactory gameObjectFactory, IPreferences preferences, ITime time)
        {
            // Only the first instance builds the screen. Later constructors return here, so the
            // factory, preferences and time they receive are never used.
            if (_screen != null)
            {
                return;
            }

            _screen = new OnScreenLoaggerScreen(preferences, time, gameObjectFactory.Create(true));
        }

        /// <summary>
        /// Static, so every logger instance and the static Show method write to and control the
        /// same overlay.
        /// </summary>
        private static OnScreenLoaggerScreen _screen;


        #region LoggerBase

        public override void Exception(Exception exception)
        {
            _screen.WriteToScreen(exception.ToString(), LogLevel.Exception);
        }

        /// <summary>
        /// A measurement is appended to the text; for example "Load done" with 250 becomes "Load
        /// done Measurement: 250".
        /// </summary>
        public override void Log(LogLevel level, string message, bool forceToEngine, int? measurement = default(int?))
        {
            if (measurement.HasValue)
            {
                message += " Measurement: " + measurement.Value;
            }
            _screen.WriteToScreen(message, level);
        }

        #endregion

        /// <summary>
        /// Does nothing until at least one logger has been constructed.
        /// </summary>
        public static void Show()
        {
            if (_screen != null)
            {
                _screen.Show();
            }
        }

        /// <summary>
        /// WriteToScreen fills only _linesToAdd, and _lines, the drawn history, changes only inside
        /// OnGUI. Lines written while the overlay is hidden therefore wait in the queue.
        /// </summary>
        private class OnScreenLoaggerScreen : ComponentBase
        {
            #region State

            private struct LogMessage
            {
                public string Message;
                public Color Color;
            }

            #endregion

            #region Consts

            /// <summary>
            /// History may grow to MaxLines + MaxSlop (750) before trimming, so lines are removed
            /// in batches rather than on every frame.
            /// </summary>
            private const int MaxLines = 700;
            private const int MaxSlop = 50;
            /// <summary>
            /// MaxLogLabelHeight caps the pixel height of one wrapped line. ShowTime is the length
            /// of the brief display, in seconds of real time.
            /// </summary>
            private const float MaxLogLabelHeight = 500;
            private const float ShowTime = 5;

            #endregion

            public OnScreenLoaggerScreen(IPreferences preferences, ITime time, GameObjectBase gameObject)
                : base(gameObject)
            {
                _preferences = preferences;
                _time = time;

                GameObject.Name = "OnScreenLogger";


                // The Unity bool conversion skips attaching the persist behaviour when the cast
                // yields null or a destroyed object.
                var unityGameObject = GameObject.GameObjectImpl as UnityEngine.GameObject;
                // attach persist behaviour (so this will persist between scene)
                if (unityGameObject)
                {
                    unityGameObject.AddComponent<PersistGameObject>();
                }

                // Only the main style loads the Ubuntu font; the shadow style uses the default
                // font. OnGUI resets the font size and padding of both on every call.
                _guiStyle = new GUIStyle
                {
                    wordWrap = true,
                    font = (Font)Resources.Load(FontFamily.UbuntuRegular.GetResourcePath())
                };
                _shadowGUIStyle = new GUIStyle { wordWrap = true };
            }

            public void WriteToScreen(string message, LogLevel level)
            {
                Color c;
                // Exception and Error share a light red, Warning is yellow and Info is white. Any
                // other level falls to light gray.
                switch (level)
                {
                    case LogLevel.Exception:
                    case LogLevel.Error:
                        c = new Color(1f, 0.3f, 0.3f);
                        break;
                    case LogLevel.Warning:
                        c = Color.yellow;
                        break;
                    case LogLevel.Info:
                        c = Color.white;
                        break;
                    default:
                        c = new Color(0.8f, 0.8f, 0.8f);
                        break;
                }

                // Empty entries are dropped, so "a\n\nb" queues two lines and an empty message
                // queues none. A "\r" before each "\n" stays at the end of its line.
                var lines = message.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    _linesToAdd.Add(new LogMessage { Color = c, Message = line });
                }
            }

            /// <summary>
            /// Restarts the five-second window. _appearTime is also the start of the countdown bar
            /// drawn in OnGUI.
            /// </summary>
            public void Show()
            {
                _brieflyVisible = true;
                _appearTime = _time.RealtimeSinceStartup;
            }

            #region ComponentBase

            protected override void Update()
            {
                // The preference is read on every frame, so changing "LogOnScreen" shows or hides
                // the overlay at once.
                _visible = _brieflyVisible || _preferences.GetBoolean("LogOnScreen");

                if (_brieflyVisible)
                {
                    // The window closes once more than ShowTime seconds of real time have passed
                    // since Show or the last interaction.
                    if (_time.RealtimeSinceStartup - _appearTime > ShowTime)
                    {
                        _brieflyVisible = false;
                    }
                }
            }

            private bool Interacted()
            {

                // True while any key is held, any touch is down, or a GUI control changed during
                // this GUI event.
                return Input.anyKey
                       || Input.touchCount > 0
                       || GUI.changed;

            }

            public override void OnGUI()
            {
                // While hidden, pending lines are not merged, so they accumulate until the overlay
                // is shown, keeping only the newest MaxLines once MaxLines + MaxSlop is passed.
                if (_visible == false)
                {
                    if (_linesToAdd.Count > (MaxLines + MaxSlop))
                    {
                        // For example, 760 pending lines lose their 60 oldest, leaving 700.
                        _linesToAdd.RemoveRange(0, _linesToAdd.Count - MaxLines);
                    }
                    return;
                }

                _lines.AddRange(_linesToAdd);
                _linesToAdd.Clear();

                // Removes the 50 oldest lines once the count passes 750; for example, 751 becomes
                // 701. The history can therefore sit anywhere between 700 and 750 lines without
                // being trimmed.
                if (_lines.Count > (MaxLines + MaxSlop))
                {
                    _lines.RemoveRange(0, MaxSlop);
                }

                var screenWidth = Screen.width;
                var screenHeight = Screen.height;

                // Sizes scale with screen width but have minimums. At 1400 px the font is 20,
                // padding 5 and scrollbar 35. At 700 px the font is 12 (not 10), padding 3 and
                // scrollbar 20.
                var fontSize = (int)Mathf.Round(Mathf.Max(screenWidth / 70.0f, 12));
                var padding = (int)Mathf.Round(Mathf.Max(screenWidth / 267.0f, 3));
                var scrollbarWidth = (int)Mathf.Round(Mathf.Max(screenWidth / 40.0f, 20));

                // The skin's scrollbar width is global to all GUI drawing, so it is saved here and
                // restored at the end of the method.
                var origFixedWidth = GUI.skin.verticalScrollbar.fixedWidth;

                _shadowGUIStyle.fontSize = _guiStyle.fontSize = fontSize;
                _shadowGUIStyle.padding = _guiStyle.padding = new RectOffset(padding, padding, padding, padding);
                GUI.skin.verticalScrollbar.fixedWidth = scrollbarWidth;

                // Calculate max scroll
                var heights = new float[_lines.Count];
                var yAccum = 0f;
                var content = new GUIContent();
                // Each line's height is measured once, wrapped at screen width and capped at 500.
                // The same heights are reused in the drawing loop, so the label layout and the
                // scroll extent agree.
                for (var i = 0; i < _lines.Count; i++)
                {
                    var line = _lines[i];

                    content.text = line.Message;
                    var labelHeight = Mathf.Min(MaxLogLabelHeight, _guiStyle.CalcHeight(content, screenWidth));
                    heights[i] = labelHeight;
                    yAccum += labelHeight;
                }
                // The total height serves as the content height of the scroll view and, when lines
                // arrive, as the scroll target that brings the newest lines into view.
                var minScroll = yAccum;

                // Scroll to bottom if new logs have appeared
                if (_lastLogLen != _lines.Count)
                {
                    // Only the count is compared, so a frame where trimming and merging leave the
                    // count unchanged keeps the user's scroll position.
                    _scrollPos = new Vector2(0, minScroll);
                    _lastLogLen = _lines.Count;
                }

                // The position returned is stored, so the user's scrolling carries into the next
                // frame.
                _scrollPos = GUI.BeginScrollView(
                    new Rect(0, 0, screenWidth, screenHeight),
                    _scrollPos,
                    new Rect(0, 0, 180, minScroll));

                // Interacting while the overlay is briefly shown restarts the countdown, so it
                // stays visible for as long as it is being used.
                if (_brieflyVisible && Interacted())
                {
                    _appearTime = _time.RealtimeSinceStartup;
                }

                var currentY = 0f;
                for (int i = 0; i < _lines.Count; i++)
                {
                    var line = _lines[i];
                    var height = heights[i];

                    _guiStyle.normal.textColor = line.Color;
                    // The shadow is the line color pulled 90% toward black. It is drawn first, one
                    // pixel down and right, so the colored text sits on top of it.
                    var c = Color.Lerp(line.Color, Color.black, 0.9f);
                    _shadowGUIStyle.normal.textColor = c;

                    GUI.Label(new Rect(1, currentY + 1, screenWidth, height), line.Message, _shadowGUIStyle);
                    GUI.Label(new Rect(0, currentY, screenWidth, height), line.Message, _guiStyle);
                    currentY += height;
                }

                GUI.EndScrollView();

                if (_brieflyVisible)
                {
                    // The bar shrinks toward the vertical center as time runs out. Example: 2.5 s
                    // into a 1000 px tall screen, percentVisible is 0.5, so the bar starts at y
                    // 250 and is 500 px tall. It sits two scrollbar widths in from the right edge.
                    var percentVisible = 1.0f - (_time.RealtimeSinceStartup - _appearTime) / ShowTime;
                    GUI.Box(
                        new Rect(
                            screenWidth - scrollbarWidth * 2,
                            (screenHeight / 2.0f) - ((screenHeight / 2.0f) * percentVisible),
                            scrollbarWidth, percentVisible * screenHeight),
                        string.Empty);
                }

                GUI.skin.verticalScrollbar.fixedWidth = origFixedWidth;
            }

            #endregion

            private readonly IPreferences _preferences;
            private readonly ITime _time;
            /// <summary>
            /// _lines is the drawn history; _linesToAdd is the queue that WriteToScreen fills.
            /// </summary>
            private readonly List<LogMessage> _lines = new List<LogMessage>();
            private readonly List<LogMessage> _linesToAdd = new List<LogMessage>();
            private GUIStyle _guiStyle;
            private GUIStyle _shadowGUIStyle;
            /// <summary>
            /// The history count at the last automatic scroll to the bottom.
            /// </summary>
            private int _lastLogLen;
            private Vector2 _scrollPos = new Vector2(0, 0);
            private float _appearTime = -ShowTime;
            private bool _visible;
            private bool _brieflyVisible;
        }
    }
}
