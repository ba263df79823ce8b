/*
 * Draws a non-negative integer as a row of digit images attached to an invisible 1x1 rectangle,
 * with the ones digit nearest that anchor and higher digits extending to the left. Each digit
 * position owns its own cache of digit graphics. Those graphics are created up front when download
 * waiting is requested, and otherwise on first use by Update. Setting Number or
 * MinimumNumberOfDigits rebuilds the display through Update, which hides the previous digits and
 * picks or creates a graphic for each new one. Visibility, highlighting, flashing and scaling are
 * pushed down to the cached graphics, and IsDownloaded lets a DownloadWaitEvent wait on them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;

#pragma warning disable 0649 // never assigned

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// A score manager that uses counters to create score number
    /// </summary>
    public class GraphicalCounter : IDownloadable, IGraphicalCounter
    {
        public GraphicalCounter(IMediaSet mediaSet, IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, string graphicName, Point startLocation, int number = 0, int digitOffset = 16, int minimumNumberOfDigits = 0, bool visibility = true, bool waitForDownload = true)
        {
            // The anchor is a fully transparent 1x1 rectangle, and every digit graphic is created
            // as its child. Location, ZIndex, Visible and reparenting therefore act on the whole
            // counter through it.
            _parent = rectangleFactory.Create(null);
            _parent.Width = 1;
            _parent.Height = 1;
            _parent.Opacity = 0;
            _parent.Location = startLocation;

            _mediaSet = mediaSet;
            _graphicFactory = graphicFactory;
            _graphicName = graphicName;

            _digitOffset = digitOffset;
            _number = number;

            _digitGraphicCache = new List<Dictionary<string, IGraphic>>();
            _minimumNumberOfDigits = minimumNumberOfDigits;
            // At least one slot is always made, because the text of any int, including 0, has at
            // least one character, and IsDownloaded relies on slot 0 existing. With
            // waitForDownload, each slot loads all ten digit images now so downloads can be
            // awaited before the first display.
            int digitCount = Math.Max(_minimumNumberOfDigits, CalculateNumberOfDigits());
            for (int i = 0; i < digitCount; ++i)
            {
                AddDigitToGraphicCache(waitForDownload);
            }

            // This list must exist before Visible is assigned below, because the Visible setter
            // walks it.
            _currentNumberGraphics = new List<IGraphic>();

            Visible = visibility;

            _scaleFactor = 1;
            // _scaleFactor already held 1 from its initializer, so the graphics precached above
            // were sized at 1.
            Update();
        }

        public Point Location
        {
            get { return _parent.Location; }
            set { _parent.Location = value; }
        }

        /// <summary>
        /// Negative values are stored but not drawn: Update skips them and the previous digits stay
        /// on screen.
        /// </summary>
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                Update();
            }
        }

        /// <summary>
        /// Zero-pads the display, so 7 with a minimum of 3 shows 007. It never truncates numbers
        /// that are longer.
        /// </summary>
        public int MinimumNumberOfDigits
        {
            get
            {
                return _minimumNumberOfDigits;
            }
            set
            {
                _minimumNumberOfDigits = value;
                Update();
            }
        }

        public int ZIndex
        {
            get
            {
                return _parent.ZIndex;
            }
            set
            {
                _parent.ZIndex = value;
            }
        }

        /// <summary>
        /// Reads and writes the anchor's visibility and applies it to the digits currently shown.
        /// Cached digits that are not in use stay hidden.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _parent.Visible;
            }
            set
            {
                _parent.Visible = value;
                foreach (IGraphic graphic in _currentNumberGraphics)
                {
                    graphic.Visible = value;
                }
            }
        }

        /// <summary>
        /// Appends a slot for the next more significant digit position. With precache, it fills the
        /// slot with all ten digit graphics named _graphicName plus 0 to 9, sized to the current
        /// scale. Otherwise the slot stays empty and Update fills it on demand.
        /// </summary>
        private void AddDigitToGraphicCache(bool precache = false)
        {
            _digitGraphicCache.Add(new Dictionary<string, IGraphic>());

            if (precache)
            {
                for (int i = 0; i < 10; ++i)
                {
                    _digitGraphicCache[_digitGraphicCache.Count - 1][i.ToString()] = _graphicFactory.Create(_mediaSet, _graphicName + i, _parent, false);
                    _digitGraphicCache[_digitGraphicCache.Count - 1][i.ToString()].Resize(_scaleFactor, true);
                }
            }
        }

        /// <summary>
        /// Only graphics already in the cache receive the effect; digit graphics created later by
        /// Update are not touched here.
        /// </summary>
        public void SetHighlightEffect(IEffect highlightEffect)
        {
            foreach(var graphics in _digitGraphicCache)
            {
                foreach(KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.HighlightEffect = highlightEffect;
                }
            }
        }

        /// <summary>
        /// Highlight, Unhighlight and the flash methods act on every cached graphic, shown or
        /// hidden, so a cached digit that appears later already carries that state.
        /// </summary>
        public void Highlight()
        {
            foreach (var graphics in _digitGraphicCache)
            {
                foreach (KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.Highlight();
                }
            }
        }

        public void Unhighlight()
        {
            foreach (var graphics in _digitGraphicCache)
            {
                foreach (KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.Unhighlight();
                }
            }
        }

        public void FlashHighlight()
        {
            foreach (var graphics in _digitGraphicCache)
            {
                foreach (KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.StartFlashing();
                }
            }
        }

        public void FlashHighlightStop()
        {
            foreach (var graphics in _digitGraphicCache)
            {
                foreach (KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.StopFlashing();
                }
            }
        }

        /// <summary>
        /// Counts the characters of the invariant-culture text of _number, so a negative number
        /// also counts its minus sign.
        /// </summary>
        protected int CalculateNumberOfDigits()
        {
            string numberString = _number.ToString(CultureInfo.InvariantCulture);
            return numberString.Length;
        }

        private void Update()
        {
            // Negative numbers leave the display exactly as it was.
            if (Number >= 0)
            {
                // Hides the previous digits first; any graphic reused below is made visible again.
                foreach(IGraphic currentDigitGraphic in _currentNumberGraphics)
                {
                    currentDigitGraphic.Visible = false;
                }

                _currentNumberGraphics.Clear();

                string totalNumberString = Number.ToString();
                while (totalNumberString.Length < MinimumNumberOfDigits)
                {
                    totalNumberString = "0" + totalNumberString;
                }
                
                // Slots added here start empty. Their graphics are created on demand in the loop
                // below, so they were never part of a precached download.
                while (_digitGraphicCache.Count < totalNumberString.Length)
                {
                    AddDigitToGraphicCache();
                }

                // Position i counts from the right, so i = 0 is the ones digit. For 42 with a
                // minimum of 4 digits and an offset of 16, the text is 0042. That puts 2 at x -16,
                // 4 at -32 and the two zeros at -48 and -64, each zero a separate graphic from its
                // own slot.
                for (int i = 0; i < totalNumberString.Length; ++i)
                {
                    string singleDigit = totalNumberString.Substring(totalNumberString.Length - i - 1, 1);

                    // Each slot caches only the digits it has shown, so a graphic is created at
                    // most once per digit per position.
                    if (!_digitGraphicCache[i].ContainsKey(singleDigit))
                    {
                        _digitGraphicCache[i][singleDigit] = _graphicFactory.Create(_mediaSet, _graphicName + singleDigit, _parent, false);
                        _digitGraphicCache[i][singleDigit].Resize(_scaleFactor, true);
                    }

                    _currentNumberGraphics.Add(_digitGraphicCache[i][singleDigit]);

                    // Takes the anchor's visibility, so a hidden counter stays hidden after a
                    // number change.
                    _currentNumberGraphics[i].Visible = Visible;
                    _currentNumberGraphics[i].Location = new Point(-1 * ((i+1) * _digitOffset), 0);
                }
            }
        }

        /// <summary>
        /// Stores the factor so graphics created later match, then resizes every cached graphic.
        /// The spacing set by _digitOffset stays as it was.
        /// </summary>
        public void Resize(double scaleFactor)
        {
            _scaleFactor = scaleFactor;
            foreach (var graphics in _digitGraphicCache)
            {
                foreach (KeyValuePair<string, IGraphic> pair in graphics)
                {
                    pair.Value.Resize(scaleFactor, true);
                }
            }
        }

        /// <summary>
        /// Checks only slot 0, the ones digit. With precaching that covers all ten digit images,
        /// while a slot that has no graphics yet reports true.
        /// </summary>
        public bool IsDownloaded
        {
            get 
            {
                bool isImageDownloaded = true;
                foreach (IGraphic graphic in _digitGraphicCache[0].Values)
                {
                    isImageDownloaded = isImageDownloaded && graphic.IsDownloaded;
                }
                
                return isImageDownloaded; 
            }
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }

        public void SetParent(ISprite newParent)
        {
            _parent.ChangeParentTo(newParent, false);
        }

        public void RemoveParent()
        {
            _parent.ChangeParentTo(null, false);
        }

        #region Run Action Support
        protected readonly IRectangleSprite _parent;

        private readonly IMediaSet _mediaSet;
        private readonly IGraphicFactory _graphicFactory;
        private readonly string _graphicName;

        private readonly int _digitOffset;

        /// <summary>
        /// One dictionary per digit position, with index 0 being the ones digit, keyed by the
        /// digit's one-character string. The list only grows.
        /// </summary>
        protected List<Dictionary<string, IGraphic>> _digitGraphicCache;
        /// <summary>
        /// The graphics shown for the current number, in the same right-to-left order as the slots.
        /// </summary>
        protected List<IGraphic> _currentNumberGraphics;
        private int _number;
        private int _minimumNumberOfDigits;
        private double _scaleFactor = 1;

        /// <summary>
        /// Wraps this counter, as an IDownloadable, in a DownloadWaitEvent.
        /// </summary>
        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        #endregion
    }
}
