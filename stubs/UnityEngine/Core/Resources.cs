// Stand-in for the game engine's Resources (written from the callers). Load reads files from a folder
// on disk (Player.ResourcesPath, default dataPath/Resources): a path without extension finds
// name.txt/.json/.bytes/... as a TextAsset. Anything else (prefabs, textures, sounds) comes from the
// program's Player.ResourceLoader hook; a game object given there becomes a prefab (out of the scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Resources also has LoadAll, LoadAsync, UnloadAsset and FindObjectsOfTypeAll; this
    /// stub offers only Load and UnloadUnusedAssets.
    /// </summary>
    public sealed class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Player.ResourcesPath ?? Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (s_loaded.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || systemTypeInstance == typeof(TextAsset))
            {
                asset = LoadTextAsset(path);
            }
            if (asset == null && Player.ResourceLoader != null)
            {
                Player.BeginDeferredAwake();
                try
                {
                    asset = Player.ResourceLoader(path, systemTypeInstance);
                }
                finally
                {
                    GameObject prefab = asset as GameObject;
                    if (prefab == null && asset is Component)
                    {
                        prefab = ((Component)asset).gameObject;
                    }
                    if (prefab != null)
                    {
                        Player.ForgetAwake(prefab);
                        prefab.MarkAsAsset();
                    }
                    Player.EndDeferredAwake();
                }
            }
            if (asset != null && !systemTypeInstance.IsInstanceOfType(asset))
            {
                asset = null;
            }
            if (asset != null)
            {
                s_loaded[key] = asset;
            }
            return asset;
        }

        private static TextAsset LoadTextAsset(string path)
        {
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (string extension in s_textExtensions)
            {
                string file = basePath + extension;
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity frees assets that nothing references here; this stub frees nothing, and loaded
            // assets stay in s_loaded, so the returned operation stands for no work.
            return new AsyncOperation();
        }

    }
}
