using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using Imagine.Framework.Components.Implementation;

namespace Imagine.Framework.Components.Factory
{
	/// <summary>
	/// Component factory for an <see cref="Imagine.Framework.Components.Implementation.AudioSyncHighlighter"/> component.
	/// </summary>
	public class AudioSyncHighlighterFactory : IAudioSyncHighlighterFactory
	{
		/// <summary>
		/// Stateless. Every Create overload returns a new highlighter.
		/// </summary>
		public AudioSyncHighlighterFactory()
		{
		}
        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object.
        /// </summary>
        /// <param name="audio">The audio file that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <param name="isCuePointsNamed">True if cuepoints are named, false otherwise.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(IAudio audio, IText text, bool isCuePointsNamed = true)
        {
            // A single audio clip is wrapped in a one-item AudioSequence. No delimiters are
            // passed, and highlighting starts at cue index 0.
            return new AudioSyncHighlighter(new AudioSequence(audio), text, null, isCuePointsNamed, 0);
        }

        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object.
        /// </summary>
        /// <param name="audio">The audio file that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <param name="delimeters">List of delimeters used to parse text into cue points</param>
        /// <param name="isCuePointsNamed">True if cuepoints are named, false otherwise.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(IAudio audio, IText text, char[] delimeters, bool isCuePointsNamed)
        {
            return new AudioSyncHighlighter(new AudioSequence(audio), text, delimeters, isCuePointsNamed, 0);
        }

        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object with named cue points.
        /// </summary>
        /// <param name="audioSequence">The sequence of audio files that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text)
        {
            // This overload always treats cue points as named.
            return new AudioSyncHighlighter(audioSequence, text, null, true, 0);
        }

        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object.
        /// </summary>
        /// <param name="audioSequence">The sequence of audio files that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <param name="isCuePointsNamed">True if cuepoints are named, false otherwise.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, bool isCuePointsNamed)
        {
            return new AudioSyncHighlighter(audioSequence, text, null, isCuePointsNamed, 0);
        }

        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object.
        /// </summary>
        /// <param name="audioSequence">The sequence of audio files that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <param name="isCuePointsNamed">True if cuepoints are named, false otherwise.</param>
        /// <param name="startIndex">The index of the first cue point in the text to highlight.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, bool isCuePointsNamed, int startIndex)
        {
            // The only overload that starts from a cue index other than 0.
            return new AudioSyncHighlighter(audioSequence, text, null, isCuePointsNamed, startIndex);
        }

        /// <summary>
        /// Create an <see cref="AudioSyncHighlighter"/> object.
        /// </summary>
        /// <param name="audioSequence">The sequence of audio files that we will highlight sync to.</param>
        /// <param name="text">The text we will highlight.</param>
        /// <param name="delimeters">List of delimeters used to parse text into cue points</param>
        /// <param name="isCuePointsNamed">True if cuepoints are named, false otherwise.</param>
        /// <returns>A newly created <see cref="IAudioSyncHighlighter"/> object.</returns>
        public IAudioSyncHighlighter Create(AudioSequence audioSequence, IText text, char[] delimeters, bool isCuePointsNamed)
        {
            return new AudioSyncHighlighter(audioSequence, text, delimeters, isCuePointsNamed, 0);
        }
	}
}
