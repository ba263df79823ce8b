using System;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    /// <summary>
    /// A node in a selection tree. Selecting a child activates that child and deactivates every
    /// sibling subscribed to the same parent.
    /// </summary>
    public class UITreeNode : MonoBehaviour, IUITreeNode
    {
        [Inject] public IInstantiator Instantiator;
        [Inject] public Imagine.Interface.Framework.ILogger Logger;

        /// <summary>
        /// A concrete serialized field set in the inspector. Unity doesn't serialize interface
        /// fields, so Parent is copied from it after injection.
        /// </summary>
        public UITreeNode ParentInjection;
        public IUITreeNode Parent;

        public bool ActiveByDefault = false;
        public IActivatableUIElement ActivatableUiElement;

        public event EventHandler<UITreeNodeSelectedEventArgs> OnChildSelected;

        public string NodeName
        {
            get { return gameObject.name; }
        }

        [PostInject]
        public void ManualInjection()
        {
            ActivatableUiElement = Instantiator.GetComponent<IActivatableUIElement>(gameObject);
            Parent = ParentInjection;
            
            // Only non-root nodes warn. A root without an activatable element is allowed.
            if (ActivatableUiElement == null && Parent != null)
            {
                Logger.Warning("No Activatable UI Element found on " + NodeName);
            }
        }

        public void Start()
        {
            // subscribe to our parent
            // registration occurs after PostInject and before ManualInjection resulting in nulls so the registration is handled here
            if (Parent != null)
            {
                Parent.OnChildSelected += DecideIfActive;
            }

            // activate and deactivate
            if (ActivatableUiElement != null)
            {
                // Sets the initial state once. After this, state changes only through the parent's
                // selection event.
                if (ActiveByDefault)
                {
                    ActivatableUiElement.Activate();
                }
                else
                {
                    ActivatableUiElement.Deactivate();
                }
            }
        }
        
        /// <summary>
        /// Every sibling gets the event. Only the node whose reference matches activates; all
        /// others deactivate.
        /// </summary>
        void DecideIfActive(object sender, UITreeNodeSelectedEventArgs e)
        {
            if (ActivatableUiElement != null)
            {
                if (e.Node == this)
                {
                    ActivatableUiElement.Activate();
                }
                else
                {
                    ActivatableUiElement.Deactivate();
                }
            }
        }

        public void ChildSelected(IUITreeNode child)
        {
            OnChildSelected.RaiseEvent(null, new UITreeNodeSelectedEventArgs(child));
        }

        /// <summary>
        /// Selects this node among its siblings, as a press would. Requires Parent.
        /// </summary>
        public void Activate()
        {
            Parent.ChildSelected(this);
        }

        /// <summary>
        /// Clears the parent's selection, so this node and all its siblings deactivate.
        /// </summary>
        public void Deactivate()
        {
            Parent.ChildSelected(null);
        }

        public void Toggle(bool active)
        {
            if (active)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        // warning NGUI magic here
        // OnPress calls the closest ancestor with a collider and bubbles up to the root.
        // so pressing one node makes a path from it to the root where all but the root would return falls
        // and the bottom most collider would get there first and call the parent and cause a chain resulting in only the topmost
        // being selected. by starting the call on the parent, the pressed node does not get called which is actually desired here.
        public void OnPress(bool pressed)
        {
            // Acts on release only. A root node has no parent, so pressing it selects nothing.
            if (Parent != null && !pressed)
            {
                Parent.ChildSelected(this);
            }
        }
    }
}
