// Stand-in for NGUI's UIGrid: lays out its children. Headless, the layout itself is not drawn;
// a repositioning (asked for with Reposition or, for the next frame, repositionNow) reports
// through onReposition.
using Imagine.Mercury;
using UnityEngine;

public class UIGrid : MonoBehaviour, IUIGrid
{
    public delegate void OnReposition();

    public OnReposition onReposition { get; set; }

    public bool repositionNow { get; set; }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Moves the object under the grid (keeping its world position) and asks for a
    /// repositioning.
    /// </summary>
    public void AddChild(Transform trans)
    {
        trans.parent = transform;
        repositionNow = true;
    }

    public void Reposition()
    {
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
