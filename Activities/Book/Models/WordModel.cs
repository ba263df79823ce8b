/*
 * Target and distractor words share WordModel, which reads and writes a single element named by
 * the subclass's Name. An optional instance attribute tells which occurrence of the word is meant.
 * Equality ignores both case and subtype.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Book.Models
{
	public class TargetModel : WordModel
	{
		public const string TARGET = "target";
		public const string MULTI_TARGET = "targets"; 

		public override string Name {
			get {
				return TARGET;
			}
		}
	}

	public class DistractorModel : WordModel
	{
		public const string DISTRACTOR = "distractor";
		public const string DISTRACTOR_COLLECTION = "distractors"; 

		public override string Name {
			get {
				return DISTRACTOR;
			}
		}
	}

	public abstract class WordModel : ISerializable {

		const int DEFAULT_INSTANCE_NUMBER = 1;

		public abstract string Name { get; }

		public string Word { get; set; }
		public int Instance = DEFAULT_INSTANCE_NUMBER;

		public string ToXML (bool forCode)
		{
			// Instance 1 is the default and is left out, so a target with Instance 2 and Word
			// "cat" gives <target instance="2">cat</target>.
			var instanceAttribute = Instance != DEFAULT_INSTANCE_NUMBER ? string.Format (" {0}=\"{1}\"", "instance", Instance) : "";
			return string.Format ("<{0}{1}>{2}</{0}>", Name, instanceAttribute, Word);
		}

		public void CreateFromXML (string xml)
		{
			// The attributed form is tried first; a plain element leaves Instance unchanged.
			var match = Regex.Match (xml, string.Format ("<{0} {1}=\"(\\d+)\">(.+?)<\\/{0}>", Name, "instance"));
			if (match.Success) {
				Instance = int.Parse (match.Groups [1].Value);
				Word = match.Groups [2].Value;
			} else {
				match = Regex.Match (xml, string.Format ("<{0}>(.+?)</{0}>", Name));
				if (match.Success) {
					Word = match.Groups [1].Value;
				}
			}
		}

		public void CreateFromDictionary(Dictionary<string, object> data, int dataSet)
		{
			// Reads the entry keyed by Name, such as data["target"]; a missing key throws.
			Word = (string)data [Name];
		}

		public override bool Equals (object obj)
		{
			var model = obj as WordModel;
		    if (model == null) return false;

		    // The comparison is current-culture and case-insensitive, so "Cat" equals "cat". A
		    // target and a distractor with the same word and instance are equal.
		    if (!string.Equals (Word, model.Word, System.StringComparison.CurrentCultureIgnoreCase)) {
				return false;
			}
			if (Instance != model.Instance) {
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
