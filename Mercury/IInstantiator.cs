using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Routes Instantiate, Destroy, AddComponent and GetComponent through one replaceable object.
    /// </summary>
    public interface IInstantiator
    {
        GameObject Instantiate(GameObject gameObject);

        void Destroy(GameObject gameObject);

        T AddComponent<T>(GameObject go);

        T GetComponent<T>(GameObject go);
    }
}
