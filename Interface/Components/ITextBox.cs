/*
 * Text box contract that reads single lines or the whole box aloud, returning an AudioWaitEvent
 * and raising ReadTextBoxComplete. It can also bold, highlight or make selectable a phrase given
 * by its text and occurrence. The phrase methods return bools and take ignoreCase, which defaults
 * to false. Bold and unbold default lineNumber to -1, while highlight and unhighlight require it.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface ITextBox
    {
        event EventHandler<AudioSequenceEventArgs> ReadTextBoxComplete;
        double Height { get; set; }
        bool IsDownloaded { get; }
        double Width { get; set; }
        double X { get; set; }
        double Y { get; set; }
        bool AddSelectablePhrase(string phrase, int occurrence, bool wholeInstance = true, bool ignoreCase = false);
        bool BoldPhrase(string phrase, int occurrence, int lineNumber = -1, bool ignoreCase = false);
        void Disable();
        void Enable();
        IText GetText();
        bool HighlightPhrase(string phrase, int occurrence, int lineNumber, bool ignoreCase = false);
        AudioWaitEvent ReadLine(int lineNumber, AudioHighlightOption audioHighlightOption);
        AudioWaitEvent ReadTextBox(AudioHighlightOption audioHighlightOption);
        bool UnBoldPhrase(string phrase, int occurrence, int lineNumber = -1, bool ignoreCase = false);
        void UnHighlightAllText();
        bool UnHighlightPhrase(string phrase, int occurrence, int lineNumber, bool ignoreCase = false);
    }
}
