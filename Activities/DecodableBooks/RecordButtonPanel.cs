/*
 * Builds the four recorder buttons in one column and drives their enabled, grayed and visible
 * states from a RecordPanelState. SetState records the state it replaces, so RevertToLastState can
 * step back one change. Panel-wide Enable, Disable, Visible and Dispose all go through the Buttons
 * list, which covers the four buttons in the order Play, Stop, Record, Replay.
 */
using System;
using System.Collections.Generic;

using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

using QuaviTix;
using QuaviTix.Extensions;

namespace Imagine.Activities.DecodableBooks
{
    public class RecordButtonPanel : IDisposable
    {
        public RecordButton Play;
        public RecordButton Stop;
        public RecordButton Record;
        public RecordButton Replay;

        /// <summary>
        /// Returns a fresh list on every read, so it reflects the fields as they are at that
        /// moment, at the cost of one allocation per loop.
        /// </summary>
        private IEnumerable<RecordButton> Buttons
        {
            get
            {
                var buttons = new List<RecordButton>
                {
                    Play, Stop, Record, Replay
                };
                return buttons;
            }
        }

        private RecordPanelState _state;
        private RecordPanelState _lastState;
        private bool _visible;

        /// <summary>
        /// All buttons share x 711 and a rollover offset of (-14, -15); by y they stack top to
        /// bottom as Record 122, Stop 193, Play 265, Replay 335. Stop and Play start disabled but
        /// not grayed.
        /// </summary>
        public RecordButtonPanel(Activity activity, IMediaSet mediaSet, bool isDecodable)
        {
            Play = new RecordButton(activity, mediaSet, "Play", this,
                new Point(711, 265), new Point(-14, -15));
            Stop = new RecordButton(activity, mediaSet, "Stop", this,
                new Point(711, 193), new Point(-14, -15));
            Record = new RecordButton(activity, mediaSet, "Record", this,
                new Point(711, 122), new Point(-14, -15));
            Replay = new RecordButton(activity, mediaSet, "Replay", this,
                new Point(711, 335), new Point(-14, -15));

            Stop.Disable();
            Play.Disable();
        }

        public void RevertToLastState()
        {
            // Since SetState overwrites _lastState, reverting twice swaps back: after Recording
            // then Busy, a revert returns to Recording and leaves Busy as the last state.
            SetState(_lastState);
        }

        public RecordPanelState GetState()
        {
            return _state;
        }

        public void SetState(RecordPanelState state)
        {
            _lastState = _state;
            _state = state;
            switch (_state)
            {
                case RecordPanelState.Recording:
                    // Disable grays and disables every button; Stop.Enable then re-enables Stop
                    // without ungraying it.
                    Disable();
                    Stop.Enable();
                    break;

                case RecordPanelState.RecordingFinished:
                    Record.ButtonDown.Visible = false;
                    Enable();
                    Stop.Disable();
                    break;

                case RecordPanelState.Busy:
                    Disable();
                    break;

                // Handles every value not listed above and leaves gray state untouched, so buttons
                // grayed by an earlier Busy or Recording stay grayed.
                default:
                    Record.Enable();
                    Replay.Enable();

                    Stop.Disable();
                    Play.Disable();
                    break;
            }
        }

        public void Enable()
        {
            foreach (var rb in Buttons)
            {
                rb.Ungray();
                rb.Enable();
            }
        }

        public void Disable()
        {
            foreach (var rb in Buttons)
            {
                rb.Gray();
                rb.Disable();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                foreach (var rb in Buttons)
                {
                    rb.Visible = value;
                }
            }
        }

        public void Dispose()
        {
            foreach (var button in Buttons)
            {
                button.Dispose();
            }
        }
    }
}
