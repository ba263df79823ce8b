/*
 * Represents one flippable vocabulary card built from a back, a front, a picture, a text line and
 * a highlight frame. SetUp stacks the parts and collapses the front and picture to zero height, so
 * the card starts showing only its back. TurnCardForward and TurnCardBack fake a flip about the
 * card's horizontal middle: one face shrinks toward the middle while the other grows back out to
 * full height. Each returns the animation WaitEvents for the caller, and _isFlipped makes a
 * repeated call return an empty array. Attached audio shows the highlight while it plays and hides
 * it when it stops.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CognadosIntroduccion
{
    public class Card
    {
        private const int TileFlipTime = 200;
        private readonly IGraphic _cardFront;
        private readonly IGraphic _cardBack;
        private readonly IGraphic _cardGraphic;
        private readonly IGraphic _cardHighlight;
        private readonly IText _cardText;
        private IAudio _cardAudio;
        private readonly bool _spanish;
        private readonly int _value;
        /// <summary>
        /// Counts flips made by the user through UserFlippedCard, separate from _isFlipped, which
        /// tracks the card's current face.
        /// </summary>
        private int _flipCount;
        private bool _isFlipped;

        /// <summary>
        /// Offsets from the card's top-left corner; _textLoc2 places the text lower and is used by
        /// SetLocation once the picture has started fading.
        /// </summary>
        private readonly Point _textLoc = new Point(65, 15);
        private readonly Point _graphicLoc = new Point(91, 66);
        private readonly Point _textLoc2 = new Point(65, 52);

        public Card(IGraphic cardFront, IGraphic cardBack, IGraphic cardGraphic, IGraphic cardHi, IText cardText, bool spanish, int value)
        {
            _cardFront = cardFront;
            _cardBack = cardBack;
            _cardGraphic = cardGraphic;
            _cardHighlight = cardHi;
            // The highlight sits at the same layer as the faces and is shown only while the card's
            // audio plays.
            _cardHighlight.ZIndex = 1;
            _cardText = cardText;
            _spanish = spanish;
            _isFlipped = false;
            _value = value;
            _flipCount = 0;
        }

        public void SetUp(Point location)
        {
            _cardFront.Location = (location);
            // Puts the picture's registration point at its centre.
            _cardGraphic.RegPoint = (new Point(_cardGraphic.Width/2, _cardGraphic.Height/2));
            _cardBack.Location = (location);
            _cardGraphic.Location = (Point.Origin);
            _cardText.Location = (location + _textLoc);
            _cardBack.ZIndex = 1;
            _cardFront.ZIndex = 1;
            _cardGraphic.ZIndex = 2;
            _cardText.ZIndex = 2;
            _cardFront.Visible = false;
            _cardGraphic.Visible = false;
            // Hides the text almost immediately; TurnCardForward fades it back in.
            _cardText.FadeOut(1f);
            // Collapses the front and the picture to zero height over 1 ms, so the forward flip
            // can grow them back to full height.
            _cardFront.ResizeTo(_cardFront.NaturalWidth, 0, 1, resizeChildren: true);
            _cardGraphic.ResizeTo(_cardGraphic.NaturalWidth, 0, 1, resizeChildren: true);
            _cardText.TextAlignment = TextAlignment.Center;
            _cardText.Resize(45, 20);
            _cardText.FontFamily = FontFamily.Arial;
            _cardText.FontSize = 22;
            // Spanish and English words are drawn in different colours.
            if (_spanish)
            {
                _cardText.SetColor(TileFlipTime, 77, 3, 255);
            }
            else
            {
                _cardText.SetColor(56, 142, 115, 255);
            }

            // Only the back is enabled here; TurnCardForward disables the front once it is shown.
            _cardBack.Enable();
        }

        public IGraphic CardFront { get { return _cardFront; } }
        public IGraphic CardBack { get { return _cardBack; } }
        public IGraphic CardGraphic { get { return _cardGraphic; } }
        public IText CardText { get { return _cardText; } }
        public bool IsFlipped { get { return _isFlipped; } }
        public int Value { get { return _value; } }
        public IAudio Audio { get { return _cardAudio; } }
        public int FlipCount { get { return _flipCount; } }

        public void SetCardAudio(IAudio audio)
        {
            _cardAudio = audio;
            // The handlers keep the highlight's visibility matched to the audio's playback.
            _cardAudio.Started += CardAudioOnStarted;
            _cardAudio.Stopped += CardAudioOnStopped;
        }

        private void CardAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _cardHighlight.Visible = false;
        }

        private void CardAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _cardHighlight.Visible = true;
            // Offsetting by -6 on each axis from the front's corner lets the highlight frame the
            // card.
            _cardHighlight.Location = new Point(_cardFront.Location.X-6, _cardFront.Location.Y-6);
        }

        public void Unhighlight()
        {
            _cardHighlight.Visible = false;
        }

        public void UserFlippedCard()
        {
            _flipCount++;
        }

        public void ResetFlipCount()
        {
            _flipCount = 0;
        }

        public WaitEvent[] TurnCardForward(int round)
        {
            var events = new List<WaitEvent>();
            // If the card is already face up, nothing changes and an empty array is returned.
            if (!_isFlipped)
            {
                _cardFront.Visible = true;
                _isFlipped = true;
                _cardFront.Disable();
                // Only round 1 shows and animates the picture; in later rounds only the front and
                // text appear.
                if (round == 1)
                {
                    _cardGraphic.Visible = true;
                }
                var loc = _cardBack.Location;
                var loc2 = loc + new Point(0, -30);
                // Example: back at (100,200) with NaturalHeight 160 gives loc3 = (100,280), the
                // card's vertical middle. The back shrinks to zero height while moving there, and
                // the front, placed there, grows to full height while moving back up to (100,200).
                var loc3 = loc + new Point(0, _cardBack.NaturalHeight / 2d);
                _cardFront.Location = (loc3);
                if (round == 1)
                {
                    // The astronaut card's picture starts 30 pixels higher (loc2) than the others.
                    if (_cardText.GetText().Equals("astronauta") || _cardText.GetText().Equals("astronaut"))
                    {
                        _cardGraphic.Location = (loc2 + _graphicLoc + new Point(0, _cardGraphic.NaturalHeight / 2d));
                    }
                    else{
                        _cardGraphic.Location = (loc + _graphicLoc + new Point(0, _cardGraphic.NaturalHeight / 2d));
                    }
                }
                events.Add(_cardBack.ResizeTo(_cardBack.Width, 0, TileFlipTime, resizeChildren: true));
                events.Add(_cardBack.MoveTo(loc3, 200));
                // The 200 ms delay starts the front only after the back has collapsed, so the two
                // faces never show at once.
                events.Add(_cardFront.ResizeTo(_cardFront.Width, _cardFront.NaturalHeight, TileFlipTime, delayMs: TileFlipTime, resizeChildren: true));
                if (round == 1)
                {
                    events.Add(_cardGraphic.ResizeTo(_cardGraphic.NaturalWidth, _cardGraphic.NaturalHeight, TileFlipTime, delayMs: TileFlipTime, resizeChildren: true));
                }
                events.Add(_cardFront.MoveTo(loc, 200, delayMs: TileFlipTime));
                if (round == 1)
                {
                    if (_cardText.GetText().Equals("astronauta") || _cardText.GetText().Equals("astronaut"))
                    {
                        // This picture waits 250 ms instead of 200 before moving into place.
                        events.Add(_cardGraphic.MoveTo((loc + _graphicLoc),200,delayMs: 250));
                    }
                    else
                    {
                        events.Add(_cardGraphic.MoveTo((loc + _graphicLoc),200,delayMs: TileFlipTime));
                    }
                }
                // The text fades in near the end of the 400 ms flip.
                events.Add(_cardText.FadeIn(100f, 280));
            }
            return events.ToArray();
        }

        public WaitEvent[] TurnCardBack()
        {
            var events = new List<WaitEvent>();
            if (_isFlipped)
            {
                _isFlipped = false;
                var loc = _cardFront.Location;
                var loc2 = loc + new Point(0, -30);
                // Mirrors TurnCardForward: the front shrinks toward the middle while the back,
                // placed at the middle, grows after a 200 ms delay.
                var loc3 = loc + new Point(0, _cardFront.NaturalHeight / 2d);
                _cardBack.Location = (loc3);
                events.Add(_cardFront.ResizeTo(_cardFront.Width, 0, TileFlipTime, resizeChildren: true));
                events.Add(_cardFront.MoveTo(loc3, 200));
                // The picture is shrunk and moved whatever the round, even if it was never shown.
                events.Add(_cardGraphic.ResizeTo(_cardGraphic.Width, 0, TileFlipTime, resizeChildren: true));
                if (_cardText.GetText().Equals("astronauta") || _cardText.GetText().Equals("astronaut"))
                {
                    events.Add(_cardGraphic.MoveTo((loc2 + _graphicLoc + new Point(0, _cardGraphic.NaturalHeight / 2d)),150));
                }
                else
                {
                    events.Add(_cardGraphic.MoveTo((loc + _graphicLoc + new Point(0, _cardGraphic.NaturalHeight / 2d)),200));
                }
                events.Add(_cardText.FadeOut(100f));
                // The back is sized to the front's current width and natural height, so the two
                // faces match after the flip.
                events.Add(_cardBack.ResizeTo(_cardFront.Width, _cardFront.NaturalHeight, TileFlipTime, delayMs: TileFlipTime, resizeChildren: true));
                events.Add(_cardBack.MoveTo(loc, 200, delayMs: TileFlipTime));
            }
            return events.ToArray();
        }

        public void DisableFlip()
        {
            _cardBack.Disable();
        }

        public void EnableFlip()
        {
            _cardBack.Enable();
        }

        public void SetLocation(Point location)
        {
            _cardBack.Location = location;
            _cardFront.Location = location;
            _cardGraphic.Location = location + _graphicLoc;
            _cardText.Location = location + _textLoc;
            // If the picture has begun fading (after RemovePicture), the text moves down from y 15
            // to y 52 to take its place.
            if (_cardGraphic.Opacity < 1d)
            {
                _cardText.Location = location + _textLoc2;
            }
        }

        public void Hide()
        {
            // Hiding moves every part off-screen instead of changing visibility, so a later
            // SetLocation brings the card back.
            var point = new Point(-1000, -1000);
            _cardBack.Location = point;
            _cardFront.Location = point;
            _cardGraphic.Location = point;
            _cardText.Location = point;
        }

        public WaitEvent RemovePicture()
        {
            // Returns the 500 ms fade so the caller can wait for it.
            return _cardGraphic.FadeOut(500f);
        }

        public void SetForNextRound()
        {
            // The larger font suits the text-only rounds.
            _cardText.FontSize = 26;
        }

        public void Dispose()
        {
            _cardBack.Dispose();
            _cardFront.Dispose();
            _cardGraphic.Dispose();
            _cardText.Dispose();
        }
    }

  
}
