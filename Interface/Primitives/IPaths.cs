/*
 * Exposes the persistent data and streaming assets directory paths.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IPaths
    {
        string PersistentDataPath { get; }
        string StreamingAssetsPath { get; }
    }
}
