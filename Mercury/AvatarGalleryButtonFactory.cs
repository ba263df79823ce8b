/*
 * Creates gallery buttons by instantiating the prefab through the Zenject instantiator, so
 * injected fields are filled. It then adds the button component and parents the result under
 * ButtonParent.
 */
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Mercury.Extensions;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury {
	public class AvatarGalleryButtonFactory : MonoBehaviour, IGalleryButtonFactory {
		public GameObject GalleryButtonPrefab;
		public Transform ButtonParent;

		[Inject]
		private IInstantiator _instantiator;

		public AvatarGalleryButton Build() {
			var buttonObj = _instantiator.Instantiate(GalleryButtonPrefab);
			// The returned button is not yet initialized; the caller must still call
			// InitializeButton.
			var button = _instantiator.AddComponent<AvatarGalleryButton>(buttonObj);
			buttonObj.transform.ParentTo(ButtonParent);
			return button;
		}
	}
}
