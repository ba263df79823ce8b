// Stand-in for the Zenject dependency-injection library: installers placed on scene objects (written from the callers).
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// An installer that lives on a GameObject and is listed in a CompositionRoot's Installers;
    /// the root injects it (which fills Container) and calls InstallBindings.
    /// </summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        /// <summary>Makes the bindings; an installer that does not override it binds nothing.</summary>
        public virtual void InstallBindings()
        {
        }
    }
}
