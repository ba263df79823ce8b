/*
 * Runs a click-the-falling-item game over a fixed pool of sprites. Initialize builds one
 * background animation per foreground name and copy, attaches a foreground child (a graphic, text
 * or animation, chosen by which constructor ran) and returns the download wait events. StartFall
 * sizes and hooks up the pool, then starts a timer whose ticks drop a random waiting item from
 * MinCoordinates.Y toward MaxCoordinates.Y. Clicks are scored against CorrectNames and raise
 * events, and reaching TargetAmount correct clicks stops the game. Items rejoin the waiting pool
 * when their move finishes, so Initialize must run before StartFall and the layout setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using ActivityTimerEventArgs = Imagine.Interface.Event.ActivityTimerEventArgs;
using Color = QuaviTix.Color;

namespace Imagine.Framework.Components.Implementation
{
    public class FallingItemsComponent : IFallingItemsComponent
    {
        /// <summary>
        /// Raised from ItemClicked with the running totals and the clicked item's "name" value;
        /// OnCompleted follows OnCorrectAnswerClicked on the click that reaches TargetAmount.
        /// </summary>
        public event EventHandler<FallingItemsEventArgs> OnCorrectAnswerClicked;
        public event EventHandler<FallingItemsEventArgs> OnIncorrectAnswerClicked;
        public event EventHandler<FallingItemsEventArgs> OnCompleted;

        private IGraphicFactory _graphicFactory;
        private ITextFactory _textFactory;
        private IAnimationFactory _animationFactory;
        private IRectangleFactory _rectangleFactory;
        private IActivityTimerFactory _timerFactory;
        private IRandomFactory _randomFactory;

        /// <summary>
        /// These two lists split the pool by each item's "index" var: a tick moves one index from
        /// _notFalling to _currentFalling, and a finished move moves it back.
        /// </summary>
        public List<int> _currentFalling { get; private set; }
        public List<int> _notFalling { get; private set; }
        private IActivityTimer _timer;
        private IMediaSet _mediaSet;
        /// <summary>
        /// _foregroundItemNames supplies each item's "name" var, which clicks and the correct-item
        /// rolls compare with CorrectNames; the media names only pick what is loaded.
        /// </summary>
        private List<string> _backgroundMediaNames, _foregroundMediaNames,
                             _foregroundItemNames;

        /// <summary>
        /// Every constructor sets _backgroundAnimations to true, so a correct click always plays
        /// the item's background animation.
        /// </summary>
        private bool _backgroundAnimations, _clickableAreaSet;
        /// <summary>
        /// _itemsBetweenCorrects counts consecutive drops whose name is not correct; once it
        /// reaches _maxItemsBetweenCorrects, the next drop is forced to be a correct item when one
        /// is waiting.
        /// </summary>
        private int _backgroundHeight,
                    _backgroundWidth,
                    _numWaitEvents,
                    _maxItemsBetweenCorrects,
                    _itemsBetweenCorrects;
        /// <summary>
        /// Optional fixed drop columns, used in turn; _currentXPositionIndex is the next one to use
        /// and wraps around.
        /// </summary>
        private List<int> _xPositions;
        private int _currentXPositionIndex;

        public Point MaxCoordinates { get; set; }
        public Point MinCoordinates { get; set; }
        public int XOffset { get; set; }
        public int YOffset { get; set; }
        public List<ISprite> FallingItems { get; private set; }
        public int CorrectClicks { get; set; }
        public int IncorrectClicks { get; set; }
        public List<string> CorrectNames { get; set; }
        public int TargetAmount { get; set; }
        public int FallingSpeed { get; set; }
        public int NumOfEach { get; set; }
        public bool CorrectAnswersFade { get; set; }

        /// <summary>
        /// Child index of the foreground sprite inside every item, taken from the first item's
        /// child count before the foreground was attached.
        /// </summary>
        public int _foregroundIndex { get; private set; }
        public Color DimmedColor { get; private set; }
        public Color InitialColor { get; private set; }
        /// <summary>
        /// Child index of the invisible click target; it stays 0 unless Initialize ran with
        /// clickableArea set.
        /// </summary>
        public int _clickableAreaIndex { get; private set; }
        /// <summary>
        /// Set by SetForegroundAreaContainer; CenterTextOnRectangle reads this child, so that call
        /// must come first.
        /// </summary>
        private int _foregroundAreaIndex;
        /// <summary>
        /// Only the constructor without a graphic or text factory sets this, and then
        /// HandleFallingItems loops the foreground animation of each dropped item.
        /// </summary>
        private bool _animationForeground;

        /// <summary>
        /// With a graphic factory, each item's foreground becomes a graphic loaded from the media
        /// set.
        /// </summary>
        public FallingItemsComponent(IActivityTimerFactory activityTimerfactory,
                                     IAnimationFactory animationFactory,
                                     IRandomFactory randomFactory,
                                     IGraphicFactory graphicFactory,
                                     IRectangleFactory rectFactory)
        {
            _animationFactory = animationFactory;
            _graphicFactory = graphicFactory;
            _timerFactory = activityTimerfactory;
            _rectangleFactory = rectFactory;
            _randomFactory = randomFactory;
            _backgroundAnimations = true;
        }

        /// <summary>
        /// With a text factory, the foreground becomes a text sprite showing the foreground media
        /// name, and no foreground downloads are added to the wait events.
        /// </summary>
        public FallingItemsComponent(IActivityTimerFactory activityTimerfactory,
                                     IAnimationFactory animationFactory,
                                     IRandomFactory randomFactory,
                                     ITextFactory textFactory,
                                     IRectangleFactory rectFactory)
        {
            _animationFactory = animationFactory;
            _textFactory = textFactory;
            _timerFactory = activityTimerfactory;
            _rectangleFactory = rectFactory;
            _randomFactory = randomFactory;
            _backgroundAnimations = true;
        }

        /// <summary>
        /// With neither factory, the foreground is an animation, and _animationForeground is set so
        /// it plays while falling.
        /// </summary>
        public FallingItemsComponent(IActivityTimerFactory activityTimerfactory,
                                     IAnimationFactory animationFactory,
                                     IRandomFactory randomFactory,
                                     IRectangleFactory rectFactory)
        {
            _animationFactory = animationFactory;
            _timerFactory = activityTimerfactory;
            _rectangleFactory = rectFactory;
            _randomFactory = randomFactory;
            _backgroundAnimations = true;
            _animationForeground = true;
        }

        /// <summary>
        /// Creates names times numOfEach items, and returns an array with one slot per background
        /// download plus one per foreground download unless the foreground is text.
        /// </summary>
        public WaitEvent[] Initialize(IMediaSet mediaSet,
                                      List<string> backgroundMediaNames, List<string> foregroundMediaNames,
                                      Point minCoordinates, Point maxCoordinates,
                                      bool clickableArea = false,
                                      int dropSpeed = 2500, int targetAmount = 20, int numOfEach = 1, int timeBetweenItems = 1000,
                                      List<string> correctNames = null,
                                      int height = 0, int width = 0,
                                      int xOffset = 0, int yOffset = 0,
                                      List<string> foregroundActualNames = null,
                                      int maxItemsBetweenCorrects = 5, List<int> xPositions = null)
        {
            _mediaSet = mediaSet;
            _backgroundMediaNames = backgroundMediaNames;
            _foregroundMediaNames = foregroundMediaNames;
            // Without separate actual names, the media names double as the names matched against
            // CorrectNames.
            _foregroundItemNames = foregroundActualNames ?? foregroundMediaNames;

            // With no correctNames given, the first foreground media name is appended to any
            // existing CorrectNames, so repeated calls keep earlier entries.
            if (correctNames == null)
            {
                if (CorrectNames == null)
                {
                    CorrectNames = new List<string>();
                }
                CorrectNames.Add(foregroundMediaNames[0]);
            }
            else
            {
                CorrectNames = correctNames;
            }

            MinCoordinates = minCoordinates;
            MaxCoordinates = maxCoordinates;
            FallingSpeed = dropSpeed;
            TargetAmount = targetAmount;
            NumOfEach = numOfEach;
            _backgroundHeight = height;
            _backgroundWidth = width;
            XOffset = xOffset;
            YOffset = yOffset;
            // The timer is created with timeBetweenItems and with HandleFallingItems as its
            // handler; it only starts in StartFall.
            _timer = _timerFactory.Create(timeBetweenItems, HandleFallingItems, true);
            _maxItemsBetweenCorrects = maxItemsBetweenCorrects;
            _xPositions = xPositions;

            // This value is overwritten below from the first item's color.
            DimmedColor = new Color(45, 45, 45);

            // Example: 3 names and NumOfEach 2 give 6 background slots, doubled to 12 when
            // graphics or animations also download; text adds nothing.
            _numWaitEvents = _foregroundMediaNames.Count * NumOfEach * (_textFactory == null ? 2 : 1);

            var waitEvents = new WaitEvent[_numWaitEvents];


            FallingItems = new List<ISprite>();


            int numWE = 0;
            
            // Extra copies take indexes from the name count upward, so every item gets a distinct
            // index; with 3 names and NumOfEach 2 the list order of indexes is 0, 3, 1, 4, 2, 5.
            int index = _foregroundMediaNames.Count;

            for (int i = 0; i < _foregroundMediaNames.Count; i++)
            {
                int roll = _randomFactory.Next(0, _backgroundMediaNames.Count);
                IAnimation animation = _animationFactory.Create(_mediaSet, _backgroundMediaNames[roll], null);
                waitEvents.SetValue(animation.Download(), numWE++);
                // Items start hidden just above the top bound, one item height above
                // MinCoordinates.Y.
                animation.Location = new Point(MinCoordinates.X, MinCoordinates.Y - animation.Height);
                animation.Visible = false;
                animation.Vars.Add("index", i);
                animation.Vars.Add("name", _foregroundItemNames[i]);
                animation.ZIndex = 100;
                FallingItems.Add(animation);
                // The first copy of each name is built above with index i; this loop adds the
                // remaining NumOfEach - 1 copies.
                for (int j = 0; j < NumOfEach - 1; j++)
                {
                    roll = _randomFactory.Next(0, _backgroundMediaNames.Count);
                    animation = _animationFactory.Create(_mediaSet, _backgroundMediaNames[roll], null);
                    waitEvents.SetValue(animation.Download(), numWE++);
                    animation.Location = new Point(MinCoordinates.X, MinCoordinates.Y - animation.Height);
                    animation.Visible = false;
                    animation.Vars.Add("index", index++);
                    animation.Vars.Add("name", _foregroundItemNames[i]);
                    animation.ZIndex = 100;
                    FallingItems.Add(animation);
                }
            }

            // Only the first item's color is read, and it serves as the reset color for all items.
            // Integer division gives a third of each channel, for example (210, 150, 90) dims to
            // (70, 50, 30).
            InitialColor = FallingItems[0].GetColor();
            DimmedColor = new Color(InitialColor.R/3, InitialColor.G/3, InitialColor.B/3);

            // Read before the foreground is attached, so the next child added to each item lands
            // at this index.
            _foregroundIndex = FallingItems[0].Children.Count;

            if (_graphicFactory != null)
            {
                var wes = InitializeWithGraphics();

                for (int i = 0; i < wes.Count(); i++)
                {
                    // Foreground wait events fill the slots after the background ones, starting at
                    // names times NumOfEach.
                    waitEvents.SetValue(wes[i], _foregroundMediaNames.Count*NumOfEach + i);
                }
            }
            else if (_textFactory != null)
            {
                InitializeWithText();
            }
            else
            {
                var wes = InitializeWithAnimations();

                for (int i = 0; i < wes.Count(); i++)
                {
                    waitEvents.SetValue(wes[i], _foregroundMediaNames.Count*NumOfEach + i);
                }
            }

            // The click target is added after the foreground, so its index is the child count at
            // this point; it starts zero-sized and transparent until SetClickableArea sizes it.
            if (clickableArea)
            {
                _clickableAreaSet = true;
                _clickableAreaIndex = FallingItems[0].Children.Count;
                foreach (var item in FallingItems)
                {
                    var clickableRect = _rectangleFactory.Create(new Rect(0, 0, 0, 0), null);
                    clickableRect.ChangeParentTo(item);
                    // Keeps the rectangle's RGB and sets alpha to 0.
                    clickableRect.SetColor(new Color(clickableRect.GetColor().R, clickableRect.GetColor().G, clickableRect.GetColor().B, 0));
                }
            }

            _currentFalling = new List<int>();
            _notFalling = new List<int>();

            // All items start waiting; their "index" vars cover 0 to Count - 1, so these values
            // match them.
            for (int i = 0; i < FallingItems.Count; i++)
            {
                _notFalling.Add(i);
            }

            CorrectClicks = 0;
            IncorrectClicks = 0;


            return waitEvents;
        }

        /// <summary>
        /// Builds NumOfEach text children per name and visits FallingItems in the order Initialize
        /// created them, so each text lands on an item with the matching name.
        /// </summary>
        private void InitializeWithText()
        {
            int itemIndex = 0;
            for (int i = 0; i < _foregroundMediaNames.Count; i++)
            {
                for (int j = 0; j < NumOfEach; j++)
                {
                    var text = _textFactory.Create(_foregroundMediaNames[i]);
                    text.ChangeParentTo(FallingItems[itemIndex++]);
                    text.X = XOffset;
                    text.Y = YOffset;
                    text.FontFamily = FontFamily.ComicSans;
                    text.FontSize = 20;
                    text.Visible = false;
                }
            }
        }

        /// <summary>
        /// Same pairing as InitializeWithText; numWE serves as both wait event slot and item
        /// position, and Initialize copies the returned array after the background slots.
        /// </summary>
        private WaitEvent[] InitializeWithGraphics()
        {
            var waitEvents = new WaitEvent[_foregroundMediaNames.Count * NumOfEach];
            int numWE = 0;
            for (int i = 0; i < _foregroundMediaNames.Count; i++)
            {
                for (int j = 0; j < NumOfEach; j++)
                {
                    IGraphic graphic = _graphicFactory.Create(_mediaSet, _foregroundMediaNames[i], null, false);
                    waitEvents.SetValue(graphic.Download(), numWE);
                    graphic.ChangeParentTo(FallingItems[numWE++]);
                    graphic.X = XOffset;
                    graphic.Y = YOffset;
                    graphic.Visible = false;
                }
            }

            return waitEvents;
        }

        /// <summary>
        /// Same pattern as InitializeWithGraphics but with animation children; these are the
        /// children HandleFallingItems plays and ItemFinishedMoving rewinds.
        /// </summary>
        private WaitEvent[] InitializeWithAnimations()
        {
            var waitEvents = new WaitEvent[_foregroundMediaNames.Count * NumOfEach];
            int numWE = 0;
            for (int i = 0; i < _foregroundMediaNames.Count; i++)
            {
                for (int j = 0; j < NumOfEach; j++)
                {
                    IAnimation graphic = _animationFactory.Create(_mediaSet, _foregroundMediaNames[i], null);
                    waitEvents.SetValue(graphic.Download(), numWE);
                    graphic.ChangeParentTo(FallingItems[numWE++]);
                    graphic.X = XOffset;
                    graphic.Y = YOffset;
                    graphic.Visible = false;
                }
            }

            return waitEvents;
        }

        /// <summary>
        /// Order matters: items are scaled before children are checked against their size, and
        /// handlers are hooked before the timer can drop anything.
        /// </summary>
        public void StartFall()
        {
            ScaleBackgroundItems();
            ResizeChildren();
            SetUpFallingItems();
            _timer.Start();
        }

        /// <summary>
        /// Both dimensions must be non-zero; the default of 0 from Initialize keeps the media size.
        /// </summary>
        private void ScaleBackgroundItems()
        {
            if (_backgroundHeight != 0 && _backgroundWidth != 0)
            {
                foreach (var item in FallingItems)
                {
                    item.Resize(_backgroundWidth, _backgroundHeight);
                }
            }
        }

        private void ResizeChildren()
        {
            foreach (var item in FallingItems)
            {
                // Shrinks a foreground that exceeds its item minus a 10-pixel margin; for a 100 by
                // 80 item, a 95 by 60 child becomes 90 by 70 and is moved back to the offsets.
                if (item.Children[_foregroundIndex].Width > item.Width - 10 || item.Children[_foregroundIndex].Height > item.Height - 10)
                {
                    item.Children[_foregroundIndex].Resize(item.Width - 10, item.Height - 10);
                    item.Children[_foregroundIndex].X = XOffset;
                    item.Children[_foregroundIndex].Y = YOffset;
                }
            }
        }

        /// <summary>
        /// Each item is reset hidden, disabled and above the top bound; only a timer drop enables
        /// and shows it.
        /// </summary>
        private void SetUpFallingItems()
        {
            foreach (var item in FallingItems)
            {
                item.Visible = false;
                item.Disable();
                item.X = MinCoordinates.X;
                item.Y = MinCoordinates.Y - item.Height;

                item.MoveCompleted += ItemFinishedMoving;
                // With a click target, presses come from that child and ItemClicked climbs to its
                // parent; otherwise the item itself raises them.
                if (_clickableAreaSet)
                {
                    item.Children[_clickableAreaIndex].Pressed += ItemClicked;
                }
                else
                {
                    item.Pressed += ItemClicked;
                }
            }
        }

        /// <summary>
        /// Applies the same size and position, relative to each item, to every click target.
        /// </summary>
        public void SetClickableArea(int width, int height, Point position, Color rectColor, bool useColor = false)
        {
            foreach (var item in FallingItems)
            {
                var child = item.Children[_clickableAreaIndex];
                if (useColor)
                {
                    child.SetColor(rectColor);
                }
                else
                {
                    // Near-zero opacity plus hidden leaves the target without a visible fill.
                    child.Opacity = .001;
                    child.Visible = false;
                }

                child.Width = width;
                child.Height = height;
                child.Location = new Point(position.X, position.Y);
            }
        }

        /// <summary>
        /// Adds a hidden rectangle to each item as a layout frame and resizes the foreground to fit
        /// it; the frame's index is taken from the first item.
        /// </summary>
        public void SetForegroundAreaContainer(int width, int height, Point position)
        {
            _foregroundAreaIndex = FallingItems[0].Children.Count;
            foreach (var item in FallingItems)
            {
                var rect = _rectangleFactory.Create(new Rect(0, 0, 0, 0), null);
                rect.ChangeParentTo(item);
                rect.Width = width;
                rect.Height = height;
                rect.Location = position;
                rect.Visible = false;

                item.Children[_foregroundIndex].Resize(width, height);
            }
        }

        /// <summary>
        /// Casts the foreground to IText, so it fits items built with the text factory.
        /// </summary>
        public void SetFontSize(int size)
        {
            foreach (var item in FallingItems)
            {
                ((IText)item.Children[_foregroundIndex]).FontSize = size;
            }
        }

        /// <summary>
        /// Fits the text to the frame width less 6, then centers it: for a frame at X 10 with width
        /// 100 and a text width of 40, X becomes 10 + (50 - 20) = 40; Y is computed the same way.
        /// </summary>
        public void CenterTextOnRectangle()
        {
            foreach (var item in FallingItems)
            {
                ((IText)item.Children[_foregroundIndex]).FitTextToWidth(item.Children[_foregroundAreaIndex].Width - 6);
                ((IText)item.Children[_foregroundIndex]).Center();
                item.Children[_foregroundIndex].X = item.Children[_foregroundAreaIndex].X +
                                                    ((item.Children[_foregroundAreaIndex].Width/2) -
                                                     (item.Children[_foregroundIndex].Width/2));
                item.Children[_foregroundIndex].Y = item.Children[_foregroundAreaIndex].Y +
                                                    ((item.Children[_foregroundAreaIndex].Height/2) -
                                                     (item.Children[_foregroundIndex].Height/2));
            }
        }

        /// <summary>
        /// Sets the same location on every item's foreground child.
        /// </summary>
        public void SetForegroundPosition(Point pos)
        {
            foreach (var item in FallingItems)
            {
                item.Children[_foregroundIndex].Location = pos;
            }
        }

        /// <summary>
        /// Runs on each timer tick and drops one waiting item. It does nothing if no item is
        /// waiting.
        /// </summary>
        private void HandleFallingItems(object sender, ActivityTimerEventArgs e)
        {
            int nextRoll = 0;
            if (_notFalling.Count == 0)
            {
                return;
            }
            // The roll picks a position in _notFalling, and the item is then found by its "index"
            // var, not by list position.
            nextRoll = _randomFactory.Next(0, _notFalling.Count);
            int toRemove = _notFalling[nextRoll];

            var item = FallingItems.Where(item1 => (int) item1.Vars["index"] == toRemove).First();


            // Once the run of wrong items reaches the maximum, rolls repeat until a correct item
            // comes up. If no waiting item has a correct name, the first rolled item drops instead.
            if (_itemsBetweenCorrects >= _maxItemsBetweenCorrects &&
                FallingItems.Any(s => _notFalling.Contains((int)s.Vars["index"]) && CorrectNames.Contains(s.Vars["name"].ToString())))
            {
                while (!CorrectNames.Contains(item.Vars["name"].ToString()))
                {
                    nextRoll = _randomFactory.Next(0, _notFalling.Count);
                    toRemove = _notFalling[nextRoll];

                    item = FallingItems.Where(item1 => (int) item1.Vars["index"] == toRemove).First();
                }
                _itemsBetweenCorrects = 0;
            }
            else
            {
                if (CorrectNames.Contains(item.Vars["name"].ToString()))
                {
                    _itemsBetweenCorrects = 0;
                }
                else
                {
                    _itemsBetweenCorrects++;
                }
            }

            // The chosen index changes lists before the item moves, so a later tick cannot pick it
            // again while it falls.
            _currentFalling.Add(toRemove);
            _notFalling.Remove(toRemove);


            // Every other item with a positive ZIndex drops by one, so earlier drops sink under
            // later ones.
            foreach (var spr in FallingItems)
            {
                if (spr.ZIndex == 0)
                {
                    spr.ZIndex = 0;
                }
                else
                {
                    spr.ZIndex--;
                }
            }

            // Integer division: a FallingSpeed of 2500 gives 2500 / 1000 = 2, so a ZIndex of 4.
            item.ZIndex = ((FallingSpeed/1000)*2);            

            // Enables whichever sprite ItemClicked listens to, undoing the Disable from setup,
            // from a click, or from the last finished move.
            if (_clickableAreaSet)
            {
                item.Children[_clickableAreaIndex].Enable();
            }
            else
            {
                item.Enable();
            }
            item.Visible = true;
            // Child 0 must be shown explicitly because Initialize hid every child it attached.
            item.Children[0].Visible = true;
            item.Y = MinCoordinates.Y - item.Height;
            item.Opacity = 1;
            ((IAnimation)item).Completed += FadeOutWhenCorrect;
            // Fixed columns are used in order and wrap: with 3 positions, the drops use 0, 1, 2,
            // 0, and so on.
            if (_xPositions != null)
            {
                item.X = _xPositions[_currentXPositionIndex++];
                _currentXPositionIndex = _currentXPositionIndex%_xPositions.Count;
            }
            else
            {
                // The left edge is drawn between MinCoordinates.X and MaxCoordinates.X minus the
                // item width.
                item.X = _randomFactory.Next((int)MinCoordinates.X, (int)MaxCoordinates.X - (int)item.Width);
            }
            // The item falls straight down to MaxCoordinates.Y over FallingSpeed; when the move
            // completes, ItemFinishedMoving returns it to the pool.
            item.MoveTo(new Point(item.X, MaxCoordinates.Y), FallingSpeed, EaseType.Linear);
            if (_animationForeground)
            {
                ((IAnimation)item.Children[_foregroundIndex]).Play(true);
                ((IAnimation)item.Children[_foregroundIndex]).Loop = true;
            }
        }

        /// <summary>
        /// The pressed sprite is disabled at once, so an item scores at most one click per fall.
        /// </summary>
        private void ItemClicked(object sender, PressEventArgs e)
        {
            ((ISprite)sender).Disable();
            ISprite object_;

            if (_clickableAreaSet)
            {
                object_ = ((ISprite)sender).ParentSprite;
            }
            else
            {
                object_ = ((ISprite)sender);   
            }
            

            // Matching compares the item's "name" var against CorrectNames.
            if (CorrectNames.Contains((string)object_.Vars["name"]))
            {
                CorrectClicks++;

                // The item's Completed event goes to FadeOutWhenCorrect, which was hooked when the
                // item dropped.
                if (_backgroundAnimations)
                {
                    ((IAnimation)object_).Play(true);
                }
                OnCorrectAnswerClicked.RaiseEvent(this, new FallingItemsEventArgs(CorrectClicks, IncorrectClicks, (string)object_.Vars["name"]));

                // Exact equality: completion fires on the click that brings CorrectClicks to
                // TargetAmount, and all items are disabled and the timer stopped so no new drops
                // follow.
                if (CorrectClicks == TargetAmount)
                {
                    foreach (var fallingItem in FallingItems)
                    {
                        fallingItem.Disable();
                    }
                    _timer.Stop();
                    OnCompleted.RaiseEvent(this, new FallingItemsEventArgs(CorrectClicks, IncorrectClicks, (string)object_.Vars["name"]));
                }
            }
            else
            {
                // A wrong item stays dimmed, with its foreground half transparent, until its move
                // ends, where ItemFinishedMoving restores both.
                IncorrectClicks++;
                OnIncorrectAnswerClicked.RaiseEvent(this, new FallingItemsEventArgs(CorrectClicks, IncorrectClicks, (string)object_.Vars["name"]));
                object_.SetColor(DimmedColor);
                object_.Children[_foregroundIndex].Opacity = .5;
            }
        }

        /// <summary>
        /// Resets a landed item for reuse: original color, full foreground opacity, disabled and
        /// hidden, its index back in _notFalling, and its background animation rewound to the
        /// start.
        /// </summary>
        private void ItemFinishedMoving(object sender, EventArgs e)
        {
            ((ISprite)sender).SetColor(InitialColor);
            ((ISprite)sender).Children[_foregroundIndex].Opacity = 1;
            ((ISprite)sender).Disable();
            ((ISprite)sender).Visible = false;
            int index = (int)((ISprite)sender).Vars["index"];
            _notFalling.Add(index);
            _currentFalling.Remove(index);
            ((IAnimation)sender).PlayHasBeenCalled = false;
            ((IAnimation)sender).Seek(0);
            // Only items with an animation foreground rewind that child too.
            if (_graphicFactory == null && _textFactory == null)
            {
                ((IAnimation)((ISprite)sender).Children[_foregroundIndex]).Seek(0);
            }
        }

        /// <summary>
        /// Hooked to each dropped item's Completed event; it only acts when CorrectAnswersFade is
        /// set.
        /// </summary>
        private void FadeOutWhenCorrect(object sender, EventArgs e)
        {
            if (CorrectAnswersFade)
            {
                ((IAnimation)sender).FadeOut(500, 0);
            }
        }

        /// <summary>
        /// Stops new drops, stops each item's running tweens, and fades all items to transparent
        /// over speed.
        /// </summary>
        public void FadeOut(int speed = 1000)
        {
            _timer.Stop();
            foreach (var item in FallingItems)
            {
                item.StopAllTweens();
                item.FadeTo(speed, 0);
            }
        }

        /// <summary>
        /// Reparents every item; their children move with them.
        /// </summary>
        public void ChangeParentTo(ISprite parentSprite)
        {
            foreach (var item in FallingItems)
            {
                item.ChangeParentTo(parentSprite);
            }
        }

        /// <summary>
        /// Unhooks the handlers with the same clickable-area choice that SetUpFallingItems used to
        /// hook them, then disposes each item.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in FallingItems)
            {
                _timer.Dispose();
                ((IAnimation)item).Completed -= FadeOutWhenCorrect;
                item.MoveCompleted -= ItemFinishedMoving;
                if (_clickableAreaSet)
                {
                    item.Children[_clickableAreaIndex].Pressed -= ItemClicked;
                }
                else
                {
                    item.Pressed -= ItemClicked;
                }
                item.Dispose();
            }
            // Disposed items have lost their children, so a second Dispose has nothing to undo.
            FallingItems.Clear();
        }
    }
}
