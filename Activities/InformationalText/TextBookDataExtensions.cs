/*
 * Extension helpers that pull headings out of the tagged text entries of ITextBookData and test
 * strings for heading tags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.TextBook;

namespace Imagine.Activities.InformationalText
{
	public static class TextBookDataExtensions
	{
		/// <summary>
		/// Keeps, in order, the text inside the first &lt;h2&gt;…&lt;/h2&gt; of each entry; entries
		/// without a match are skipped.
		/// </summary>
		public static List<string> GetSectionHeadings(this ITextBookData textBookData)
		{
			return textBookData.HeadingsAndText
				.Select(text => new {text, r = new Regex("<h2>(?<value>.*)</h2>")})
				.Select(a => a.r.Match(a.text))
				.Where(m => m.Success)
				.Select(m => m.Groups["value"].Value)
				.ToList();
		}

		/// <summary>
		/// Only the first entry is checked; the method returns null when that entry has no
		/// &lt;h1&gt;.
		/// </summary>
		public static string GetPageHeading(this ITextBookData textBookData)
		{
			var r = new Regex("<h1>(?<value>.*)</h1>");
			var match = r.Match(textBookData.HeadingsAndText[0]);
			if (!match.Success) {
				return null;
			}

			var title = match.Groups ["value"].Value;
			return title;
		}

		public static bool IsGlossaryWord (this ITextBookData textBookData, string word)
		{
			return textBookData.GlossaryWords.Keys.ToList().Contains (word);
		}

		/// <summary>
		/// This is a substring test, so the tag may appear anywhere in the string.
		/// </summary>
		public static bool IsPageHeading(this string str)
		{
			return str.Contains ("<h1>");
		}

		public static bool IsSectionHeading(this string str)
		{
			return str.Contains ("<h2>");
		}
	}
}
