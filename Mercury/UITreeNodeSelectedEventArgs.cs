 /*
  * Event data carrying the selected IUITreeNode, set once in the constructor.
  */
 using System;
 using Zenject;

namespace Imagine.Mercury
{
	public class UITreeNodeSelectedEventArgs : EventArgs
	{
		public UITreeNodeSelectedEventArgs(IUITreeNode node)
		{
			Node = node;
		}

		public IUITreeNode Node { get; private set; }
	}
}
