/*
 * Returns the materials of an object's own renderer. If the object has none, it returns the
 * materials of its direct children's renderers. Either way, it ensures each renderer's object
 * destroys its materials when that object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
	public class MaterialManager
	{
		public static Material[] GetMaterials(GameObject go)
		{
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null)
			{
				AddCleanup(go);
				// In Unity, reading renderer.material gives the renderer its own material
				// instance.
				return new Material[] { renderer.material };
			}

			List<Material> materials = new List<Material>();
			// Only direct children are searched. If none of them has a renderer, an empty array is
			// returned.
			for (int i = 0; i < go.transform.childCount; i++)
			{
				renderer = go.transform.GetChild(i).GetComponent<Renderer>();
				if (renderer != null)
				{
					AddCleanup(renderer.gameObject);
					materials.Add(renderer.material);
				}
			}
		
			return materials.ToArray();
		}

		private static void AddCleanup(GameObject go)
		{
			var destroyMaterials = go.GetComponent<DestroyMaterialsWhenDone>();
			if (destroyMaterials == null)
				go.AddComponent<DestroyMaterialsWhenDone>();
		}
	}
}
