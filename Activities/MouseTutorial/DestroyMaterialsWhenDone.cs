/*
 * When its object is destroyed, destroys the materials that MaterialManager returns for that
 * object.
 */
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
	public class DestroyMaterialsWhenDone : MonoBehaviour
	{
		public void OnDestroy()
		{
			var materials = MaterialManager.GetMaterials(gameObject);

			foreach (var material in materials)
			{
				Destroy(material);
			}
		}
	}
}
