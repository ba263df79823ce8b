using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Routes Instantiate, Destroy and GetComponent through one replaceable object.
    /// </summary>
    public interface IInstantiator
    {
        GameObject Instantiate(GameObject gameObject);

        void Destroy(GameObject gameObject);

        T GetComponent<T>(GameObject go);
    }
}
