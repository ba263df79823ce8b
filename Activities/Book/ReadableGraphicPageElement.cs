/*
 * Ties a picture on the page to an audio sequence, so the picture highlights and rises to the
 * front while each audio plays. The constructor subscribes per-audio handlers for that visual
 * feedback. It also adds handlers on the first audio's start and the last audio's stop, which
 * raise StartedReading and StoppedReading for the whole sequence. Pressing the element plays the
 * sequence. Dispose removes every subscription so the audios no longer call into the disposed
 * element.
 */
using System.Linq;
using Imagine.Activities.Book.Events;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using QuaviTix;

namespace Imagine.Activities.Book
{
    public class ReadableGraphicPageElement : GraphicPageElement, IReadable {
		
		int _oldZIndex;
	    readonly AudioSequence _audibleElement;

        private ReadingEventHandler _startedReading;
        private ReadingEventHandler _stoppedReading;

        public ReadableGraphicPageElement(Activity activity, AudioSequence audibleElement, IGraphic visibleElement, double defaultScale, IGraphic visibleElementHighlight = null) : base(activity, visibleElement, defaultScale, visibleElementHighlight, true)
        {
            _audibleElement = audibleElement;

            // The sequence needs at least one audio, since First and Last throw on an empty one; a
            // single audio both starts and ends the sequence.
            foreach (var audio in _audibleElement.Audios) {
                audio.Started += AudioStartedHandler;
                audio.Stopped += AudioStoppedHandler;
            }
			_audibleElement.Audios.First().Started += AudioSequenceStartedHandler;
			_audibleElement.Audios.Last().Stopped += AudioSequenceStoppedHandler;
		}

		/// <summary>
		/// Only the per-audio highlight handlers are removed; the sequence start and stop events
		/// keep firing.
		/// </summary>
		public void RemoveDefaultAudioHandlers()
		{
			foreach (var audio in _audibleElement.Audios) {
				audio.Started -= AudioStartedHandler;
				audio.Stopped -= AudioStoppedHandler;
			}
		}

        protected override void PressedHandler(object sender, PressEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            // Presses with X within 70 of the parent's right edge and Y under 70 are left alone:
            // no base handling, no audio, and Handled stays false.
            if (VisibleElement.ParentSprite != null && args.Point.X > (VisibleElement.ParentSprite.Width - 70) && args.Point.Y < 70)
            {
                 
            }
            else
            {
                base.PressedHandler(sender, args);
                // Marking the press handled makes any handler that checks Handled, including this
                // one, skip it.
                args.Handled = true;
                Activity.AudioManager.Play(GetAudio());
            }
        }

        protected void AudioStartedHandler(object sender, AudioEventArgs args)
        {
            BringToFront();
            Highlight();
        }

        protected void AudioStoppedHandler(object sender, AudioEventArgs args)
        {
            BringBack();
            Unhighlight();
        }

        private void AudioSequenceStartedHandler(object sender, AudioEventArgs args)
        {
            if (_startedReading != null)
            {
                _startedReading(this, new ReadingEventArgs());
            }
        }

        private void AudioSequenceStoppedHandler(object sender, AudioEventArgs args)
        {
            if (_stoppedReading != null)
            {
                _stoppedReading(this, new ReadingEventArgs());
            }
        }

        public void BringToFront()
        {
            // BringBack restores the saved index, so calls must pair; a second BringToFront before
            // BringBack would save 100 as the old index.
            _oldZIndex = VisibleElement.ZIndex;
            VisibleElement.ZIndex = 100;
        }

        public void BringBack()
        {
            VisibleElement.ZIndex = _oldZIndex;
            _oldZIndex = 0;
        }

        public event ReadingEventHandler StartedReading
        {
            add
            {
                _startedReading += value;
            }
            remove
            {
                _startedReading -= value;
            }
        }
        public event ReadingEventHandler StoppedReading
        {
            add
            {
                _stoppedReading += value;
            }
            remove
            {
                _stoppedReading -= value;
            }
        }

        public AudioSequence GetAudio()
        {
            return _audibleElement;
        }

        /// <summary>
        /// Only removes the highlight; audio playback is not touched here.
        /// </summary>
        public void Stop()
        {
            ((IHighlightable)VisibleElement).Unhighlight();
        }

        public override void Dispose() {
            Unhighlight();
            _startedReading = null;
            _stoppedReading = null;
            foreach (var audio in _audibleElement.Audios)
            {
                audio.Started -= AudioStartedHandler;
                audio.Stopped -= AudioStoppedHandler;
            }
			_audibleElement.Audios.First().Started -= AudioSequenceStartedHandler;
			_audibleElement.Audios.Last().Stopped -= AudioSequenceStoppedHandler;
            base.Dispose();
        }
    }
}
