/*
 * Factory whose Create wraps the given path in a new UnityFont on each call.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
	public class UnityFontFactory : IFontFactory
	{
		public UnityFontFactory()
		{
		}

		public IFont Create(string path)
		{
			return new UnityFont(path);
		}
	}
}
