/*
 * Raises Render at most once per frame, and only in frames where IsDirty was set, then clears the
 * flag.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class UnityLazyRenderer : ComponentBase, ILazyRenderer
    {
        public bool IsDirty { get; set; }

        public event EventHandler<EventArgs> Render;

        public UnityLazyRenderer(GameObjectBase parent, UnityEngine.GameObject gameObject)
            : base(parent)
        {

        }

        protected override void Update()
        {
            base.Update();

            if (IsDirty)
            {
                Render.RaiseEvent(this, null);
            }

            // The flag is cleared after the event, so a Render handler that sets IsDirty has it
            // cleared at once.
            IsDirty = false;
        }

        public override void Dispose()
        {
            Render = null;
            base.Dispose();
        }
    }
}
