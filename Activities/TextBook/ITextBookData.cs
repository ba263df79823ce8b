/*
 * Data contract for one TextBook activity. It holds the title and a table of contents mapping
 * strings to integers, plus the ToC, heading and glossary values marked correct. It also holds
 * left and right page captions with their visual-aid positions, chart and sidebar placement,
 * glossary word pairs, index text, paragraph font size, and the section and chart heading lists.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviTix;

namespace Imagine.Activities.TextBook {
    public interface ITextBookData {
        string Title { get; set; }
        Dictionary<string, int> TableOfContents { get; set; }

        int ToCCorrect { get; set; }
        string CorrectHeading { get; set; }
        List<string> HeadingsAndText { get; set; }

        string CorrectGlossWord { get; set; }
        List<string> LeftPageCaptions { get; set; }
        List<Point> LeftPageAidLocs { get; set; }
        Point ChartLoc { get; set; }
        List<string> RightPageCaptions { get; set; }
        List<Point> RightPageAidLocs { get; set; }
        string SidebarText { get; set; }
        Point SidebarLoc { get; set; }
        Dictionary<string, string> GlossaryWords { get; set; }

        string Index { get; set; }

        int ParaFontSize { get; set; }

        string[] DisabledSectionHeadings { get; set; }
        string[] ChartHeadings { get; set; }
    }
}
