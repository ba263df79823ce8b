// Stand-in for NGUI's UICamera: the component on the camera that draws the user interface and
// sends it pointer events. Headless, there is no pointer over the interface.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// The interface object under the pointer; always null headless.
    /// </summary>
    public static GameObject hoveredObject;

    /// <summary>
    /// The camera carrying the first UICamera in the scene, or null.
    /// </summary>
    public static Camera mainCamera
    {
        get
        {
            UICamera uiCamera = FindObjectOfType<UICamera>();
            return uiCamera != null ? uiCamera.GetComponent<Camera>() : null;
        }
    }
}
