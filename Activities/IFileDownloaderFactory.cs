/*
 * Single-method factory contract that returns an IFileDownloader from Create.
 */
namespace Imagine.Activities
{
    public interface IFileDownloaderFactory
    {
        IFileDownloader Create();
    }
}
