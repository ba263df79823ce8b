/*
 * Extends IRenderer with line settings: start and end colors and widths, vertex count and
 * positions, and world-space and shadow flags.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface ILineRenderer : IRenderer
    {
        void SetColors(Color start, Color end);
        bool UseWorldSpace { get; set; }
        bool CastShadows { get; set; }
        bool ReceiveShadows { get; set; }
        void SetWidth(float start, float end);
        void SetVertexCount(int count);
        void SetPosition(int index, Vector3 position);
    }
}
