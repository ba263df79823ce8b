/*
 * A node in a UI selection tree. Activating a node reports it to its parent, which raises
 * OnChildSelected. Each node listening to that parent then activates its own elements if it is the
 * reported node and deactivates them otherwise. After injection, the node collects the
 * IActivatableUIElement components on its GameObject and takes its parent from ParentInjection.
 * Start subscribes to the parent and sets the initial element state from ActiveByDefault.
 */
using UnityEngine;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Zenject;

namespace Imagine.Mercury
{
	public class uUITreeNode : MonoBehaviour, IUITreeNode
	{
		[Inject]
		public Imagine.Interface.IInstantiator Instantiator;
		public uUITreeNode ParentInjection;
		public IUITreeNode Parent;
		public bool ActiveByDefault;
		public List<IActivatableUIElement> ActivatableUIElements = new List<IActivatableUIElement>();

		private bool _active;

		public event System.EventHandler<UITreeNodeSelectedEventArgs> OnChildSelected;

		public string NodeName { get { return this.gameObject.name; } }

		[PostInject]
		public void ManualInjection()
		{
			// Replaces any list that was set earlier with the components found on this GameObject.
			ActivatableUIElements = Instantiator.GetComponents<IActivatableUIElement>(gameObject);
			Parent = ParentInjection;
		}

		public void Start()
		{
			if(Parent != null)
				Parent.OnChildSelected += DecideIfActive;

			if(ActivatableUIElements != null && ActivatableUIElements.Count > 0)
			{
				if(ActiveByDefault)
					ActivateAllElements();
				else
					DeactivateAllElements();
			}
		}

		private void DecideIfActive(System.Object sender, UITreeNodeSelectedEventArgs e)
		{
			if(ActivatableUIElements != null && ActivatableUIElements.Count > 0)
			{
				// Compares by reference, so only the exact reported node turns its elements on.
				if(e.Node != null && e.Node == this)
					ActivateAllElements();
				else
					DeactivateAllElements();
			}
		}

		private void ActivateAllElements()
		{
			for(int i = 0; i < ActivatableUIElements.Count; i++)
				ActivatableUIElements[i].Activate();
		}

		private void DeactivateAllElements()
		{
			for(int i = 0; i < ActivatableUIElements.Count; i++)
				ActivatableUIElements[i].Deactivate();
		}

		public void ChildSelected(IUITreeNode child)
		{
			// The sender is null; listeners only read e.Node.
			OnChildSelected.RaiseEvent(null, new UITreeNodeSelectedEventArgs(child));
		}

		public void Activate()
		{
			SetActive();
		}

		public void Deactivate()
		{
			SetInactive();
		}

		public void Toggle()
		{
			if(_active)
				SetInactive();
			else
				SetActive();
		}

		public void Toggle(bool active)
		{
			if(active)
				SetActive();
			else
				SetInactive();
		}

		/// <summary>
		/// SetActive and SetInactive both need a non-null Parent.
		/// </summary>
		private void SetActive()
		{
			_active = true;
			Parent.ChildSelected(this);
		}

		private void SetInactive()
		{
			_active = false;
			// Reporting null deselects every listening sibling, since none matches it.
			Parent.ChildSelected(null);
		}
	}
}
