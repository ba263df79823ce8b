/*
 * Hands out an IMeshFilterUtilities for a mesh filter through a static factory that can be
 * replaced and by default creates a MeshFilterUtilities. Assigning UtilFactory changes what every
 * later GetUtilities call returns.
 */
using System;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public static class MeshFilterExtensions
    {
        public static IMeshFilterUtilities GetUtilities(this IMeshFilter gameObject)
        {
            return UtilFactory.Invoke(gameObject);
        }

        public static Func<IMeshFilter, IMeshFilterUtilities> UtilFactory { get; set; }

        static MeshFilterExtensions()
        {
            UtilFactory = x => new MeshFilterUtilities(x);
        }
    }
}
