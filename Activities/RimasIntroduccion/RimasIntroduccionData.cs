/*
 * Holds the fixed word lists for a rhyming introduction activity as two public static lists of
 * word-and-graphic-name pairs that other code reads directly. Data gives four rounds, each with a
 * main word, a target word that rhymes with it and a distractor word that does not. EndData lists
 * four words in adjacent rhyming pairs. Both lists are mutable and shared, so any runtime change
 * is seen by every later reader.
 */
using System.Collections.Generic;

namespace Imagine.Activities.RimasIntroduccion
{
    public class RimasIntroduccionData
    {
        /// <summary>
        /// One word and its graphic name for the closing part; entries 0 and 1 (luna, cuna) rhyme,
        /// as do 2 and 3 (paleta, maleta).
        /// </summary>
        public class EndActivityData
        {
            public string TextToDisplay { get; set; }
            public string GraphicToDisplay { get; set; }
        }

        /// <summary>
        /// One round: Main is the prompt word, Target rhymes with it (rata, lata) and Dis does not
        /// (maiz).
        /// </summary>
        public class InteractivePartData
        {
            public string MainTextToDisplay { get; set; }
            public string MainGraphicToDisplay { get; set; }
            public string TargetTextToDisplay { get; set; }
            public string TargetGraphicToDisplay { get; set; }
            public string DisTextToDisplay { get; set; }
            public string DisGraphicToDisplay { get; set; }

        }

        /// <summary>
        /// Rhyming pairs exist only through adjacent positions, so reordering or inserting entries
        /// here splits them.
        /// </summary>
        public static List<EndActivityData>EndData =
            new List<EndActivityData>
            {
                new EndActivityData
                {
                    TextToDisplay = "luna",
                    GraphicToDisplay = "icon_moon"
                },
                new EndActivityData
                {
                    TextToDisplay = "cuna",
                    GraphicToDisplay = "icon_crib"
                },
                new EndActivityData
                {
                    TextToDisplay = "paleta",
                    GraphicToDisplay = "icon_lollipop"
                },
                new EndActivityData
                {
                    TextToDisplay = "maleta",
                    GraphicToDisplay = "icon_suitcase"
                }
            };

        /// <summary>
        /// A word may play different roles across rounds: ropa is the distractor in the second
        /// round and the target in the fourth, both with icon_clothes; the property order inside
        /// each entry varies but has no effect.
        /// </summary>
        public static List<InteractivePartData> Data =
            new List<InteractivePartData>
            {
                new InteractivePartData
                {
                    MainTextToDisplay = "rata",
                    MainGraphicToDisplay = "icon_rat",
                    TargetTextToDisplay = "lata",
                    TargetGraphicToDisplay = "icon_can",
                    DisTextToDisplay = "maiz",
                    DisGraphicToDisplay = "icon_corn"
                },
                new InteractivePartData
                {
                    MainTextToDisplay = "niña",
                    MainGraphicToDisplay = "icon_girl",
                    DisTextToDisplay = "ropa",
                    DisGraphicToDisplay = "icon_clothes",
                    TargetTextToDisplay = "piña",
                    TargetGraphicToDisplay = "icon_pineapple"
                },
                new InteractivePartData
                {
                    MainTextToDisplay = "rama",
                    MainGraphicToDisplay = "icon_branch",
                    DisTextToDisplay = "toro",
                    DisGraphicToDisplay = "icon_bull",
                    TargetTextToDisplay = "cama",
                    TargetGraphicToDisplay = "icon_bed"
                },
                new InteractivePartData
                {
                    MainTextToDisplay = "sopa",
                    MainGraphicToDisplay = "icon_soup",
                    TargetTextToDisplay = "ropa",
                    TargetGraphicToDisplay = "icon_clothes",
                    DisTextToDisplay = "taza",
                    DisGraphicToDisplay = "icon_cup"
                }
            };
    }
}
