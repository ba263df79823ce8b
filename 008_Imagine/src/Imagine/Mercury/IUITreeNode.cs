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
    }
}
