/*
 * Exposes one read-only string of troubleshooting information.
 */
namespace Imagine.Interface.Framework
{
    public interface ITroubleshootingInfo
    {
        string Info { get; }
    }
}
