/*
 * Provides a fixed set of sample prefixes, roots and suffixes, each paired with a Point location,
 * plus a completed word built from one of each. The three arrays hold 2, 4 and 2 entries. Their y
 * values share one sequence, so entries with the same index line up on the same row across the
 * three groups.
 */
using System;
using QuaviTix;

namespace Imagine.Activities.AffixAction
{
    public class AffixSampleData
    {
        /// <summary>
        /// Both prefixes sit at x = 61 - 4 = 57, with y values of 86 and 118, which are 32 apart.
        /// </summary>
        public AffixSample[] Prefixes = new[]
                          {
                              new AffixSample
                                  {
                                      Affix = "re",
                                      Location = new Point(61 - 4, 118 - 32)
                                  },
                              new AffixSample
                                  {
                                      Affix = "un",
                                      Location = new Point(61 - 4, 150 - 32)
                                  }
                          };

        /// <summary>
        /// Combines the first prefix, the third root and the second suffix: re + use + able.
        /// </summary>
        public String CompletedWord = "reusable";

        /// <summary>
        /// Roots sit at x = 185, with y values of 86, 118, 150 and 182, continuing the same 32-step
        /// rows.
        /// </summary>
        public AffixSample[] Roots = new[]
                          {
                              new AffixSample
                                  {
                                      Affix = "play",
                                      Location = new Point(190 - 5, 118 - 32)
                                  },
                              new AffixSample
                                  {
                                      Affix = "take",
                                      Location = new Point(190 - 5, 150 - 32)
                                  },
                              new AffixSample
                                  {
                                      Affix = "use",
                                      Location = new Point(190 - 5, 182 - 32)
                                  },
                              new AffixSample
                                  {
                                      Affix = "do",
                                      Location = new Point(190 - 5, 214 - 32)
                                  }
                          };

        /// <summary>
        /// Suffixes sit at x = 357 - 5 = 352, on the same first two rows as the prefixes.
        /// </summary>
        public AffixSample[] Suffixes = new[]
                          {
                              new AffixSample
                                  {
                                      Affix = "tion",
                                      Location = new Point(357 - 5, 118 - 32)
                                  },
                              new AffixSample
                                  {
                                      Affix = "able",
                                      Location = new Point(357 - 5, 150 - 32)
                                  }
                          };
    }

    /// <summary>
    /// Plain holder pairing affix text with a Point. Both properties are settable after
    /// construction.
    /// </summary>
    public class AffixSample
    {
        public String Affix { get; set; }
        public Point Location { get; set; }
    }
}
