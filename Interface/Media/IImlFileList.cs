/*
 * Declares an asynchronous fetch of IMLPath entries; the filename argument is optional.
 */
using QuaviTix.Tasks;
using System.Collections.Generic;

namespace Imagine.Interface.Media
{
    public interface IImlFileList
    {
        Task<List<IMLPath>> GetIMLFileList(string imlFileListFilename = null);
    }
}
