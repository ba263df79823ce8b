/*
 * Highlights words of a text in step with audio playback. Each audio piece's cue points report a
 * word; the word is lowercased and counted, so its nth cue highlights its nth occurrence in the
 * text. Reset clears the counts so the next cue of a word highlights its first occurrence again,
 * and stopping any audio clears the highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuaviTix;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.UnderstandingContext
{
	internal class SyncHighlighter
	{

		#region public bool Enabled { get; set; }

		public bool Enabled { get; set; }
		#endregion

		#region public SyncHighlighter(audio)

		public SyncHighlighter(IText text, params IAudio[] audio)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			if (audio == null)
				throw new ArgumentNullException("audio");

			if (!audio.Any())
				throw new ArgumentException("audio must not be empty", "audio");

			_instances = new Dictionary<string, int>();

			_textToHighlight = text;
			
			foreach (var audioPiece in audio)
			{
				audioPiece.CuePointReached += new CuePointReachedEventHandler(audio_CuePointReached);
				audioPiece.Stopped += new AudioEventHandler(audio_Stopped);
			}

			Enabled = true;
		}

		#endregion

		#region public void Reset()

		public void Reset()
		{
			_instances.Clear();
		}

		#endregion

		#region public void Enable()

		public void Enable()
		{
			Enabled = true;
		}

		#endregion

		#region public void Disable()

		public void Disable()
		{
			Enabled = false;
		}

		#endregion

		#region private void audio_Stopped(...)

		/// <summary>
		/// Runs whether or not the highlighter is enabled.
		/// </summary>
		private void audio_Stopped(object sender, AudioEventArgs e)
		{
			_textToHighlight.Unhighlight();
		}

		#endregion

		#region private void audio_CuePointReached(...)

		/// <summary>
		/// Cues are ignored while disabled, so counts stop advancing too.
		/// </summary>
		private void audio_CuePointReached(object sender, CuePointReachedEventArgs e)
		{
			if (Enabled)
			{
				_textToHighlight.Unhighlight();

				SyncHighlight(e.Text.ToLower());
			}
		}

		#endregion

		#region private void SyncHighlight(word)

		/// <summary>
		/// Example: cues "the", "cat", "The" highlight occurrence 1 of "the", occurrence 1 of
		/// "cat", then occurrence 2 of "the".
		/// </summary>
		private void SyncHighlight(string word)
		{
			int instance;

			if (_instances.ContainsKey(word))
			{
				Dictionary<string, int> lookup;
				lookup = _instances;

				string key;
				key = word;

				instance = lookup[key] = (lookup[key] + 1);
			}
			else
			{
				instance = _instances[word] = 1;
			}

			_textToHighlight.HighlightText(word, instance);
		}

		#endregion

		private IText _textToHighlight;
		/// <summary>
		/// Maps each lowercased cue word to how many times it has been cued since the last Reset.
		/// </summary>
		private Dictionary<string, int> _instances;
	}
}
