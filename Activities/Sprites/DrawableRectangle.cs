/*
 * A rectangle sprite that turns press-and-drag input into brush strokes through a drawing
 * controller. It has an optional guided mode that checks whether the user traced from a required
 * start point to a required end point. Press points are converted from global to image
 * coordinates. OnPressBegan decides whether a stroke may start, OnPressMoved draws a segment
 * between successive points when CanDraw allows it, and OnPressEnded either accepts a dot for a
 * coincident start and stop or reverts the stroke. ForceDrawingBetweenLocalPoints sets up guided
 * mode and saves the checkpoint that failed attempts revert to. PointsConnected reports success,
 * and WaitForCorrectDrawing clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Logger = Imagine.Interface.Framework.Logger;
using Translator = Imagine.Interface.Framework.Translator;
using Uniject;
using IRectangleController = Uniject.ActivityFramework.IRectangleController;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
    public class DrawableRectangle : RectangleSprite, IDrawableRectangle
    {
        #region Properties and fields
        public event EventHandler DrawingError;
        public event EventHandler DrawingStarted;
        public Color BrushColor { get; set; }
        public bool IsDrawable { get; set; }
        public int BrushRadius { get; set; }
        /// <summary>
        /// Read live from the drawing controller; PrepareForDrawing and Resize are the members here
        /// that change it along with the sprite size.
        /// </summary>
        public int DrawingTextureHeight
        {
            get { return _rectangleDrawingController.Height; }
        }

        public int DrawingTextureWidth
        {
            get { return _rectangleDrawingController.Width; }
        }

        public bool GuidedDrawing { get; set; }

        /// <summary>
        /// Target endpoints for guided drawing, compared against press points after their
        /// conversion to image coordinates.
        /// </summary>
        private Point _forceStartPoint;
        private Point _forceStopPoint;
        /// <summary>
        /// Waypoints that must all be passed before reaching the stop point counts as connected.
        /// They are rebuilt on each ForceDrawingBetweenLocalPoints call and reset at each guided
        /// press.
        /// </summary>
        private readonly List<CrossPoint> _additionalCrossPoints = new List<CrossPoint>(); 
        private readonly IRectangleDrawingController _rectangleDrawingController;
        /// <summary>
        /// Last image point seen; each move draws from here to the new point, so a stroke is a
        /// chain of line segments.
        /// </summary>
        private Point _previousPointCrossed;
        /// <summary>
        /// Gate for guided strokes. It is set when a press begins within StartAndEndTolerance of
        /// the start point. It is cleared on release, on restart, or on reaching the stop point
        /// when continuous drawing is off. In free mode CanDraw sets it true on every move.
        /// </summary>
        private bool _drawingAllowed = false;
        private Point _firstPointClicked;
        /// <summary>
        /// When true, reaching the stop point marks success but lets the stroke continue past it.
        /// </summary>
        private bool _allowContinuousDrawing;

        public bool PointsConnected { get; private set; }

        /// <summary>
        /// Receives the global press point, not the image point, and its result is compared with
        /// DistanceTolerance during guided moves.
        /// </summary>
        public Func<Point, float> DistanceFunction { get; set; }
        public int StartAndEndTolerance { get; set; }
        public int DistanceTolerance { get; set; }
        /// <summary>
        /// Waypoints get twice the endpoint tolerance: with the default of 30, a cross point counts
        /// as passed within 60 units.
        /// </summary>
        private int CrossPointTolerance { get { return StartAndEndTolerance*2; } }

        #endregion
        #region Constructor
        public DrawableRectangle(ISprite parent, IRectangleDrawingController rectangleDrawingController, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager) : this(typeof(DrawableRectangle).Name, parent, rectangleDrawingController, layoutManager, tweenFactory, stateManager) { }

        internal DrawableRectangle(string mediaName, ISprite parent,
            IRectangleDrawingController rectangleDrawingController, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager)
            : base(mediaName, parent, rectangleDrawingController, layoutManager, tweenFactory, stateManager)
        {
            _rectangleDrawingController = rectangleDrawingController;

            // These three handlers drive all drawing.
            PressBegan += OnPressBegan;
            PressMoved += OnPressMoved;
            PressEnded += OnPressEnded;
            IsDrawable = true;
            BrushRadius = 15;
            BrushColor = Colors.Black;

            //DEFAULT SETTINGS
            StartAndEndTolerance = 30;
            // DistanceTolerance applies to DistanceFunction's output on global points, while
            // StartAndEndTolerance applies to distances between image points.
            DistanceTolerance = 60;
        }

        #endregion

        #region Guided Drawing

        /// <summary>
        /// Turns on guided mode and saves the current canvas as the checkpoint, so anything drawn
        /// before this call survives a failed attempt. Points are in local image coordinates.
        /// Calling it again replaces the endpoints and all cross points. Nothing in this class sets
        /// GuidedDrawing back to false.
        /// </summary>
        public void ForceDrawingBetweenLocalPoints(Point start, Point end, bool allowContinuousDrawing, params Point[] additionalCrossPoints)
        {
            GuidedDrawing = true;
            _rectangleDrawingController.SaveCheckpoint();
            _allowContinuousDrawing = allowContinuousDrawing;
            _forceStartPoint = start;
            _forceStopPoint = end;
            _additionalCrossPoints.Clear();
            foreach (Point point in additionalCrossPoints)
            {
                _additionalCrossPoints.Add(new CrossPoint(point));
            }
                
        }

        /// <summary>
        /// Abandons the current guided stroke: it blocks drawing until a new press lands near the
        /// start and reverts the canvas to the checkpoint. DrawingError fires only when the point
        /// is farther than StartAndEndTolerance from the start; with tolerance 30, a release 10
        /// units from the start reverts silently.
        /// </summary>
        private void RestartDrawing(Point current)
        {
            _drawingAllowed = false;
            _rectangleDrawingController.RevertToCheckPoint();
            if (current.DistanceFrom(_forceStartPoint) > StartAndEndTolerance)
                DrawingError.RaiseEvent(this, new EventArgs());
        }

        /// <summary>
        /// Moves the revert target to the canvas as it is now, so later restarts keep everything
        /// drawn up to this call.
        /// </summary>
        public void SaveCheckpoint()
        {
            _rectangleDrawingController.SaveCheckpoint();
        }

        #endregion

        #region Drawing

        private void OnPressBegan(object sender, PressEventArgs e)
        {
            // Cross points must be passed again on every new attempt.
            if (GuidedDrawing)
                ResetCrossPoints();
            // The stroke origin and the recorded first click are both relative to the sprite's
            // screen position.
            _previousPointCrossed = _firstPointClicked = Translator.GlobalPointToImagePoint(e.Point, new Point(ScreenX, ScreenY));
            double d = _previousPointCrossed.DistanceFrom(_forceStartPoint);
            Logger.DebugFormat("Start Point: {0} -- Click Point: {1} -- Distance from start point: {2} and Tolerance: {3}", _forceStartPoint, _firstPointClicked, d, StartAndEndTolerance);
            // This only ever grants permission; a press far from the start leaves the flag as the
            // previous release or restart left it, which in guided mode is false.
            if (_previousPointCrossed.DistanceFrom(_forceStartPoint) <= StartAndEndTolerance)
                _drawingAllowed = true;

            // In free mode DrawingStarted fires for every press; in guided mode it fires only when
            // the press landed near the start point.
            if (!GuidedDrawing || _drawingAllowed) DrawingStarted.RaiseEvent(this, new PressEventArgs{Point = _firstPointClicked});
        }

        /// <summary>
        /// The previous point is updated even when drawing is refused, so a later permitted segment
        /// starts from the last seen point instead of jumping across the gap.
        /// </summary>
        private void OnPressMoved(object sender, PressEventArgs e)
        {
            Point point = Translator.GlobalPointToImagePoint(e.Point, new Point(ScreenX, ScreenY));

            if (CanDraw(point, e.Point))
                Draw(_previousPointCrossed, point);

            _previousPointCrossed = point;
        }


        /// <summary>
        /// Outside guided mode a release does nothing.
        /// </summary>
        private void OnPressEnded(object sender, PressEventArgs e)
        {
            Point point = Translator.GlobalPointToImagePoint(e.Point, new Point(ScreenX, ScreenY));

            if (GuidedDrawing)
            {
                // When start and stop coincide, a press near the start point released within
                // tolerance of the press point counts as connected. The 1-unit segment leaves a visible dot.
                if (_forceStartPoint == _forceStopPoint && _firstPointClicked.DistanceFrom(_forceStartPoint) <= StartAndEndTolerance && _firstPointClicked.DistanceFrom(point) < StartAndEndTolerance)
                {
                    PointsConnected = true;
                    Draw(point, point + new Point(1, 0));
                }
                else if(_drawingAllowed && !PointsConnected)
                {
                    RestartDrawing(point);
                }

                // Each press is one attempt, and the next one must start near the start point
                // again.
                _drawingAllowed = false;
            }
        }

        /// <summary>
        /// Returns whether the segment to the given point should be drawn and updates guided
        /// progress as a side effect. Cross points are marked before the connection test, so a move
        /// that reaches the last cross point and the stop point at once still connects.
        /// </summary>
        private bool CanDraw(Point point, Point worldClickPoint)
        {
            if (GuidedDrawing && _drawingAllowed)
            {
                foreach (CrossPoint crossPoint in _additionalCrossPoints.Where(x => !x.HasBeenCrossed))
                {
                    if (point.DistanceFrom(crossPoint.Point) <= CrossPointTolerance)
                        crossPoint.HasBeenCrossed = true;
                }
                // TrueForAll is true on an empty list, so with no cross points only the distance
                // to the stop point counts.
                if (point.DistanceFrom(_forceStopPoint) <= StartAndEndTolerance &&
                    _additionalCrossPoints.TrueForAll(x => x.HasBeenCrossed))
                {
                    Logger.Debug("points are connected");
                    PointsConnected = true;
                    // Without continuous drawing the stroke is snapped to the exact stop point and
                    // then frozen; the flag turns false, so this move's own segment is not drawn.
                    if (!_allowContinuousDrawing)
                    {
                        Draw(_previousPointCrossed, _forceStopPoint);
                        _drawingAllowed = false;
                    }
                }
                else if (DistanceFunction != null && DistanceFunction(worldClickPoint) > DistanceTolerance)
                    RestartDrawing(point);
            }

            // In free mode every move draws.
            if (!GuidedDrawing)
                _drawingAllowed = true;

            return _drawingAllowed;
        }

        private void Draw(Point begin, Point end)
        {
            // With IsDrawable false no ink is laid, but the guided bookkeeping for PointsConnected
            // and cross points still runs.
            if (IsDrawable)
                _rectangleDrawingController.Draw(begin, end, BrushColor, BrushRadius);
        }

        /// <summary>
        /// Sets the sprite size and the drawing texture size together so the two match.
        /// </summary>
        public void PrepareForDrawing(int width, int height)
        {
            Width = width;
            Height = height;
            _rectangleDrawingController.PrepareForDrawing(width, height);
        }

        /// <summary>
        /// Returns to the controller's original state, not to the guided checkpoint that
        /// RestartDrawing uses.
        /// </summary>
        public void Erase()
        {
            _rectangleDrawingController.ResetToOriginal();
        }

        public override void Resize(double newWidth, double newHeight)
        {
            base.Resize(newWidth, newHeight);
            // The doubles are truncated for the texture, so 100.7 becomes 100.
            _rectangleDrawingController.Resize((int)newWidth, (int)newHeight);
        }

        #endregion Drawing

        #region Private utilities

        private void ResetCrossPoints()
        {
            if (GuidedDrawing && _additionalCrossPoints.Count > 0)
                foreach (CrossPoint crossPoint in _additionalCrossPoints)
                {
                    crossPoint.HasBeenCrossed = false;
                }
        }

        /// <summary>
        /// Clears PointsConnected before creating the wait object, so an earlier success is not
        /// still reported when the new wait begins.
        /// </summary>
        public DrawingWaitEvent WaitForCorrectDrawing()
        {
            PointsConnected = false;
            return new DrawingWaitEvent(this);
        }

        
        #endregion

        #region Nested type: CrossPoint

        /// <summary>
        /// A waypoint whose position is fixed at construction; CanDraw sets its flag and
        /// ResetCrossPoints clears it.
        /// </summary>
        private class CrossPoint
        {
            public CrossPoint(Point point)
            {
                Point = point;
                HasBeenCrossed = false;
            }

            public bool HasBeenCrossed { get; set; }
            public Point Point { get; private set; }
        }

        #endregion
    }
}
