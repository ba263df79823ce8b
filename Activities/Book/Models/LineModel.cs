/*
 * Holds one numbered line of book text and converts it to and from a small XML fragment of the
 * form <line number="N"><text>…</text></line>. Reading can also bold glossary words. It wraps the
 * first match of each word in <b> tags and removes that word from the caller's dictionary, so
 * later reads that share the dictionary skip it. Equality compares the number and the text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.Extensions;

namespace Imagine.Activities.Book.Models
{
    public class LineModel : ISerializable
    {
        private const string NUMBER_TAG = "number";
        private const string TEXT_TAG = "text";

        public const string LINE = "line";
        public const string LINE_COLLECTION = "lines";

        private const int DEFAULT_LINE_NUMBER = 1;

        public string Text;
        public int Number = DEFAULT_LINE_NUMBER;

        public int WordCount {
            get
            {
                // Counts spaces plus one, and each space counts separately. For example, "the cat
                // sat" is 11 characters and 9 without spaces, which gives 3.
                return this.Text.Length - this.Text.Replace(" ", "").Length + 1;
            }
        }

        /// <summary>
        /// Escapes newlines and double quotes with backslashes so the text can sit inside a quoted
        /// string literal.
        /// </summary>
        string FormatTextForCode(string text)
        {
            text = text.Replace("\n", "\\n");
            text = text.Replace("\"", "\\\"");
            return text;
        }

        public string ToXML (bool forCode)
        {
            // With forCode the attribute quotes are backslash-escaped, so number 3 gives <line
            // number=\"3\">; otherwise it gives plain <line number="3">.
            var xml = string.Format (forCode ? "<{0} {1}=\\\"{2}\\\">" : "<{0} {1}=\"{2}\">", Name, NUMBER_TAG, Number);
            xml += string.Format("<{0}>{1}</{0}>", TEXT_TAG, forCode ? FormatTextForCode(Text) : Text);
            xml += string.Format ("</{0}>", Name);
            return xml;
        }

        public void CreateFromXML (string xml, Dictionary<string, object> glossaryWords = null)
        {
            // The pattern needs exactly one space and a double-quoted digit string; if it is
            // absent, Number keeps its current value, which is 1 for a new model.
            var numberMatch = Regex.Match (xml, string.Format ("<{0} {1}=\"(\\d+)\">", Name, NUMBER_TAG));
            if (numberMatch.Success) {
                Number = int.Parse (numberMatch.Groups [1].Value);
            }
            // Singleline lets the text span newlines, and the lazy match stops at the first
            // </text>. Empty text does not match, which leaves Text unchanged.
            var match = Regex.Match (xml, string.Format("<{0}>(.+?)</{0}>", TEXT_TAG),RegexOptions.Singleline);
            if (match.Success) {
                Text = match.Groups [1].Value;
                if (glossaryWords != null) {
                    Text = AddBoldTags (Text, glossaryWords);
                }
            }
        }

        string AddBoldTags (string text, Dictionary<string, object> glossaryWords)
        {
            bool needsFontSizeReplace = false;

			var sentencesWithWhitespace = text.SplitSentenceWithWhitespace ();
			var newText = "";

			for(int i = 0; i < sentencesWithWhitespace.Length; i++)
			{
				// Whitespace pieces and pieces that start with punctuation are skipped; the
				// glossary lookup uses the dictionary's own key comparer.
				if (sentencesWithWhitespace [i] != " " && !char.IsPunctuation (sentencesWithWhitespace [i] [0]) && glossaryWords.ContainsKey(sentencesWithWhitespace[i]))
				{
					// Removing the key means only the first occurrence is bolded, both in this
					// line and in any later call given the same dictionary.
					glossaryWords.Remove (sentencesWithWhitespace [i]);
					sentencesWithWhitespace [i] = "<b>" + sentencesWithWhitespace [i] + "</b>";
				}
				newText += sentencesWithWhitespace [i];
				// A piece equal to a fontSize entry marks the text for the tag rebuild below.
				if (_inlineHtmlTags.Contains (sentencesWithWhitespace [i]))
				{
					needsFontSizeReplace = true;
				}
			}
			if (needsFontSizeReplace == true)
			{
				for (int i = 0; i < _inlineHtmlTags.Length; i++)
				{
				  // Rebuilds tags written without angle brackets. For example, fontSize
				  // size="20"big words/fontSize matches with $1 = ` size="20"` and $2 = "big
				  // words", and becomes <fontSize size="20">big words</fontSize>.
				  var regexify = _inlineHtmlTags [i] + @"(\s+\w+\=\""\d+\"")((?:\w+\s?)+)/" + _inlineHtmlTags [i];
					var replacement = "<" + _inlineHtmlTags [i] + "$1>$2</" + _inlineHtmlTags [i] + ">";
					newText = Regex.Replace (newText, regexify, replacement);
				}
			}


			return newText;	
        }

		static readonly string[] _inlineHtmlTags = new [] { 
			"fontSize"
		};

        public string Name {
            get {
                return LINE;
            }
        }

        public override bool Equals (object obj)
        {
            LineModel model = obj as LineModel;
            if (Number != model.Number) {
                return false;
            }
            if (Text != model.Text) {
                return false;
            }
            return true;
        }


        public override int GetHashCode ()
        {
            return base.GetHashCode ();
        }
    }
}
