/*
 * Splits a string into pages that fit a height limit. It measures candidate text on the supplied
 * IText by setting it and reading the IText's Height, keeps the page strings, and shows one page
 * at a time by CurrentPage. Navigation stops flashing, clamps at either end, and redisplays the
 * current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class PagedText : IDisposable
    {
        /// <summary>
        /// The limit is in the same units as IText.Height.
        /// </summary>
        private readonly double _height;
        private readonly IText _page;
        private readonly List<string> _pageStrings;

        public int CurrentPage { get; private set; }
        public bool CanPageForward
        {
            get { return CurrentPage < _pageStrings.Count() - 1; }
        }
        public bool CanPageBackward
        {
            get { return CurrentPage > 0; }
        }

        public PagedText(IText page, string textString, int height, QuaviTix.Color highlightColor)
        {
            _page = page;
            _height = height;

            _pageStrings = new List<string>();

            // An empty textString produces no pages, so reading page 0 throws.
            CurrentPage = 0;
            
            MakeTextPages(textString);
            _page.SetText(_pageStrings[0]);
            _page.SetHighlightColor(highlightColor);
        }

        private void MakeTextPages(string text)
        {
            var remainingText = text;

            while (remainingText.Length > 0)
            {
                var textPage = GetPageStringFromText(remainingText);
                _pageStrings.Add(textPage);

                // Clears the measuring text so that the height check in the next
                // GetPageStringFromText call starts from an empty page.
                _page.SetText("");

                remainingText = remainingText.Substring(textPage.Length);
                // Drops the newline that separated this page from the next one.
                remainingText = remainingText.TrimStart('\n');
            }
        }

        /// <summary>
        /// Adds whole lines until the measured height reaches the limit, then removes the line that
        /// overflowed. A first line is kept even when it overflows, so each page holds at least one
        /// line. For example, with lines a, b and c and room for two, the page is "a\nb\n" and the
        /// remaining text is "c".
        /// </summary>
        private string GetPageStringFromText(string text)
        {
            var strings = text.Split('\n');

            var index = 0;
            var pageStringBuilder = new StringBuilder();

            while (_page.Height <= _height)
            {
                if (index >= strings.Count())
                    return pageStringBuilder.ToString();

                if (pageStringBuilder.ToString() != string.Empty)
                    pageStringBuilder.Append("\n");

                pageStringBuilder.Append(strings[index]);

                _page.SetText(pageStringBuilder.ToString());

                if (_page.Height >= _height && index > 0)
                    pageStringBuilder.Remove(pageStringBuilder.ToString().LastIndexOf(strings[index], StringComparison.Ordinal), strings[index].Length);

                index++;
            }

            return pageStringBuilder.ToString();
        }

        public void PageForward()
        {
            if (_page.IsFlashing)
                _page.StopFlashing();

            // At the last page the index stays put, but the current text is still set again.
            if (CanPageForward)
                CurrentPage++;
            _page.SetText(_pageStrings[CurrentPage]);
        }

        public void PageBackward()
        {
            if (_page.IsFlashing)
                _page.StopFlashing();

            if (CanPageBackward)
                CurrentPage--;
            _page.SetText(_pageStrings[CurrentPage]);
        }

        public void GoToPage(int page)
        {
            // No range check is made, and the List indexer throws if page is outside the stored
            // pages.
            CurrentPage = page;
            _page.SetText(_pageStrings[CurrentPage]);
        }

        public void Dispose()
        {
            // Disposes the IText that was passed in, so this object owns it.
            _page.Dispose();
        }

        public void StartFlashing()
        {
            _page.StartFlashing();
        }

        public void StopFlashing()
        {
            _page.StopFlashing();
        }
    }
}
