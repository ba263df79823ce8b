/*
 * Manages one two-page textbook spread. The constructor builds the hidden visual aids, chart and
 * sidebar from ITextBookData and the supplied graphics. BuildTabs and BuildAllPages (or the single
 * Build methods) then create the tabs and pages. TurnTo shows one section at a time: it sends
 * every page to ZIndex -1 and raises the chosen pages to 1. TurnTo and the page methods index
 * ReadablePages directly, so BuildReadablePages must have run before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.TextBook;
using Imagine.Interface;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText
{
	public partial class TextBook
	{
		private readonly Activity _activity;
		/// <summary>
		/// Visual aids for each side, created hidden in the constructor and passed to the matching
		/// ReadablePage in BuildReadablePages.
		/// </summary>
		private readonly List<TextBookImage> _leftPageImages;
		private readonly List<TextBookImage> _rightPageImages;
		/// <summary>
		/// Stays null when Data.ChartLoc equals a default-constructed Point; then no page receives
		/// a chart.
		/// </summary>
		private readonly TextBookImage _chart;
		/// <summary>
		/// Placeholder left page shown beside the single-page sections (glossary, contents, index);
		/// BuildBlankPage creates it on first call.
		/// </summary>
		private TextBookPage _blankPage;
		private readonly Sidebar _sidebar;

		public ITextBookData Data { get; private set; }

		public IGraphic Background;

		public TextBookPage CurrentLeftPage { get; private set; }
		public TextBookPage CurrentRightPage { get; private set; }

		public TableOfContentsPage ToC { get; private set; }

		public GlossaryPage Glossary { get; private set; }

		/// <summary>
		/// Once built it has exactly two entries: index 0 is the left page and index 1 the right.
		/// It stays null until BuildReadablePages runs with text data.
		/// </summary>
		public ReadablePage[] ReadablePages { get; private set; }

		public IndexPage Index { get; private set; }

		public TextBookTab ToCTab;
		public TextBookTab GlossaryTab;
		public TextBookTab IndexTab;

		/// <summary>
		/// Builds only the visual aids, chart and sidebar; pages and tabs come later. Data is
		/// assigned first because the Create methods read it.
		/// </summary>
		public TextBook (Activity activity, ITextBookData data, IGraphic background, 
			List<IGraphic> leftPageGraphs, List<IGraphic> rightPageGraphs, 
			IGraphic chart = null, IGraphic sidebarBg = null)
		{
			_activity = activity;
			Data = data;
			Background = background;

			_leftPageImages = CreateVisualAids(leftPageGraphs, Data.LeftPageAidLocs, Data.LeftPageCaptions);
			_rightPageImages = CreateVisualAids(rightPageGraphs, Data.RightPageAidLocs, Data.RightPageCaptions);			

			_chart = CreateChart(chart);
			_sidebar = CreateSidebar(sidebarBg);
		}

		/// <summary>
		/// Every call first hides and disables all pages, then raises the target pages to ZIndex 1;
		/// no page is enabled here. If the target section was never built, CurrentLeftPage and
		/// CurrentRightPage keep their previous values.
		/// </summary>
		public void TurnTo (ContentType section)
		{
			HideAllPages();
			DisableAllPages();

			switch (section) {
			case ContentType.Section:
				if (ReadablePages[0] != null) {
					ReadablePages [0].ZIndex = 1;
					CurrentLeftPage = ReadablePages [0];
				}

				if (ReadablePages[0] != null) {
					ReadablePages [1].ZIndex = 1;
					CurrentRightPage = ReadablePages [1];
				}

				// The section view puts the contents tab on the left and the glossary tab on the
				// right; the Index case below moves the glossary tab back to the left.
				if (ToCTab != null && ToCTab.Side == Side.Right) {
					ToCTab.Side = Side.Left;
				}
				if (GlossaryTab != null && GlossaryTab.Side != Side.Right) {
					GlossaryTab.Side = Side.Right;
				}

				break;
			case ContentType.Glossary:
				if (Glossary != null) {
					Glossary.ZIndex = 1;

					// Single-page sections pair the blank page on the left with the section on the
					// right.
					CurrentLeftPage = _blankPage;
					CurrentRightPage = Glossary;
				}

				break;
			case ContentType.TableOfContents:
				if (ToC != null) {
					ToC.ZIndex = 1;

					CurrentLeftPage = _blankPage;
					CurrentRightPage = ToC;
				}

				break;
			case ContentType.Index:
				if (Index != null) {
					Index.ZIndex = 1;

					CurrentLeftPage = _blankPage;
					CurrentRightPage = Index;
				}

				if (GlossaryTab != null && GlossaryTab.Side != Side.Left) {
					GlossaryTab.Side = Side.Left;
				}

				break;
			}
		}

		/// <summary>
		/// Sections that were never built are skipped.
		/// </summary>
		public void HideAllPages ()
		{
			if (ReadablePages [0] != null) {
				ReadablePages [0].ZIndex = -1;
			}
			if (ReadablePages [0] != null) {
				ReadablePages [1].ZIndex = -1;
			}
			if (Glossary != null) {
				Glossary.ZIndex = -1;
			}
			if (ToC != null) {
				ToC.ZIndex = -1;
			}
			if (Index != null) {
				Index.ZIndex = -1;
			}
		}

		public void DisableAllPages ()
		{
			if (ToC != null) {
				ToC.Disable ();
			}
			if (ReadablePages[0] != null) {
				ReadablePages.ToList().ForEach(page => page.Disable());
			}
			if (Glossary != null) {
				Glossary.Disable ();
			}
			if (Index != null) {
				Index.Disable ();
			}
		}

		public void DisableCurrentPages()
		{
			if (CurrentLeftPage != null) {
				CurrentLeftPage.Disable ();
			}
			if (CurrentRightPage != null) {
				CurrentRightPage.Disable ();
			}
		}

		/// <summary>
		/// The three lists are read in parallel by index, so locations and captions need at least
		/// as many entries as graphics.
		/// </summary>
		private List<TextBookImage> CreateVisualAids (List<IGraphic> graphics, List<QuaviTix.Point> locations, List<string> captions)
		{
			var images = new List<TextBookImage>();
			for (int i = 0; i < graphics.Count; i++) {
				images.Add (new TextBookImage (_activity, graphics[i], captions[i], true));
				images [i].PageLocation = locations [i];
				images [i].Visible = false;
			}

			return images;
		}

		private TextBookImage CreateChart (IGraphic chart)
		{
			if (Data.ChartLoc != new QuaviTix.Point()) {
				var image = new TextBookImage (_activity, chart, null, true);
				image.PageLocation = Data.ChartLoc;
				image.Visible = false;
				return image;	
			}
			return null;
		}

		private Sidebar CreateSidebar (IGraphic sidebarBg)
		{
			if (Data.SidebarText != null) {
				// Splits on newlines and drops empty entries; the first two remaining lines become
				// the sidebar's two text arguments, so the text needs at least two non-empty
				// lines.
				string[] sideBarParams = Data.SidebarText.Split (new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
				return new Sidebar (_activity, sidebarBg, sideBarParams[0], sideBarParams[1], true, "") {
					PageLocation = Data.SidebarLoc
				};
			}
			return null;
		}

		/// <summary>
		/// A tab is made only when its graphic is given and the data has that section; the flipped
		/// graphics are optional.
		/// </summary>
		public void BuildTabs (IGraphic tocTab, IGraphic glossTab, IGraphic indexTab, 
			IGraphic tocTabFlipped = null, IGraphic glossTabFlipped = null, IGraphic indexTabFlipped = null)
		{
			if (tocTab != null && Data.TableOfContents != null) {
				ToCTab = new TextBookTab (tocTab, TextBookTabType.ToCTab, tocTabFlipped);	
			}
			if (glossTab != null && Data.GlossaryWords != null) {
				GlossaryTab = new TextBookTab (glossTab, TextBookTabType.GlossTab, glossTabFlipped);
			}
			if (indexTab != null && Data.Index != null) {
				IndexTab = new TextBookTab (indexTab, TextBookTabType.IndexTab, indexTabFlipped);
			}
		}

		public void EnableAllTabs ()
		{
			if (ToCTab != null) {
				ToCTab.Enable ();
			}
			if (GlossaryTab != null) {
				GlossaryTab.Enable ();
			}
			if (IndexTab != null) {
				IndexTab.Enable ();
			}
		}

		public void DisableAllTabs ()
		{
			if (ToCTab != null) {
				ToCTab.Disable ();
			}
			if (GlossaryTab != null) {
				GlossaryTab.Disable ();
			}
			if (IndexTab != null) {
				IndexTab.Disable ();
			}
		}

		public void HighlightAllTabs ()
		{
			if (ToCTab != null) {
				ToCTab.Highlight ();
			}
			if (GlossaryTab != null) {
				GlossaryTab.Highlight ();
			}
			if (IndexTab != null) {
				IndexTab.Highlight ();
			}
		}

		public void UnhighlightAllTabs ()
		{
			if (ToCTab != null) {
				ToCTab.Unhighlight ();
				// Besides removing the highlight, this also stops any flashing on the tab's
				// visible graphic.
				ToCTab.VisibleTab.StopFlashing ();
			}
			if (GlossaryTab != null) {
				GlossaryTab.Unhighlight ();
				GlossaryTab.VisibleTab.StopFlashing ();
			}
			if (IndexTab != null) {
				IndexTab.Unhighlight ();
				IndexTab.VisibleTab.StopFlashing ();
			}
		}

		/// <summary>
		/// The blank page is built first so that single-page sections have a left page. Each Build
		/// method skips sections that are already built or missing from the data, so calling this
		/// again rebuilds nothing.
		/// </summary>
		public void BuildAllPages ()
		{
			BuildBlankPage ();
			BuildGlossary ();
			BuildIndex ();
			BuildReadablePages ();
			BuildToC ();
		}

		public void BuildGlossary ()
		{
			if (Glossary == null && Data.GlossaryWords != null) {
				Glossary = new GlossaryPage (_activity, this, Data.GlossaryWords);
				Glossary.PlacePage ();
			}
		}

		public void BuildToC ()
		{
			if (ToC == null && Data.TableOfContents != null) {
				ToC = new TableOfContentsPage (_activity, this, Data.Title, Data.TableOfContents);
				ToC.PlacePage ();
			}
		}

		public void BuildIndex ()
		{
			if (Index == null && Data.Index != null) {
				Index = new IndexPage (_activity, this, Data.Index);
				Index.PlacePage ();
			}
		}

		public void BuildReadablePages ()
		{
			if (ReadablePages == null && Data.HeadingsAndText != null) {
				ReadablePages = new ReadablePage[2];

				// DataSet decides where the chart and sidebar go. 1 uses neither; 2 puts the chart
				// on the right; 3 to 5 put both the chart and the sidebar on the right; 6 puts the
				// chart on the left and the sidebar on the right. 355 and 547 equal
				// PageDefaults.DEFAULT_PAGE_WIDTH and DEFAULT_PAGE_HEIGHT.
				switch (_activity.DataSet) {
					case 1:
						ReadablePages[0] = new ReadablePage(
							_activity, this, Side.Left, _leftPageImages,
							Data.HeadingsAndText,
							null, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						ReadablePages[1] = new ReadablePage(
							_activity, this, Side.Right, _rightPageImages,
							Data.HeadingsAndText,
							null, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						break;
					case 2:
						ReadablePages[0] = new ReadablePage(
							_activity, this, Side.Left, _leftPageImages,
							Data.HeadingsAndText,
							null, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						ReadablePages[1] = new ReadablePage(
							_activity, this, Side.Right, _rightPageImages,
							Data.HeadingsAndText,
							_chart, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						break;
					case 3:
					case 4:
					case 5:
						ReadablePages[0] = new ReadablePage(
							_activity, this, Side.Left, _leftPageImages,
							Data.HeadingsAndText,
							null, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						ReadablePages[1] = new ReadablePage(
							_activity, this, Side.Right,  _rightPageImages,
							Data.HeadingsAndText,
							_chart, _sidebar, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						break;
					case 6:
						ReadablePages[0] = new ReadablePage(
							_activity, this, Side.Left, _leftPageImages,
							Data.HeadingsAndText,
							_chart, null, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						ReadablePages[1] = new ReadablePage(
							_activity, this, Side.Right, _rightPageImages,
							Data.HeadingsAndText, 
							null, _sidebar, 355, 547,
							Data.ChartHeadings,
							Data.DisabledSectionHeadings
						);
						break;
				}

				ReadablePages [0].SiblingPage = ReadablePages [1];
				ReadablePages [1].SiblingPage = ReadablePages [0];

				ReadablePages[0].PlacePage();
				ReadablePages[1].PlacePage();

				ReadablePages[0].PopulateParagraphs(0);
				// The right page continues where the left stopped: if the left page ends at
				// paragraph 7, the right page starts at 8.
				ReadablePages[1].PopulateParagraphs(ReadablePages[0].EndingParagraph + 1);

				if (Data.GlossaryWords != null) {
					// The words the left page returns are removed from the key list before it is
					// passed to the right page, so the right page is only offered the remaining
					// glossary words.
					var leftGlossaryWords = ReadablePages[0].BoldGlossaryWords(Data.GlossaryWords.Keys.ToList(), Data.CorrectGlossWord);
					ReadablePages[1].BoldGlossaryWords(Data.GlossaryWords.Keys.ToList().Except(leftGlossaryWords).ToList(), Data.CorrectGlossWord);
				}
			}
		}

		public void BuildBlankPage ()
		{
			if (_blankPage == null) {
				_blankPage = new TextBookPage (_activity, this, Side.Left);
			}
		}

		/// <summary>
		/// Each page, tab, chart and sidebar is disposed only if it exists.
		/// </summary>
		public void Dispose()
		{
			// Background is disposed without a null check, so it must be set by the time Dispose
			// runs.
			Background.Dispose();

			if (ToCTab != null) {
				ToCTab.Dispose ();
			}
			if (GlossaryTab != null) {
				GlossaryTab.Dispose ();
			}

			if (ToC != null) {
				ToC.Dispose ();
			}
			if (Glossary != null) {
				Glossary.Dispose ();
			}

			if (ReadablePages != null) {
				ReadablePages [0].Dispose ();
				ReadablePages [1].Dispose ();
			}

			// The constructor always creates both image lists, so they need no null check.
			foreach (var image in _leftPageImages) {
				image.Dispose ();
			}
			foreach (var image in _rightPageImages) {
				image.Dispose ();
			}
			if (Index != null) {
				Index.Dispose ();
			}

			if (IndexTab != null) {
				IndexTab.Dispose ();
			}

			if (_chart != null) {
				_chart.Dispose ();
			}

			if (_sidebar != null) {
				_sidebar.Dispose ();
			}
		}
	}
}
