/*
 * Builds the text boxes the activity lays out and lets the user drag. Box owns a container
 * graphic, an optional highlight child and a Cambria text child, and it waits on each download
 * through the state manager while it is being constructed. SetText fits the text inside the
 * container. DraggableBox adds dragging and a close sprite, and it re-raises the container's
 * press-end and the close sprite's press as its own PressEnded and Closed events. Dispose directly
 * disposes only the container sprite, after DraggableBox has detached its handlers.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Helpers;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects
    {
        protected class Box : IDisposable
        {
            protected readonly IText Text;
            public IGraphic ContainerSprite { get; private set; }

            public Box(IMediaSet mediaSet, IFactory factory, IStateManager stateManager, string boxMediaName, string boxMediaHighlightName = "")
            {
                ContainerSprite = factory.GraphicFactory.Create(mediaSet, boxMediaName, null);

                // The highlight graphic is created and downloaded only when a highlight media name
                // is given, and the empty default skips it.
                if (!string.IsNullOrEmpty(boxMediaHighlightName))
                {
                    var highlight = factory.GraphicFactory.Create(mediaSet, boxMediaHighlightName, ContainerSprite);
                    highlight.Location += new Point(-15, -15);

                    ContainerSprite.HighlightSprite = highlight;

                    stateManager.WaitFor(highlight.Download());
                }

                ContainerSprite.Enable();
                stateManager.WaitFor(ContainerSprite.Download());

                Text = factory.TextFactory.Create(parentSprite: ContainerSprite);
                Text.FontFamily = FontFamily.Cambria;
                // Text starts 10 pixels in from the left and 50 pixels down, and SetText derives
                // its margins from this position.
                Text.Location = new Point(10, 50);
            }

            public Point Location
            {
                get { return ContainerSprite.Location; }
                set { ContainerSprite.Location = value; }
            }
            public double Width
            {
                get { return ContainerSprite.Width; }
            }
            public double Height
            {
                get { return ContainerSprite.Height; }
            }

            public string GetText()
            {
                return Text.GetText();
            }

            public void SetText(string text)
            {
                Text.SetText(text);
                // The width leaves a margin of X on both sides, and the height leaves Y above and
                // X below. On the first call, with Text at (10, 50) in a 300 by 200 container,
                // this gives width 280 and height 140, after which the text is centred.
                Text.Width = ContainerSprite.Width - Text.X * 2;
                Text.FitTextToHeight(ContainerSprite.Height - Text.Y - (Text.X));
                Text.Center();
            }

            public void Highlight()
            {
                ContainerSprite.Highlight();
            }

            public void Unhighlight()
            {
                ContainerSprite.Unhighlight();
            }

            public virtual void Enable()
            {
                ContainerSprite.Enable();
            }

            public virtual void Disable()
            {
                ContainerSprite.Disable();
            }

            public virtual void Dispose()
            {
                ContainerSprite.Dispose();
            }
        }

        protected class DraggableBox : Box
        {
            private readonly IGraphic _closeSprite;

            public DraggableBox(IMediaSet mediaSet, IFactory factory, IStateManager stateManager, string boxMediaName, string boxMediaHighlightName = "")
                : base(mediaSet, factory, stateManager, boxMediaName, boxMediaHighlightName)
            {
                ContainerSprite.Dragging.IsEnabled = true;
                // Press-end on the container is forwarded through OnPressEnded to this box's
                // PressEnded subscribers.
                ContainerSprite.PressEnded += OnPressEnded;

                Text.Enable();

                Text.PassthroughEvents = true;

                _closeSprite = factory.GraphicFactory.Create(mediaSet, "draggableBoxClose", ContainerSprite);
                // Placed 20 pixels in from the container's right edge and 10 pixels above its top.
                // The position is computed once here from the container's width at construction.
                _closeSprite.Location = new Point(ContainerSprite.Width-20, -10);

                _closeSprite.Enable();
                _closeSprite.Pressed += OnClosePressed;

                stateManager.WaitFor(_closeSprite.Download());
            }
            public override void Enable()
            {
                // Enable and Disable also switch the close sprite, which the base Box does not
                // hold.
                base.Enable();
                _closeSprite.Enable();
            }

            public override void Disable()
            {
                base.Disable();
                _closeSprite.Disable();
            }

            public override void Dispose()
            {
                // Handlers are detached before the base disposes the container, so the sprites
                // keep no references back to this box.
                ContainerSprite.PressEnded -= OnPressEnded;
                _closeSprite.Pressed -= OnClosePressed;
                base.Dispose();
            }

            private void OnPressEnded(object sender, PressEventArgs e)
            {
                // Passes the sender and arguments through unchanged, so subscribers get whatever
                // sender the container's event supplied, not this box.
                _pressEnded.RaiseEvent(sender, e);
            }

            private void OnClosePressed(object sender, PressEventArgs e)
            {
                _closePressed.RaiseEvent(sender, e);
            }
            /// <summary>
            /// Backed by a private delegate field, and remove does nothing when there are no
            /// subscribers; Closed works the same way.
            /// </summary>
            public event EventHandler<PressEventArgs> PressEnded
            {
                add { _pressEnded += value; }
                remove
                {
                    if (_pressEnded != null)
                    {
                        _pressEnded -= value;
                    }
                }
            }
            /// <summary>
            /// Raised when the close sprite is pressed, not when the box is disposed.
            /// </summary>
            public event EventHandler<PressEventArgs> Closed
            {
                add { _closePressed += value; }
                remove
                {
                    if (_closePressed != null)
                    {
                        _closePressed -= value;
                    }
                }
            }
            private EventHandler<PressEventArgs> _pressEnded;
            private EventHandler<PressEventArgs> _closePressed;
        }
    }
}
