/*
 * Unpacks the media archive found at the given file path.
 */
using System.IO.Compression;
using QuaviTix;
using UnityEngine;

namespace Imagine.Activities.Media

{
    public interface IMediaUnarchiver
    {
        void UnarchiveMedia(string pathToArchive);
    }
}
