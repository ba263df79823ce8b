using System;

namespace Imagine.Mercury
{
    public interface IUITreeNode
    {
        /// <summary>
        /// A child reports its selection through ChildSelected, and the parent republishes it
        /// through OnChildSelected.
        /// </summary>
        event EventHandler<UITreeNodeSelectedEventArgs> OnChildSelected;
        string NodeName { get; }
        void ChildSelected(IUITreeNode child);

        /// <summary>
        /// Selects this node through its parent (Activate, Toggle(true)) or clears the parent's
        /// selection (Deactivate, Toggle(false)).
        /// </summary>
        void Activate();
        void Deactivate();
        void Toggle(bool active);
    }
}
