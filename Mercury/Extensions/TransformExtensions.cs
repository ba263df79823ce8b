using UnityEngine;

namespace Imagine.Mercury.Extensions
{
    /// <summary>
    /// Re-parenting and transform copying for objects made from prefabs at run time.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Makes transform a child of parent and resets its local position, rotation and scale, so
        /// a freshly made prefab sits at the parent's origin (avatar parts, store and gallery
        /// buttons under their grid).
        /// </summary>
        public static void ParentTo(this Transform transform, Transform parent)
        {
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Puts transform where source is: same parent, then the same local position, rotation and
        /// scale. Used when a new object takes the place of an old one that is then destroyed.
        /// </summary>
        public static void Copy(this Transform transform, Transform source)
        {
            transform.parent = source.parent;
            transform.localPosition = source.localPosition;
            transform.localRotation = source.localRotation;
            transform.localScale = source.localScale;
        }
    }
}
