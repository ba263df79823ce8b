/*
 * Builds highlighters that sync text with audio, taken from either an AudioSequence or a single
 * IAudio. Overloads add whether cue points are named, custom delimiter characters, or a start
 * index. Only the IAudio overload without delimiters gives isCuePointsNamed a default, which is
 * true.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IAudioSyncHighlighterFactory
    {
        IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text);
        IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, bool isCuePointsNamed);
        IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, bool isCuePointsNamed, int startIndex);
        IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, char[] delimeters, bool isCuePointsNamed);
        IAudioSyncHighlighter Create(IAudio audio, IText text, bool isCuePointsNamed = true);
        IAudioSyncHighlighter Create(IAudio audio, IText text, char[] delimeters, bool isCuePointsNamed);
    }
}
