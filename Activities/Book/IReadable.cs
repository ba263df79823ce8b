/*
 * A readable item supplies an audio sequence, can be stopped, and reports when reading starts and
 * stops.
 */
using Imagine.Activities.Book.Events;
using Imagine.Interface.Media;

namespace Imagine.Activities.Book {
    public interface IReadable {
        AudioSequence GetAudio();

        void Stop();

        event ReadingEventHandler StartedReading;
        event ReadingEventHandler StoppedReading;
    }
}
