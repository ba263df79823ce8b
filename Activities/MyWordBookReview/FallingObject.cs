/*
 * Wraps a bubble graphic and an icon parented to it as one falling game item. The constructor
 * sizes the icon by scene and media name, and re-raises bubble presses as Pressed. Drop places the
 * bubble at a random x above the screen and moves it down, raising DropCompleted. Shrink hides the
 * icon, shrinks the bubble while moving it to a point, raises ShrinkCompleted and disables both
 * graphics. Both animations report through the bubble's MoveCompleted event, so each handler
 * detaches itself, and Shrink also detaches the drop handler.
 */
using System;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using QuaviTix.Extensions;
using QuaviTix;
using Imagine.Interface.Enum;
using System.Collections.Generic;
using Imagine.Interface.Manager;

namespace Imagine.Activities.MyWordBookReview
{
    public class FallingObject
    {
        private readonly IRandomFactory _randomFactory;

        /// <summary>
        /// Every drop starts at y -100 and ends at y 700, keeping its x.
        /// </summary>
        private const int InitialY = -100;
        private const int FinalY = 700;

        /// <summary>
        /// Backing delegates for the custom events, fired through the RaiseEvent extension with
        /// this object as sender.
        /// </summary>
        private EventHandler<PressEventArgs> _pressed;

        private EventHandler _dropCompleted;

        private EventHandler _shrinkCompleted;

        //the object that holds sprite
        public IGraphic Icon { get; private set; }

        //the container that actually falls, parent of Icon
        public IGraphic Bubble { get; private set; }

        //the name used for narration/media
        public string MediaName { get { return Icon.MediaName;}}

        public bool Correct { get; set; }

        public int PointValue { get; set; }

        public double OrigHeight { get; set; }

        public double OrigWidth { get; set; }

        public Scene Scene { get; set; }

        public Point CenterPoint {
            get { return Bubble.ScreenRect.Center; }
        }

        public bool IsClickable { get { return Bubble.IsClickable; } }


        public event EventHandler<PressEventArgs> Pressed
        {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        public event EventHandler DropCompleted
        {
            add { _dropCompleted += value; }
            remove { _dropCompleted -= value; }
        }

        public event EventHandler ShrinkCompleted
        {
            add { _shrinkCompleted += value; }
            remove { _shrinkCompleted -= value; }
        }

        public FallingObject(IGraphic fallingImage, //the graphic of the falling object
                             IGraphic bubble, //the bubble surrounding the object
                             Scene scene,
                             IRandomFactory randomFactory)
        {
            _randomFactory = randomFactory;
            Scene = scene;

            Bubble = bubble;
            // Captured before any resize, so ResetContainerSize can undo the 25 by 25 size that
            // Shrink leaves.
            OrigHeight = Bubble.Height;
            OrigWidth = Bubble.Width;
            Bubble.Visible = true;
            
            Icon = fallingImage;
            Icon.ChangeParentTo(Bubble);
            Icon.Visible = true;
            Icon.PassthroughEvents = true;
            // Presses arrive on the bubble and are re-raised with this FallingObject as sender
            // rather than the graphic.
            Bubble.Pressed += (s, e) => _pressed.RaiseEvent(this, e);

            ResizeIconToFitBubble();
        }

        public void ResetContainerSize ()
        {
            Bubble.Resize(OrigWidth, OrigHeight);
        }

        private void ResizeIconToFitBubble()
        {
            // The icon is scaled by dividing the bubble size by a per-scene, per-name divisor. For
            // a 200-wide bubble, Volcano "chin" gives 200/3.2 = 62.5 and Coconut "arms" gives
            // about 148. Only the default case also moves the icon to the bubble's midpoint.
            switch (Scene)
            {
                case Scene.Volcano:
                    if (Icon.MediaName == "chin" || Icon.MediaName == "elbow")
                    {
                        Icon.Resize(Bubble.Width/3.2, Bubble.Height/3.2);
                    }
                    else if (Icon.MediaName == "arms")
                    {
                        Icon.Resize(Bubble.Width/2.1, Bubble.Height/2.1);
                    }
                    else
                    {
                        Icon.Resize(Bubble.Width/2.5, Bubble.Height/2.5);
                    }
                    break;
                case Scene.Coconut:
                    if (Icon.MediaName == "chin" || Icon.MediaName == "elbow")
                    {
                        Icon.Resize(Bubble.Width/1.8, Bubble.Height/1.8);
                    }
                    else if (Icon.MediaName == "arms")
                    {
                        Icon.Resize(Bubble.Width/1.35, Bubble.Height/1.35);
                    }
                    else
                    {
                        Icon.Resize(Bubble.Width/1.5, Bubble.Height/1.5);
                    }
                    break;
                case Scene.Waterfall:
                    if (Icon.MediaName == "chin" || Icon.MediaName == "elbow")
                    {
                        Icon.Resize(Bubble.Width/1.5, Bubble.Height/1.5);
                    }
                    else if (Icon.MediaName == "arms")
                    {
                        Icon.Resize(Bubble.Width/1.15, Bubble.Height/1.15);
                    }
                    else
                    {
                        Icon.Resize(Bubble.Width/1.25, Bubble.Height/1.25);
                    }
                    break;

                default:
                    Icon.Resize((Bubble.Width /2.0), (Bubble.Height/2.0));
                    Icon.Location = Bubble.GetMidPoint();
                    break;
            }
            
        }

        public void Drop(List<FallingObject> fallingObjects, Scene scene, bool tutorial = false)
        {
            //determine random start point
            Bubble.ZIndex = 1;
            Icon.ZIndex = 1;
            // The icon's location is zeroed and its RegPoint set to minus half the space left in
            // the bubble. A natural width of 200 and an icon width of 80 give an x of -60.
            Icon.Location = new Point(0,0);
            Icon.RegPoint = new Point(-((Bubble.NaturalWidth - Icon.Width) / 2), -((Bubble.NaturalHeight - Icon.Height) / 2));
           
            var x = _randomFactory.Next(scene == Scene.Volcano ? 500 : 550);
            // Draws are compared with the bubble at index Count-2, not the last entry, and no
            // check runs with fewer than two entries. With that bubble at x 300, draws from 226 to
            // 374 are redrawn.
            if (fallingObjects.Count >= 2)
            {
                while (Math.Abs(x - fallingObjects[fallingObjects.Count - 2].Bubble.Location.X) < 75)
                {
                    x = _randomFactory.Next(scene == Scene.Volcano ? 500 : 550);
                }
            }
            Bubble.Location = new Point(x, InitialY);
            Bubble.MoveCompleted += Object_CoconutVolcano_MoveToCompleted;
            // Duration is 75 * 100 = 7500, in the same unit that Shrink passes as milliseconds.
            Bubble.MoveTo(new Point(Bubble.X, FinalY), 75 * 100.0f);
        }


        protected void Object_CoconutVolcano_MoveToCompleted(object sender, EventArgs eventArgs)
        {
            // Detaching here keeps a later Shrink move from raising DropCompleted again.
            Bubble.MoveCompleted -= Object_CoconutVolcano_MoveToCompleted;
            _dropCompleted.RaiseEvent(this, new EventArgs());
        }

        public void Shrink(Point point, int milliseconds)
        {
            //first make the icon go away
            Icon.Visible = false;
            // Dropping the fall handler keeps an interrupted fall from reporting DropCompleted
            // when the shrink move ends. Removing the shrink handler before adding it keeps one
            // subscription if Shrink is called twice.
            Bubble.MoveCompleted -= Object_CoconutVolcano_MoveToCompleted;
            Bubble.MoveCompleted -= Shrink_MoveToCompleted;
            Bubble.MoveCompleted += Shrink_MoveToCompleted;
            // The resize to 25 by 25 and the move share the same duration. Only the move's
            // completion is observed.
            Bubble.ResizeTo(25d, 25d, milliseconds, EaseType.Exponential2Out, 0, true);
            Bubble.MoveTo(point, milliseconds);
        }

        protected void Shrink_MoveToCompleted(object sender, EventArgs eventArgs)
        {
            Bubble.MoveCompleted -= Shrink_MoveToCompleted;
            _shrinkCompleted.RaiseEvent(this, new EventArgs());
            // Listeners receive ShrinkCompleted before the icon and bubble are disabled.
            Disable();
        }

        public void Dispose()
        {
            Icon.Dispose();
            Bubble.Dispose();
        }

        /// <summary>
        /// Disposes only the icon and leaves the bubble alive; DisposeContainer does the opposite.
        /// </summary>
        public void DisposeSprite()
        {
            Icon.Dispose();
        }

        public void DisposeContainer()
        {
            Bubble.Dispose();
        }

        public void Disable()
        {
            Icon.Disable();
            Bubble.Disable();
        }

        public void Invisible()
        {
            // Children are hidden and collected in a first pass, then detached in a second, so
            // Bubble.Children is not changed while it is being enumerated.
            var owned = new List<ISprite>(Bubble.Children.Count);
            foreach (var sprite in Bubble.Children)
            {
                sprite.Visible = false;
                owned.Add(sprite);
            }

            foreach (var sprite in owned)
            {
                sprite.ChangeParentTo(null);
            }

            Bubble.Visible = false;

        }

        public void SetContainerInvisible()
        {
            Bubble.Visible = false;
        }

        public void Enable()
        {
            // Only the bubble is re-enabled, although Disable also disables the icon.
            Bubble.Enable();
        }
    }
}
