/*
 * Shows a set of texts stacked vertically that the user drags into a target order, then checks
 * each slot against the text's correct index and shows feedback. The constructor builds one
 * DraggableOrderedText per string-order pair, subscribes to its press and move events, and keeps
 * them in _draggableOrderedTexts, whose list order is the on-screen order. A press on a text
 * remembers it and raises it above the others. The drop chooses a target slot, rebuilds the list
 * with InsertAtIndex and animates every text to its slot with MoveTextToPositions. CheckAnswers
 * and Shuffle change the fixed flag that InsertAtIndex and the press handlers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using Uniject.Impl;


namespace Imagine.Framework.Components.Implementation
{
    public class DragToOrder : IDragToOrder, Imagine.Interface.Sprites.IDownloadable
    {
        private int _lineSpacing = 2;
        private Color _backgroundColor = Colors.White;
        private Color _textColor = Colors.Black;
        private bool _visible = true;
        
        /// <summary>
        /// Set by a drop that leaves the text away from where the press began; cleared by
        /// CheckAnswers.
        /// </summary>
        protected bool _modified;
        
        /// <summary>
        /// List position is the displayed slot, so index i is correct when the item's CorrectIndex
        /// equals i.
        /// </summary>
        protected List<DraggableOrderedText> _draggableOrderedTexts;
        
        private readonly IGraphicFactory _graphicFactory;
		private readonly IRectangleFactory _rectangleFactory;
        private readonly ITextFactory _textFactory;
        private readonly IMediaSet _mediaSet;
        
        
        /// <summary>
        /// The text being dragged, kept until all move animations finish so its raised ZIndex can
        /// be lowered again.
        /// </summary>
        protected DraggableOrderedText _draggingText;
        /// <summary>
        /// Counts MoveCompleted events during the current drag; reset when it reaches the number of
        /// texts.
        /// </summary>
        protected int _textCount;
        protected Rect DragRect;
        
        
        private EventHandler _pressBegan;
        private EventHandler _pressEnded;
		
		
		private Point _location;
        
		
		/// <summary>
		/// Where the dragged text was when the press began, compared after the drop to decide
		/// whether the order was modified.
		/// </summary>
		private Point _initialDragLocation;
        
		private readonly string _correctMarkName;
		
		private readonly string _incorrectMarkName;
		
		
		public event EventHandler PressBegan
        {
            add { _pressBegan += value; }
            remove { _pressBegan -= value; }
        }
        public event EventHandler PressEnded
        {
            add { _pressEnded += value; }
            remove { _pressEnded -= value; }
        }
		public double Width
        {
            get;
            set;
        }
        public double Height
        {
            get;
            private set;
        }
        public double FontSize
        {
            get;
            set;
        }
        public FontFamily Font
        {
            get;
            set;
        }
        
        public List<WaitEvent> ShiftingWaitEventList
        {
            get;
            private set;
        }
        
        public Point Location 
        { 
            get { return _location; } 
            set
            {
                _location = value;
                Layout();
            } 
        }
        public int LineSpacing
        {
			get { return _lineSpacing; }
			set
			{
				_lineSpacing = value;
				Layout();
			}
        }
        
        public DragToOrder(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IEnumerable<StringOrderPair> stringOrderPairs, IMediaSet mediaSet, Point location, double width, 
            string correctMarkName = "CorrectMark", string incorrectMarkName = "IncorrectMark",  
            double fontSize = 24, FontFamily fontFamily = FontFamily.Museo)
        {       
			// Every field and property is set before InitTexts, because each text is built from
			// Width, FontSize, Font, Location and the colours. All texts start at Location and are
			// not stacked until Layout runs.
			_graphicFactory = graphicFactory;
			_rectangleFactory = rectangleFactory;
			_textFactory = textFactory;
            _location = location;
            
            _mediaSet = mediaSet;
            _correctMarkName = correctMarkName;
            _incorrectMarkName = incorrectMarkName;
			
            Width = width;
            FontSize = fontSize;
            Font = fontFamily;
            
            _draggableOrderedTexts = new List<DraggableOrderedText>();
            
            InitTexts(stringOrderPairs);
        }
        public void Dispose()
        {
            foreach (DraggableOrderedText draggableOrderedText in _draggableOrderedTexts)
            {
				draggableOrderedText.Dispose();
            }
        }
        /// <summary>
        /// Sorting by CorrectIndex makes list order match the answer, and the texts then animate
        /// over 500 ms to their stacked slots.
        /// </summary>
        public List<WaitEvent> MoveAllToCorrectOrder()
        {
            _draggableOrderedTexts = _draggableOrderedTexts.OrderBy(x => x.CorrectIndex).ToList();

            return MoveTextToPositions(500);
        }
        /// <summary>
        /// Gives the CorrectIndex found in each slot, so [2, 0, 1] means slot 0 holds the text that
        /// belongs in slot 2; a solved list reads 0, 1, 2.
        /// </summary>
        public List<int> ReportCurrentOrder()
        {
            return _draggableOrderedTexts.Select(x => x.CorrectIndex).ToList();
        }
        public bool UserHasModifiedOrder()
        {
            return _modified;
        }
        /// <summary>
        /// Correctly placed texts get fixed when disableCorrectText is set, so later drags cannot
        /// move them; misplaced texts are always unfixed. Returns true only if every slot matches,
        /// and true for an empty list.
        /// </summary>
        public bool CheckAnswers(bool showFeedback  = true, bool disableCorrectText = true)
        {
            bool correct = true;

            for (int i = 0; i < _draggableOrderedTexts.Count; i++)
            {
                if (i == _draggableOrderedTexts[i].CorrectIndex)
                {
                    if (showFeedback)
                    {
                        _draggableOrderedTexts[i].DisplayCorrectFeedback();
                    }
                    _draggableOrderedTexts[i].OrderIsFixed = disableCorrectText;
                }
                else
                {
                    if (showFeedback)
                    {
                        _draggableOrderedTexts[i].DisplayIncorrectFeedback();
                    }
                    _draggableOrderedTexts[i].OrderIsFixed = false;
                    correct = false;
                }
            }

            _modified = false;
            return correct;
        }
        public void HideFeedback()
        {
            foreach (var drag in _draggableOrderedTexts)
            {
                drag.HideFeedback();
            }
        }
        /// <summary>
        /// Feedback stays visible on texts already in their correct slot.
        /// </summary>
        public void HideIncorrectFeedback()
        {
            for (int i = 0; i < _draggableOrderedTexts.Count; i++)
            {
                if (i != _draggableOrderedTexts[i].CorrectIndex)
                {
                    _draggableOrderedTexts[i].HideFeedback();
                }
            }
        }
        /// <summary>
        /// Shows feedback without fixing the correct texts, but it still runs CheckAnswers, so it
        /// clears the modified flag and unfixes misplaced texts.
        /// </summary>
        public void ShowFeedback()
        {
            CheckAnswers(true, false);
        }
        public void ShowOrderFeedback(bool showAll = false)
        {
            for (int i = 0; i < _draggableOrderedTexts.Count; i++)
            {
                // Without showAll, only misplaced texts get order feedback.
                if (showAll || i != _draggableOrderedTexts[i].CorrectIndex)
                {
                    _draggableOrderedTexts[i].DisplayOrderFeedback();
                }
            }
        }
        public void Enable()
        {
            IsEnabled = true;
            foreach (var text in _draggableOrderedTexts)
            {
				text.Enable();
            }
        }
        public void Disable()
        {
            IsEnabled = false;
            foreach (var text in _draggableOrderedTexts)
            {
				text.Disable();
            }
        }
        /// <summary>
        /// Runs on every Location or LineSpacing change: texts snap to their slots without
        /// animation, and then the drag bounds are recomputed from the new Height.
        /// </summary>
        public void Layout()
        {
            foreach (var text in _draggableOrderedTexts)
            {
                text.LayoutFeedback();  
            }

            MoveTextToPositions(0);
            SetDragRect();
        }
        /// <summary>
        /// Stacks texts top-down from Location, adding each text's height plus the line spacing.
        /// With heights 40 and 40 and spacing 2, they go to offsets 0 and 42, and Height becomes
        /// 84, which includes the trailing spacing. A delay of 0 places them at once and returns an
        /// empty list; otherwise each move eases over delay ms and its wait event is returned.
        /// </summary>
        private List<WaitEvent> MoveTextToPositions(int delay = 500)
        {
            List<WaitEvent> waitEvents = new List<WaitEvent>();
            
            double y = 0;
            foreach (var text in _draggableOrderedTexts)
            {
                Point position = new Point(Location.X, Location.Y + y);
                
                if (delay == 0)
                {
                    text.Location = position;
                }
                else
                {
                    waitEvents.Add(text.MoveTo(position, delay, EaseType.BackOut, 0));
                }
                
                y += text.Height + _lineSpacing;
            }
            
            Height = y;
            
            return waitEvents;
        }
        public bool IsEnabled
        {
            get;
            private set;
        }
        public Color TextBackgroundColor
        {
			get { return _backgroundColor; }
			set
			{
				_backgroundColor = value;
				foreach (var text in _draggableOrderedTexts)
				{
					text.SetBackgroudColor(value);
				}
			}
        }
        /// <summary>
        /// The background a text takes while it is dragged, when HighlightOnDrag is set; on the
        /// drop it goes back to TextBackgroundColor.
        /// </summary>
        public Color HighlightColor
        {
            get;
            set;
        }
        public bool HighlightOnDrag
        {
            get;
            set;
        }
        public Color TextColor
        {
			get { return _textColor; }
			set
			{
				_textColor = value;
				foreach (var text in _draggableOrderedTexts)
				{
					text.SetFontColor(value);
				}
			}
        }
        public bool Visible
        {
            get { return _visible; }
            set 
            {
                _visible = value; 
                foreach (var text in _draggableOrderedTexts)
                {
                    text.Visible = value;
                }
            }
        }
        public List<WaitEvent> Shuffle()
        {
            bool shuffling = true;

            // Reshuffles until at least one text is out of its correct slot, so the puzzle never
            // starts solved; a list of one or zero texts is not shuffled.
            while (shuffling && _draggableOrderedTexts.Count > 1)
            {
                _draggableOrderedTexts.Shuffle(new RandomFactory());
                
                if (!_draggableOrderedTexts.Where((t, i) => t.CorrectIndex != i).Any())
                {
                    shuffling = true;
                }
                else
                {
                    shuffling = false;
                }
            }

            // A new shuffle starts a fresh attempt, so earlier fixing and feedback are cleared.
            foreach (var text in _draggableOrderedTexts)
            {
                text.OrderIsFixed = false;
                text.HideFeedback();
            }

            return MoveTextToPositions(500);
        }
        /// <summary>
        /// The index is a displayed slot, not a correct index.
        /// </summary>
        public string GetText(int index)
        {
            return _draggableOrderedTexts[index].Text;
        }
		
		
		
		public void ChangeParentTo(Interface.Sprites.ISprite parent)
        {
            foreach (DraggableOrderedText draggableOrderedText in _draggableOrderedTexts)
            {
                draggableOrderedText.ChangeParentTo(parent);
            }
        }
		
		
		
        private void InitTexts(IEnumerable<StringOrderPair> stringOrderPairs)
        {
            // Maps each correct index to its pair so that a repeated index throws as soon as it is
            // met.
            Dictionary<int, StringOrderPair> existingOrders = new Dictionary<int, StringOrderPair>();
            
            foreach (StringOrderPair stringOrderPair in stringOrderPairs)
            {
                if (!existingOrders.ContainsKey(stringOrderPair.CorrectIndex))
                {
                    existingOrders[stringOrderPair.CorrectIndex] = stringOrderPair;
                }
                else
                {
                    throw new ArgumentException("Two strings cannot have the same correct index");
                }
                
                DraggableOrderedText draggableOrderedText = new DraggableOrderedText(
					_rectangleFactory, _textFactory, _mediaSet, _graphicFactory, stringOrderPair.Text, stringOrderPair.CorrectIndex,
                    Width, _correctMarkName, _incorrectMarkName, FontSize, Font)
                {
                    Location = new Point(Location.X, Location.Y)
                };
                
                // Colours come from the current fields, so texts built here match
                // TextBackgroundColor and TextColor.
                draggableOrderedText.Enable();
                draggableOrderedText.SetBackgroudColor(_backgroundColor);
                draggableOrderedText.SetFontColor(_textColor);
                draggableOrderedText.PressBegan += draggableOrderedText_PressBegan;
                draggableOrderedText.PressEnded += draggableOrderedText_PressEnded;
                draggableOrderedText.MoveCompleted += draggableOrderedText_MoveCompleted;

                _draggableOrderedTexts.Add(draggableOrderedText);
            }

            // Range checks run after all texts exist, because the valid upper bound is the final
            // text count: with three texts only 0, 1 and 2 are accepted. Because the keys are
            // distinct, passing these checks means every slot has exactly one text.
            foreach (int i in existingOrders.Keys)
            {
                if (i < 0)
                    throw new ArgumentException("A correct index cannot be less than 0");

                if (i >= _draggableOrderedTexts.Count)
                    throw new ArgumentException("And index cannot be greater than or equal to the number of items in the list");
            }
            
            SetDragRect();
        }
        /// <summary>
        /// Height minus the last text's height and the spacing is the top offset of the last slot:
        /// with heights 40 and 40 and spacing 2, 84 - 40 - 2 = 42. The rectangle has zero width at
        /// Location.X and spans from the first slot to the last, and every text gets it as its
        /// dragging bounds. Height comes from the most recent MoveTextToPositions.
        /// </summary>
        protected void SetDragRect()
        {
            double bottom = Height - _draggableOrderedTexts[_draggableOrderedTexts.Count-1].Height - _lineSpacing;

            DragRect = new Rect(Location.X, Location.Y, 0, bottom);

            foreach (DraggableOrderedText draggableOrderedText in _draggableOrderedTexts)
            {
                draggableOrderedText.DraggingRectBounds = DragRect;
            }
        }
        /// <summary>
        /// Fixed texts keep their CorrectIndex slots, the dropped text takes index, and the
        /// remaining texts fill the empty slots in their old order. Example: [A, B, C, D] with C
        /// fixed at 2 and A dropped at 3 gives ordered[3] = A and ordered[2] = C, and B and D fill
        /// slots 0 and 1, giving [B, D, C, A].
        /// </summary>
        protected void InsertAtIndex(int index, DraggableOrderedText droppedText)
        {
            //Remove the fixed ordered text and insert them after the dropped text has been added
            DraggableOrderedText[] ordered = new DraggableOrderedText[_draggableOrderedTexts.Count];
            _draggableOrderedTexts.Remove(droppedText);
            List<DraggableOrderedText> fixedOrderedTexts = _draggableOrderedTexts.Where(draggableOrderedText => draggableOrderedText.OrderIsFixed).ToList();
            foreach (var fixedOrderedText in fixedOrderedTexts)
            {
                _draggableOrderedTexts.Remove(fixedOrderedText);
            }

            ordered[index] = droppedText;
            
            foreach (var fixedOrderedText in fixedOrderedTexts)
            {
                ordered[fixedOrderedText.CorrectIndex] = fixedOrderedText;
            }

            foreach (DraggableOrderedText draggableOrderedText in _draggableOrderedTexts)
            {
                for (int i = 0; i < ordered.Length; i++)
                {
                    if (ordered[i] == null)
                    {
                        ordered[i] = draggableOrderedText;
                        break;
                    }
                }
            }

            _draggableOrderedTexts = new List<DraggableOrderedText>(ordered);
        }
        
        /// <summary>
        /// Presses on fixed texts are ignored entirely, so no event is raised and no drag starts.
        /// </summary>
        private void draggableOrderedText_PressBegan(object sender, EventArgs e)
        {
            DraggableOrderedText draggableOrderedText = (DraggableOrderedText)sender;

            if (draggableOrderedText.OrderIsFixed) 
                return;

            _pressBegan.RaiseEvent(this, e);
            _initialDragLocation = draggableOrderedText.Location;
            _draggingText = draggableOrderedText;
            if (HighlightOnDrag)
            {
                draggableOrderedText.SetBackgroudColor(HighlightColor);
            }
            // Lifts the dragged text above its neighbours while it moves; the move-completed
            // handler lowers it again.
            draggableOrderedText.ZIndex++;
        }
        private void draggableOrderedText_PressEnded(object sender, EventArgs e)
        {
            DraggableOrderedText droppedText = (DraggableOrderedText)sender;
           
            if (droppedText.OrderIsFixed) 
                return;

            _pressEnded.RaiseEvent(this, e);

            if (HighlightOnDrag)
            {
                droppedText.SetBackgroudColor(_backgroundColor);
            }
            
            // Only movable texts other than the dropped one can be drop targets, so a fixed text
            // never yields the target slot.
            List<DraggableOrderedText> collidingTexts = _draggableOrderedTexts.Where(draggableOrderedText => draggableOrderedText != droppedText && !draggableOrderedText.OrderIsFixed)
                .Where(droppedText.IsCollidingWith).ToList();

            int index = 0;

            // With no overlap, the text returns to its own slot.
            if (collidingTexts.Count == 0)
            {
                index = _draggableOrderedTexts.IndexOf(droppedText);
            }
            else
            {
                // Among overlapping texts, the target is the one whose top is vertically closest.
                // With the dropped text at Y 130 and overlaps at Y 100 and Y 150, the differences
                // are 30 and 20, so the slot of the text at 150 is chosen.
                double minYDiff = double.MaxValue;

                foreach (var collidedText in collidingTexts)
                {
                    double currentYDifference = Math.Abs(collidedText.Location.Y - droppedText.Location.Y);
                    
                    if (currentYDifference >= minYDiff)
                        continue;
                    
                    minYDiff = currentYDifference;
                    index = _draggableOrderedTexts.IndexOf(collidedText);
                }
            }
            
            InsertAtIndex(index, droppedText);
            // The wait events are exposed through ShiftingWaitEventList so callers can wait for
            // the shift animation to finish.
            ShiftingWaitEventList = MoveTextToPositions();

            // Compares the text's location after the reorder call with where the press began.
            if (droppedText.Location != _initialDragLocation)
            {
                _modified = true;
            }
        }
        /// <summary>
        /// Only after every text has reported a finished move does the dragged text's ZIndex drop
        /// back and the drag state reset. Moves with no active drag are not counted.
        /// </summary>
        private void draggableOrderedText_MoveCompleted(object sender, EventArgs e)
        {
            if (_draggingText == null)
                return;
            
            _textCount++;
            
            if (_textCount != _draggableOrderedTexts.Count)
                return;
            
            _draggingText.ZIndex--;
            _textCount = 0;
            _draggingText = null;
        }

		#region IDownloadable

        public bool IsDownloaded
        {
            // Download is complete only when both the correct and incorrect mark graphics of every
            // text report downloaded.
            get { return _draggableOrderedTexts.All(draggableOrderedText => draggableOrderedText.CorrectMarkGraphic.IsDownloaded && draggableOrderedText.IncorrectMarkGraphic.IsDownloaded); }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }
        public IMediaElementLoader MediaElementLoader
        {
            get; 
            private set;
        }
		
		#endregion
    }
}
