/*
 * Replaces the avatar's glasses object whenever the avatar data raises a glasses event. It
 * instantiates the named prefab from the glasses list and destroys the previous object.
 */
using UnityEngine;
using Zenject;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
    public class AvatarGlasses: MonoBehaviour
    {
        [Inject]
        private IInstantiator _instantiator;
        [Inject]
        private IAvatarData _avatarData;
        [Inject]
        private IGlassesList _glassesList;
        public GameObject GlassesObject;

        public void Start()
        {
            _avatarData.GlassesSet += SetGlasses;
        }

        private void SetGlasses(object sender, GlassesEventArgs e)
        {
            GameObject glassesPrefab = null;

            // The name "none" removes the glasses: nothing is created, the old object is
            // destroyed, and GlassesObject becomes null.
            if (e.Name != "none")
            {
                glassesPrefab = _instantiator.Instantiate(_glassesList.FetchGlasses(e.Name));

                if (GlassesObject == null)
                {
                    glassesPrefab.transform.ParentTo(transform);
                }
                else
                {
                    // The new instance takes its placement from the old object's transform, so
                    // this step must run before the old object is destroyed below.
                    glassesPrefab.transform.Copy(GlassesObject.transform);
                }

            }

            if (GlassesObject != null)
            {
                _instantiator.Destroy(GlassesObject);
            }

            GlassesObject = glassesPrefab;
        }
    }
}
