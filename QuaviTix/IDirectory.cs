/*
 * Declares the directory operations that DirectoryWrapper supplies over System.IO: existence
 * checks, creating and deleting, listing files and subfolders, copying, total size, the current
 * directory and the parent lookup.
 */
namespace QuaviTix
{
    using System.IO;

    public interface IDirectory
    {
        bool Exists(string path);
        void Create(string path);
        void Delete(string path, bool recursive);
        string GetName(string path);
        string[] GetFiles(string path);
        string[] GetFiles(string path, string pattern);
        string[] GetFiles(string path, string pattern, SearchOption searchOption);
        string[] GetDirectories(string path);
        void Copy(string source, string destination, bool overwrite);
        long GetSize(string path);
        string GetCurrentDirectory();
        string GetParent(string path);
    }
}
