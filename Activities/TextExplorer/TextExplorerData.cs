/*
 * Builds the page content for one of six numbered textbook datasets by fetching a dataset record
 * from TextExplorerDataProvider and reshaping it into the properties of ITextBookData. The
 * constructor walks the record's list items to fill a table of contents, a glossary and an ordered
 * list of HTML-tagged heading and paragraph strings. A switch on the dataset number then sets
 * captions, aid positions, chart and sidebar positions and font size, mostly from fixed
 * per-dataset values. Title, SidebarText and Index are not stored here; they read and write the
 * record's non-list data directly. Properties that a dataset's case does not set are left
 * unassigned.
 */
using System.Collections.Generic;
using Imagine.Activities.TextBook;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.TextExplorer
{
  class TextExplorerData : ITextBookData
  {
    /// <summary>
    /// Record returned by the provider and held for the object's lifetime, because Title,
    /// SidebarText and Index read and write its non-list part on every access.
    /// </summary>
    private readonly TextExplorerDatasetData _datasetData;
    /// <summary>
    /// Setting this changes the dataset record itself, not a copy held by this class.
    /// </summary>
    public string Title
    {
      get { return _datasetData.TextbookNonlistData.Title; }
      set { _datasetData.TextbookNonlistData.Title = value; }
    }

    /// <summary>
    /// Maps each list item's section title to its page number. It is filled with Add, so a null or
    /// repeated title within a dataset makes the constructor throw.
    /// </summary>
    public Dictionary<string, int> TableOfContents { get; set; }

    public int ToCCorrect { get; set; }

    public string CorrectHeading { get; set; }

    /// <summary>
    /// Display strings in page order, each wrapped in an h1, h2 or p tag. Some datasets also get
    /// empty "&lt;p&gt;&lt;/p&gt;" entries after particular items.
    /// </summary>
    public List<string> HeadingsAndText { get; set; }

    public string CorrectGlossWord { get; set; }

    public List<string> LeftPageCaptions { get; set; }

    public List<Point> LeftPageAidLocs { get;  set; }

    public List<string> RightPageCaptions { get; set; }

    public List<Point> RightPageAidLocs { get; set; }
    public Point ChartLoc { get; set; }

    public string SidebarText
    {
      get { return _datasetData.TextbookNonlistData.SidebarText; }
      set { _datasetData.TextbookNonlistData.SidebarText = value; }
    }
    public Point SidebarLoc { get; set; }

    public Dictionary<string, string> GlossaryWords { get; set; }

    public string Index
    {
      get { return _datasetData.TextbookNonlistData.IndexText; }
      set { _datasetData.TextbookNonlistData.IndexText = value; }
    }
    
    public int ParaFontSize { get; set; }
    /// <summary>
    /// Set only for datasets 4 and 6, and null for the others.
    /// </summary>
    public string[] DisabledSectionHeadings { get; set; }
    /// <summary>
    /// Set only for datasets 3 and 4, and null for the others.
    /// </summary>
    public string[] ChartHeadings { get; set; }
    

    /// <summary>
    /// Each sticky-note array has six entries. None of these positions depend on the dataset number
    /// or the loaded data.
    /// </summary>
    public Point[] TitleStickyNoteLocations = new Point[]{ new Point(394, 120),
                                                           new Point(394, 120),
                                                           new Point(394, 120),
                                                           new Point(394, 120),
                                                           new Point(394, 120),
                                                           new Point(394, 120)};
    public Point[] HeadingStickyNoteLocations = new Point[]{ new Point(20, 120),
                                                             new Point(394, 120),
                                                             new Point(394, 120),
                                                             new Point(394, 120),
                                                             new Point(394, 120),
                                                             new Point(394, 120)};
    public Point[] BoldWordStickyNoteLocations = new Point[]{new Point(394, 200),
                                                             new Point(394, 72),
                                                             new Point(394, 72),
                                                             new Point(394, 140),
                                                             new Point(394, 72),
                                                             new Point(394, 10)};
    public Point[] VisualAidStickyNoteLocations = new Point[]{new Point(0, 72),
                                                               new Point(394, 72),
                                                               new Point(0, 72),
                                                               new Point(0, 72),
                                                               new Point(0, 72),
                                                               new Point(0, 72)};
    public Point[] SidebarStickyNoteLocations = new Point[] {new Point(26, 195),
                                                               new Point(26, 195),
                                                               new Point(26, 195),
                                                               new Point(26, 195),
                                                               new Point(26, 195),
                                                               new Point(26, 195)};
    
    /// <summary>
    /// Unlike the arrays above, these are single positions.
    /// </summary>
    public Point ToCStickyNoteLocation = new Point(29, 199);
    public Point GlossaryStickyNoteLocation = new Point(25, 203);
    public Point IndexStickyNoteLocation = new Point(28, 190);

    public TextExplorerData(int dataSet, TextExplorerDataProvider dataProvider)
    {
      // The record is fetched and the list loop runs before the switch checks the dataset number.
      _datasetData = dataProvider.GetDatasetData(dataSet);

      // The page always opens with the section title and text. A null SectionTitle concatenates as
      // nothing, which gives "<h1></h1>", because the provider turns empty strings into null.
      this.HeadingsAndText = new List<string> { "<h1>" + _datasetData.TextbookNonlistData.SectionTitle + "</h1>",
                                                 "<p>" + _datasetData.TextbookNonlistData.SectionText + "</p>" };
      this.TableOfContents = new Dictionary<string, int>();
      this.GlossaryWords = new Dictionary<string, string>();

      // Items are visited in list order, and the index i drives the per-dataset exceptions below.
      for(int i = 0; i < _datasetData.TextbookListData.Count; i++)
      {
        var currentListItem = _datasetData.TextbookListData[i];
        // This runs for every item, including items with no heading, so every item needs a unique,
        // non-null ToCSectionTitle.
        this.TableOfContents.Add(currentListItem.ToCSectionTitle, currentListItem.ToCPageNumber);

        // A null check is enough here because the provider stores missing or empty glossary words
        // as null.
        if (currentListItem.GlossaryWord != null)
        {
          this.GlossaryWords.Add(currentListItem.GlossaryWord, currentListItem.GlossaryWordText);
        }
        // HeadingText is read only inside this branch, so an item that has text but no heading
        // adds nothing to HeadingsAndText.
        if (currentListItem.Heading != null)
        {
          // For dataset 5, only items 0 to 2 add headings and paragraphs. Later items still feed
          // the table of contents and glossary.
          if(!(dataSet == 5 && i > 2))
          {
            this.HeadingsAndText.Add("<h2>" + currentListItem.Heading + "</h2>");
          }
          if (currentListItem.HeadingText != null)
          {
            if (!(dataSet == 5 && i > 2))
            {
              // A paragraph break is exactly two newlines. For example, A, two newlines, B, four
              // newlines, C gives three paragraphs, because the empty piece between the two pairs
              // is dropped. A, three newlines, B gives A and a B that still starts with one
              // newline.
              var paragraphs = currentListItem.HeadingText.Split(new string[] { "\n\n" },
                                                             System.StringSplitOptions.RemoveEmptyEntries);
              foreach (var pg in paragraphs)
              {
                HeadingsAndText.Add("<p>" + pg + "</p>");
              }
              // The && operators bind before ||, so this means dataset 3 item 1 or dataset 4 item
              // 4. These blank paragraphs, like the ones below, are added only when that item has
              // both a heading and heading text.
              if (dataSet == 3 && i == 1 || dataSet == 4 && i == 4)
                HeadingsAndText.Add("<p></p>");
              if (dataSet == 5 && i == 1)
              {
                HeadingsAndText.Add("<p></p>");
                HeadingsAndText.Add("<p></p>");
                HeadingsAndText.Add("<p></p>");
              }
              if (dataSet == 6 && i == 0)
                HeadingsAndText.Add("<p></p>");
            }
          }
        }

      }

      // Each case indexes TextbookListData directly, so a dataset needs enough items: four for
      // dataset 1, two for datasets 4 and 6, and one for datasets 2 and 3. With fewer, the list
      // indexer throws ArgumentOutOfRangeException. In every case, each caption list has as many
      // entries as its matching location list.
      switch (dataSet)
      {
        case 1:
          // Dataset 1 sets no chart or sidebar location, so ChartLoc and SidebarLoc keep their
          // default values.
          this.LeftPageCaptions = new List <string>{_datasetData.TextbookListData[0].LeftVisualAidText, 
                                                                        _datasetData.TextbookListData[1].LeftVisualAidText, 
                                                                        _datasetData.TextbookListData[2].LeftVisualAidText};
          LeftPageAidLocs = new List<Point> { new Point(220, 78), 
                                                                        new Point(220, 235),
                                                                        new Point(220, 393) }; 
          RightPageCaptions = new List<string>{_datasetData.TextbookListData[0].RightVisualAidText,
                                                                         _datasetData.TextbookListData[1].RightVisualAidText,
                                                                         _datasetData.TextbookListData[2].RightVisualAidText,
                                                                         _datasetData.TextbookListData[3].RightVisualAidText};
          RightPageAidLocs = new List<Point> { new Point(6, 156), 
                                                                         new Point(122, 156),
                                                                         new Point(238, 156),
                                                                         new Point(221, 302)}; //4 locations
          ParaFontSize = 20;
          break;
        case 2:
          // Dataset 2 has only a left-page aid, so RightPageCaptions and RightPageAidLocs stay
          // null.
          LeftPageCaptions = new List <string> {_datasetData.TextbookListData[0].LeftVisualAidText
                                                                        }; //1 caption
          LeftPageAidLocs = new List<Point> { new Point(183, 283) };
          ChartLoc = new Point(-1, 256);
          ParaFontSize = 20;
          break;
        case 3:
          LeftPageCaptions = new List <string>{_datasetData.TextbookListData[0].LeftVisualAidText
                                                                         };
          LeftPageAidLocs = new List<Point>{ new Point(196, 293) };

          RightPageCaptions = new List<string>{_datasetData.TextbookListData[0].RightVisualAidText
                                                                         }; 
          RightPageAidLocs = new List<Point> { new Point(168, 134)}; 
          ChartLoc = new Point(-2, 313);
          SidebarLoc = new Point(248, 314);
          ParaFontSize = 18;
          ChartHeadings = new string[]{"Where Do Elephants Live?"};
          break;
        case 4:
          LeftPageCaptions = new List <string>{_datasetData.TextbookListData[0].LeftVisualAidText,
                                                                        _datasetData.TextbookListData[1].LeftVisualAidText
                                                                        }; 
          LeftPageAidLocs = new List<Point> { new Point(223,126), new Point(234,296) }; //2 locations
          RightPageCaptions = new List<string>{_datasetData.TextbookListData[0].RightVisualAidText
                                                                         }; //1 caption
          RightPageAidLocs = new List<Point> {new Point(218, 14) };//1 location
          ChartLoc = new Point(3, 329);
          SidebarLoc = new Point(248, 331);
          ParaFontSize = 18;
          DisabledSectionHeadings = new string[]{"Adult Frog"};
          ChartHeadings = new string[]{"Life Cycle of a Frog"};
          break;
        case 5:
          // Dataset 5 uses literal captions rather than the list items' visual aid text, so it
          // needs no list items at this point.
          LeftPageCaptions = new List <string> { "Full Moon"}; //1 caption
          LeftPageAidLocs = new List<Point> { new Point(230, 289)}; //1 location
          RightPageCaptions = new List<string>{ "First Quarter", "Third Quarter"}; //2 captions
          RightPageAidLocs = new List<Point> {new Point(230, 37), new Point(230, 153)}; //2 locations
          ChartLoc = new Point(2, 349);
          SidebarLoc = new Point(222, 349);
          ParaFontSize = 18;
          break;
        case 6:
          // Dataset 6 has only right-page aids, so LeftPageCaptions and LeftPageAidLocs stay null.
          RightPageCaptions = new List <string> {_datasetData.TextbookListData[0].RightVisualAidText, 
                                                                        _datasetData.TextbookListData[1].RightVisualAidText
                                                                         }; //2 captions
          RightPageAidLocs = new List<Point> {new Point(222,24), new Point(222,341)}; //2 locations
          ChartLoc = new Point(12, 398);
          SidebarLoc = new Point(224, 157);
          ParaFontSize = 18;
          DisabledSectionHeadings = new string[]{"Ida and Dactyl"};
          break;
        default:
          // Any number outside 1 to 6 is rejected only here, after the table of contents, glossary
          // and text have already been built.
          throw new System.ArgumentException("Invalid dataset.");
      }
    }
  }
}
