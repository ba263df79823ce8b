/*
 * Declares a string-keyed store of T values filled by media name, with an optional parent sprite,
 * media set and loop flag. Entries are disposed by a key sequence or a key array, and the target
 * media set can be changed.
 */
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Interface.Media
{
    public interface ISpriteAssetManager<T>
    {
        T this[string str] { get; set; }
        void Add(string mediaName);
        void Add(string key, string mediaName, ISprite parent = null, IMediaSet mediaSet = null, bool loop = false);
        bool ContainsKey(string key);
        void Dispose(IEnumerable<string> keys = null);
        void Dispose(params string[] keys);
        void ChangeTargetMediaSet(IMediaSet newMediaSet);
    }
}
