// Stand-in for the Zenject dependency-injection library: IInitializable (written from the callers).
namespace Zenject
{
    /// <summary>
    /// Bound services whose Initialize the composition root calls once all installers have run.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
