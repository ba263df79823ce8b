using UnityEngine;

/// <summary>
/// Marker component: an object carrying it is one BatchingBuddy combines into the static batch.
/// MarkStaticObjects adds it to every object marked static, so the mark survives at run time.
/// </summary>
public class StaticFlag : MonoBehaviour
{
}
