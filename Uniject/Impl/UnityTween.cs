/*
 * Adapts the ITweener interface to the iTween library for Unity. Each call that names a target
 * unwraps its GameObjectImpl as a Unity GameObject and forwards to the matching iTween method.
 * When the wrapper holds no GameObject the call does nothing, and Count returns 0. MoveTo, FadeTo
 * and ResizeTo all end in a single iTween.ValueTo call, after adding a completion callback that
 * iTween sends as a message to the target's own object. Hash builds the argument table those
 * methods expect.
 */
using System.Collections;
using Imagine.Interface.Primitives;
using Uniject;
using UnityEngine;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class UnityTween : ITweener
    {
        public UnityTween()
        {
        }

        /// <summary>
        /// Counts the target's tweens, filtered by type. It returns 0 without asking iTween when
        /// the target wraps no Unity GameObject.
        /// </summary>
        public int Count(GameObjectBase target, string type)
        {
            var go = target.GameObjectImpl as GameObject;

            return go != null
                ? iTween.Count(go, type)
                : 0;
        }

        /// <summary>
        /// Stops every running tween in the scene, not only those on one object.
        /// </summary>
        public void Stop()
        {
            iTween.Stop();
        }

        public void Stop(GameObjectBase target)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Stop(go);
            }
        }

        public void Stop(GameObjectBase target, string type)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Stop(go, type);
            }
        }

        public void Stop(GameObjectBase target, string type, bool includechildren)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Stop(go, type, includechildren);
            }
        }

        public void Stop(GameObjectBase target, bool includechildren)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Stop(go, includechildren);
            }
        }

        public void StopByName(string name)
        {
            iTween.StopByName(name);
        }

        public void StopByName(GameObjectBase target, string name)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.StopByName(go, name);
            }
        }

        public void StopByName(GameObjectBase target, string name, bool includeChildren)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.StopByName(go, name, includeChildren);
            }
        }

        public void Pause(GameObjectBase target, string type)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Pause(go, type);
            }
        }

        public void Resume(GameObjectBase target, string type)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.Resume(go, type);
            }
        }

        /// <summary>
        /// Only a tween whose name entry is exactly "movey" gets the OnMoveCompleted callback; any
        /// other name runs as a plain value tween. Hashtable.Add throws if args already holds an
        /// onComplete or onCompleteTarget key, so callers must leave those keys out.
        /// </summary>
        public void MoveTo(GameObjectBase target, Hashtable args)
        {
            if (args.ContainsKey("name") && args["name"].ToString() == "movey")
            {
                args.Add("onComplete", "OnMoveCompleted");
                args.Add("onCompleteTarget", target.GameObjectImpl);
            }

            ValueTo(target, args);
        }

        /// <summary>
        /// Unlike MoveTo, this always wires OnFadeCompleted back to the target. The rule against
        /// passing onComplete keys in args therefore applies to every call.
        /// </summary>
        public void FadeTo(GameObjectBase target, Hashtable args)
        {
            args.Add("onComplete", "OnFadeCompleted");
            args.Add("onCompleteTarget", target.GameObjectImpl);

            ValueTo(target, args);
        }

        public void ResizeTo(GameObjectBase target, Hashtable args)
        {
            args.Add("onComplete", "OnResizeCompleted");
            args.Add("onCompleteTarget", target.GameObjectImpl);

            ValueTo(target, args);
        }

        /// <summary>
        /// This is the single path to iTween.ValueTo. A target whose GameObjectImpl is not a Unity
        /// GameObject is skipped, so the completion callbacks added above never fire for it.
        /// </summary>
        private void ValueTo(GameObjectBase target, Hashtable args)
        {
            var go = target.GameObjectImpl as GameObject;

            if (go != null)
            {
                iTween.ValueTo(go, args);
            }
        }

        /// <summary>
        /// Passes the alternating key/value list straight to iTween.Hash; for example, Hash("name",
        /// "movey", "time", 1f) yields a table with two entries.
        /// </summary>
        public Hashtable Hash(params object[] args)
        {
            return iTween.Hash(args);
        }
    }
}
