/*
 * Declares tween control on game objects. MoveTo, FadeTo and ResizeTo take their options as a
 * Hashtable that Hash builds from params values. Count, Stop, Pause and Resume select tweens by
 * target, type or name, and some can include children.
 */
using System.Collections;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface ITweener
    {
        int Count(GameObjectBase target, string type);
        void Stop();
        void Stop(GameObjectBase target);
        void Stop(GameObjectBase target, string type);
        void Stop(GameObjectBase target, string type, bool includechildren);
        void Stop(GameObjectBase target, bool includechildren);
        void StopByName(string name);
        void StopByName(GameObjectBase target, string name);
        void StopByName(GameObjectBase target, string name, bool includeChildren);
        void Pause(GameObjectBase target, string type);
        void Resume(GameObjectBase target, string type);
        void MoveTo(GameObjectBase target, Hashtable args);
        void FadeTo(GameObjectBase target, Hashtable args);
        void ResizeTo(GameObjectBase target, Hashtable args);
        Hashtable Hash(params object[] args);
    }
}
