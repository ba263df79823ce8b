using UnityEngine;

/// <summary>
/// Moved fix to Unity 4.6 build settings since we need linux and ios support as well.
/// </summary>
public class WindowSizeFixer : MonoBehaviour
{
}
