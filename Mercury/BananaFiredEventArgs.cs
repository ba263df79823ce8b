using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// A simple container to wrap a banana fired event on the game object level from the
    /// class/monobehaviours that represent hats and pullyloader.
    /// This way we don't have to fire from super classes.
    /// </summary>
    public class BananaFiredEventArgs : EventArgs
    {
        public GameObject Banana;

        public BananaFiredEventArgs(GameObject banana)
        {
            // Stored as passed with no null check, so subscribers may receive a null banana.
            Banana = banana;
        }
    }
}
