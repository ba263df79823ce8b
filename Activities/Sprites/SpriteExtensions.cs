/*
 * Counts the sprites on the parent chain upward from a sprite: a parentless sprite gives 1, null
 * gives 0.
 */
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
	public static class SpriteExtensions
	{
		public static int GetHierarchicalDepth(this ISprite sprite, int depth = 0)
		{
			if( sprite == null )
			{
				return depth;
			}

			return sprite.ParentSprite.GetHierarchicalDepth( depth + 1 );
		}
	}
}
