/*
 * Drives one enemy whose movement depends on its MonsterName. Two types wander on a slowly
 * drifting heading and reverse at the screen bounds, two creep toward the player, and two chase
 * faster while checking a foot strip against the walkability callback. It needs Initialize, then
 * the returned downloads, then FinishInitialization before Reset, Move or collision checks, all of
 * which read the animation set. Move computes a new point from frame time and passes it with a
 * direction name to MoveMonster, which swaps the visible animation or pauses when nothing moved.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.GoForTheGold
{
    public class GFGMonster : IDisposable
    {
        // Fields
        private readonly double[] _monsterMoveAngle = new double[2];
        private readonly float _speed;
        private readonly IMediaSet _mediaSet;
        private readonly IAnimationFactory _animationFactory;
        private readonly IRandomFactory _randomFactory;
        private readonly ITime _time;
        /// <summary>
        /// Caller-supplied test of whether a rect lies on walkable ground; it is always passed a
        /// strip from GetBottomCollisionArea.
        /// </summary>
        private readonly Func<Rect, bool> _isRectAWalkableArea; 
        private readonly Dictionary<string, IAnimation> _animationSet;
        private readonly MonsterName _type;
        private IAnimation _currentAnimation;
        private Point _location;

        // Constructor
        public GFGMonster(MonsterName type, float speed, IMediaSet mediaSet, IAnimationFactory animationFactory, IRandomFactory randomFactory, ITime time, Func<Rect, bool> isRectAWalkableArea)
        {
            _speed = speed;
            _mediaSet = mediaSet;
            _animationFactory = animationFactory;
            _randomFactory = randomFactory;
            _time = time;
            _isRectAWalkableArea = isRectAWalkableArea;
            _type = type;
            _animationSet = new Dictionary<string, IAnimation>();
        }

        public void Pause()
        {
            foreach (var anim in _animationSet.Values)
            {
                if (!anim.IsPaused)
                    anim.Pause();
            }
        }

        public void Dispose()
        {
            foreach (var anim in _animationSet.Values)
                anim.Dispose();
        }

        /// <summary>
        /// Draws random points from _randomFactory until the foot strip at that point is walkable.
        /// There is no attempt limit, so it returns only once a spot is accepted. It needs
        /// Initialize first, because the strip reads the front animation.
        /// </summary>
        public void Reset()
        {
            Pause();
            Point newCoord;
            do
            {
                newCoord = new Point(_randomFactory.Next(350, 600), _randomFactory.Next(50, 450));
            } while (!_isRectAWalkableArea(GetBottomCollisionArea(newCoord)));
            Location = newCoord;
        }

        /// <summary>
        /// Setting it moves every animation in the set, visible or not.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set
            {
                _location = value;
                foreach (var anim in _animationSet)
                    anim.Value.Location = value;
            }
        }

        public void Hide()
        {
            foreach (var anim in _animationSet.Values)
            {
                if (anim.Visible)
                    anim.Visible = false;
            }
        }

        public bool CollidingWith(Rect charRect)
        {
            var myRect = _currentAnimation.ScreenRect;
            myRect = myRect.ScaleAboutCenter(.6); //Accounts for whitespace around character
            return myRect.IntersectsWith(charRect);
        }

        /// <summary>
        /// Position comes from point, and the front rect supplies only size. With a front rect 100
        /// high and 80 wide and point (400, 200), the strip is (410, 275, 65, 8), near the feet.
        /// </summary>
        public Rect GetBottomCollisionArea(Point point)
        {
            var r = _animationSet["front"].ScreenRect;
            return new Rect(point.X + 10, r.Height + point.Y - 25, r.Width - 15, 8);
        }

        public void Move(Point playerLocation, Point closestGoldLocation)
        {
            // Pixels this frame at full speed; the chasing types use only 10% or 20% of it per
            // axis.
            var adjustedSpeed = _speed * _time.DeltaTime;
            var oldLocation = Location;
            var newLocation = Location;

            //Direction monster is moving
            switch (_type)
            {
                case MonsterName.blueMonster:
                case MonsterName.mummy: //Bounce around the map
                    // Nudges the heading by (n - 5) / 600 radians for the drawn n; for example, n
                    // = 2 turns it by -0.005, so the path curves gradually.
                    _monsterMoveAngle[(int)_type % 2] += (_randomFactory.Next(0, 5) - 5) / 600.0;
                    newLocation.X += adjustedSpeed * Math.Cos(_monsterMoveAngle[(int)_type % 2]);
                    newLocation.Y += adjustedSpeed * Math.Sin(_monsterMoveAngle[(int)_type % 2]);
                    //Monsters bounce off borders
                    if (newLocation.X < 15)
                    {
                        // Each wall clamps the point and adds 3.14 radians, roughly reversing the
                        // heading: a heading of 0 becomes 3.14, where cosine is about -1, so
                        // rightward motion turns leftward.
                        newLocation.X = 15;
                        _monsterMoveAngle[(int) _type%2] += 3.14;
                    }
                    if (newLocation.Y < 15)
                    {
                        newLocation.Y = 15;
                        _monsterMoveAngle[(int) _type%2] += 3.14;
                    }
                    if (newLocation.X > 775)
                    {
                        newLocation.X = 775;
                        _monsterMoveAngle[(int) _type%2] += 3.14;
                    }
                    if (newLocation.Y > 475)
                    {
                        newLocation.Y = 475;
                        _monsterMoveAngle[(int) _type%2] += 3.14;
                    }
                    break;
                case MonsterName.catapillar: //Catapillar moves slow, scanning for player
                case MonsterName.orangeThing:
                    // Steps each axis toward the player independently by 10% of adjustedSpeed,
                    // leaving an axis alone within 1 pixel. This branch does not consult the
                    // walkability callback.
                    if ((newLocation.X > playerLocation.X) && (Math.Abs(newLocation.X - playerLocation.X) > 1))
                        newLocation.X -= adjustedSpeed*.1;
                    else if ((newLocation.X < playerLocation.X) && (Math.Abs(newLocation.X - playerLocation.X) > 1))
                        newLocation.X += adjustedSpeed*.1;
                    if ((newLocation.Y > playerLocation.Y) && (Math.Abs(newLocation.Y - playerLocation.Y) > 1))
                        newLocation.Y -= adjustedSpeed*.1;
                    else if ((newLocation.Y < playerLocation.Y) && (Math.Abs(newLocation.Y - playerLocation.Y) > 1))
                        newLocation.Y += adjustedSpeed*.1;
                    break;
                case MonsterName.greenMonster: //Green moves fast, scanning for player
                case MonsterName.redDevil:
                    if ((newLocation.X > playerLocation.X) && (Math.Abs(newLocation.X - playerLocation.X) > 1))
                        newLocation.X -= adjustedSpeed*.2;
                    else if ((newLocation.X < playerLocation.X) && (Math.Abs(newLocation.X - playerLocation.X) > 1))
                        newLocation.X += adjustedSpeed*.2;
                    if ((newLocation.Y > playerLocation.Y) && (Math.Abs(newLocation.Y - playerLocation.Y) > 1))
                        newLocation.Y -= adjustedSpeed*.2;
                    else if ((newLocation.Y < playerLocation.Y) && (Math.Abs(newLocation.Y - playerLocation.Y) > 1))
                        newLocation.Y += adjustedSpeed*.2;
                    
                    // If the combined step lands off walkable ground, it tries the new X with the
                    // old Y first, then the old X with the new Y, and otherwise stays put, so the
                    // chaser slides along edges.
                    if (!_isRectAWalkableArea(GetBottomCollisionArea(newLocation)))
                    {
                        if (_isRectAWalkableArea(GetBottomCollisionArea(new Point(newLocation.X, oldLocation.Y))))
                        {
                            //if y is valid keep new x
                            newLocation.Y = oldLocation.Y;
                        } 
                        else if (_isRectAWalkableArea(GetBottomCollisionArea(new Point(oldLocation.X, newLocation.Y))))
                        {
                            //if x is valid keep new y  
                            newLocation.X = oldLocation.X;
                        }
                        else
                        {
                            //if both x and y are not valid stay in place
                            newLocation = oldLocation;
                        }
                    }
                    
                    break;
            }

            //Direction right, left, up, down
            var direction = "";
            //Which direction current movement is, used to update animation
            if (oldLocation.X != newLocation.X) //Going left or right
            {
                if (newLocation.X > oldLocation.X)
                    direction = "runRight";
                if (newLocation.X < oldLocation.X)
                    direction = "runLeft";
            }
            else //Going up or down
            {
                if (newLocation.Y < oldLocation.Y)
                    direction = "rearView";
                if (newLocation.Y > oldLocation.Y) 
                    direction = "front";
            }

            // With no direction, oldLocation is passed so that MoveMonster pauses instead of
            // moving.
            if (direction != "")
                MoveMonster(newLocation, direction);
            else
                MoveMonster(oldLocation, direction);
        }

        /// <summary>
        /// Given a name, it shows only that animation, resumes it if paused, and moves the set.
        /// Given an empty name, it pauses every animation; only if none is visible does it move to
        /// desiredLoc and show the front view, so a stationary monster still appears.
        /// </summary>
        private void MoveMonster(Point desiredLoc, string desiredAnimation)
        {
            if (!desiredAnimation.Equals(""))
            {
                Hide();
                _currentAnimation = _animationSet[desiredAnimation];
                _currentAnimation.Visible = true;
                if (_currentAnimation.IsPaused)
                    _currentAnimation.Resume();

                Location = desiredLoc;
                _currentAnimation.Location = desiredLoc;
            }
            else
            {
                var stopped = false;
                foreach (var anim in _animationSet.Values)
                {
                    if (!anim.IsPaused)
                        anim.Pause();

                    if (anim.Visible)
                        stopped = true;
                }

                if (!stopped)
                {
                    Location = desiredLoc;
                    _animationSet["front"].Visible = true;
                }
            }
        }

        /// <summary>
        /// The four direction animations are created on the first call only, named from the type
        /// plus a suffix, with runRight and runLeft loading the same sideways media. Every call
        /// returns download events for all four and makes front current.
        /// </summary>
        public WaitEvent[] Initialize()
        {
            if (_animationSet.Count == 0)
            {
                _animationSet.Add("front", _animationFactory.Create(_mediaSet, _type + "Front"));

                _animationSet.Add("rearView", _animationFactory.Create(_mediaSet, _type + "Rearview"));

                _animationSet.Add("runRight", _animationFactory.Create(_mediaSet, _type + "Sideways"));

                _animationSet.Add("runLeft", _animationFactory.Create(_mediaSet, _type + "Sideways"));
            }

            var waitEvents = new List<WaitEvent>();

            foreach (var animKeyValuePair in _animationSet)
                waitEvents.Add(animKeyValuePair.Value.Download());

            _currentAnimation = _animationSet["front"];
            
            return waitEvents.ToArray();
        }

        /// <summary>
        /// Must follow the downloads. greenMonster flips runRight and every other type flips
        /// runLeft; then all four start looping, hidden, at ZIndex 99.
        /// </summary>
        public void FinishInitialization()
        {
            //Some monsters are drawn incorrectly in Flash, the wrong one needs flipping
            if (_type != MonsterName.greenMonster)
                _animationSet["runLeft"].FlipHorizontally();
            else
                _animationSet["runRight"].FlipHorizontally();

            foreach (var needInit in _animationSet.Values)
            {
                // From init
                needInit.Loop = true;
                needInit.Play();
                needInit.Visible = false;
                needInit.ZIndex = 99;
            }

            // Replaces the front view chosen in Initialize, so until Move picks a direction,
            // CollidingWith uses the rear view's rect.
            _currentAnimation = _animationSet["rearView"];
        }
    }
}
