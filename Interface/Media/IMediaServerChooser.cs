/*
 * Hands the Uri chosen for a file to a callback; the choice can be cleared.
 */
using QuaviTix.Tasks;
using System;

namespace Imagine.Interface.Media
{
    public interface IMediaServerChooser
    {
        void GetBestMediaServer(string fileToDownload, Action<Uri> callback);
        void ClearBestMediaServer();
    }
}
