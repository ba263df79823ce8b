/*
 * Wraps a scene object behind the sprite-controller interface. The constructor subscribes to the
 * object's move, fade and resize events and re-raises them with the controller as sender. Dispose
 * removes those subscriptions, clears the controller's own handlers and destroys the object unless
 * it is already destroyed. Name, position, scale and visibility are forwarded to the object's
 * transform and renderer, and tween start, stop, pause and query calls go to the injected tweener
 * with the object as target. Rotation is tracked locally so positions can be read and written as
 * if the sprite were unrotated, and subclasses supply the actual width and height.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using System;

namespace Uniject.ActivityFramework
{
    public abstract class UnitySpriteController : ISpriteController
    {
        /// <summary>
        /// Visible and Dispose check this for null, but the other members use it directly, so it
        /// must be set before they run.
        /// </summary>
        public GameObjectBase GameObject;
        private readonly ITweener _tween;
        /// <summary>
        /// Accumulated rotation angle, reduced modulo 360 when rotations stack; zero means
        /// unrotated and makes LocalPosition use the transform directly.
        /// </summary>
        private float _rotation;
        /// <summary>
        /// Position the sprite would have without rotation; captured here and before the first
        /// rotation from zero, and overwritten by every LocalPosition set.
        /// </summary>
        private Vector3 _nonRotatedLocalPosition;

        protected UnitySpriteController(GameObjectBase gameObject,
                                        ITweener tween,
                                        ILogger logger)
        {
            Logger = logger;
            _tween = tween;
            GameObject = gameObject;
            // The handlers forward each event with this controller as sender; Dispose removes
            // these same subscriptions.
            GameObject.MoveCompleted += OnMoveCompleted;
            GameObject.FadeCompleted += OnFadeCompleted;
            GameObject.FadeUpdated += OnFadeUpdated;
            GameObject.ResizeCompleted += OnResizeCompleted;
            _nonRotatedLocalPosition = GameObject.Transform.LocalPosition;
        }

        /// <summary>
        /// Creates a new object through the factory and hands it to the main constructor.
        /// </summary>
        protected UnitySpriteController(IGameObjectFactory gameObjectFactory,
                                        ITweener tween,
                                        ILogger logger)
            : this(gameObjectFactory.Create(), tween, logger)
        {
        }

        public event EventHandler<EventArgs> MoveCompleted;
        public event EventHandler<EventArgs> FadeCompleted;
        public event EventHandler<EventArgs> FadeUpdated;
        public event EventHandler<EventArgs> ResizeCompleted;

        public ILogger Logger { get; private set; }

        public string Name
        {
            get { return GameObject.Name; }
            set
            {
                GameObject.Name = value;
            }
        }

        public float Rotation
        {
            // Reports the accumulated angle with its sign inverted, so after RotateAround(c, 30)
            // from zero this returns -30.
            get { return _rotation * -1; }
        }

        public virtual Vector3 LocalPosition
        {
            // While rotated, the transform holds the rotated position, so the stored unrotated
            // position is returned instead.
            get { return _rotation == 0 ? GameObject.Transform.LocalPosition : _nonRotatedLocalPosition; }

            set
            {
                if (_rotation == 0)
                {
                    GameObject.Transform.LocalPosition = value;
                }
                else
                {
                    // Only the change between the old and new unrotated position is applied to the
                    // rotated transform, keeping the rotation offset: unrotated (10,0,0),
                    // transform (8,3,0) and value (12,0,0) give delta (-2,0,0) and transform
                    // (10,3,0).
                    var delta = new Vector3(_nonRotatedLocalPosition.x - value.x,
                                            _nonRotatedLocalPosition.y - value.y,
                                            _nonRotatedLocalPosition.z - value.z);
                    GameObject.Transform.LocalPosition = new Vector3(GameObject.Transform.LocalPosition.x - delta.x,
                                                                     GameObject.Transform.LocalPosition.y - delta.y,
                                                                     GameObject.Transform.LocalPosition.z - delta.z);
                }

                // Stored in both branches so later rotated reads and delta moves start from this
                // value.
                _nonRotatedLocalPosition = value;
            }
        }

        public Vector3 LocalScale
        {
            get { return GameObject.Transform.LocalScale; }
            set { GameObject.Transform.LocalScale = value; }
        }

        public virtual bool Visible
        {
            get
            {
                // Reports false instead of throwing when the object or its renderer is missing;
                // the setter ignores the value in the same cases.
                return GameObject != null && GameObject.Renderer != null && GameObject.Renderer.Enabled;
            }
            set
            {
                if (GameObject != null && GameObject.Renderer != null)
                {
                    GameObject.Renderer.Enabled = value;
                }
            }
        }

        public virtual Vector3 Center
        {
            get { return GameObject.Renderer.Bounds.center; }
        }

        public bool IsInitialized
        {
            get { return GameObject.Renderer.IsInitialized; }
        }

        public void RotateAround(Vector3 center, float angle, bool stackRotation = true)
        {
            RotateAround(center, Vector3.forward, angle, stackRotation);
        }

        public void RotateAround(Vector3 center, Vector3 up, float angle, bool stackRotation = true)
        {
            // The unrotated position is captured only when leaving zero rotation, so later stacked
            // rotations keep the original reference point.
            if (_rotation == 0)
            {
                _nonRotatedLocalPosition = GameObject.Transform.LocalPosition;
            }
            // Without stacking, the earlier rotation is undone by resetting the rotation to
            // identity and restoring the unrotated position, and the new angle replaces the stored
            // one.
            if (_rotation != 0 && !stackRotation)
            {
                GameObject.Transform.Rotation = Quaternion.identity;
                GameObject.Transform.LocalPosition = _nonRotatedLocalPosition;
                _rotation = angle;
            }
            else
            {
                // C# % keeps the sign, so 350 + 20 gives 10 and -350 - 20 gives -10; a total that
                // reaches 0 makes the sprite count as unrotated again.
                _rotation = (_rotation + angle) % 360;
            }
            // The rotation is applied around center on the given axis in both branches; the
            // shorter overload passes Vector3.forward.
            GameObject.Transform.RotateAround(center, up, angle);
        }

        public virtual void FlipHorizontally()
        {
            GameObject.GetUtilities().FlipMeshHorizontally();
        }

        /// <summary>
        /// The child must be a UnitySpriteController, since the cast throws otherwise; parenting is
        /// done on the transforms.
        /// </summary>
        public void AddChild(ISpriteController child)
        {
            ((UnitySpriteController) child).GameObject.Transform.Parent = GameObject.Transform;
        }

        /// <summary>
        /// Clears the child's parent without checking that it was this sprite.
        /// </summary>
        public void RemoveChild(ISpriteController child)
        {
            ((UnitySpriteController) child).GameObject.Transform.Parent = null;
        }

        /// <summary>
        /// A second call repeats the unsubscription and the Destroyed check, because GameObject is
        /// not cleared.
        /// </summary>
        public virtual void Dispose()
        {
            if (GameObject == null)
            {
                return;
            }

            GameObject.MoveCompleted -= OnMoveCompleted;
            GameObject.FadeCompleted -= OnFadeCompleted;
            GameObject.FadeUpdated -= OnFadeUpdated;
            GameObject.ResizeCompleted -= OnResizeCompleted;
            MoveCompleted = FadeCompleted = FadeUpdated = ResizeCompleted = null;

            if (!GameObject.Destroyed)
            {
                GameObject.Destroy();
            }
        }

        /// <summary>
        /// Re-raises with this controller as sender and the original arguments, doing nothing when
        /// nobody subscribed; the fade and resize handlers below follow the same pattern.
        /// </summary>
        private void OnMoveCompleted(object sender, EventArgs eventArgs)
        {
            if (MoveCompleted != null)
            {
                MoveCompleted(this, eventArgs);
            }
        }

        private void OnFadeCompleted(object sender, EventArgs eventArgs)
        {
            if (FadeCompleted != null)
            {
                FadeCompleted(this, eventArgs);
            }
        }

        private void OnFadeUpdated(object sender, EventArgs eventArgs)
        {
            if (FadeUpdated != null)
            {
                FadeUpdated(this, eventArgs);
            }
        }

        private void OnResizeCompleted(object sender, EventArgs eventArgs)
        {
            if (ResizeCompleted != null)
            {
                ResizeCompleted(this, eventArgs);
            }
        }

        public void StopTweenByName(string name)
        {
            _tween.StopByName(GameObject, name);
        }

        public void StopTweenByName(string name, bool includeChildren)
        {
            _tween.StopByName(GameObject, name, includeChildren);
        }

        public void StopTween(object gameObject, string tweenType, bool includeChildren)
        {
            _tween.Stop(GameObject, tweenType, includeChildren);
        }

        public void StopTween(string tweenType)
        {
            _tween.Stop(GameObject, tweenType);
        }

        public void StopTween(string tweenType, bool includeChildren)
        {
            _tween.Stop(GameObject, tweenType, includeChildren);
        }

        public void StopTween(bool includeChildren)
        {
            _tween.Stop(GameObject, includeChildren);
        }

        public void PauseTween(string tweenType)
        {
            _tween.Pause(GameObject, tweenType);
        }

        public void ResumeTween(string tweenType)
        {
            _tween.Resume(GameObject, tweenType);
        }

        public void SetLayer(int layer)
        {
            GameObject.Layer = layer;
        }


        public bool IsTweening(string tweenType)
        {
            // True when the tweener counts any tween of this type on the object.
            return _tween.Count(GameObject, tweenType) != 0;
        }

        public void FadeTo(object[] parameters)
        {
            // The parameter array is turned into a hash by the tweener before the tween starts;
            // MoveTo and ResizeTo do the same.
            _tween.FadeTo(GameObject, _tween.Hash(parameters));
        }

        public void MoveTo(object[] parameters)
        {
            _tween.MoveTo(GameObject, _tween.Hash(parameters));
        }

        public void ResizeTo(object[] parameters)
        {
            _tween.ResizeTo(GameObject, _tween.Hash(parameters));
        }
        
        /// <summary>
        /// Subclasses report their size here; the rectangle controller returns the values stored by
        /// Initialize or Resize.
        /// </summary>
        public abstract float ActualWidth { get; }
        public abstract float ActualHeight { get; }
    }
}
