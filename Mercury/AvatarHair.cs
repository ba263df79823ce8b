/*
 * Replaces the avatar's hair object on each hair event. It creates the named prefab from the hair
 * list and destroys the previous object, in the same way as the glasses handling.
 */
using UnityEngine;
using Zenject;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
    public class AvatarHair: MonoBehaviour
    {
        [Inject]
        private IInstantiator _instantiator;
        [Inject]
        private IAvatarData _avatarData;
        [Inject]
        private IHairList _hairList;

        public GameObject HairObject;

        public void Start()
        {
            _avatarData.HairSet += SetHair;
        }

        private void SetHair(object sender, HairEventArgs e)
        {
            GameObject hairPrefab = null;

            // For "none" no hair is created, so the old object is destroyed and HairObject is left
            // null.
            if (e.Name != "none")
            {
                hairPrefab = _instantiator.Instantiate(_hairList.FetchHair(e.Name));

                if (HairObject == null)
                {
                    // With no previous hair to copy placement from, the new instance is parented
                    // to this object instead.
                    hairPrefab.transform.ParentTo(transform);
                }
                else
                {
                    hairPrefab.transform.Copy(HairObject.transform);
                }
            }
                
            if (HairObject != null)
            {
                _instantiator.Destroy(HairObject);
            }

            HairObject = hairPrefab;
        }
    }
}
