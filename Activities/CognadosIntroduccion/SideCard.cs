/*
 * Lays out a side card that shows a picture with a Spanish word above its English match. The card
 * must receive its English text through SetEnglishText before use, because SetUp styles and places
 * both text lines. SetLocation moves the card and then aligns the two lines, putting them lower
 * once SetForNextRound has switched to the 26-point font.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CognadosIntroduccion
{
    internal class SideCard
    {
        private readonly IGraphic _card;
        private readonly IGraphic _graphic;
        private readonly IText _spanishText;
        private IText _englishText;

        public SideCard(IGraphic card, IGraphic graphic, IText spanishText)
        {
            _card = card;
            _graphic = graphic;
            _spanishText = spanishText;
        }

        public void SetUp()
        {
            // The picture is reparented under the card before its fixed location is set.
            _graphic.ChangeParentTo(_card, false);
            var current = _card.Location;
            _graphic.Location = new Point(86, 97);
            _englishText.Location = (current + new Point(20, 32));
            _spanishText.Location = (current + new Point(20, 8));
            _card.ZIndex = 1;
            _graphic.ZIndex = 2;
            _englishText.ZIndex = 2;
            _spanishText.ZIndex = 2;
            _englishText.TextAlignment = TextAlignment.Center;
            _englishText.Resize(150, 30);
            _englishText.FontFamily = FontFamily.Arial;
            _englishText.FontSize = 22;
            _spanishText.TextAlignment = TextAlignment.Center;
            _spanishText.Resize(150, 30);
            _spanishText.FontFamily = FontFamily.Arial;
            _spanishText.FontSize = 22;
            // The colours match the Spanish and English text on Card.
            _spanishText.SetColor(200, 77, 3, 255);
            _englishText.SetColor(56, 142, 115, 255);
        }

        //moves the shorter text so that it starts at the same x coordinate as the start of the longer, centered text
        private void CenterLongestAndLeftJustifyShortest(IText a, IText b)
        {
            // When both widths are equal, b counts as the longer text.
            var longText = b;
            var shortText = a;
            if (a.NaturalWidth > b.NaturalWidth)
            {
                longText = a;
                shortText = b;
            }
           
            // The X of the first character of the centred long text is added, plus 3, to the short
            // text's X; if that X is 40, the short text shifts right by 43.
            var longestLineStartPoint = longText.ConvertPositionToLocation(0);
            var positionX = longestLineStartPoint.X;
            shortText.TextAlignment = TextAlignment.Left;
            shortText.Location = shortText.Location+(new Point(positionX+3,0));
        }

        public void SetEnglishText(IText englishText)
        {
            _englishText = englishText;
            // SetUp runs only once the English text exists, since it uses that text.
            SetUp();
        }

        public void SetLocation(Point location)
        {
            _graphic.RegPoint = new Point(_graphic.NaturalWidth/2, _graphic.NaturalHeight/2);
            _card.Location = location;
            // With the 26-point font the lines sit at 30 and 60 below the card's top instead of 8
            // and 32.
            if (_spanishText.FontSize >= 26)
            {
                _englishText.Location = (_card.Location + new Point(12, 60));
                _spanishText.Location = (_card.Location + new Point(12, 30));
            }
            else
            {
                _englishText.Location = (_card.Location + new Point(12, 32));
                _spanishText.Location = (_card.Location + new Point(12, 8));
            }
            // Runs after the texts are placed again, so repeated calls do not add to earlier
            // shifts.
            CenterLongestAndLeftJustifyShortest(_spanishText, _englishText);
        }

        public void SetForNextRound()
        {
            _englishText.FontSize = 26;
            _spanishText.FontSize = 26;
            // Later rounds show only the words, so the picture is hidden.
            _graphic.Visible = false;
        }

        public void Dispose()
        {
            _graphic.Dispose();
            _card.Dispose();
            _spanishText.Dispose();
            _englishText.Dispose();
        }

    }
}
