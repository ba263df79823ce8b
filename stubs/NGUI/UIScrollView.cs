// Stand-in for NGUI's UIScrollView: a scrolled area. Headless, nothing is scrolled.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Scrolls back to the start; headless there is no scroll offset to reset.
    /// </summary>
    public void ResetPosition()
    {
    }
}
