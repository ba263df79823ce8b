using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Interface
{
    /// <summary>
    /// Routes Instantiate, Destroy, AddComponent and GetComponent(s) through one replaceable object.
    /// </summary>
    public interface IInstantiator
    {
        GameObject Instantiate(GameObject gameObject);

        void Destroy(GameObject gameObject);

        T AddComponent<T>(GameObject go);

        T GetComponent<T>(GameObject go);

        List<T> GetComponents<T>(GameObject go);
    }
}
