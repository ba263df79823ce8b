/*
 * Exposes the URL the application was launched with.
 */
namespace Imagine.Interface.Framework
{
    public interface ILaunchUrlReader
    {
        string LaunchUrl { get; }
    }
}
