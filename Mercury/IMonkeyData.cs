using System;
using Imagine.Interface.Sprites;
using ImagineColor = QuaviTix.Color;

namespace Imagine.Mercury
{
    /// <summary>
    /// Holds the monkey's pattern name and colour. Downloaded reports its outcome through
    /// SuccessArgs.
    /// </summary>
    public interface IMonkeyData
    {
        event EventHandler<SuccessArgs> Downloaded;

        string PatternName { get; set; }

        /// <summary>
        /// Aliased as QuaviTix.Color, so this is not UnityEngine.Color.
        /// </summary>
        ImagineColor ImagineColor { get; set; }

        void Debug();

        void Clear();
    }
}
