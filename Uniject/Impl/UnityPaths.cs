using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{

    public class UnityPaths : IPaths
    {
        // See: http://docs.unity3d.com/462/Documentation/ScriptReference/Application.html for write constraints
        public string DataPath
        {
            get { return Application.dataPath; } // Read-Only 
        }

        public string PersistentDataPath
        {
            get { return Application.persistentDataPath; } // Read-Only (Can write)
        }

        public string StreamingAssetsPath
        {
            get { return Application.streamingAssetsPath; } // Read-Only
        }

        /// <summary>
        /// A new GUID name each call avoids collisions in the writable persistent folder.
        /// </summary>
        public string GetTempFilePath(string extension)
        {
            // From docs: "This is the best place to save data files used by the game."
            return System.IO.Path.Combine(PersistentDataPath, Guid.NewGuid() + "." + extension);
        }
    }
}
