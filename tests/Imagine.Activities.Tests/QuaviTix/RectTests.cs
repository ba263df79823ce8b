using QuaviTix;
using Xunit;

namespace Imagine.Activities.Tests.QuaviTix
{
    /// <summary>
    /// The hit test every sprite press goes through (Sprite.HitTest is its screen rect's Contains).
    /// </summary>
    public class RectTests
    {
        [Fact]
        public void PressAFloatRoundingOutsideAnEdgeIsOnIt()
        {
            // AlphabetBlackout's tile at (2.85, 184.55), as the engine keeps it in single precision,
            // and the automation's press at its corner as it comes back from the 800 by 600 screen.
            var tile = new Rect((float)2.85, (float)184.55, 130, 88);
            Assert.True(tile.Contains(new Point((float)2.85, 184.54998779296875)));
            Assert.False(tile.Contains(new Point(2.85, 184.5)));
        }
    }
}
