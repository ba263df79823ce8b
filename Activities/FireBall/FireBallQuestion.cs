/*
 * Holds one question: the target word and its distractors as text objects, their spoken audio, and
 * the target text with the word part wrapped in underline tags. Each audio clip is looked up by a
 * key built from the trimmed word, and a flag picks the slow variant. The class shows, hides and
 * fades all its words together. It reports itself as downloaded only when all its audio is
 * downloaded.
 */
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FireBall {
	public class FireBallQuestion : IDownloadable {
		private bool _visible;

		public IAudio TargetWordAudio { get; private set; }
		public IAudio TargetWordAudioSlow { get; private set; }
		public List<IAudio> DistractorWordAudios { get; private set; }

		public IText TargetWord { get; private set; }
		public List<IText> DistractorWords { get; private set; }

		public string TargettWordWithUnderlineTags { get; private set; }

		public IText IncorrectWordSelected { get; set; }
		public IAudio IncorrectWordAudio { get; set; }

		/// <summary>
		/// Setting this passes the value to the target text and to every distractor text; the audio
		/// is not affected.
		/// </summary>
		public bool Visible {
			get { return _visible; }
			set {
				_visible = value;

				TargetWord.Visible = _visible;

				foreach (var word in DistractorWords) {
					word.Visible = _visible;
				}
			}
		}

		public FireBallQuestion(IAudioFactory audioFactory, ITextFactory textFactory, IMediaSet mediaSet, string target, string wordPart, List<string> distractors, bool targetAudioSlow = false, bool distractorAudioSlow = false) {
			var trimmedTarget = target.Trim();
			wordPart = wordPart.Trim();

			TargetWordAudio = targetAudioSlow ? audioFactory.Create(mediaSet, "WBA_" + trimmedTarget + "_slow_vinny", AudioType.Spoken, AudioRequirement.Mandatory) : audioFactory.Create(mediaSet, "WBA_" + trimmedTarget + "_vinny", AudioType.Spoken, AudioRequirement.Mandatory);
			TargetWord = textFactory.Create(trimmedTarget);
			DistractorWords = new List<IText>();
			DistractorWordAudios = new List<IAudio>();

			// The target must contain wordPart, ignoring case, or IndexOf returns -1 and Substring
			// throws. Example: target "Cat" with wordPart "at" gives index 1 and s = "C". The
			// remainder starts at index 3, so the result is "C<u>at</u>". The tagged part keeps
			// wordPart's own casing, not the target's.
			var s = trimmedTarget.Substring(0, trimmedTarget.ToLower().IndexOf(wordPart.ToLower()));
			TargettWordWithUnderlineTags = s + "<u>" + wordPart + "</u>" + trimmedTarget.Substring(trimmedTarget.ToLower().IndexOf(wordPart.ToLower()) + wordPart.Length);

			foreach (string distractor in distractors) {
				var trimmedDistractor = distractor.Trim();
				DistractorWords.Add(textFactory.Create(trimmedDistractor));
				DistractorWordAudios.Add(distractorAudioSlow ? audioFactory.Create(mediaSet, "WBA_" + trimmedDistractor + "_slow_vinny", AudioType.Spoken, AudioRequirement.Mandatory) : audioFactory.Create(mediaSet, "WBA_" + trimmedDistractor + "_vinny", AudioType.Spoken, AudioRequirement.Mandatory));
			}
		}

		/// <summary>
		/// Returns one wait event per word, distractors first and then the target, so the caller
		/// can wait on all of them.
		/// </summary>
		public WaitEvent[] FadeOut(float milliseconds) {
			List<WaitEvent> waitEvents = new List<WaitEvent>();

			foreach (IText word in DistractorWords) {
				waitEvents.Add(word.FadeOut(milliseconds));
			}

			waitEvents.Add(TargetWord.FadeOut(milliseconds));

			return waitEvents.ToArray();
		}

		public WaitEvent[] FadeIn(float milliseconds) {
			List<WaitEvent> waitEvents = new List<WaitEvent>();

			foreach (IText word in DistractorWords) {
				waitEvents.Add(word.FadeIn(milliseconds));
			}

			waitEvents.Add(TargetWord.FadeIn(milliseconds));

			return waitEvents.ToArray();
		}

		public bool IsDownloaded {
			get {
				// True only if every audio clip reports downloaded. The slow target audio counts
				// only when it is set, and with no distractors the target audio alone decides.
				bool value = true;

				value &= TargetWordAudio.IsDownloaded;

				if (TargetWordAudioSlow != null) {
					value &= TargetWordAudioSlow.IsDownloaded;
				}
				
				foreach (var downloadable in DistractorWordAudios) {
					value &= downloadable.IsDownloaded;
				}

				return value;
			}
		}

		/// <summary>
		/// Wraps this question in a DownloadWaitEvent for the caller to wait on.
		/// </summary>
		public DownloadWaitEvent Download() {
			return new DownloadWaitEvent(this);
		}

		public IMediaElementLoader MediaElementLoader {
			get { return null; }
		}
	}
}
