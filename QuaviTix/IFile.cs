/*
 * Abstracts file and path operations behind one interface, so code can be given another
 * implementation in place of direct System.IO calls. It covers reads, writes and streams, copy and
 * move, attributes, and name helpers.
 */
namespace QuaviTix
{
    using System.IO;

    /// <summary>
    /// File operations behind an interface; FileWrapper maps each member onto System.IO.
    /// </summary>
    public interface IFile
    {
        bool Exists(string path);
        void WriteAllBytes(string path, byte[] bytes);
        byte[] ReadAllBytes(string path);
        /// <summary>
        /// Returns a bool, unlike System.IO's File.Delete, which returns nothing; what the value
        /// means is up to the implementation.
        /// </summary>
        bool Delete(string path);
        string GetFileNameWithoutExtension(string path);
        string GetExtension(string path);
        string GetName(string path);
        Stream OpenRead(string path);
        Stream OpenWrite(string path);
        /// <summary>
        /// Takes System.IO's FileMode, FileAccess and FileShare enums; the overload below takes the
        /// mode alone.
        /// </summary>
        Stream Open(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare);
        Stream Open(string path, FileMode fileMode);
        void Copy(string source, string destination, bool overwrite);
        long GetSize(string path);
        void SetReadOnly(string path, bool isReadOnly);
        FileAttributes GetAttributes(string path);
        bool IsDirectory(string path);
        void SetAttributes(string path, FileAttributes attributes);
        System.DateTime GetLastWriteTime(string path);
        string[] ReadAllLines(string path);
        string ReadAllText(string page);
        void Append(string path, string text);
        void Move(string sourceFileName, string destinationFileName);
    }
}
