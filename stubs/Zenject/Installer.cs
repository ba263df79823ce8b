// Stand-in for the Zenject dependency-injection library: plain-class installers (written from the callers).
namespace Zenject
{
    /// <summary>
    /// A group of bindings. DiContainer.Install&lt;T&gt;() builds the installer with the container
    /// (which fills Container) and calls InstallBindings.
    /// </summary>
    public abstract class Installer
    {
        [Inject]
        protected DiContainer Container { get; set; }

        /// <summary>Makes the bindings; an installer that does not override it binds nothing.</summary>
        public virtual void InstallBindings()
        {
        }
    }
}
