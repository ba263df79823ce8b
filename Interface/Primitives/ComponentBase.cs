using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Behaviour attached to a <see cref="GameObjectBase"/>. The object calls <see cref="Update"/>
    /// every frame, <see cref="OnGUI"/> for GUI objects and <see cref="OnApplicationQuit"/> on
    /// quit, and disposes the component when it is destroyed.
    /// </summary>
    public abstract class ComponentBase : IDisposable
    {
        protected ComponentBase(GameObjectBase gameObject)
        {
            GameObject = gameObject;
            if (gameObject != null)
                gameObject.RegisterComponent(this);
        }

        /// <summary>
        /// The object this component is attached to.
        /// </summary>
        public GameObjectBase GameObject { get; private set; }

        protected virtual void Update()
        {
        }

        public virtual void OnGUI()
        {
        }

        public virtual void OnApplicationQuit()
        {
        }

        public virtual void OnApplicationPause(bool pause)
        {
        }

        /// <summary>
        /// Detaches the component from its object.
        /// </summary>
        public virtual void Dispose()
        {
            if (GameObject != null)
                GameObject.UnregisterComponent(this);
        }

        internal void DoUpdate()
        {
            Update();
        }
    }
}
