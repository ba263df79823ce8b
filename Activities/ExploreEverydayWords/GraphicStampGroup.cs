/*
 * Groups several GraphicStamps of one word that share an icon location, and re-raises their press
 * and placement events with the group as sender. At any time one active stamp, the first one not
 * yet placed, is offered as a draggable icon at that location. When a stamp is placed, the group
 * records its rectangle and announces the placement, and the caller then asks for the next stamp.
 * Dispose clears all subscribers, unhooks the stamps and disposes them.
 */
using System;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ExploreEverydayWords
{
    public class GraphicStampGroup : IDisposable
    {
        /// <summary>
        /// Set by the caller when this group's word has been correctly placed. Nothing in the group
        /// sets or reads it.
        /// </summary>
        public bool FirstItemPlaced { get; set; }
        private readonly GraphicStamp[] _graphicStamps;
        private readonly Point _iconLocation;
        /// <summary>
        /// The stamp currently offered as the icon. It is null until
        /// SetNextAvailableGraphicAsDraggableIcon finds an unplaced stamp. IsFlashing,
        /// StartFlashingIcon, StopFlashingIcon and SetActiveIconBackToOriginalLocation need it to
        /// be set.
        /// </summary>
        private GraphicStamp _activeStamp;
        private Rect _lastDroppedArea;

        public bool IsFlashing { get { return _activeStamp.IsFlashing; } }

        /// <summary>
        /// Explicit add and remove over private delegate fields let Dispose drop every subscriber
        /// by setting the fields to null.
        /// </summary>
        public event EventHandler<GraphicStampEventArgs> PressBegan
        {
            add
            {
                _pressBegan += value;
            }
            remove
            {
                _pressBegan -= value;
            }
        }
        private EventHandler<GraphicStampEventArgs> _pressBegan;

        public event EventHandler GraphicPlacedInScene
        {
            add
            {
                _graphicPlacedInScene += value;
            }
            remove
            {
                _graphicPlacedInScene -= value;
            }
        }
        private EventHandler _graphicPlacedInScene;

        public GraphicStampGroup(GraphicStamp[] graphicStamps, Point iconLocation)
        {
            _graphicStamps = graphicStamps;
            _iconLocation = iconLocation;
            foreach (var graphicStamp in graphicStamps)
            {
                graphicStamp.GraphicStampPlacedInScene += GraphicStampOnGraphicStampPlacedInScene;
                graphicStamp.GraphicStampPressBegan += GraphicStampOnGraphicStampPressBegan;
            }
        }

        private void GraphicStampOnGraphicStampPressBegan(object sender, GraphicStampEventArgs graphicStampEventArgs)
        {
            // Re-raised with the group as sender, so listeners can tell which word was pressed.
            _pressBegan.RaiseEvent(this, graphicStampEventArgs);
        }



        private void GraphicStampOnGraphicStampPlacedInScene(object sender, EventArgs eventArgs)
        {
            var graphic = (GraphicStamp) sender; 
            // Stored before the event is raised, so handlers can already read it through
            // GetRectangleOfLastDroppedIcon.
            _lastDroppedArea = graphic.Rectangle;
            _graphicPlacedInScene.RaiseEvent(this, EventArgs.Empty);
        }

        public bool AtLeastOneStampPlaced()
        {
            return _graphicStamps.Any(graphicStamp => graphicStamp.IsPlacedInScene);
        }

        public void SetNextAvailableGraphicAsDraggableIcon()
        {
            // Walks the stamps in array order and activates the first one not placed. For example,
            // with stamps 0 and 1 placed, stamp 2 becomes the icon. If all are placed, nothing
            // changes and the previous active stamp stays.
            for (int i = 0; i < _graphicStamps.Length; i++)
            {
                var graphicStamp = _graphicStamps[i];
                if (!graphicStamp.IsPlacedInScene)
                {
                    graphicStamp.ConvertToIcon(_iconLocation);
                    graphicStamp.EnableDragging();
                    _activeStamp = graphicStamp;

                    return;
                }
            }
        }

        public void StopFlashingIcon()
        {
            if (_activeStamp.IsFlashing)
            {
                _activeStamp.StopFlashing();
            }
        }

        public void StartFlashingIcon()
        {
            _activeStamp.StartFlashing();
        }

        public Rect GetRectangleOfCurrentIcon()
        {
            // Returns a default Rect when no stamp is active.
            var rect = new Rect();
            if (_activeStamp != null)
            {
                rect = _activeStamp.Rectangle;
            }
            return rect;
        }

        public Rect GetRectangleOfLastDroppedIcon()
        {
            return _lastDroppedArea;
        }

        public IAudio GetAudioOfCurrentIcon()
        {
            IAudio iAudio = null;
            if (_activeStamp != null)
            {
                iAudio = _activeStamp.IAudio;
            }
            return iAudio;
        }

        public void ResetActiveStamp()
        {
            if (_activeStamp != null)
            {
                // Dragging is turned off before the stamp moves back, unlike
                // SetActiveIconBackToOriginalLocation, which only moves it.
                _activeStamp.DisableDragging();
                _activeStamp.MoveBackToOriginalLocation();
            }
        }

        public void SetActiveIconBackToOriginalLocation()
        {
            _activeStamp.MoveBackToOriginalLocation();
        }

        public void Disable()
        {
            foreach (var graphicStamp in _graphicStamps)
            {
                graphicStamp.Disable();
            }
        }

        public void Enable()
        {
            foreach (var graphicStamp in _graphicStamps)
            {
                graphicStamp.Enable();
            }
        }

        public void DisablePlacedIcon()
        {
            // Locks stamps already in the scene and leaves the newly activated icon draggable.
            foreach (var graphicStamp in _graphicStamps)
            {
                if (graphicStamp.IsPlacedInScene)
                {
                    graphicStamp.Disable();
                }
            }
        }

        public void Reset()
        {
            foreach (var stamp in _graphicStamps)
            {
                stamp.Reset();
                SetNextAvailableGraphicAsDraggableIcon();
            }
        }

        public void Dispose()
        {
            _pressBegan = null;
            _graphicPlacedInScene = null;
            // The group's handlers are unhooked from each stamp before that stamp is disposed.
            foreach (var graphicStamp in _graphicStamps)
            {
                graphicStamp.GraphicStampPlacedInScene -= GraphicStampOnGraphicStampPlacedInScene;
                graphicStamp.GraphicStampPressBegan -= GraphicStampOnGraphicStampPressBegan;
                graphicStamp.Dispose();
            }
        }
    }
}
