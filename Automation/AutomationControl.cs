namespace Imagine.Automation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Imagine.Activities;
    using Imagine.Automation.Interface;
    using Imagine.Automation.TestAutomation;
    using QuaviTix;
    using Imagine.Interface;
    using Imagine.Interface.DirectionalPath;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Enum.Automation;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Xml;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.UI;
    using UnityEngine;
    using Uniject;
    using Uniject.Impl;
    using Color = QuaviTix.Color;
    using KeyCode = QuaviTix.KeyCode;
    using ILogger = Imagine.Interface.Framework.ILogger;

    /// <summary>
    /// Automation Controller classs - all automation functions, hit test, finding sprites, etc... should reside here.
    /// </summary>
    public class AutomationControl : IAutomationControl
    {
        public ICameras Cameras;
        private readonly AutomationInput _input;
        private readonly IAutomationKeyboard _keyboard;
        private readonly ILayoutManager _lm;

        private readonly List<IRectangleSprite> _mousePoint = new List<IRectangleSprite>();
        /// <summary>
        /// MousePoint is the indicator that you will see tracking your mouse.
        /// When it's enabled via <para>showMouseIndicator = true;</para>.
        /// </summary>
        public bool ShowMouseIndicator = false;

        private IRectangleSprite _rectangeSprite;
        private PathBase _path;
        private Point _walkingPoint;
        private Point _dropSpot;
        public bool Verbose { get; set; }
        public bool Trace = true;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AutomationControl(
            ICameras cameras,
            IInput input,
            IKeyboard keyboard,
            ILayoutManager layoutManager,
            ILogger logger,
            IAutomationDetector automationDetector,
            IApplication application)
        {
            _input = input as AutomationInput;
            _logger = logger;
            _automationDetector = automationDetector;
            // Only a keyboard whose type name contains "Automation" is cast. Otherwise _keyboard
            // stays null, so SendKey(KeyCode) will throw while SendString only logs an error.
            if (keyboard.GetType().ToString().Contains("Automation"))
            {
                _keyboard = keyboard as IAutomationKeyboard;
                if (_keyboard == null)
                {
                    _logger.Error(string.Format("Unable to cast {0} to an IAutomationKeyboard", keyboard.GetType()));
                }
            }
            else
            {
                _logger.Error(string.Format("Wrong Keyboard Type: {0}", keyboard.GetType()));
            }
            Verbose = false;
            _lm = layoutManager;
            Cameras = cameras;
        }

        public bool IsProcessingClick { get; private set; }

        public void CreateGrid(Activity activity)
        {
        }

        public void WhatsUnderPoint(Point inputPoint, ILayoutManager layoutManager = null, LoggingLevel logLevel = LoggingLevel.INFO)
        {
            if (layoutManager == null)
            {
                layoutManager = _lm;
            }
            if (layoutManager == null) return;
            // Sprites are walked from last to first so the topmost ones are logged first; sprites
            // not under the point produce no output.
            for (int i = layoutManager.Sprites.Count - 1; 0 <= i; i--)
            {
                ISprite s = layoutManager.Sprites[i];
                string filler = string.Empty;
                if (s.IsClickable && s.HitTest(inputPoint))
                {
                    filler = string.Format("Clickable: {0} ZIndex: {1} Enabled: {2}", s.MediaName, s.ZIndex, s.IsEnabled);
                }
                else if ((s.HitTest(inputPoint)))
                {
                    filler = string.Format("Not Clickable: {0} ZIndex: {1} Enabled: {2}", s.MediaName, s.ZIndex, s.IsEnabled);
                }
                if (!string.IsNullOrEmpty(filler))
                {
                    switch (logLevel)
                    {
                        case LoggingLevel.WARN:
                            _logger.Warning(filler);
                            break;
                        case LoggingLevel.FATAL:
                            _logger.Error(filler);
                            break;
                        case LoggingLevel.DEBUG:
                            _logger.Debug(filler);
                            break;
                        default:
                            _logger.Info(filler, false);
                            break;
                    }
                }
            }
        }


        public void CreateMouseIndicator(Activity activity)
        {
        }

        /// <summary>
        /// Creates the directional path that WalkPath follows.
        /// </summary>
        /// <param name="path">the path information holding the path type, speed and points.</param>
        public void PreparePath(PathInfo path)
        {
            switch (path.PathType)
            {
                case PathType.Circle:
                    _path = new CirclePath(path.Speed, path.StartPoint.ToVector3(), path.MidPoint1.ToVector3());
                    break;
                case PathType.Bezier:
                    _path = new BezierPath(path.Speed, path.StartPoint.ToVector3(), path.MidPoint1.ToVector3(), path.MidPoint2.ToVector3(), path.EndPoint.ToVector3());
                    break;
                case PathType.HorizontalLine:
                    _path = new HorizontalLinePath(path.Speed, path.StartPoint.ToVector3(), path.EndPoint.ToVector3());
                    break;
                case PathType.SlopedLine:
                    _path = new SlopedLinePath(path.Speed, path.StartPoint.ToVector3(), path.EndPoint.ToVector3());
                    break;
                case PathType.VerticalLine:
                    _path = new VerticalLinePath(path.Speed, path.StartPoint.ToVector3(), path.EndPoint.ToVector3());
                    break;
            }
        }

        /// <summary>
        /// WalkPath tells the mouse to walk along a particular path.
        /// This function returns true when the path has been completed.
        /// </summary>
        /// <param name="step">the distance from the end point at which the path counts as completed.</param>
        /// <param name="currentPoint">the current location, moved to the next point on the path.</param>
        /// <param name="parent">the graphic the path is relative to, usually an Activity.</param>
        /// <param name="path">the path information holding the start and end points.</param>
        /// <param name="autowalk">moves the mouse automatically.  This needs to be set every update loop.</param>
        public bool WalkPath(ref Point currentPoint, IGraphic parent, PathInfo path, float step = 2f, bool autowalk = true)
        {
            var pathComplete = false;

            // The path works in coordinates relative to the parent: the current point is made
            // relative to the parent location, advanced by the path, then shifted back.
            currentPoint = parent.Location + _path.GetNextPosition((currentPoint - parent.Location).ToVector3()).ToPoint(true);
            if (autowalk)
            {
                SetMousePosition(currentPoint);
            }

            // With equal start and end there is no end to reach, so the point is nudged by (1, 1)
            // and the walk never reports completion.
            if (path.StartPoint == path.EndPoint)
            {
                currentPoint = currentPoint + new Point(1, 1);
                return false;
            }
            var distance = currentPoint.DistanceFrom(parent.Location + path.EndPoint);
            // A circle path never counts as complete here, so the caller must stop a circular walk
            // on its own.
            if (distance < step && _path.GetType() != typeof(CirclePath))
            {
                pathComplete = true;
            }
            return pathComplete;
        }

        public bool WalkToPoint(ref Point start, Point dest, float step = 2f, bool autowalk = true)
        {
            var complete = false;
            if (Verbose) { _logger.Debug(string.Format("* Walking: {0} to {1}", start, dest)); }
            // Moves at most step units toward dest. From (0,0) to (30,40) with step 2, h is 50 and
            // the point moves to (1.2, 1.6). Within step the point snaps to dest and the walk
            // completes.
            if (start.DistanceFrom(dest) > step)
            {
                var dx = dest.X - start.X;
                var dy = dest.Y - start.Y;
                var h = Math.Sqrt(dx * dx + dy * dy);
                dx = dx / h * step;
                dy = dy / h * step;
                start.X = start.X + dx;
                start.Y = start.Y + dy;
            }
            else
            {
                start.X = dest.X;
                start.Y = dest.Y;
                complete = true;
            }

            if (autowalk)
            {
                SetMousePosition(start);
            }

            return complete;
        }

        /// <summary>
        /// Use automation when in Automation mode!
        /// </summary>
        public void EnableAutomation()
        {
            _input.EnableAutomation();
        }

        /// <summary>
        /// Warning!
        /// NEVER use DisableAutomation in a recipe or script.
        /// It can cause strange behavior.
        /// </summary>
        public void DisableAutomation()
        {
            _input.DisableAutomaton();
            if (_keyboard != null)
            {
                _keyboard.DisableAutomaton();
            }
        }

        /// <summary>
        /// Sets the physical position of the mouse on the desktop screen.
        /// This is where clicks actually get sent to the machine at.
        /// The location is converted to screen coordinates with the main camera.
        /// </summary>
        /// <param name="location">takes a point.</param>
        public void SetMousePosition(Point location)
        {
            if (_automationDetector.IsGUIMode)
            {
                // In GUI mode positions outside 0..800 by 0..600 are logged as errors but are
                // still sent to the input.
                if (location.X < 0 || location.X > 800 || location.Y < 0 || location.Y > 600)
                {
                    _logger.Error(string.Format("ERROR: While in GUI mode, tried to set mouse position off screen at point: {0}", location));
                }
            }

            if (ShowMouseIndicator && _mousePoint.Count > 0)
            {
                // The indicator is offset by 8 on each axis so that it sits centered on the point.
                _mousePoint[0].Location = new Point(location.X - 8, location.Y - 8);
                if (Verbose)
                {
                    _logger.Debug(string.Format("* UserInput Indicator: {0} world {1}",
                        _mousePoint[0].Location,
                        Cameras.Main.WorldToScreenPoint(_mousePoint[0].Location.ToVector())
                                                            ));
                }
            }
            if (Verbose)
            {
                _logger.Debug(string.Format("* SetMousePos: {0}", location));
            }
            // Positions are given in world space and are sent to the input only after conversion
            // to screen space through the main camera.
            _input.SetMousePosition(GetMouseLocation(location));
        }

        /// <summary>
        /// Returns true when a given mouse button is pressed.
        /// </summary>
        /// <param name="buttonid">an integer for the button number.</param>
        public bool IsMouseButtonPressed(int buttonid = 0)
        {
            return _input.GetMouseButtonDown(buttonid);
        }

        public bool IsMouseButtonPressed(MouseButtons button)
        {
            return IsMouseButtonPressed((int)button);
        }

        public bool IsMouseButtonPressed(MouseButton button)
        {
            return IsMouseButtonPressed((int)button);
        }

        /// <summary>
        /// Released a mouse button.
        /// </summary>
        /// <param name="buttonid">the button number you want to release</param>
        /// <param name="overrideProcessingFlag">A task you're waiting for may not always complete when you click 
        /// outside of the expected area.  If you find this happening, set this to true.</param>
        public void ReleaseMouseButton(int buttonid = 0, bool overrideProcessingFlag = false)
        {
            _input.ReleaseMouseButton(buttonid);
            if (overrideProcessingFlag) IsProcessingClick = false;
        }

        public void ReleaseMouseButton(MouseButtons button, bool overrideProcessingFlag = false)
        {
            ReleaseMouseButton((int)button, overrideProcessingFlag);
        }

        public void ReleaseMouseButton(MouseButton button, bool overrideProcessingFlag = false)
        {
            ReleaseMouseButton((int)button, overrideProcessingFlag);
        }

        public void ReleaseMouseButton(AutomationMouseButton button, bool overrideProcessingFlag = false)
        {
            ReleaseMouseButton((int)button, overrideProcessingFlag);
        }

        public void LogSpriteScreenLocation(ISprite sprite)
        {
            if (!Verbose) return;
            Vector3 world = sprite.Location.ToVector();
            Vector3 screenTop = Cameras.Main.WorldToScreenPoint(world);
            world.x = world.x + (float)sprite.Width;
            world.y = world.y + (float)sprite.Height;
            Vector3 screenBottom = Cameras.Main.WorldToScreenPoint(world);
            _logger.Debug(String.Format("* Sprite: {0} TopLeft: {1} BottomRight: {2}", sprite.MediaName, screenTop, screenBottom));
        }

        public Point GetMouseLocation(Point point)
        {
            Vector3 world = point.ToVector();
            Vector3 mouse = Cameras.Main.WorldToScreenPoint(world);
            Point mousePoint = new Point(mouse.x, mouse.y);
            return mousePoint;
        }

        public void ShowSpriteLocation(Activity activity, ISprite sprite)
        {
        }

        /// <summary>
        /// Returns the center point of a sprite.
        /// </summary>
        /// <param name="activity">the activity the sprite belongs to.</param>
        /// <param name="sprite">The sprite to get the center point of.</param>
        public Point ShowSpriteCenter(Activity activity, ISprite sprite)
        {
            return GetCenterPoint(sprite);
        }

        public void TraceSprite(Activity activity, ISprite sprite)
        {
        }

        public Point GetCenterPoint(ISprite sprite, float xoffset = 0, float yoffset = 0)
        {
            Point tl = sprite.ScreenRect.TopLeft;
            // The center is measured from the screen rectangle's top-left plus half the sprite
            // size, then shifted by the offsets.
            float x = (float)(tl.X + sprite.Width / 2.0) + xoffset;
            float y = (float)(tl.Y + sprite.Height / 2.0) + yoffset;
            return new Point(x, y);
        }

        private ISprite GetSpriteUnderPoint(Point point)
        {
            // Iterate in reverse to get the top most sprites first.
            for (int i = _lm.Sprites.Count - 1; 0 <= i; i--)
            {
                ISprite s = _lm.Sprites[i];
                try
                {
                    // The branch is taken only when the runtime type is exactly IDrawableGraphic;
                    // any sprite whose concrete type merely implements it goes through the plain
                    // HitTest check below.
                    if (s.GetType() == typeof(IDrawableGraphic))
                    {
                        IDrawableGraphic graf = s as IDrawableGraphic;
                        if (graf == null) continue;
                        var p = new Point(point.X - graf.X, point.Y - graf.Y);
                        // The first ForceDraw result is discarded; only the draw one pixel to the
                        // right decides the hit, so a hit needs the sprite to draw at the shifted
                        // point.
                        graf.ForceDraw(p);
                        p.X = p.X + 1;
                        if (graf.IsClickable && graf.ForceDraw(p))
                        {
                            graf.Erase();
                            return s;
                        }
                        continue;
                    }
                    if (s.IsClickable && s.HitTest(point))
                    {
                        return s;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Info(string.Format("* Warning * - Sprite #({0}) is no longer available on the screen.", i), false);
                    _logger.Info(string.Format("Exception: {0}", ex.Message), false);
                }
            }
            return null;
        }

        private IEnumerable<Point> GenerateSearchPoints(ISprite s, SearchDirection search, int maxSteps)
        {
            // In this context, a step must be greater than one, because
            // it's going to be used to figure out the interpolation variables.
            // Think of it like this (for example);  Your sprite is 100px wide.  If you ask it to search
            // along it's width with 100 steps, it will search at (1,1)-(1,100)-(100,1)-(100,100),( etc...),
            // with 100 steps you'll never find a good click point.
            // So if you ask it for 50 steps, every other point (50,50,1,50),(50,50, 50, 1),  (50,50,50,100),(50,50, 100,50) etc...
            // ... still, not a click point.
            // With 10 steps, there is a good chance you will.

            var height = s.Height;
            var width = s.Width;
            // Width and height are divided by maxSteps, which must be above zero. With a 100px
            // wide sprite and 10 steps, step_w is 10, so each line is sampled at offsets 0, 10,
            // ... 90.
            var step_w = width / maxSteps;
            var step_h = height / maxSteps;
            var points = new List<Point>();
            Point p;
            Point tl = s.ScreenRect.TopLeft;

            // Each enabled direction adds one line of maxSteps points, in the order listed here,
            // so earlier directions are tried first by FindClickPoint. Points already in the list
            // are not added twice.
            if ((search & SearchDirection.DR) == SearchDirection.DR)
            {
                // Diagonal Down Right
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + step_h * i);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.DL) == SearchDirection.DL)
            {
                // Diagonal Down Left
                for (int i = 0; i < maxSteps; i++)
                {
                    // Down-left starts at the bottom-left corner (tl.Y + height) and climbs as X
                    // grows, so it crosses the down-right diagonal at the middle.
                    p = new Point(tl.X + (step_w * i), tl.Y + height - (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.V12) == SearchDirection.V12)
            {
                // 12.5%
                var where = (height * 0.125);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.V25) == SearchDirection.V25)
            {
                // 25%
                var where = (height * 0.25);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.V37) == SearchDirection.V37)
            {
                // 37.5%
                var where = (height * 0.375);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.V50) == SearchDirection.V50)
            {
                // 50%
                var where = (height * 0.5);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.V62) == SearchDirection.V62)
            {
                // 62.5%
                var where = (height * 0.625);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.V75) == SearchDirection.V75)
            {
                // 75%
                var where = (height * 0.75);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.V87) == SearchDirection.V87)
            {
                // 87.5%
                var where = (height * 0.875);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + (step_w * i), tl.Y + where);
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.H12) == SearchDirection.H12)
            {
                // 12.5%
                var where = (width * 0.125);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.H25) == SearchDirection.H25)
            {
                // 25%
                var where = (width * 0.25);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }

            if ((search & SearchDirection.H37) == SearchDirection.H37)
            {
                // 37.5%
                var where = (width * 0.375);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.H50) == SearchDirection.H50)
            {
                // 50%
                var where = (width * 0.5);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.H62) == SearchDirection.H62)
            {
                // 62.5%
                var where = (width * 0.625);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.H75) == SearchDirection.H75)
            {
                // 75%
                var where = (width * 0.75);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            if ((search & SearchDirection.H87) == SearchDirection.H87)
            {
                // 87.5%
                var where = (width * 0.875);
                for (int i = 0; i < maxSteps; i++)
                {
                    p = new Point(tl.X + where, tl.Y + (step_h * i));
                    if (!points.Contains(p)) { points.Add(p); }
                }
            }
            return points.ToArray();
        }

        private readonly List<Point> _screenPoints = new List<Point>();
        private readonly List<IRectangleSprite> _grid = new List<IRectangleSprite>();

        // Junk is a collection of marker sprites that are added to the layout
        // at the points that were tested during a click point search.
        private readonly List<IRectangleSprite> _junk = new List<IRectangleSprite>();
        /// <summary>
        /// Returns the first generated point whose topmost clickable sprite is s itself, or (-1,
        /// -1) when no point hits it. A point covered by another sprite is not a hit even if it
        /// lies inside s.
        /// </summary>
        private Point FindClickPoint(ISprite s, int maxSteps = 10, Activity a = null)
        {
            // The points are generated before the zero-size warnings, so a zero-sized sprite still
            // gets searched, with every point falling on its top-left corner.
            IEnumerable<Point> points = GenerateSearchPoints(s, SearchDirection.ALL, maxSteps);
            if (Math.Abs(s.Height) <= 0) { _logger.Warning(string.Format("Sprite Height is 0 (zero) pixels tall: {0}",s)); }
            if (Math.Abs(s.Width) <= 0) { _logger.Warning(string.Format("Sprite Width is 0 (zero) pixels wide: {0}",s)); }
            if (Verbose) { _logger.Debug(string.Format("Sprite: {0} Clickable: {1} Loc: {2} Height: {3} Width: {4}", s.MediaName, s.IsClickable, s.Location, s.Height, s.Width)); }
            foreach (var p in points)
            {
                // An empty hit at a point never ends the search; only a hit on s returns early.
                ISprite test = GetSpriteUnderPoint(p);
                if (test == null) // Always continue, if we didn't find a sprite under the point.
                {
                    if (Verbose) _logger.Info(string.Format("No sprite found under: {0}", p), false);
                    continue;
                }
                if (p.X < 0 || p.Y < 0)
                {
                    if (Verbose) _logger.Info(string.Format("Skipping Edge Point: {0}", p), false);
                    continue;
                }
                if (test == s)
                {
                    if (Verbose) { _logger.Debug(string.Format("* Hit Test Returns: {0}",p)); }
                    return p;
                }
                
                if (Verbose) { _logger.Debug(String.Format("* Hit Test negitive at: {0} -- {1} is under point", p, test.MediaName)); }
                // When an activity is given, each missed point gets one magenta 1x1 marker;
                // _screenPoints keeps a point from being marked twice across searches.
                if (a == null || _screenPoints.Contains(p)) continue;
                {
                    IRectangleSprite walk = a.Factory.RectangleFactory.Create(null);
                    walk.Location = p;
                    walk.Width = 1;
                    walk.Height = 1;
                    walk.SetColor(new Color(255, 0, 255));
                    walk.Visible = true;
                    _junk.Add(walk);
                    _screenPoints.Add(p);
                }
            }
            return new Point(-1, -1);
        }

        public void ClickOnPoint(Point p, ISprite sprite = null, int mouseButton = 0)
        {
            // A point click is a click on the sprite under the point, whose press end clears
            // IsProcessingClick as a sprite click's does.
            sprite = sprite ?? GetSpriteUnderPoint(p);
            if (sprite != null)
            {
                // The same handlers as in ClickOnSprite are attached, so a click on a known sprite
                // clears IsProcessingClick when its press ends.
                sprite.PressBegan += sprite_PressBegan;
                sprite.PressMoved += sprite_PressMoved;
                sprite.MoveCompleted += sprite_MoveCompleted;
                sprite.Pressed += sprite_Pressed;
                sprite.PressEnded += sprite_PressEnded;
            }
            if (Verbose)
            {
                WhatsUnderPoint(p);
                _logger.Debug(string.Format("Clicking point: {0}", p));
            }

            SetMousePosition(p);
            // The flag is raised after the mouse is moved but before the press, so a press-end
            // event raised by the press itself still clears it.
            IsProcessingClick = true;
            _input.PressMouseButton(mouseButton);
        }

        /// <summary>
        /// Clicks on the sprite with the given button, after waiting delayMilliSeconds.
        /// </summary>
        public Point ClickOnSprite(ISprite sprite, bool findCenter, AutomationMouseButton button, int delayMilliSeconds = 0)
        {
            return ClickOnSprite(sprite, findCenter, (int)button, waitTime: delayMilliSeconds);
        }

        /// <summary>
        /// waitTime is a pause in milliseconds before the button is pressed. testEndCoordinates
        /// logs an error when the point clicked is not inside the sprite's screen rectangle.
        /// forceAutomationGUITest checks the point against the GUI screen bounds even when not in
        /// GUI mode.
        /// </summary>
        public Point ClickOnSprite(ISprite sprite, bool findCenter = false, int buttonid = 0, float xoffset = 0, float yoffset = 0, int maxFindSteps = 10, Activity a = null, int waitTime = 0, bool testEndCoordinates = false, bool forceAutomationGUITest = false)
        {
            // The flag is set before the press is sent and is cleared only by sprite_PressEnded or
            // by ReleaseMouseButton with overrideProcessingFlag.
            IsProcessingClick = true;
            if (Verbose) { _logger.Debug(string.Format("* sprite: X {0} Y {1} Height {2}  Width {3} Loc {4}", sprite.ScreenX, sprite.ScreenY, sprite.Height, sprite.Width, sprite.Location)); }
            Point point;
            if (findCenter)
            {
                point = GetCenterPoint(sprite, xoffset, yoffset);
            }
            else if (Math.Abs(xoffset) > 0 || Math.Abs(yoffset) > 0)
            {
                var tl = sprite.ScreenRect.TopLeft;
                point = new Point(tl.X + xoffset, tl.Y + yoffset);
            }
            else
            {
                // The search is retried with twice and then ten times the steps, so with the
                // default 10 it tries 10, 20 and then 100 points per line before giving up.
                point = FindClickPoint(sprite, maxFindSteps, a);
                if (point == new Point(-1, -1))
                {
                    point = FindClickPoint(sprite, maxFindSteps * 2, a);
                }
                if (point == new Point(-1, -1))
                {
                    point = FindClickPoint(sprite, maxFindSteps * 10, a);
                }
            }
            // The (-1, -1) sentinel is only logged; the mouse is still moved there and the button
            // still pressed.
            if (point == new Point(-1, -1))
            {
                // Unable to find click point
                _logger.Info(String.Format("Unable to find valid click point: {0}",point), false);
            }
            if (testEndCoordinates && !sprite.ScreenRect.Contains(point))
            {
                _logger.Error(string.Format("ERROR: Click point {0} is outside of sprite {1} at {2}", point, sprite.MediaName, sprite.ScreenRect));
            }
            if (forceAutomationGUITest && !_automationDetector.IsGUIMode)
            {
                if (point.X < 0 || point.X > 800 || point.Y < 0 || point.Y > 600)
                {
                    _logger.Error(string.Format("ERROR: While in GUI mode, tried to set mouse position off screen at point: {0}", point));
                }
            }
            SetMousePosition(point);

            if (Verbose)
            {
                WhatsUnderPoint(point);
            }

            // The press goes to the topmost clickable sprite under the point, which for a centre
            // or offset click may be another one (a button for its inner picture, a cloud under a
            // picture); its press end clears IsProcessingClick, as in ClickOnPoint.
            sprite = GetSpriteUnderPoint(point) ?? sprite;
            // Track the press events of this sprite.
            sprite.PressBegan += sprite_PressBegan;
            sprite.PressMoved += sprite_PressMoved;
            sprite.MoveCompleted += sprite_MoveCompleted;
            sprite.Pressed += sprite_Pressed;
            sprite.PressEnded += sprite_PressEnded;
            if (Verbose) _logger.Debug(string.Format("Clicking point: {0}", point));
            if (waitTime > 0)
            {
                System.Threading.Thread.Sleep(waitTime);
            }
            _input.PressMouseButton(buttonid);
            return  point;
        }

        private void sprite_Pressed(object sender, PressEventArgs e)
        {
            var sprite = (ISprite)sender;
            if (Verbose) _logger.Debug(String.Format("* Pressed on sprite: {0}", sprite.MediaName));
            sprite.Pressed -= sprite_Pressed;
        }
        private void sprite_PressMoved(object sender, PressEventArgs e)
        {
            var sprite = (ISprite)sender;
            if (Verbose) _logger.Debug(String.Format("* Moving on sprite: {0}", sprite.MediaName));
        }
        private void sprite_MoveCompleted(object sender, EventArgs e)
        {
            var sprite = (ISprite)sender;
            if (Verbose) _logger.Debug(String.Format("* Move Completed on sprite: {0}", sprite.MediaName));
            sprite.MoveCompleted -= sprite_MoveCompleted;
        }
        private void sprite_PressBegan(object sender, PressEventArgs e)
        {
            var sprite = (ISprite)sender;
            if (Verbose) _logger.Debug(String.Format("* Began Click on sprite: {0}", sprite.MediaName));
            sprite.PressBegan -= sprite_PressBegan;
        }
        private void sprite_PressEnded(object sender, PressEventArgs e)
        {
            var sprite = (ISprite)sender;
            sprite.PressEnded -= sprite_PressEnded;
            if (Verbose) _logger.Debug(string.Format("* Ended Click on sprite: {0}", sprite.MediaName));
            // Ending a press is what tells PageTurn and other callers that the click has been
            // handled.
            IsProcessingClick = false;
            sprite.MoveCompleted -= sprite_MoveCompleted;
            sprite.PressMoved -= sprite_PressMoved;
        }

        

        /// <summary>
        /// PageTurn will scroll a page all the way down to the bottom so we get the resulting XML sprites.
        /// It makes the assumption that sliding down off the page will always work in order to create this effect.
        /// </summary>
        /// <param name="processState">Take an integer - AutomationState, AutomationState* states are reserved for Automation. Start your states at a higher number to avoid conflicts.</param>
        /// <param name="offSet">Takes an integer - Sometimes the parent sprite can be offet from (0,0)</param>
        /// <param name="page">The Graphic object that represents the page that will be sliding.</param>
        /// <param name="activity">The Activity object that represents the main activity for this page.</param>
        /// <param name="auto">The AutomationObj that will track the AutomationState.</param>
        /// <returns>false while the page turn is still in progress.</returns>
        public bool PageTurn(IGraphic page, Activity activity, IAutomation auto, int processState = -1, int offSet = 0)
        {
            // PageTurn runs as a state machine across update calls. The first call enters
            // processState and presses; later calls finish the drag or release. It returns false
            // while the turn is in progress.
            if (activity.IsTouchScreen)
            {
                if (auto.State != processState)
                {
                    // On touch screens the page is dragged from x = 790 to x = 575 at y = 300,
                    // both shifted left by offSet, moving 20 units per call.
                    _walkingPoint = new Point(790 - offSet, 300);
                    _dropSpot = new Point(575 - offSet, 300);
                    auto.State = processState;
                    ClickOnPoint(_walkingPoint);
                    return false;
                }
                // If the click is no longer being processed, this call returns true without
                // releasing or changing state.
                if (auto.State == processState && IsProcessingClick)
                {
                    if (WalkToPoint(ref _walkingPoint, _dropSpot, 20, true))
                    {
                        ReleaseMouseButton();
                        // The state is stepped back and then advanced by one, and both calls must
                        // stay in this order.
                        auto.PreviousState();
                        auto.State++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Clicks on the bottom right corner of the book.
                if (auto.State != processState)
                {
                    // Without touch the bottom-right corner of the page is clicked once, at one
                    // pixel inside its right edge, with Y shifted by page.Y when an offset is
                    // given.
                    _dropSpot = offSet == 0
                                    ? new Point(page.Width - 1, 1)
                                    : new Point(page.Width - 1, page.Y + 1);
                    auto.State = processState;
                    ClickOnPoint(_dropSpot);
                    return false;
                }
                if (auto.State == processState && IsProcessingClick)
                {
                    // The processing flag is cleared here by force, because the press on the page
                    // corner may never raise the press-end event.
                    ReleaseMouseButton(0, overrideProcessingFlag: true);
                    auto.PreviousState();
                    auto.State++;
                }
            }
            return true;
        }

        [Obsolete("Please use KeyCodes instead.")]
        public void SendKey(char key, KeyboardEvent eventType = KeyboardEvent.Changed)
        {
            SendString(key.ToString(), eventType);
        }

        public void SendKey(KeyCode key, KeyboardEvent eventType = KeyboardEvent.Changed)
        {
            _keyboard.PressKey(key, eventType);
        }

        /// <summary>
        /// Perform a SendString keypress event with the passed in string.
        /// </summary>
        /// <param name="str">An input string to sends as a keyboard press instruction.</param>
        /// <param name="eventType">An enum to indicate what type of string to sends.</param>
        public void SendString(string str, KeyboardEvent eventType = KeyboardEvent.Changed)
        {
            if (Verbose) { _logger.Info(string.Format("Sending ({0})", str), false); }
            if (_keyboard != null)
            {
                _keyboard.SetString(str, eventType);
            }
            else
            {
                _logger.Error("Keyboad Object is null.  Keyboard functionallity will not work.");
            }
        }

        public bool IsOnScreen(IGraphic image)
        {
            if (image == null)
            {
                _logger.Warning("IGraphic is null in Automation.Control.IsOnScreen");
                return false;
            }
            // On screen means visible with a location inside the 800 by 600 area; only the
            // top-left corner is checked, so a partly visible graphic still counts.
            if (image.Visible && image.Location.X >= 0 && image.Location.Y >= 0 && image.Location.X < 800 && image.Location.Y < 600)
            {
                if (Verbose)
                {
                    _logger.Info(
                        string.Format("IGraphic is on screen. Name: {1} Location: {0} Visible: {2}",
                            image.Location, image.MediaName, image.Visible), false);
                }
                return true;
            }
            if (Verbose)
            {
                _logger.Info(string.Format("IGraphic ({0}) is not on screen.", image.MediaName), false);
            }
            return false;
        }
    }
}
