/*
 * Builds and runs one word-maze screen. The constructor loads the background, walls, gates, timer
 * text, sound and critter through the activity, wires the critter to wall, gate and finish
 * colliders, then places and hides the static pieces. ConfigureMaze then places the critter,
 * positions each gate, and connects the arrow keys and collision handlers; ShowMaze makes the
 * pieces visible. Each arrow key asks the critter to move 5 units along one axis. Touching a
 * correct gate opens it with a sound, and reaching the finish disposes everything through
 * ResetMaze. WallCollider decides which pixels of the hidden wall image block movement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Uniject;

namespace Imagine.Activities.WordMaze
{
    internal class Maze
    {
        private const KeyCode Up = KeyCode.UpArrow;
        private const KeyCode Down = KeyCode.DownArrow;
        private const KeyCode Left = KeyCode.LeftArrow;
        private const KeyCode Right = KeyCode.RightArrow;
        private const int KeyboardMovespeedModifier = 5;

        private const float EaseTime = 5f;

        /// <summary>
        /// Gates keyed by the word on them; keys must be unique because Add throws on a duplicate,
        /// and ConfigureMaze looks the same keys up by name.
        /// </summary>
        private readonly Dictionary<string, Gate> _gateWords = new Dictionary<string, Gate>();

        private int _setIndex;
        private int _questionIndex;
        private int _incorrectCount;
        private int _mazeTimeAllotment;

        private TimeSpan _mazeTimeRemaining;

        private Critter _critter;

        private IGraphic _background;
        private IGraphic _finish;
        private IGraphic _mazeGates;
        private IGraphic _start;
        private IGraphic _mazeWalls;
        private IGraphic _mazeWallsAlpha;

        private DateTime _previousFrame;

        private IText _mazeTimer;

        private IAudio _whooshSfx;

        private readonly IAccelerometerController _accelerometer;
        private readonly Activity _activity;
        private readonly IKeyboard _keyboard;

        public Maze(Activity activity, IAccelerometerController accelerometer, IKeyboard keyboard, List<string> correctWords, List<string> incorrectWords)
        {
            _activity = activity;
            _accelerometer = accelerometer;
            _keyboard = keyboard;
            
            // Loading must come before configuring, because ConfigureMedia positions objects that
            // LoadMedia creates.
            LoadMedia();
            ConfigureMedia();
        }

        /// <summary>
        /// Everything placed through here starts hidden and only appears once ShowMaze sets it
        /// visible.
        /// </summary>
        private void SetLocation(ISprite sprite, double x, double y)
        {
            sprite.Location = new Point(x, y);
            Hide(sprite);
        }

        private IGraphic InitializeGraphic(string name)
        {
            return _activity.InitializeGraphic(name);
        }

        private IText InitializeText(string name)
        {
            return _activity.InitializeText(name);
        }

        private IAudio InitializeAudio(string name, AudioType type)
        {
            return _activity.InitializeAudio(name, type);
        }

        private void LoadMedia()
        {
            _background = InitializeGraphic("background");
            _mazeGates = InitializeGraphic("maze_gates");
            _mazeWalls = InitializeGraphic("maze_walls");
            // Only this copy of the walls is requested with readable pixels; it is the image
            // WallCollider samples, and ShowMaze never makes it visible.
            _mazeWallsAlpha = _activity.InitializeGraphic("maze_walls_alpha", readablePixels: true);
            _start = InitializeGraphic("start");
            _finish = InitializeGraphic("finish");
            _mazeTimer = InitializeText("00:00:00");
            _whooshSfx = InitializeAudio("whoosh_sfx", AudioType.Sfx);

            // Gates must exist before the critter is built, since GateCollider receives a ToArray
            // snapshot of the dictionary values; gates added later would never be tested.
            InitializeTargetGates();
            InitializeDistractorGates();
            
            _critter = new Critter(_activity.Factory.RectangleFactory, InitializeGraphic("critter"), new WallCollider(_mazeWallsAlpha), new GateCollider(_gateWords.Values.ToArray()), new FinishCollider(_finish));
        }

        private void ConfigureMedia()
        {
            SetLocation(_mazeWalls, 0, 0);
            // The collision image sits at the same origin as the visible walls, so the two line
            // up.
            SetLocation(_mazeWallsAlpha, 0, 0);
            SetLocation(_mazeGates, 145, 83);
            SetLocation(_start, 22, 359);
            SetLocation(_finish, 705, 213);
            SetLocation(_mazeTimer, 348, 20);
        }

        public void ConfigureMaze()
        {
            _previousFrame = DateTime.Now;

            _mazeTimeAllotment = 20;
            _mazeTimeRemaining = new TimeSpan(0, 0, _mazeTimeAllotment);

            _critter.Sprite.RegPoint = new Point(_critter.Width / 2, _critter.Height / 2);
            // With the registration point at the center, a 40x40 critter gets location (50,389);
            // the int casts drop fractional halves, so a 41-wide sprite still adds 20.
            _critter.Sprite.Location = new Point(30 + (int) _critter.RegPoint.X, 369 + (int) _critter.RegPoint.Y);

            // Captured by the key handler and updated on each event, so deltaSeconds is the gap
            // since the previous key event, or since this call for the first one.
            DateTime lastTime = DateTime.Now;

            _keyboard.InputChanged += delegate(object sender, InputArgs inputArgs)
            {
                Point desiredLocation;

                DateTime thisTime = lastTime;
                lastTime = DateTime.Now;

                double deltaSeconds = (lastTime - thisTime).TotalSeconds;

                // Every arrow target is only 5 units away, so the clamp in Critter caps each
                // event's step at 5 whenever 300 × deltaSeconds exceeds it; for example, 0.05 s
                // would allow 15. Any other key stops the sprite's movement.
                if (inputArgs.LastInput == KeyCode.UpArrow)
                {
                    desiredLocation = _critter.Sprite.Location.AddY(-5);
                    _critter.Update(deltaSeconds, desiredLocation);
                }
                else if (inputArgs.LastInput == KeyCode.DownArrow)
                {
                    desiredLocation = _critter.Sprite.Location.AddY(5);
                    _critter.Update(deltaSeconds, desiredLocation);
                }
                else if (inputArgs.LastInput == KeyCode.LeftArrow)
                {
                    desiredLocation = _critter.Sprite.Location.AddX(-5);
                    _critter.Update(deltaSeconds, desiredLocation);
                }
                else if (inputArgs.LastInput == KeyCode.RightArrow)
                {
                    desiredLocation = _critter.Sprite.Location.AddX(5);
                    _critter.Update(deltaSeconds, desiredLocation);
                }
                else
                {
                    _critter.Sprite.StopMovement();
                }
            };

            _keyboard.PrepareForKeyboardInput(KeyboardType.Normal, "");
            UserInput.Enable();

            // Only correct gates react, and a collision with a distractor does nothing here; Open
            // itself ignores repeat calls once the gate is open.
            _critter.GateCollision += delegate(object sender, GateCollisionEventArgs args)
            {
                if (args.Gate.IsCorrect)
                {
                    args.Gate.Open();
                    _activity.AudioManager.PlaySfx(_whooshSfx, 0.5f);
                }
            };

            // Reaching the finish tears the whole maze down through ResetMaze.
            _critter.FinishCollision += delegate
            {
                ResetMaze();
            };

            _critter.Enable();

            // Each key must match one added during loading, or the indexer throws
            // KeyNotFoundException; Setup also hides the gate sprite and its text, so ShowMaze
            // must come after this to display them.
            _gateWords["dad1"].Setup(new Point(158, 402));
            _gateWords["dad2"].Setup(new Point(497, 134));
            _gateWords["dad3"].Setup(new Point(340, 370));
            _gateWords["dad4"].Setup(new Point(607, 103));

            _gateWords["distractor1"].Setup(new Point(161, 63));
            _gateWords["distractor2"].Setup(new Point(268, 165));
            _gateWords["distractor3"].Setup(new Point(631, 414));
            _gateWords["distractor4"].Setup(new Point(429, 464));
            _gateWords["distractor5"].Setup(new Point(295, 557));
            _gateWords["distractor6"].Setup(new Point(473, 235));
        }

        private void InitializeDistractorGates()
        {
            InitializeGate("distractor1", "gate_vertical", false);
            InitializeGate("distractor2", "gate_horizontal", false);
            InitializeGate("distractor3", "gate_vertical", false);
            InitializeGate("distractor4", "gate_vertical", false);
            InitializeGate("distractor5", "gate_vertical", false);
            InitializeGate("distractor6", "gate_horizontal", false);
        }

        private void InitializeTargetGates()
        {
            InitializeGate("dad1", "gate_vertical", true);
            InitializeGate("dad2", "gate_vertical", true);
            InitializeGate("dad3", "gate_horizontal", true);
            InitializeGate("dad4", "gate_horizontal", true);
        }

        /// <summary>
        /// The word serves as the dictionary key and as the text created under the gate sprite,
        /// along with a rectangle sprite under it that the gate keeps.
        /// </summary>
        private void InitializeGate(string word, string mediaName, bool correct)
        {
            IGraphic gateSprite = _activity.InitializeGraphic(mediaName);
            _gateWords.Add(word, new Gate(gateSprite, _activity.InitializeText(word, gateSprite), _activity.InitializeRectangleSprite(gateSprite), correct));
        }
        
        /// <summary>
        /// With showGates false, the gate sprites and words keep the visibility they already had,
        /// which Setup leaves hidden.
        /// </summary>
        public void ShowMaze(bool showGates = true)
        {
            Show(_background);
            Show(_mazeWalls);
            Show(_mazeGates);
            Show(_mazeTimer);
            Show(_start);
            Show(_finish);
            Show(_critter.Sprite);

            if (showGates)
            {
                foreach (Gate gate in _gateWords.Values)
                {
                    Show(gate.Sprite);
                    Show(gate.IText);
                }
            }
        }

        /// <summary>
        /// Disposes the critter, every graphic and gate, then empties the gate map and disables
        /// input; afterwards ConfigureMaze would fail because its gate lookups find no keys.
        /// </summary>
        public void ResetMaze()
        {
            _critter.Dispose();
            _background.Dispose();
            _mazeGates.Dispose();
            _mazeWalls.Dispose();
            _mazeTimer.Dispose();
            _mazeWallsAlpha.Dispose();
            _start.Dispose();
            _finish.Dispose();

            foreach (Gate gate in _gateWords.Values)
            {
                gate.Dispose();
            }
            _gateWords.Clear();

            UserInput.Disable();
        }
        
        private bool AccelerometerActive()
        {
            return (_accelerometer.AccelerometerInputX != 0 || _accelerometer.AccelerometerInputY != 0 || _accelerometer.AccelerometerInputZ != 0);
        }
        
        private void Show(ISprite sprite)
        {
            sprite.Visible = true;
        }

        private void Hide(ISprite sprite)
        {
            sprite.Visible = false;
        }
    }

    /// <summary>
    /// Answers whether the given point lands on a wall by reading one pixel of the wall image it
    /// holds.
    /// </summary>
    public class WallCollider
    {
        private readonly IGraphic _walls;

        public WallCollider(IGraphic walls)
        {
            _walls = walls;
        }

        public bool IsColliding(Point point)
        {
            return IsPixelAWall(_walls.GetPixel(point));
        }

        private bool IsPixelAWall(Color color)
        {
            // A pixel counts as wall only when red, green and blue are all above zero, with alpha
            // ignored: (255,255,255) blocks, while black or (255,0,0) is open.
            return (color.R > 0 && color.G > 0 && color.B > 0);
        }
    }
}
