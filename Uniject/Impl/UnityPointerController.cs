/*
 * Moves a pointer sprite along a sequence of paths and can leave a fading trail behind it. The
 * constructor creates a separate object named "Path" and takes its path component.
 * InitializePathSequence re-parents the sprite under that object once and then sets the sequence,
 * after which Start, Stop, Pause and Resume drive the path. InitializeTrail, if called, attaches a
 * trail and hooks path start and end to begin and stop trailing and to show and hide the sprite.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using QuaviTix;
using Uniject.ActivityFramework;

namespace Uniject.Impl
{
    public class UnityPointerController : UnityImageController, IPointerController
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        /// <summary>
        /// Stays null until InitializeTrail runs; the path handlers check it before use.
        /// </summary>
        private ITrailRenderer _trailRenderer;
        private readonly IPath _path;
        private readonly GameObjectBase _pathGo;
        /// <summary>
        /// Guards the one-time re-parenting so later sequences reuse the same hierarchy.
        /// </summary>
        private bool _parented;

        public UnityPointerController(IGameObjectFactory gameObjectFactory,
                                      ITweener tween,
                                      ILogger logger)
            : base(gameObjectFactory, tween, logger)
        {
            _gameObjectFactory = gameObjectFactory;

            _pathGo = _gameObjectFactory.Create();
            _pathGo.Name = "Path";
            _path = _pathGo.Component<IPath>();
        }

        public void InitializeTrail(QuaviTix.Color color,
                                    int startWidth,
                                    int endWidth,
                                    float secondsBeforeTrailFadesOut,
                                    bool resetAfterEachPath = true)
        {
            // The trail lives on its own new object, with this sprite's object passed as its
            // target.
            var trailRendererGo = _gameObjectFactory.Create();
            _trailRenderer = trailRendererGo.GetUtilities()
                                            .AttachTrail(color,
                                                         startWidth,
                                                         endWidth,
                                                         secondsBeforeTrailFadesOut,
                                                         GameObject);
            _path.ResetAfterEachPath = resetAfterEachPath;
            // The sprite is shown only while a path runs: enabled on PathStarted and disabled on
            // PathEnded.
            _path.PathStarted += (sender, args) =>
            {
                if (_trailRenderer != null)
                {
                    _trailRenderer.StartTrailing();
                }
                GameObject.Renderer.Enabled = true;
            };
            _path.PathEnded += (sender, args) =>
            {
                if (_trailRenderer != null)
                {
                    _trailRenderer.StopTrailing();
                }
                GameObject.Renderer.Enabled = false;
            };
        }

        public void InitializePathSequence(params PathInfo[] pathsInfo)
        {
            if (!_parented)
            {
                // The path object takes the sprite's current parent at local origin, and the
                // sprite becomes its child.
                _pathGo.Transform.Parent = GameObject.Transform.Parent;
                _pathGo.Transform.LocalPosition = new UnityEngine.Vector3();

                GameObject.Transform.Parent = _pathGo.Transform;
                // Offsets the sprite by half its renderer bounds at z = -1; for example, bounds of
                // 40 by 20 give local position (20, 10, -1).
                GameObject.Transform.LocalPosition = new UnityEngine.Vector3(GameObject.Renderer.Bounds.size.x / 2,
                                                                             GameObject.Renderer.Bounds.size.y / 2,
                                                                             -1);

                _parented = true;
            }

            // Runs on every call and replaces the sequence on the already parented path.
            _path.SetPathInfoSequence(pathsInfo);
        }

        public void Start()
        {
            _path.Start();
        }

        public void Stop()
        {
            _path.Stop();
        }

        public void Pause()
        {
            _path.Pause();
        }

        public void Resume()
        {
            _path.Resume();
        }

        public bool IsPlaying
        {
            get { return _path.IsPlaying; }
        }

        public bool IsPaused
        {
            get { return _path.IsPaused; }
        }

        public float GetDistanceToClosestPoint(Point currentPosition)
        {
            // Converts the point to a Vector3 and asks the path for its distance to the closest
            // point on it.
            return _path.GetDistanceToClosestPoint(currentPosition.ToVector3());
        }
    }
}
