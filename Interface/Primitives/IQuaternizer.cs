namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Makes rotations. Nothing is called through it.
    /// </summary>
    public interface IQuaternizer
    {
    }
}
