/*
 * Moves a Unity game object along a sequence of paths, one step per Update, and turns it to face
 * its direction of travel. SetPathInfoSequence builds a path for each PathInfo, queues them, keeps
 * them all in a list for distance queries, then loads the first; Start must come after it. Update
 * runs a state machine: Initialize and Starting take one frame each, Starting raises PathStarted,
 * and Playing advances the object. The path's own end event switches to CheckNextSequence, which
 * replays the path, waits out its delay, or loads the next one.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.DirectionalPath;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Uniject.Impl
{
    public class UnityPath : ComponentBase, IPath
    {
        private enum PathState
        {
            Initialize,
            Starting,
            Playing,
            Paused,
            Stopped,
            CheckNextSequence
        }

        private readonly GameObject _gameObject;
        /// <summary>
        /// Begins Stopped; IsPlaying is true in every other state, including Paused and
        /// CheckNextSequence.
        /// </summary>
        private PathState _pathState = PathState.Stopped;
        /// <summary>
        /// Total runs of the current path; 0 means it replays indefinitely.
        /// </summary>
        private int _repeat;
        private decimal _pathsFollowed;
        private readonly Queue<Tuple<PathInfo, PathBase>> _pathInfoSequence = new Queue<Tuple<PathInfo, PathBase>>();
        private readonly List<PathBase> _pathBaseSequence = new List<PathBase>();
        private PathBase _currentPath;
        /// <summary>
        /// Seconds left before the next queued path loads, counted down only after the repeats are
        /// done.
        /// </summary>
        private float _waitPeriod;

        public event EventHandler PathStarted;
        public event EventHandler PathEnded;

        public UnityPath(GameObjectBase parent, GameObject gameObject) : base(parent)
        {
            _gameObject = gameObject;
        }

        public bool IsPlaying
        {
            get { return _pathState != PathState.Stopped; }
        }

        public bool IsPaused
        {
            get { return _pathState == PathState.Paused; }
        }
        public bool ResetAfterEachPath { get; set; }

        public void SetPathInfoSequence(PathInfo[] pathsInfo)
        {
            // Earlier paths are dropped from both the queue and the distance list.
            _pathBaseSequence.Clear();
            _pathInfoSequence.Clear();
            foreach (var pathInfo in pathsInfo)
            {
                var pathBase = CreatePathFromPathInfo(pathInfo);
                _pathInfoSequence.Enqueue(new Tuple<PathInfo, PathBase>(pathInfo, pathBase));
                _pathBaseSequence.Add(pathBase);
            }
            // Loads the first item at once; an empty array makes Dequeue throw
            // InvalidOperationException.
            PrepareNextItemInQueue();
        }

        private void PrepareNextItemInQueue()
        {
            var item = _pathInfoSequence.Dequeue();
            SetPathInfo(item.Item1, item.Item2);
        }

        private void SetPathInfo(PathInfo pathInfo, PathBase pathBase)
        {
            _repeat = pathInfo.Repeat;
            _pathsFollowed = 0;
            _waitPeriod = pathInfo.DelayNextSequenceSeconds;
            _currentPath = pathBase;
            // The last path in the sequence ends through OnPathEnded, which can raise PathEnded;
            // earlier paths only switch state so Update can move on.
            if (_pathInfoSequence.Count == 0)
            {
                _currentPath.PathEnded += (sender, args) => OnPathEnded();
            }
            else
            {
                _currentPath.PathEnded += (sender, args) => _pathState = PathState.CheckNextSequence;
            }
            // Places the object at the path start and faces it toward the first step.
            _gameObject.transform.position = _currentPath.StartVector;
            RotateArrowToMatchDirection(_currentPath.StartVector, _currentPath.GetNextPosition(_currentPath.StartVector));
        }

        private PathBase CreatePathFromPathInfo(PathInfo pathInfo)
        {
            PathBase pathBase = null;
            var start = pathInfo.StartPoint.ToVector3();
            var end = pathInfo.EndPoint.ToVector3();
            var mid1 = pathInfo.MidPoint1.ToVector3();
            var mid2 = pathInfo.MidPoint2.ToVector3();
            var pos = _gameObject.transform.position;
            // All points take the object's current z, so movement stays in its plane.
            start.z = end.z = mid1.z = mid2.z = pos.z;
            switch (pathInfo.PathType)
            {
                case PathType.SlopedLine:
                    pathBase = new SlopedLinePath(pathInfo.Speed, start, end);
                    break;
                case PathType.VerticalLine:
                    pathBase = new VerticalLinePath(pathInfo.Speed, start, end);
                    break;
                case PathType.HorizontalLine:
                    pathBase = new HorizontalLinePath(pathInfo.Speed, start, end);
                    break;
                case PathType.Circle:
                    // A circle uses only the start point and the first mid point.
                    pathBase = new CirclePath(pathInfo.Speed, start, mid1);
                    break;
                case PathType.Bezier:
                    pathBase = new BezierPath(pathInfo.Speed, start, mid1, mid2, end);
                    break;
            }
            // Null for any path type not listed above.
            return pathBase;
        }

        public void Start()
        {
            // Only requests a start; PathStarted is raised two Updates later.
            _pathState = PathState.Initialize;
        }

        public void Pause()
        {
            _pathState = PathState.Paused;
        }

        public void Resume()
        {
            // Sets Playing from any state, including Stopped.
            _pathState = PathState.Playing;
        }

        public void Stop()
        {
            // Raised before the state changes, so handlers still see IsPlaying as true.
            PathEnded.RaiseEvent(this, new EventArgs());
            _pathState = PathState.Stopped;
        }

        protected override void Update()
        {
            switch (_pathState)
            {
                case PathState.Initialize:
                    _pathState = PathState.Starting;
                    break;
                case PathState.Starting:
                    OnPathStarted();
                    _pathState = PathState.Playing;
                    break;
                case PathState.CheckNextSequence:
                    // With Repeat 3, the first two runs end with _pathsFollowed at 0 and then 1,
                    // both below 2, so the path replays; after the third run 2 < 2 fails and the
                    // wait begins. Repeat 1 gives a single run, and Repeat 0 always replays.
                    if (_repeat == 0 || _pathsFollowed < (_repeat - 1))
                    {
                        _gameObject.transform.position = _currentPath.StartVector;
                        _pathState = PathState.Initialize;
                        _currentPath.Reset();
                        _pathsFollowed++;
                    }
                    else
                    {
                        // The delay counts down in frame time; a delay of 0 moves on in the first
                        // frame that reaches this point.
                        _waitPeriod -= UnityEngine.Time.deltaTime;
                        if (_waitPeriod < 0)
                        {
                            if (_pathInfoSequence.Count > 0)
                            {
                                // Loading the next path puts the object at its start and takes one
                                // step at once before restarting.
                                PrepareNextItemInQueue();
                                MoveAndRotateToNextPositionAlongPath();
                                _pathState = PathState.Initialize;
                            }
                            else if (ResetAfterEachPath)
                            {
                                // After the final path, Stop runs only when ResetAfterEachPath is
                                // set; otherwise the state stays CheckNextSequence and nothing
                                // further happens.
                                Stop();
                            }
                        }
                    }
                    break;
                case PathState.Playing:
                    MoveAndRotateToNextPositionAlongPath();
                    break;
                case PathState.Paused:
                case PathState.Stopped:
                    break;
            }
        }

        private void MoveAndRotateToNextPositionAlongPath()
        {
            Vector3 nextPosition = _currentPath.GetNextPosition(_gameObject.transform.position);
            // No step means no move and no rotation, so the object keeps its last heading while
            // the path reports no movement.
            if (nextPosition == _gameObject.transform.position)
            {
                return;
            }
            RotateArrowToMatchDirection(_gameObject.transform.position, nextPosition);
            _gameObject.transform.position = nextPosition;
        }

        private void OnPathStarted()
        {
            PathStarted.RaiseEvent(this, new EventArgs());
        }

        private void OnPathEnded()
        {
            if (ResetAfterEachPath)
            {
                PathEnded.RaiseEvent(this, new EventArgs());
            }
            _pathState = PathState.CheckNextSequence;
        }

        private void RotateArrowToMatchDirection(UnityEngine.Vector3 current, UnityEngine.Vector3 next)
        {
            // Skips turning when the target is the path's start point, so a step onto the start
            // leaves the heading as it was.
            if (next == _currentPath.StartVector)
            {
                return;
            }
            var xDiff = next.x - current.x;
            var yDiff = next.y - current.y;
            // Heading in degrees around z from the step direction: a step from (0, 0) to (1, 1)
            // gives 45, and to (−1, 0) gives 180.
            var angle = Mathf.Atan2(yDiff, xDiff)*Mathf.Rad2Deg;
            _gameObject.transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        public float GetDistanceToClosestPoint(Vector3 currentPosition)
        {
            // Starts from 50000, which is returned when the sequence is empty or every path is
            // farther; every path in the sequence counts, finished ones included.
            float closestDistance = 50000f;
            foreach (var pathBase in _pathBaseSequence)
            {
                var closestToBase = pathBase.GetDistanceToClosestPoint(currentPosition);
                if (closestToBase < closestDistance)
                {
                    closestDistance = closestToBase;
                }
            }
            return closestDistance;
        }
    }
}
