using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for a factory to build avatar gallery buttons.
    /// </summary>
    public interface IGalleryButtonFactory
    {
        /// <summary>
        /// Builds a gallery button.
        /// </summary>
        AvatarGalleryButton Build();
    }
}
