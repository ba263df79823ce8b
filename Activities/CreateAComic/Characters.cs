/*
 * Picks the character asset names for a comic dataset. GetCharsForDataSet maps a set name to a
 * builder, and each builder returns three names. The fixed minisets always return the same f, m
 * and s trio. The pointing, question and neutral sets instead draw one name at random from each of
 * three index ranges, using the injected IRandomFactory. The first neutral draw stores its indices
 * in first, second and third. Every later neutral call removes those three names before drawing,
 * so it can't return any name from that first trio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Factory;

namespace Imagine.Activities.CreateAComic
{
    public class Characters
    {
        /// <summary>
        /// Index into the 20-name neutral list, picked by the first neutral call on this instance.
        /// It stays -1 until then, and ThreeNeutralChars treats -1 as "not drawn yet".
        /// </summary>
        public int first;
        public int second;
        public int third;
        IRandomFactory factory;
        public Characters(IRandomFactory factory)
        {
            this.first = -1;
            this.second = -1;
            this.third = -1;
            this.factory = factory;
        }
        
        public List<String> GetCharsForDataSet(string charSet)
        {
            // A null or unknown set name falls to the default case, so it also uses the neutral
            // set and its draw tracking.
            switch (charSet)
            {
                case "neutral_set":
                    return ThreeNeutralChars();
                case "question_set":
                    return ThreeQuestionChars();
                case "with_map_miniset":
                    return ThreeMapChars();
                case "on_cell_miniset":
                    return ThreeCellChars();
                case "on_cell_winter_miniset":
                    return ThreeCellWinterChars();
                case "blueyellow_marker_miniset":
                    return BlueYellowChars();
                case "with_dad_photo_miniset":
                    return WithDadChars();
                case "with_small_miniset":
                    return WithSmallChars();
                case "sad_miniset":
                    return SadChars();
                case "pointing_prop_set":
                    return ThreePointingChars();
                default:
                    return ThreeNeutralChars();
            };
        }
        private List<String> ThreePointingChars()
        {
            var chars = new List<String>();
            chars.Add("pointing_prop_set_f1");
            chars.Add("pointing_prop_set_f2");
            chars.Add("pointing_prop_set_f3");
            chars.Add("pointing_prop_set_m1");
            chars.Add("pointing_prop_set_m2");
            chars.Add("pointing_prop_set_m3");
            chars.Add("pointing_prop_set_s1");
            chars.Add("pointing_prop_set_s2");
            chars.Add("pointing_prop_set_s3");

            // The three ranges match the f, m and s blocks at indices 0–2, 3–5 and 6–8, so the
            // result is one name of each kind, in that order.
            var first = factory.Next(0, 3);
            var second = factory.Next(3, 6);
            var third = factory.Next(6, 9);

            var ret = new List<String>() { chars.ElementAt(first), chars.ElementAt(second), chars.ElementAt(third) };

            return ret;
        }
        private List<String> ThreeCellChars()
        {
            var ret = new List<String>() { "on_cell_miniset_f", "on_cell_miniset_m", "on_cell_miniset_s" };
            return ret;
        }
        private List<String> ThreeCellWinterChars()
        {
            var ret = new List<String>() { "on_cell_winter_miniset_f", "on_cell_winter_miniset_m", "on_cell_winter_miniset_s" };
            return ret;
        }
        private List<String> BlueYellowChars()
        {
            var ret = new List<String>() { "blueyellow_marker_miniset_f", "blueyellow_marker_miniset_m", "blueyellow_marker_miniset_s" };
            return ret;
        }
        private List<String> WithDadChars()
        {
            var ret = new List<String>() { "with_dad_photo_miniset_f", "with_dad_photo_miniset_m", "with_dad_photo_miniset_s" };
            return ret;
        }
        private List<String> WithSmallChars()
        {
            // These asset names start with with_smallhat_miniset, not with the set key
            // with_small_miniset.
            var ret = new List<String>() { "with_smallhat_miniset_f", "with_smallhat_miniset_m", "with_smallhat_miniset_s" };
            return ret;
        }
        private List<String> ThreeMapChars()
        {
            var ret = new List<String>() { "with_map_miniset_f", "with_map_miniset_m", "with_map_miniset_s" };
            return ret;
        }
        private List<String> SadChars()
        {
            var ret = new List<String>() { "sad_miniset_f", "sad_miniset_m", "sad_miniset_s" };
            return ret;
        }

        private List<String> ThreeQuestionChars()
        {
            var chars = new List<String>();
            chars.Add("question_set_f1");
            chars.Add("question_set_f2");
            chars.Add("question_set_f3");
            chars.Add("question_set_m1");
            chars.Add("question_set_m2");
            chars.Add("question_set_m3");
            chars.Add("question_set_s1");
            chars.Add("question_set_s2");
            chars.Add("question_set_s3");

            // Uses the same three-block draw as ThreePointingChars, applied to the question_set
            // names.
            var first = factory.Next(0, 3);
            var second = factory.Next(3, 6);
            var third = factory.Next(6, 9);

            var ret = new List<String>() { chars.ElementAt(first), chars.ElementAt(second), chars.ElementAt(third) };

            return ret;
        }
        private List<String> ThreeNeutralChars()
        {
            if(first == -1)
            {
                var chars = new List<String>();
                chars.Add("neutral_set_f1");
                chars.Add("neutral_set_f2");
                chars.Add("neutral_set_f3");
                chars.Add("neutral_set_m1");
                chars.Add("neutral_set_m2");
                chars.Add("neutral_set_m3");
                chars.Add("neutral_set_s1");
                chars.Add("neutral_set_s2");
                chars.Add("neutral_set_s3");
                chars.Add("neutral_set_s4");
                chars.Add("neutral_set_s5");
                chars.Add("neutral_set_s6");
                chars.Add("neutral_set_s7");
                chars.Add("neutral_set_s8");
                chars.Add("neutral_set_s9");
                chars.Add("neutral_set_s10");
                chars.Add("neutral_set_s11");
                chars.Add("neutral_set_s12");
                chars.Add("neutral_set_s13");
                chars.Add("neutral_set_s14");

                // Splits the 20 names into blocks 0–6 (f1 to s1), 7–13 (s2 to s8) and 14–19 (s9 to
                // s14). The locals shadow the fields, which is why the assignments below use this.
                var first = factory.Next(0, 7);
                var second = factory.Next(7, 14);
                var third = factory.Next(14, 20);
                // Keeps the indices so the next neutral call can exclude these names.
                this.first = first;
                this.second = second;
                this.third = third;

                var ret = new List<String>() { chars.ElementAt(first), chars.ElementAt(second), chars.ElementAt(third) };

                return ret;
            }
            else
            {
                var chars = new List<String>();
                chars.Add("neutral_set_f1");
                chars.Add("neutral_set_f2");
                chars.Add("neutral_set_f3");
                chars.Add("neutral_set_m1");
                chars.Add("neutral_set_m2");
                chars.Add("neutral_set_m3");
                chars.Add("neutral_set_s1");
                chars.Add("neutral_set_s2");
                chars.Add("neutral_set_s3");
                chars.Add("neutral_set_s4");
                chars.Add("neutral_set_s5");
                chars.Add("neutral_set_s6");
                chars.Add("neutral_set_s7");
                chars.Add("neutral_set_s8");
                chars.Add("neutral_set_s9");
                chars.Add("neutral_set_s10");
                chars.Add("neutral_set_s11");
                chars.Add("neutral_set_s12");
                chars.Add("neutral_set_s13");
                chars.Add("neutral_set_s14");
                // Removes from the highest index down, so each removal doesn't shift the positions
                // still to be removed. This relies on third > second > first, which the separate
                // ranges of the first draw ensure. After this, 17 names remain.
                chars.RemoveAt(this.third);
                chars.RemoveAt(this.second);
                chars.RemoveAt(this.first);

                // With 17 names left, the ranges shrink to 0–5, 6–11 and 12–16. For example, if
                // the first picks were 2, 9 and 15, then f3, s4 and s10 are removed, and index 2
                // now refers to m1.
                var first = factory.Next(0, 6);
                var second = factory.Next(6, 12);
                var third = factory.Next(12, 17);

                // These picks are not stored, so every later neutral call excludes only the first
                // call's trio. Later calls may repeat each other.
                var ret = new List<String>() { chars.ElementAt(first), chars.ElementAt(second), chars.ElementAt(third) };

                return ret;
            }
        }
    }
}
