using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Draws a trail behind a moving object while trailing is on.
    /// </summary>
    public interface ITrailRenderer
    {
        void StartTrailing();
        void StopTrailing();
        float StartWidth { get; set; }
        float EndWidth { get; set; }
        float SecondsBeforeTrailFadesOut { get; set; }
        Color Color { get; set; }
    }
}
