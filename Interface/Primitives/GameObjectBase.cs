using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Event;
using QuaviTix.Extensions;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A scene object behind an interface, so activity code can be tested without the engine. The
    /// engine wrapper forwards the engine's callbacks (frame update, GUI, quit, pause, tween
    /// completions) to the public On* methods here; components attached to the object
    /// (<see cref="ComponentBase"/>) receive the update, GUI and quit calls and are disposed when
    /// the object is destroyed.
    /// </summary>
    public abstract class GameObjectBase
    {
        private readonly List<ComponentBase> _components = new List<ComponentBase>();

        public event EventHandler MoveCompleted;

        public event EventHandler FadeCompleted;

        /// <summary>
        /// Raised on every step of a fade with <see cref="OpacityFadeEventArgs"/>.
        /// </summary>
        public event EventHandler FadeUpdated;

        public event EventHandler ResizeCompleted;

        /// <summary>
        /// The engine object this wraps.
        /// </summary>
        public abstract object GameObjectImpl { get; }

        public abstract bool Active { get; set; }

        public abstract string Name { get; set; }

        public abstract int Layer { get; set; }

        public abstract string Tag { get; set; }

        public ITransform Transform { get; protected set; }

        /// <summary>
        /// The object's renderer, or null when it has none that is wrapped.
        /// </summary>
        public IRenderer Renderer { get; protected set; }

        /// <summary>
        /// True once <see cref="Destroy"/> has been called.
        /// </summary>
        public bool Destroyed { get; private set; }

        public abstract void DontDestroyOnLoad();

        public abstract GameObjectBase Find(string name);

        public abstract List<GameObjectBase> FindChildren(string nameContains = "");

        /// <summary>
        /// Creates a component of type T on the engine object.
        /// </summary>
        protected abstract T AddComponent<T>() where T : class;

        /// <summary>
        /// The attached component of type T, created if the object has none yet.
        /// </summary>
        public T Component<T>() where T : class
        {
            var existing = _components.OfType<T>().FirstOrDefault();
            return existing ?? AddComponent<T>();
        }

        /// <summary>
        /// True when a component of type T is attached through this wrapper.
        /// </summary>
        public bool HasComponent<T>() where T : class
        {
            return _components.OfType<T>().Any();
        }

        /// <summary>
        /// Marks the object destroyed and disposes its components; the wrapper destroys the engine
        /// object (after <paramref name="time"/> seconds). Later calls do nothing more here.
        /// </summary>
        public virtual void Destroy(float time = 0)
        {
            if (Destroyed)
                return;

            Destroyed = true;
            foreach (var component in _components.ToArray())
            {
                component.Dispose();
            }
            _components.Clear();
        }

        public void Update()
        {
            foreach (var component in _components.ToArray())
            {
                component.DoUpdate();
            }
        }

        public void OnGUI()
        {
            foreach (var component in _components.ToArray())
            {
                component.OnGUI();
            }
        }

        public void OnApplicationQuit()
        {
            foreach (var component in _components.ToArray())
            {
                component.OnApplicationQuit();
            }
        }

        public void OnApplicationPause(bool pause)
        {
            foreach (var component in _components.ToArray())
            {
                component.OnApplicationPause(pause);
            }
        }

        public void OnMoveCompleted()
        {
            MoveCompleted.RaiseEvent(this, EventArgs.Empty);
        }

        public void OnFadeUpdated(float currentOpacity)
        {
            FadeUpdated.RaiseEvent(this, new OpacityFadeEventArgs(currentOpacity));
        }

        public void OnFadeCompleted()
        {
            FadeCompleted.RaiseEvent(this, EventArgs.Empty);
        }

        public void OnResizeCompleted()
        {
            ResizeCompleted.RaiseEvent(this, EventArgs.Empty);
        }

        internal void RegisterComponent(ComponentBase component)
        {
            _components.Add(component);
            // As in the engine, a renderer put on the object by another component (a text mesh's)
            // is the object's renderer too.
            Renderer = Renderer ?? component as IRenderer;
        }

        internal void UnregisterComponent(ComponentBase component)
        {
            _components.Remove(component);
        }
    }
}
