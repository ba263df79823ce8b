/*
 * Builds the admin menu from the given UI root under a parent object.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IAdminMenuFactory
	{
		void Create(UIRoot uiRoot, GameObject uiParent);
	}
}
