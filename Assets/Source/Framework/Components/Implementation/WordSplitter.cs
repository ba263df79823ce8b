/*
 * Draws a word as one text sprite per letter inside a container rectangle, with a draggable
 * separator graphic that the user slides between letters to split the word. The constructor lays
 * the letters out left to right after a gap of MoveDistance, centres the container in the parent
 * when there is one, and wires the separator's press events. Layout does nothing until the
 * separator graphics are downloaded; it then sets the separator's rest point at the word's left
 * edge and its drag range across the container. While the separator moves, SeparatorOnPressMoved
 * works out a gap index, shifts the letters before the gap left by MoveDistance, restores the
 * letters after it, and raises SeparatorPressMoved; press-began and press-ended forward the last
 * index computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public class WordSplitter : IDisposable, IDownloadable, IVisibleComponent, IWordSplitter
    {
        private readonly IGraphic _separator;
        private readonly IGraphic _separatorHighlight;
        private readonly IRectangleSprite _container;

        /// <summary>
        /// A gap index from 0 (before the first letter) to the letter count (after the last
        /// letter). It changes only on press-moved, so the began and ended events report the last
        /// value, which is 0 before any move.
        /// </summary>
        private int _selectedCharacterIndex;
        /// <summary>
        /// The separator's rest location, computed in Layout and reused by SnapSeparatorToStart.
        /// </summary>
        private Point _separatorOriginPoint;

        private readonly List<Character> _characters;
        private FontFamily _fontFamily;
        private double _fontSize;
        private Color _fontColor;

        private EventHandler<SeparatorMoveEventArgs> _separatorPressBegan;
        private EventHandler<SeparatorMoveEventArgs> _separatorPressEnded;
        private EventHandler<SeparatorMoveEventArgs> _separatorPressMoved;

        /// <summary>
        /// Added to the container location on every Layout call, so each further call shifts the
        /// word again.
        /// </summary>
        private Point _wordLocationAdjustment = Point.Origin;

        public WordSplitter(string word,
            string separatorName,
            Point location,
            int moveDistance,
            IMediaSet mediaSet,
            IGraphicFactory graphicFactory,
            ITextFactory textFactory,
            IRectangleFactory rectangleFactory,
            ISprite parent = null,
            double fontSize = 24,
            string separatorHighlightName = null)
        {
            Word = word;
            // The width here is provisional and is replaced once the letters have been measured;
            // the word must be non-empty, since the first letter's height is read later.
            _container = rectangleFactory.Create(new Rect(location.X, location.Y, word.Length, 10), parent);
            MoveDistance = moveDistance;
            _characters = new List<Character>(word.Length);
            for (var i = 0; i < word.Length; i++)
            {
                // Concatenating with string.Empty turns the char into a one-letter string.
                var text = textFactory.Create(string.Empty + word[i], _container);
                text.FontSize = fontSize;
                _characters.Add(new Character(text));
                _characters[i].Text.Enable();
                _characters[i].Index = i;
            }

            double width = 0;
            double lengthTemp = 0;
            foreach (var character in _characters)
            {
                lengthTemp += character.Text.Width;
            }

            width += lengthTemp;

            // The width is the sum of the letter widths plus a MoveDistance margin on the left
            // that the shifted letters move into. Five letters 10 wide with MoveDistance 8 give
            // 58.
            _container.Width = width + MoveDistance;
            _container.Height = _characters[0].Text.Height;
            // With a parent, the location argument is overridden and the container is centred in
            // the parent: a 58 by 24 container in a 200 by 100 parent goes to (71, 38).
            if (parent != null)
            {
                double parentCenterX = parent.Width / 2.0;
                double parentCenterY = parent.Height / 2.0;

                double centerAdjustedForWordWidth = _container.Width / 2.0;
                double centerAdjustedForWordHeight = _container.Height / 2.0;

                var locationWithParentShiftApplied = new Point(parentCenterX - centerAdjustedForWordWidth,
                    parentCenterY - centerAdjustedForWordHeight);

                _container.Location = locationWithParentShiftApplied;
            }
            // The first letter starts at x = MoveDistance, leaving the margin free.
            PlaceCharacters(new Point(MoveDistance, 0));

            _separator = graphicFactory.Create(mediaSet, separatorName, _container, false);
            if (separatorHighlightName != null)
            {
                _separatorHighlight = graphicFactory.Create(mediaSet, separatorHighlightName, _separator, false);
                _separator.HighlightSprite = _separatorHighlight;
            }
            // Keeps the separator drawn above the letters, judged by the last letter's ZIndex.
            _separator.ZIndex = _characters[_characters.Count - 1].Text.ZIndex + 1;
            _separator.PressBegan += SeparatorOnPressBegan;
            _separator.PressEnded += SeparatorOnPressEnded;
            _separator.PressMoved += SeparatorOnPressMoved;
            // Dragging is enabled here, but its range is only set once Layout runs.
            _separator.Dragging.IsEnabled = true;

            _separator.Enable();
        }

        public event EventHandler<SeparatorMoveEventArgs> SeparatorPressBegan
        {
            add { _separatorPressBegan += value; }
            remove { _separatorPressBegan -= value; }
        }

        public event EventHandler<SeparatorMoveEventArgs> SeparatorPressEnded
        {
            add { _separatorPressEnded += value; }
            remove { _separatorPressEnded -= value; }
        }

        public event EventHandler<SeparatorMoveEventArgs> SeparatorPressMoved
        {
            add { _separatorPressMoved += value; }
            remove { _separatorPressMoved -= value; }
        }

        public string Word { get; private set; }

        private int MoveDistance { get; set; }

        public List<Character> Characters
        {
            get
            {
                return _characters;
            }
        }

        public Point WordLocationAdjustment
        {
            get
            {
                return _wordLocationAdjustment;
            }
            set
            {
                _wordLocationAdjustment = value;
            }
        }

        public double X
        {
            get { return _container.X; }
            set { _container.X = value; }
        }

        public double Y
        {
            get { return _container.Y; }
            set { _container.Y = value; }
        }

        public int ZIndex
        {
            get { return _container.ZIndex; }
            set { _container.ZIndex = value; }
        }

        public Point Location
        {
            get { return _container.Location; }
            set { _container.Location = value; }
        }

        public bool Visible
        {
            get { return _container.Visible; }
            set { _container.Visible = value; }
        }

        public double Width
        {
            get { return _container.Width; }
            set { _container.Width = value; }
        }

        public double Height
        {
            get { return _container.Height; }
            set { _container.Height = value; }
        }

        public Point SeparatorLocation
        {
            get { return _separator.ScreenLocation; }
        }

        public double SeparatorWidth
        {
            get { return _separator.Width; }
        }

        public double SeparatorHeight
        {
            get { return _separator.Height; }
        }

        public FontFamily FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value;
                foreach (Character character in _characters)
                {
                    character.Text.FontFamily = _fontFamily;
                }
            }
        }

        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
                foreach (Character character in _characters)
                {
                    character.Text.FontSize = _fontSize;
                }
            }
        }

        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
                foreach (Character character in _characters)
                {
                    character.Text.SetColor(_fontColor);
                }
            }
        }

        /// <summary>
        /// The split word will always be positioned relative to the literal word.
        /// </summary>
        public void Layout()
        {
            if (!IsDownloaded)
            {
                return;
            }

            // This centres the separator one unit right of the container's left edge and aligns it
            // vertically. A 20 by 40 separator in a 24-high container gets (-9, -8), putting its
            // centre at (1, 12).
            _separatorOriginPoint = new Point(-(_separator.Width / 2 - 1), 0);
            _separatorOriginPoint.Y = -(_separator.Height / 2) + _container.Height / 2;
            _separator.Location = _separatorOriginPoint;
            _container.Location = new Point(_container.Location.X + WordLocationAdjustment.X,
                                            _container.Location.Y + WordLocationAdjustment.Y);
            // The highlight graphic is optional; when present it is centred on the separator.
            if (_separatorHighlight != null)
            {
                _separatorHighlight.Location = new Point(_separator.Width / 2 - _separatorHighlight.Width / 2,
                    _separator.Height / 2 - _separatorHighlight.Height / 2);
            }
            // The drag range starts at the rest point, spans the container's width and has zero
            // height, so the range covers only horizontal travel across the word.
            _separator.Dragging.Rect = new Rect(_separatorOriginPoint.X, _separatorOriginPoint.Y, _container.Width, 0);
        }

        public void StartFlashingSeparator()
        {
            _separator.StartFlashing();
        }

        public void StopFlashingSeparator()
        {
            _separator.StopFlashing();
        }

        public void HighlightSeparator()
        {
            _separator.Highlight();
        }

        public void UnhighlightSeparator()
        {
            _separator.Unhighlight();
        }

        public void HideSeparator()
        {
            _separator.Visible = false;
        }

        public void ShowSeparator()
        {
            _separator.Visible = true;
        }

        /// <summary>
        /// Move the separator back to its starting location.
        /// </summary>
        public void SnapSeparatorToStart()
        {
            // Only meaningful after Layout has set the origin; before that the separator goes to
            // the default point.
            _separator.Location = _separatorOriginPoint;
        }

        /// <summary>
        /// Each letter starts where the previous one ends. Its Offset is reset and its
        /// StartingLocation recorded, and SeparatorOnPressMoved later uses both to restore letters.
        /// </summary>
        private void PlaceCharacters(Point point)
        {
            var location = point;
            for (var i = 0; i < _characters.Count; i++)
            {
                _characters[i].Location = new Point(location.X, location.Y);
                location.X += _characters[i].Text.Width;
                _characters[i].Offset = Character.OffsetType.None;
                _characters[i].StartingLocation = _characters[i].Location;
            }
        }

        public void Dispose()
        {
            // Only the container is disposed directly; the letters and the separator were created
            // with it as their parent.
            _container.Dispose();
        }

        private void SeparatorOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _separatorPressBegan.RaiseEvent(this, new SeparatorMoveEventArgs(_selectedCharacterIndex, pressEventArgs));
        }

        private void SeparatorOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            _separatorPressEnded.RaiseEvent(this, new SeparatorMoveEventArgs(_selectedCharacterIndex, pressEventArgs));
        }

        private void SeparatorOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            var separator = sender as IGraphic;
            if (separator == null)
            {
                return;
            }

            Character closestCharacter = null;
            // The candidates are the letters the separator currently overlaps.
            var overlappedCharacters =
                Characters.Where(character => character.Text.IsCollidingWith(separator)).ToList();

            if (overlappedCharacters.Count == 0)
            {
                // With no overlap, the separator is before or after the whole word. The X in
                // container space is compared with the first letter's location to pick gap 0 or
                // the letter count.
                _selectedCharacterIndex = separator.X < _characters[0].Location.X ? 0 : _characters.Count();
            }
            else
            {

                // Picks the overlapped letter whose centre is nearest to the separator's centre;
                // on a tie the earlier letter stays, because the comparison is strict.
                double minDistance = double.MaxValue;
                foreach (var character in overlappedCharacters)
                {
                    var c1 = new Point(character.Text.X + character.Text.Width / 2,
                                       character.Text.Y + character.Text.Height / 2);
                    var c2 = new Point(separator.X + separator.Width / 2,
                        separator.Y + separator.Height / 2);
                    
                    double distance = c1.DistanceFrom(c2);
                    if (!(distance < minDistance))
                    {
                        continue;
                    }

                    minDistance = distance;
                    closestCharacter = character;
                }

                // If the separator's centre is left of the letter's centre, the gap is before that
                // letter, otherwise after it. For a letter at index 2, x 40 and width 10 (centre
                // 45), a separator centre at 47 gives index 3.
                if (separator.Location.X + separator.Width / 2 < closestCharacter.Location.X + closestCharacter.Text.Width / 2)
                {
                    _selectedCharacterIndex = closestCharacter.Index;
                }
                else
                {
                    _selectedCharacterIndex = closestCharacter.Index + 1;
                }
            }

            // Letters before the gap move left once and are marked Decrement; the Offset check
            // keeps repeated move events from shifting them again.
            for (var i = 0; i < _selectedCharacterIndex; i++)
            {
                if (_characters[i].Offset != Character.OffsetType.None)
                {
                    continue;
                }

                _characters[i].Location = new Point(_characters[i].Location.X - MoveDistance, _characters[i].Location.Y);
                _characters[i].Offset = Character.OffsetType.Decrement;
            }
            // Shifted letters at or after the gap go back to their StartingLocation X. If the
            // index drops from 2 to 1, letter 1 returns.
            for (var i = _selectedCharacterIndex; i < _characters.Count; i++)
            {
                if (_characters[i].Offset != Character.OffsetType.Decrement)
                {
                    continue;
                }
                _characters[i].Location = new Point(_characters[i].StartingLocation.X, _characters[i].Location.Y);
                _characters[i].Offset = Character.OffsetType.None;
            }
            // Raised after the letters are repositioned, so listeners see the final layout for
            // this index.
            _separatorPressMoved.RaiseEvent(this, new SeparatorMoveEventArgs(_selectedCharacterIndex, pressEventArgs));
        }

        public bool IsDownloaded
        {
            // The highlight is optional; when present it must also be downloaded.
            get { return _separator.IsDownloaded && (_separatorHighlight == null || _separatorHighlight.IsDownloaded); }
        }

        public Imagine.Interface.Event.DownloadWaitEvent Download()
        {
            // The wait event wraps this component, whose IsDownloaded covers the separator and the
            // optional highlight.
            return new Imagine.Interface.Event.DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }
    }
}
