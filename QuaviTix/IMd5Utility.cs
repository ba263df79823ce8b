/*
 * Declares methods that each turn bytes, a file path, a directory path, a string or a stream into
 * a string.
 */
namespace QuaviTix
{
    using System.IO;

    public interface IMd5Utility
    {
        string Bytes(byte[] bytes);
        string File(string path);
        string Directory(string path);
        string String(string str);
        string Stream(Stream stream);
    }
}
