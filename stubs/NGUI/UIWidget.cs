// Stand-in for NGUI's UIWidget: a rectangle of the user interface with a colour, an alpha and a
// pivot. Headless: nothing is drawn; the rectangle is kept for the corner queries.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>
    /// The point of the rectangle that sits at the widget's position.
    /// </summary>
    public enum Pivot
    {
        Center,
        TopLeft
    }

    public int width = 100;
    public int height = 100;

    private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Pivot pivot { get; set; }

    public float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    /// <summary>
    /// Corners in the widget's own space: lower left, upper left, upper right, lower right.
    /// </summary>
    public Vector3[] localCorners
    {
        get
        {
            float left = pivot == Pivot.TopLeft ? 0f : -width * 0.5f;
            float top = pivot == Pivot.TopLeft ? 0f : height * 0.5f;
            float right = left + width;
            float bottom = top - height;
            return new[]
            {
                new Vector3(left, bottom, 0f),
                new Vector3(left, top, 0f),
                new Vector3(right, top, 0f),
                new Vector3(right, bottom, 0f)
            };
        }
    }

    /// <summary>
    /// The local corners in world space, in the same order.
    /// </summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    public Vector3 worldCenter
    {
        get
        {
            Vector3[] corners = worldCorners;
            return (corners[0] + corners[2]) * 0.5f;
        }
    }

    /// <summary>
    /// Asks for the widget to be drawn again; headless, there is nothing to redraw.
    /// </summary>
    public void MarkAsChanged()
    {
    }
}
