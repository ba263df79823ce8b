/*
 * Exposes a cloud client identifier and its matching secret as strings.
 */
namespace Imagine.Framework
{
    public interface ICloudClientIdProvider
    {
        string Id { get; }
        string Secret { get; }
    }
}
