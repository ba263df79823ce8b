using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// A picture on a book page. Scaling the page scales the picture from its default scale and
    /// moves it with the page; an optional highlight picture is scaled with it.
    /// </summary>
    public class GraphicPageElement : PageElement
    {
        private readonly double _defaultScale;
        private readonly IGraphic _visibleElementHighlight;

        public GraphicPageElement(Imagine.Activities.Activity activity, IGraphic visibleElement, double defaultScale = 1.0, IGraphic visibleElementHighlight = null, bool interactive = false)
            : base(activity, visibleElement, interactive)
        {
            _defaultScale = defaultScale;
            _visibleElementHighlight = visibleElementHighlight;
        }

        public override void Scale(double scalar)
        {
            VisibleElement.Resize(scalar * _defaultScale);
            // Scaled from the initial location, so repeated scaling does not build up.
            VisibleElement.Location = InitialElementLocation.Scale(scalar);
            if (_visibleElementHighlight != null)
            {
                _visibleElementHighlight.Resize(scalar * _defaultScale);
                _visibleElementHighlight.Location = VisibleElement.Location;
            }
        }

        public override WaitEvent ScaleTo(double scalar, int milliseconds, EaseType easeType)
        {
            if (_visibleElementHighlight != null)
                _visibleElementHighlight.ResizeTo(scalar * _defaultScale, milliseconds, easeType);
            return VisibleElement.ResizeTo(scalar * _defaultScale, milliseconds, easeType);
        }

        public override void Dispose()
        {
            if (_visibleElementHighlight != null)
                _visibleElementHighlight.Dispose();
            base.Dispose();
        }
    }
}
