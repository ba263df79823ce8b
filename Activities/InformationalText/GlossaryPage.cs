/*
 * Builds a right-side textbook page that lists glossary terms with their definitions, in ordinal
 * order by term, and gives each entry a spoken audio sequence. The constructor creates one text
 * per dictionary entry, wires that text's press gestures to the page's three public events, and
 * then sorts and stacks the entries vertically. Entries are looked up through the shared
 * GlossaryTexts list. Enabling, flashing, highlighting, audio playback and disposal all work
 * through that list, so it must be filled before any of those methods are called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.InformationalText
{
	using QuaviTix;
	using Imagine.Interface.Enum;

	public class GlossaryPage : TextBookPage, IDisposable
	{
		#region Events
		/// <summary>
		/// Custom accessors store subscribers in private delegate fields, so the per-entry press
		/// lambdas can raise these events directly.
		/// </summary>
		public event EventHandler<GlossaryDefinitionEventArgs> GlossaryDefinitionPressBegan
		{
			add
			{
				_glossaryDefinitionPressBegan += value;
			}
			remove
			{
				_glossaryDefinitionPressBegan -= value;
			}
		}

		public event EventHandler<GlossaryDefinitionEventArgs> GlossaryDefinitionPressEnded
		{
			add
			{
				_glossaryDefinitionPressEnded += value;
			}
			remove
			{
				_glossaryDefinitionPressEnded -= value;
			}
		}

		public event EventHandler<GlossaryDefinitionEventArgs> GlossaryDefinitionPressed
		{
			add
			{
				_glossaryDefinitionPressed += value;
			}
			remove
			{
				_glossaryDefinitionPressed -= value;
			}
		}

		private EventHandler<GlossaryDefinitionEventArgs> _glossaryDefinitionPressBegan;
		private EventHandler<GlossaryDefinitionEventArgs> _glossaryDefinitionPressEnded;
		private EventHandler<GlossaryDefinitionEventArgs> _glossaryDefinitionPressed;
		#endregion

		#region Constants
		private const int TITLE_FONT_SIZE = 24;
		private const int WORD_FONT_SIZE = 20;
		private const double FONT_TO_PIXEL_RATIO = (double) 40 / 24;
		private const FontFamily NORMAL_FONT = FontFamily.MaiaITC;
		#endregion

		#region Members
		/// <summary>
		/// Each item pairs the raw term (the dictionary key, without markup) with its rendered
		/// entry text and that entry's audio sequence.
		/// </summary>
		readonly List<Tuple<string, Tuple<IText, AudioSequence>>> GlossaryTexts;
		#endregion

		#region Constructors
		/// <summary>
		/// Audio clip numbers come from dictionary enumeration order, before sorting. The second
		/// entry enumerated therefore uses GlossaryWord2 and GlossaryDef2 wherever it ends up after
		/// the sort.
		/// </summary>
		public GlossaryPage
		(
			Activity activity, TextBook parentBook,
			Dictionary<string, string> glossaryWords,
			double width = 355, double height = 547
		) : base(activity, parentBook, Side.Right, null, width, height)
		{
			Type = ContentType.Glossary;
			GlossaryTexts = new List<Tuple<string, Tuple<IText, AudioSequence>>>();
			var textIndex = 0;

			// Initialize glossary words
			var textWidth = Background.Width - PageDefaults.PAGE_TEXT_MARGIN;
			var glossaryLabel = Activity.InitializeText
			(
				"Glossary",
				textWidth, 40,
				new Point(0, 17),
				Background, TITLE_FONT_SIZE
			);
			glossaryLabel.TextAlignment = TextAlignment.Left;

			foreach (var glossaryWord in glossaryWords.Keys)
			{
				// The sequence plays the term voiceover, then the optional first-language
				// narration, then the definition voiceover.
				var glossaryEntryAudioSequence = Activity.InitializeAudioSequence(Activity.InitializeAudio($"GlossaryWord{textIndex + 1}", AudioType.Voiceover));
				// The first-language clip is added only when the student's two language settings
				// differ.
				if (Student.L1 != Student.L2)
				{
					glossaryEntryAudioSequence.Audios.Add(Activity.InitializeAudio($"GlossaryWord{textIndex + 1}L1", AudioType.Narration));
				}
				glossaryEntryAudioSequence.Audios.Add(Activity.InitializeAudio($"GlossaryDef{textIndex + 1}", AudioType.Voiceover));

				// The term is rendered in bold, followed by a colon and its definition. It is
				// created with zero height and a placeholder location; it is positioned after
				// sorting.
				GlossaryTexts.Add(new Tuple<string, Tuple<IText, AudioSequence>>
				(
					glossaryWord,
					new Tuple<IText, AudioSequence>
					(
						Activity.InitializeText
						(
							$"<b>{glossaryWord}:</b> {glossaryWords[glossaryWord]}",
							textWidth, 0,
							new Point(0, 0),
							Background, WORD_FONT_SIZE
						),
						glossaryEntryAudioSequence
					)
				));

				// The list has only been appended to so far, so textIndex is the entry just added.
				var glossaryText = GlossaryTexts[textIndex].Item2.Item1;
				glossaryText.FontFamily = NORMAL_FONT;
				glossaryText.SetHighlightColor(PageDefaults.TEXT_COLOR);
				// glossaryText is declared inside the loop body, so each handler captures its own
				// entry. The event argument carries the full rendered text, including markup,
				// rather than the bare term.
				glossaryText.PressBegan += (s, e) =>
				{
					_glossaryDefinitionPressBegan.RaiseEvent(s, new GlossaryDefinitionEventArgs
					{
						GlossaryText = glossaryText.GetText()
					});
				};
				glossaryText.PressEnded += (s, e) =>
				{
					_glossaryDefinitionPressEnded.RaiseEvent(s, new GlossaryDefinitionEventArgs
					{
						GlossaryText = glossaryText.GetText()
					});
				};
				glossaryText.Pressed += (s, e) =>
				{
					_glossaryDefinitionPressed.RaiseEvent(s, new GlossaryDefinitionEventArgs
					{
						GlossaryText = glossaryText.GetText()
					});
				};

				textIndex++;
			}

			// Sort the glossary texts
			GlossaryTexts.Sort((a, b) => string.Compare (a.Item1, b.Item1, System.StringComparison.Ordinal));

			// Arrange the glossary texts
			var textY = 55d;
			// Entries stack from y = 55 with a 10-pixel gap. For example, heights 30 and 50 place
			// them at 55 and 95, and a third entry at 155.
			foreach (var textItem in GlossaryTexts.Select(tuple => tuple.Item2.Item1))
			{
				textItem.Location = new Point(0, textY);
				textY += textItem.Height + 10;
			}
		}
		#endregion

		#region Methods
		public override void Enable()
		{
			EnableGlossaryWords();
		}

		public override void Disable()
		{
			DisableGlossaryWords();
		}

		/// <summary>
		/// Enables the glossary words.
		/// </summary>
		public void EnableGlossaryWords()
		{
			GlossaryTexts.ForEach(tuple => tuple.Item2.Item1.Enable());
		}

		/// <summary>
		/// Disables the glossary words.
		/// </summary>
		public void DisableGlossaryWords()
		{
			GlossaryTexts.ForEach(tuple => tuple.Item2.Item1.Disable());
		}

		/// <summary>
		/// Starts the flashing.
		/// </summary>
		public void StartFlashing()
		{
			// Only enabled entries start flashing. StopFlashing, by contrast, acts on every entry,
			// so it also clears entries that were disabled while flashing.
			GlossaryTexts.ForEach(tuple => { if (tuple.Item2.Item1.IsEnabled) tuple.Item2.Item1.StartFlashing(); });
		}

		/// <summary>
		/// Stops the flashing.
		/// </summary>
		public void StopFlashing()
		{
			GlossaryTexts.ForEach(tuple => tuple.Item2.Item1.StopFlashing());
		}

		/// <summary>
		/// Highlight this glossary page's text
		/// </summary>
		public void Highlight()
		{
			// Like StartFlashing, only enabled entries are highlighted, while Unhighlight clears
			// every entry.
			GlossaryTexts.ForEach(tuple => { if (tuple.Item2.Item1.IsEnabled) tuple.Item2.Item1.Highlight(); });
		}

		/// <summary>
		/// Unhighlight this glossary page's text.
		/// </summary>
		public void Unhighlight()
		{
			GlossaryTexts.ForEach(tuple => tuple.Item2.Item1.Unhighlight());
		}

		/// <summary>
		/// Highlight the specified glossary word.
		/// </summary>
		/// <param name="glossaryWord">Glossary word.</param>
		public void Highlight(string glossaryWord)
		{
			GlossaryTexts.ForEach
			(
				tuple =>
				{
					// The match is an exact, case-sensitive comparison against the bare term. A
					// term not on this page changes nothing.
					if (tuple.Item1 != glossaryWord)
					{
						return;
					}

					tuple.Item2.Item1.HighlightAllText();
				}
			);
		}

		/// <summary>
		/// Unhighlight the specified glossary word.
		/// </summary>
		/// <param name="glossaryWord">Glossary word.</param>
		public void Unhighlight(string glossaryWord)
		{
			GlossaryTexts.ForEach
			(
				tuple =>
				{
					if (tuple.Item1 != glossaryWord)
					{
						return;
					}

					tuple.Item2.Item1.UnHighlightAllText();
				}
			);
		}

		/// <summary>
		/// Plays the glossary term audio and the glossary definition
		/// </summary>
		/// <returns>The glossary and definition.</returns>
		/// <param name="glossaryEntry">Glossary entry.</param>
		public AudioWaitEvent PlayGlossaryAndDefinition(IText glossaryEntry)
		{
			// The entry is matched by reference. Single throws InvalidOperationException if the
			// text does not belong to this page.
			return Activity.AudioManager.Play (GlossaryTexts.Single (text => text.Item2.Item1 == glossaryEntry).Item2.Item2);
		}

		public void Dispose()
		{
			// Only the entry texts are disposed. Their audio sequences are left untouched.
			foreach (var textItem in GlossaryTexts)
			{
				textItem.Item2.Item1.Dispose();
			}
		}
		#endregion
	}

	#region Event Args
	/// <summary>
	/// GlossaryText holds the pressed entry's full rendered text, as returned by GetText.
	/// </summary>
	public class GlossaryDefinitionEventArgs : EventArgs
	{
		#region Properties
		public string GlossaryText { get; set; }
		#endregion
	}
	#endregion
}
