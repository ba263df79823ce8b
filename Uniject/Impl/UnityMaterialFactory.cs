/*
 * Factory whose Create wraps the given material path in a new UnityMaterial on each call.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
	public class UnityMaterialFactory : IMaterialFactory
	{
		public UnityMaterialFactory()
		{
		}

		public IMaterial Create(string materialPath)
		{
			return new UnityMaterial(materialPath);
		}
	}
}
