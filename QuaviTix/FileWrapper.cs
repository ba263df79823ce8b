/*
 * Implements IFile by forwarding calls to the System.IO File, Path and FileInfo classes. Most
 * members are one-line pass-throughs. Delete, SetReadOnly, IsDirectory and Append add small rules
 * of their own.
 */
namespace QuaviTix
{
    using System.IO;

    public class FileWrapper : IFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void WriteAllBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        public byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted, and false when there was
        /// nothing to delete, which File.Delete alone does not report.
        /// </summary>
        public bool Delete(string path)
        {
            if (Exists(path))
            {
                File.Delete(path);
                return true;
            }
            return false;
        }

        public string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        /// <summary>
        /// Gives the name including its extension, so a path ending in dir\a.txt gives "a.txt".
        /// </summary>
        public string GetName(string path)
        {
            return new FileInfo(path).Name;
        }

        public Stream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        /// <summary>
        /// File.OpenWrite does not truncate, so writing fewer bytes than the file already holds
        /// leaves the old tail in place.
        /// </summary>
        public Stream OpenWrite(string path)
        {
            return File.OpenWrite(path);
        }

        public Stream Open(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            return File.Open(path, fileMode, fileAccess, fileShare);
        }

        public Stream Open(string path, FileMode fileMode)
        {
            return File.Open(path, fileMode);
        }

        public void Copy(string source, string destination, bool overwrite)
        {
            File.Copy(source, destination, overwrite);
        }

        public long GetSize(string path)
        {
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// Replaces every attribute instead of toggling one flag: passing false sets Normal, and
        /// passing true also clears others such as Hidden.
        /// </summary>
        public void SetReadOnly(string path, bool isReadOnly)
        {
            SetAttributes(path, isReadOnly ? FileAttributes.ReadOnly : FileAttributes.Normal);
        }

        public FileAttributes GetAttributes(string path)
        {
            return File.GetAttributes(path);
        }

        public bool IsDirectory(string path)
        {
            // GetAttributes throws if nothing exists at the path.
            FileAttributes attributes = GetAttributes(path);
            // Tests only the Directory bit, so Directory combined with Hidden still gives true.
            return (attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        public void SetAttributes(string path, FileAttributes attributes)
        {
            File.SetAttributes(path, attributes);
        }

        public System.DateTime GetLastWriteTime(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public string[] ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        public string ReadAllText(string page)
        {
            return File.ReadAllText(page);
        }

        /// <summary>
        /// FileMode.Append creates a missing file and writes at its end. Disposing the writer
        /// flushes the text before the stream is closed.
        /// </summary>
        public void Append(string path, string text)
        {
            using (FileStream jsonMapFileStream = File.Open(path, FileMode.Append))
            {
                using (StreamWriter sw = new StreamWriter(jsonMapFileStream))
                {
                    sw.Write(text);
                }
            }
        }

        public void Move(string sourceFileName, string destinationFileName)
        {
            File.Move(sourceFileName, destinationFileName);
        }
    }
}
