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
            Enabled = true;
            if (gameObject != null)
                gameObject.RegisterComponent(this);
        }

        /// <summary>
        /// The object this component is attached to.
        /// </summary>
        public GameObjectBase GameObject { get; private set; }

        /// <summary>
        /// A disabled component gets no <see cref="Update"/> calls from its object.
        /// </summary>
        public bool Enabled { get; set; }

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

        /// <summary>
        /// Runs one frame's <see cref="Update"/> now, whether or not the component is enabled (for
        /// code that drives a component by hand).
        /// </summary>
        protected void OnUpdate()
        {
            Update();
        }

        internal void DoUpdate()
        {
            if (Enabled)
                Update();
        }
    }
}
