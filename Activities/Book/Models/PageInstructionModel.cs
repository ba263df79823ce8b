/*
 * Parses a page's instruction markup into target words, an optional clue and per-target distractor
 * lists, and answers whether a given word is a target or a distractor. CreateFromXML turns each
 * pageInstruction block into one TargetModel. It then hands the same block to
 * ParseDistractorsForSingleTargets, which appends that block's distractors as one inner list.
 * Lookups and equality rely on WordModel.Equals, which ignores case and compares instance numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Book.Models
{
    public class PageInstructionModel : ISerializable {
        private const string WORD_PART_TAG = "wordpart";
        private const string CLUE_TAG = "clue";

        public const string PAGE_INSTRUCTION = "pageInstruction";

        /// <summary>
        /// Filled in document order by CreateFromXML; repeated calls append to the list rather than
        /// reset it.
        /// </summary>
        public List<TargetModel> Targets;
        public string Clue;
        public bool ClueIsWordPartType;
        /// <summary>
        /// Holds one inner list per pageInstruction block that has a distractors element, so
        /// indexes line up with Targets only when every block has one.
        /// </summary>
        public List<List<DistractorModel>> Distractors;

        public bool IsTarget(WordModel model)
        {
            return Targets.Any (x => x.Equals (model));
        }

        public bool IsDistractor(WordModel model)
        {
            if (Distractors == null || Distractors.Count == 0) {
                return false;
            }
            // Contains uses WordModel.Equals. Once the list is non-empty, the cast needs model to
            // be a DistractorModel or null.
            return Distractors.Any (x => x.Contains((DistractorModel)model));
        }

        public bool HasClueWord ()
        {
            return !string.IsNullOrEmpty (Clue);
        }

        public bool TargetIsClueWord(int targetNumber)
        {
            // Uses an ordinal comparison, and targetNumber must be a valid index into Targets.
            return Clue == Targets [targetNumber].Word;
        }

        public void CreateFromXML(string xml)
        {
            // There is no Singleline option, so each block must sit on one line; the lazy match
            // ends each block at its first closing tag.
            var targetMatches = Regex.Matches (xml, string.Format ("<{0}>(.+?)</{0}>", PAGE_INSTRUCTION));
            foreach (Match targetMatch in targetMatches)
            {
                var target = new TargetModel ();
                // Given the whole block, the target reads the first target element inside it.
                target.CreateFromXML (targetMatch.Value);
                if (Targets == null) {
                    Targets = new List<TargetModel> ();
                }
                Targets.Add (target);
                ParseDistractorsForSingleTargets (targetMatch.Value);
            }

            // The clue and the wordpart flag are searched for in the whole input, taking the first
            // match of each.
            var clueMatch = Regex.Match (xml, string.Format ("<{0}>(.+?)</{0}>", CLUE_TAG));
            if (clueMatch.Success) {
                Clue = clueMatch.Groups [1].Value;
            }
            ClueIsWordPartType = false;
            clueMatch = Regex.Match (xml, string.Format ("<{0}>(.+?)</{0}>", WORD_PART_TAG));
            if (clueMatch.Success) {
                // Convert.ToBoolean accepts "true" or "false" in any case and throws
                // FormatException on any other text.
                ClueIsWordPartType = System.Convert.ToBoolean (clueMatch.Groups [1].Value);
            }

        }

        void ParseDistractorsForSingleTargets(string xml)
        {
            var distractorMatch = Regex.Match (xml, string.Format ("<{0}>(.+?)</{0}>", DistractorModel.DISTRACTOR_COLLECTION));
            if (distractorMatch.Success) {
                if (Distractors == null) {
                    Distractors = new List<List<DistractorModel>> ();
                }
                xml = distractorMatch.Value;
                var singleTargetDistractors = new List<DistractorModel> ();
                // Distractors with an instance attribute are collected first and plain ones after,
                // whatever the document order. For example,
                // <distractor>cat</distractor><distractor instance="2">hat</distractor> yields
                // [hat (2), cat].
                var instanceMatches = Regex.Matches (xml, string.Format ("<{0} {1}=\"(\\d+)\">(.+?)<\\/{0}>", DistractorModel.DISTRACTOR, "instance"));
                foreach (Match instanceMatch in instanceMatches) {
                    var distractor = new DistractorModel ();
                    distractor.CreateFromXML (instanceMatch.Value);
                    singleTargetDistractors.Add (distractor);
                }
                var singleMatches = Regex.Matches (xml, string.Format ("<{0}>(.+?)</{0}>", DistractorModel.DISTRACTOR));
                foreach (Match singleMatch in singleMatches) {
                    var distractor = new DistractorModel ();
                    distractor.CreateFromXML (singleMatch.Value);
                    singleTargetDistractors.Add (distractor);
                }
                Distractors.Add (singleTargetDistractors);

            }
        }

        public string Name {
            get {
                return PAGE_INSTRUCTION;
            }
        }

        public override bool Equals (object obj)
        {
            var model = obj as PageInstructionModel;
            if (model == null || (Targets == null) != (model.Targets == null)) {
                return false;
            }
            // Each target here needs an equal target in model; the counts and any extra targets in
            // model are not compared.
            if (Targets != null && Targets.Any (target => !model.Targets.Any(x => x.Equals(target)))) {
                return false;
            }
            if (Clue != model.Clue) {
                return false;
            }
            if (Distractors != null) {
                if (model.Distractors == null || Distractors.Count != model.Distractors.Count) {
                    return false;
                }
                // Inner lists must match element by element in order, but the outer lists may be
                // in any order. When Distractors is null, model's distractors are not looked at.
                return Distractors.All (distractor => model.Distractors.Any (x => x.SequenceEqual (distractor)));
            }
            return true;
        }


        public override int GetHashCode ()
        {
            return base.GetHashCode ();
        }
    }
}
