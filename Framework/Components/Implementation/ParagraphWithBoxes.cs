/*
 * Draws a clickable rectangle over each blank of a fill-in paragraph and keeps the rectangles in
 * step with the blanks. _wordBoxes holds one rectangle per entry of HotSpots, at the same index,
 * and each rectangle also carries that index in Vars["HotSpot"]. Pressing a rectangle makes it the
 * selected box and raises BoxPressed; DropWordOnSelectedBox then fills that blank. Adding or
 * removing a word realigns every rectangle to its hotspot and re-highlights the blanks. Colors,
 * flashing and enabled state are set per box from each hotspot's current or correct value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class ParagraphWithBoxes : ParagraphWithHotspots, IParagraphWithBoxes
    {
        public event EventHandler<BoxPressedEventArgs> BoxPressed
        {
            add { _boxPressed += value; }
            remove { _boxPressed -= value; }
        }
        /// <summary>
        /// Backing field for BoxPressed; BoxOnPressed raises it through the RaiseEvent extension.
        /// </summary>
        private EventHandler<BoxPressedEventArgs> _boxPressed;

        private Color _blankColor;
        private Color _boxColor;

        /// <summary>
        /// Setting this re-highlights every blank in the paragraph text at once.
        /// </summary>
        public Color BlankColor
        {
            get
            {
                return _blankColor;
            }
            set
            {
                _blankColor = value;
                ColorBlanks();
            }
        }

        /// <summary>
        /// Setting this recolors every existing box, which also clears any selected or incorrect
        /// coloring.
        /// </summary>
        public Color BoxColor { 
            get
            {
                return _boxColor;
            }
            set
            {
                _boxColor = value;
                ColorBoxes();
            }
        }
        public Color SelectedBoxColor { get; set; }

        public Color IncorrectColor { get; set; }

        public ParagraphWithBoxes(ITextFactory textFactory, IRectangleFactory rectangleFactory, 
            string withBlanks, List<string> corrects, List<string> contextClues, int fontSize,
            int width = 365, int height = 286)
            : base(textFactory, rectangleFactory, withBlanks, corrects, contextClues, fontSize, width, height)
        {
            // Text and hotspots are rebuilt before any box exists, because CreateBoxes sizes each
            // box from HotSpots[i].Rect.
            CurrentParagraph.SetText(CurrentParagraph.GetText());
            SetUpHotSpots();
            _wordBoxes = new List<IRectangleSprite>();
            BlankColor = Colors.Black;
            // Boxes are created before BoxColor is set, because the BoxColor setter only colors
            // boxes already in _wordBoxes.
            CreateBoxes();
            BoxColor = Colors.LightBlue;
            SelectedBoxColor = Colors.Yellow;
            IncorrectColor = Colors.Coral;
            // -1 marks that no box has been pressed yet; HighlightSelectedBox checks for it.
            SelectedHotSpot = -1;

            _highlightWords = false;
        }

        public int NumBoxes
        {
            get
            {
                return HotSpots.Count;
            }
        }

        /// <summary>
        /// A box counts as empty while its hotspot still holds the ParagraphBlank marker.
        /// </summary>
        public int NumEmptyBoxes
        {
            get
            {
                return HotSpots.Count(b => b.CurrentValue == ParagraphBlank);
            }
        }

        /// <summary>
        /// Wrong answers count as filled: with 5 boxes of which 2 are blank, this gives 3.
        /// </summary>
        public int NumFilledBoxes
        {
            get
            {
                return NumBoxes - NumEmptyBoxes;
            }
        }

        public int NumCorrectlyFilledBoxes
        {
            get
            {
                return HotSpots.Where(x => x.IsCorrect).Count();
            }
        }

        public int SelectedHotSpot { get; private set; }

        /// <summary>
        /// Throws for any index outside _wordBoxes rather than ignoring it.
        /// </summary>
        public void DisableBox(int box)
        {
            if (box < 0 || box >= _wordBoxes.Count)
            {
                throw new ArgumentOutOfRangeException("box");
            }
            _wordBoxes[box].Disable();
        }

        public void EnableBox(int box)
        {
            if (box < 0 || box >= _wordBoxes.Count)
            {
                throw new ArgumentOutOfRangeException("box");
            }
            _wordBoxes[box].Enable();
        }

        public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false)
        {
            CurrentParagraph.ChangeParentTo(parentSprite, forceImmediateSpriteReorder);
        }

        /// <summary>
        /// Attaches the handler only to the boxes that exist now, so it must be attached again
        /// after BoxHeightAdjust rebuilds them.
        /// </summary>
        public void AttachScrollWheelEvent(EventHandler<ScrollWheelEventArgs> handler)
        {
            foreach (var box in _wordBoxes) {
                box.ScrollWheelMoved += handler;
            }
        }
        public void RemoveScrollWheelEvent(EventHandler<ScrollWheelEventArgs> handler)
        {
            foreach (var box in _wordBoxes) {
                box.ScrollWheelMoved -= handler;
            }
        }

        public bool DropWordOnSelectedBox(string word)
        {
            return DropWordOnHotSpot(SelectedHotSpot, word);
        }

        /// <summary>
        /// After the base class places the word, the box drops from ZIndex 1 to -1. The text may
        /// have shifted, so every box is moved back onto its hotspot.
        /// </summary>
        public override void AddWord(int hotSpot, string word)
        {
            base.AddWord(hotSpot, word);
            _wordBoxes[hotSpot].ZIndex = -1;
            ResetBoxes();
            ColorBlanks();
        }

        public void ClearHotSpot(int hotSpot)
        {
            RemoveWord(hotSpot);
        }

        /// <summary>
        /// Mirrors AddWord: the emptied box goes back to ZIndex 1 and all boxes are realigned and
        /// the blanks re-highlighted.
        /// </summary>
        public override void RemoveWord(int hotSpot)
        {
            base.RemoveWord(hotSpot);
            _wordBoxes[hotSpot].ZIndex = 1;
            ResetBoxes();
            ColorBlanks();
        }
        
        /// <summary>
        /// Resets all boxes first so that only blanks that are currently wrong show IncorrectColor.
        /// An empty blank also counts as wrong here.
        /// </summary>
        public override void HighlightWrongWords()
        {
            ColorBoxes();
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                if (HotSpots[i].CurrentValue != HotSpots[i].CorrectValue)
                {
                    _wordBoxes[i].SetColor(IncorrectColor);
                }
            }
        }
        public void HighlightUnanswered()
        {
            ColorBoxes();
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                if (HotSpots[i].CurrentValue == ParagraphBlank)
                {
                    _wordBoxes[i].SetColor(IncorrectColor);
                }
            }
        }
        public void HighlightSelectedBox()
        {
            // The range check skips the -1 "none selected" value and any index beyond the current
            // hotspots.
            if (SelectedHotSpot > -1 && SelectedHotSpot < HotSpots.Count)
            {
                _wordBoxes[SelectedHotSpot].SetColor(SelectedBoxColor);
            }
        }
        public IRectangleSprite GetWordBoxAtIndex(int i)
        {
            return _wordBoxes[i];
        }
        public void StartFlashingUnanswered()
        {
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                if (HotSpots[i].CurrentValue == ParagraphBlank)
                {
                    _wordBoxes[i].StartFlashing();
                }
            }
        }
        public void StopFlashingUnanswered()
        {
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                if (HotSpots[i].CurrentValue == ParagraphBlank)
                {
                    _wordBoxes[i].StopFlashing();
                }
            }
        }
        /// <summary>
        /// Returns 0 when no blank is left empty, so a caller cannot tell that case from a box at
        /// screen Y 0.
        /// </summary>
        public double GetScreenYOfFirstUnanswered()
        {
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                if (HotSpots[i].CurrentValue == ParagraphBlank)
                {
                    return _wordBoxes[i].ScreenY;
                }
            }
            return 0;
        }

        /// <summary>
        /// Calls HighlightText once per hotspot with a 1-based count. With 3 hotspots, it is called
        /// with 1, 2 and 3.
        /// </summary>
        private void ColorBlanks()
        {
            CurrentParagraph.SetHighlightColor(BlankColor);
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                CurrentParagraph.HighlightText(ParagraphBlank, i + 1);
            }
        }

        private void ColorBoxes()
        {
            foreach (var box in _wordBoxes)
            {
                box.SetColor(BoxColor);
            }
        }

        public void UnhighlightBoxes()
        {
            ColorBoxes();
        }

        /// <summary>
        /// Index i here must stay paired with HotSpots[i]; CreateBoxes and ResetBoxes both rely on
        /// that pairing.
        /// </summary>
        protected readonly List<IRectangleSprite> _wordBoxes;
            
        /// <summary>
        /// Setting this rebuilds every box. New boxes start enabled and uncolored, so the setter
        /// colors them again. Enable states and scroll handlers set on the old boxes do not carry
        /// over.
        /// </summary>
        public double BoxHeightAdjust {
            get { return _boxHeightAdjust; } 
            set
            {
                _boxHeightAdjust = value;
                CreateBoxes();
                ColorBoxes();
            }
        }
        private double _boxHeightAdjust;

        private void CreateBoxes()
        {
            // Old boxes are unhooked and disposed first, so each hotspot keeps exactly one box.
            if (_wordBoxes.Count > 0)
            {
                CleanupWordBoxes();
            }

            for (int i = 0; i < HotSpots.Count(); i++)
            {
                var rect = HotSpots[i].Rect;
                var wordBox = _rectangleFactory.Create(rect, CurrentParagraph);
                // The index stored here is how BoxOnPressed maps a pressed sprite back to its
                // hotspot.
                wordBox.Vars["HotSpot"] = i;
                wordBox.ZIndex = 1;
                wordBox.Pressed += BoxOnPressed;
                wordBox.Enable();
                // Marked to pass events through, so input under a box is not stopped by it.
                wordBox.PassthroughEvents = true;
                // The height is reduced by BoxHeightAdjust after creation; a positive value makes
                // the box shorter than the hotspot rectangle.
                wordBox.Height -= _boxHeightAdjust;
                _wordBoxes.Add(wordBox);
            }
        }
        private void CleanupWordBoxes()
        {
            foreach (var box in _wordBoxes)
            {
                // The handler is detached before disposal so that a disposed box can no longer
                // change SelectedHotSpot.
                box.Pressed -= BoxOnPressed;
                box.ChangeParentTo(null);
                box.Dispose();
            }
            _wordBoxes.Clear();
        }
        /// <summary>
        /// Selects the pressed box, resets all others to BoxColor and paints it SelectedBoxColor.
        /// It then forwards the press data plus the box index and its current word.
        /// </summary>
        protected void BoxOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var box = sender as IRectangleSprite;
            // Sprites not created by CreateBoxes carry no HotSpot entry, so any non-rectangle
            // sender is ignored.
            if (box == null) return;
            SelectedHotSpot = (int)box.Vars["HotSpot"];
            ColorBoxes();
            box.SetColor(SelectedBoxColor);

            var args = new BoxPressedEventArgs
            {
                Point = pressEventArgs.Point,
                Handled = pressEventArgs.Handled,
                PressEntered = pressEventArgs.PressEntered,
                PressIsInside = pressEventArgs.PressIsInside,
                PressLeft = pressEventArgs.PressLeft,
                SpritesUnderPoint = pressEventArgs.SpritesUnderPoint,
                BoxIndex = SelectedHotSpot,
                BoxContents = HotSpots[SelectedHotSpot].CurrentValue
            };
            _boxPressed.RaiseEvent(this, args);
        }

        /// <summary>
        /// Updates position and width only; the height set in CreateBoxes, including
        /// BoxHeightAdjust, is kept.
        /// </summary>
        private void ResetBoxes()
        {
            for (int i = 0; i < HotSpots.Count(); i++)
            {
                var wordBox = _wordBoxes[i];
                var rect = HotSpots[i].Rect;
                wordBox.Location = rect.TopLeft;
                wordBox.Width = rect.Width;
            }
        }

        public void DisableBoxes()
        {
            foreach (var box in _wordBoxes)
            {
                box.Disable();
            }
        }

        public void EnableBoxes()
        {
            foreach (var box in _wordBoxes)
            {
                box.Enable();
            }
        }

        /// <summary>
        /// Uses each hotspot's Number as the index into _wordBoxes, so Number must equal the
        /// hotspot's position in HotSpots.
        /// </summary>
        public void DisableCorrect()
        {
            var correctBoxes = HotSpots.Where(x => x.IsCorrect);
            foreach (var box in correctBoxes)
            {
                _wordBoxes[box.Number].Disable();
            }
        }
        public void EnableCorrect()
        {
            var correctBoxes = HotSpots.Where(x => x.IsCorrect);
            foreach (var box in correctBoxes)
            {
                _wordBoxes[box.Number].Enable();
            }
        }
        public void DisableIncorrect()
        {
            var incorrectBoxes = HotSpots.Where(x => !x.IsCorrect);
            foreach (var box in incorrectBoxes)
            {
                _wordBoxes[box.Number].Disable();
            }
        }
        public void EnableIncorrect()
        {
            var incorrectBoxes = HotSpots.Where(x => !x.IsCorrect);
            foreach (var box in incorrectBoxes)
            {
                _wordBoxes[box.Number].Enable();
            }
        }

        /// <summary>
        /// Disposes the boxes after the base class but leaves them in _wordBoxes.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var box in _wordBoxes)
            {
                box.Dispose();
            }
        }
    }
}
