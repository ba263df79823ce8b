/*
 * Exposes Unity's layer name and index lookups as an ILayerMask instance; each call forwards to
 * LayerMask.
 */
using UnityEngine;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class UnityLayerMask : ILayerMask
    {
        public UnityLayerMask()
        {
        }

        public int NameToLayer(string name)
        {
            return LayerMask.NameToLayer(name);
        }

        public string LayerToName(int layer)
        {
            return LayerMask.LayerToName(layer);
        }
    }
} 
