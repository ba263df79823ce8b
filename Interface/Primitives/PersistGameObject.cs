using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Marks an engine object (and its children) to survive the scene reload that changes
    /// activities; the application does not destroy objects that carry it.
    /// </summary>
    public class PersistGameObject : MonoBehaviour
    {
    }
}
