/*
 * Declares the engine-side controller of a sprite: name, local position and scale, visibility,
 * center and rotation, rotation about a point (stacking by default), horizontal flip, child
 * controllers, layer and disposal. Fades, moves and resizes are started from object-array
 * parameter lists. FadeCompleted, FadeUpdated, MoveCompleted and ResizeCompleted events sit
 * alongside them. Tweens can be stopped, paused, resumed or tested by type or by name, optionally
 * including children.
 */
using Imagine.Interface.Framework;
using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface ISpriteController
    {
        event EventHandler<EventArgs> MoveCompleted;
        event EventHandler<EventArgs> FadeCompleted;
        event EventHandler<EventArgs> FadeUpdated;
        event EventHandler<EventArgs> ResizeCompleted;
        ILogger Logger { get; }
        string Name { get; set; }
        float Rotation { get; }
        Vector3 LocalPosition { get; set; }
        Vector3 LocalScale { get; set; }
        bool Visible { get; set; }
        Vector3 Center { get; }
        bool IsInitialized { get; }
        void RotateAround(Vector3 center, float angle, bool stackRotation = true);
        void RotateAround(Vector3 center, Vector3 up, float angle, bool stackRotation = true);
        void FlipHorizontally();
        void AddChild(ISpriteController child);
        void RemoveChild(ISpriteController child);
        void Dispose();
        void StopTweenByName(string name);
        void StopTweenByName(string name, bool includeChildren);
        void StopTween(object gameObject, string tweenType, bool includeChildren);
        void StopTween(bool includeChildren);
        void StopTween(string tweenType);
        void StopTween(string tweenType, bool includeChildren);
        void PauseTween(string tweenType);
        void ResumeTween(string tweenType);
        void SetLayer(int layer);
        bool IsTweening(string tweenType);
        /// <summary>
        /// Parameters travel as an untyped object array, so the compiler cannot check their count,
        /// order or types.
        /// </summary>
        void FadeTo(object[] parameters);
        void MoveTo(object[] parameters);
        void ResizeTo(object[] parameters);
    }
}
