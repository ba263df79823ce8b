/*
 * Supplies hard-coded layout coordinates for the story pages of each numbered data set: for every
 * story, one entry per page with the positions of its text boxes and of its page graphic.
 * GetCoordinateData builds a dictionary of five sets on each call and returns the list for the
 * requested set. Callers pick a story by list position and a page by index. The number of pages in
 * a story decides how many page objects get built, and the count of text positions on a page
 * decides how many text boxes are made and how many StoryText entries that page uses.
 */
using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Activities.MyKindOfArt
{
    /// <summary>
    /// Static holder for the layout table and the two nested classes that describe its shape; it
    /// keeps no state between calls.
    /// </summary>
    public static class MyKindOfArtData
    {
        /// <summary>
        /// Returns the story layouts for dataSet; any key other than 1 through 5 makes the
        /// dictionary indexer throw KeyNotFoundException, as there is no fallback. The dictionary
        /// and every list in it are created anew on each call, so a caller that changes the
        /// returned lists does not affect later calls.
        /// </summary>
        public static List<StoryData> GetCoordinateData(int dataSet)
        {
            // Keyed by data set number; each value holds exactly two stories, and callers read
            // index 0 and 1 directly, so a new set needs at least two stories, listed in story 1,
            // story 2 order.
            var storiesByDataset = new Dictionary<int, List<StoryData>>
            {
                // set 1
                {1, new List<StoryData>
                {
                    new StoryData
                    {
                        // Set 1 is the smallest: each of its two stories has a single page with a
                        // single text box, so each story uses only StoryText[0].
                        StoryNumber = 1,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Positions passed when the page's text boxes are created, in the
                                // order the story's texts are handed out; the first listed point
                                // gets the first text of the page.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 147 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                        },
                    },
                    new StoryData
                    {
                        StoryNumber = 2,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Single text box with a larger Y than story 1's, and the same
                                // graphic position.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 160 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                        },
                    },
                }},

                // set 2
                {2, new List<StoryData>
                {
                    new StoryData
                    {
                        // Pages here hold 2, 1 and 1 text positions, so the story needs four
                        // StoryText entries: page 1 takes indexes 0 and 1, page 2 takes index 2
                        // and page 3 takes index 3.
                        StoryNumber = 1,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Two points give a two-box page: the first box at X 61, the
                                // second at X 441, with the graphic moved to X 71.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 379 },
                                    new QuaviTix.Point { X = 441, Y = 131 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 71, Y = 90 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 100 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 100 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                        },
                    },
                    new StoryData
                    {
                        StoryNumber = 2,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Each of the three pages of this story has two text boxes, so it
                                // uses six StoryText entries, two per page, with page 3 reading
                                // indexes 4 and 5.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 123 },
                                    new QuaviTix.Point { X = 441, Y = 311 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 425, Y = 50 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 356 },
                                    new QuaviTix.Point { X = 441, Y = 354 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 45, Y = 65 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 331 },
                                    new QuaviTix.Point { X = 441, Y = 310 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 6, Y = 50 },
                            },
                        },
                    },
                }},

                // set 3
                {3, new List<StoryData>
                {
                    new StoryData
                    {
                        // Three single-box pages, so this story uses StoryText indexes 0, 1 and 2
                        // in page order.
                        StoryNumber = 1,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Each page of this story places its graphic at its own position
                                // rather than sharing one.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 152 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 454, Y = 45 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 115 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 362, Y = 58 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 116 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 431, Y = 72 },
                            },
                        },
                    },
                    new StoryData
                    {
                        StoryNumber = 2,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Four pages with 2, 1, 1 and 1 text positions, five StoryText
                                // entries in all; page 4 reads index 4 because the three pages
                                // before it hold four positions.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 64, Y = 331 },
                                    new QuaviTix.Point { X = 443, Y = 331 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 91 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 163 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 73 },

                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 30 },
                            },
                        },
                    },
                }},

                // set 4
                {4, new List<StoryData>
                {
                    new StoryData
                    {
                        // Pages with 1, 1 and 2 text positions; page 3 reads StoryText indexes 2
                        // and 3.
                        StoryNumber = 1,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Graphic positions differ from page to page in this story.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 188 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 433, Y = 90 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 264 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 51, Y = 60 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 337 },
                                    new QuaviTix.Point { X = 441, Y = 225 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 18, Y = 26 },
                            },
                        },
                    },
                    new StoryData
                    {
                        StoryNumber = 2,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Three single-box pages sharing one graphic position; only the
                                // text Y changes.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 117 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 168 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 102 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                        },
                    },
                }},

                // set 5
                {5, new List<StoryData>
                {
                    new StoryData
                    {
                        // Pages with 1, 1 and 2 text positions; on page 3 both boxes share Y 410,
                        // one at X 61 and one at X 441.
                        StoryNumber = 1,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Graphic position stays at 0,0 on every page of this story.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 250 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 95 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 410 },
                                    new QuaviTix.Point { X = 441, Y = 410 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 0, Y = 0 },
                            },
                        },
                    },
                    new StoryData
                    {
                        StoryNumber = 2,
                        Pages = new List<PageData>
                        {
                            new PageData
                            {
                                // Three single-box pages with the graphic at X 441, Y 76
                                // throughout, the same point used by both stories of set 1 and by
                                // story 2 of set 4.
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 114 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 73 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                            new PageData
                            {
                                TextPositions = new List<QuaviTix.Point>
                                {
                                    new QuaviTix.Point { X = 61, Y = 58 },
                                },
                                GraphicPosition = new QuaviTix.Point { X = 441, Y = 76 },
                            },
                        },
                    },
                }},
            };

            // Returns the list held in the freshly built dictionary; the lists for the other sets
            // are built and then dropped on every call.
            return storiesByDataset[dataSet];
        }

        /// <summary>
        /// One story's layout: its number and its pages in display order.
        /// </summary>
        public class StoryData
        {
            /// <summary>
            /// Story number within the set; lookups elsewhere go by list position, not by this
            /// value, so list order and number must agree.
            /// </summary>
            public int StoryNumber { get; set; }
            /// <summary>
            /// Pages in display order; page n of a story is read at index n - 1, and the count sets
            /// how many page objects a book builds for the story.
            /// </summary>
            public List<PageData> Pages { get; set; }
        }

        /// <summary>
        /// One page's layout: where each of its text boxes goes and where its graphic goes.
        /// </summary>
        public class PageData
        {
            /// <summary>
            /// One point per text box on the page, in the order the story's texts are handed out.
            /// </summary>
            public List<QuaviTix.Point> TextPositions { get; set; }
            /// <summary>
            /// Location given to the page graphic when the page is built.
            /// </summary>
            public QuaviTix.Point GraphicPosition { get; set; }

            /// <summary>
            /// Starts with an empty TextPositions list so a page made without an initializer
            /// reports zero text boxes instead of a null list; the initializers in this table
            /// replace it.
            /// </summary>
            public PageData()
            {
                TextPositions = new List<QuaviTix.Point>();
            }
        }
    }
}
