/*
 * Supplies a site code, whether it is valid, and an environment prefix.
 */
namespace Imagine.Interface.Framework
{
    public interface ICloudSiteCodeProvider
    {
        bool HasValidSiteCode { get; }
        string SiteCode { get; }
        string EnvironmentPrefix { get; }
    }
}
