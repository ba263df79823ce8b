/*
 * Holds every sprite of a layout and keeps their draw order, turning the parent/child tree and
 * each sprite's ZIndex into a flat list and a z depth per sprite. Adding or removing a sprite only
 * flags a rebuild, and the next Update performs it before advancing animations by whole elapsed
 * milliseconds. Animations and text inputs are also tracked in separate lists so they can be
 * driven or unfocused without scanning all sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Imagine.Activities.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Animation = Imagine.Activities.Sprites.Animation;

namespace Imagine.Activities
{
	public class LayoutManager : ComponentBase, ILayoutManager
	{
		private readonly ITime _time;
		private readonly List<IAnimation> _animations;
		private readonly List<ITextInput> _textInputs;
		/// <summary>
		/// Records the order in which each sprite was added; sprites with equal ZIndex keep this
		/// order when sorted.
		/// </summary>
		protected Dictionary<ISprite, int> SpriteAddOrder;
		protected int AddOrder;
		protected bool RequestUpdateSprites;
		private float _drawRemainderMs;

		public LayoutManager(GameObjectBase gameObjectBase, ITime time)
			: base(gameObjectBase)
		{
			GameObject.Name = "LayoutManager";
			_time = time;
            Sprites = new List<ISprite>();
			_animations = new List<IAnimation>();
			_textInputs = new List<ITextInput>();
            SpriteAddOrder = new Dictionary<ISprite, int>();
			AddOrder = 0;
		}

		public List<ISprite> Sprites { get; private set; }

		public void AddSprite(ISprite sprite)
		{
            Sprites.Add(sprite);
			SpriteAddOrder[sprite] = AddOrder;
			AddOrder++;
            
			var anim = sprite as Animation;
			if (anim != null)
				_animations.Add(anim);
            var textInput = sprite as ITextInput;
            if (textInput != null)
                _textInputs.Add(textInput);

			// The z order is not rebuilt here; it is only flagged, so many adds in one frame cost
			// a single rebuild on the next Update.
			UpdateSprites();
		}

		public void UpdateSprites()
		{
			RequestUpdateSprites = true;
		}

		public void ForceUpdateSpriteZOrder()
		{
			UpdateSpriteZOrder();
		}

		/// <summary>
		/// Rebuilds Sprites in draw order and writes each sprite's z relative to its parent's
		/// position in the new list. For example, a sprite at index 5 whose parent sits at index 2
		/// gets z = -2 * 3 = -6. A root sprite has no parent, so IndexOf returns -1, and index 0
		/// gets z = -2.
		/// </summary>
		private void UpdateSpriteZOrder()
		{
			RequestUpdateSprites = false;
			var newList = new List<ISprite>();
			AddSortedChildrenToList(null, newList);

			Sprites = newList;

			for (var index = 0; index < newList.Count; index++)
			{
				var sprite = Sprites[index];
				var localPosition = sprite.SpriteController.LocalPosition;
                sprite.SpriteController.LocalPosition = new Vector3(localPosition.x, localPosition.y,
					-2 * (index - Sprites.IndexOf(sprite.ParentSprite)));
			}
		}

		private void HandleUpdateSprites(float deltaTime)
		{
			if (RequestUpdateSprites)
			{
				UpdateSpriteZOrder();
			}
			// Seconds to whole milliseconds: 0.0167 becomes 16, and the 0.7 left over is carried to
			// the next frame, so no time is lost.
			var deltaTimeMs = deltaTime * 1000 + _drawRemainderMs;
			_drawRemainderMs = deltaTimeMs - (int)deltaTimeMs;
			for (int i = 0; i < _animations.Count; i++)
			{
                // Every animation gets the same whole-millisecond step, and the fraction is kept
                // in _drawRemainderMs.
                _animations[i].Draw((int)deltaTimeMs);
			}
		}

        protected override void Update()
        {
            HandleUpdateSprites(_time.DeltaTime);
        }

		/// <summary>
		/// Walks the tree depth first. Children with negative ZIndex are placed before their
		/// parent, then the parent, then children with ZIndex 0 or more. OrderBy is stable, so
		/// children with equal ZIndex stay in add order. Called with null, it starts from the root
		/// sprites and adds no parent itself.
		/// </summary>
		private void AddSortedChildrenToList(ISprite parentSprite, List<ISprite> spriteList)
		{
			IEnumerable<ISprite> sprites;
			if (parentSprite == null)
			{
				sprites = Sprites.Where(s => s.ParentSprite == null).OrderBy(s => SpriteAddOrder[s]);
			}
			else
			{
				sprites = parentSprite.Children.OrderBy(s => SpriteAddOrder[s]);
			}
			var children = sprites.OrderBy(s => s.ZIndex).ToArray();
			for (int i = 0; i < children.Length; i++)
			{
				if (children[i].ZIndex < 0)
				{
					AddSortedChildrenToList(children[i], spriteList);
				}
			}
			if (parentSprite != null)
			{
				spriteList.Add(parentSprite);
			}
			for (int i = 0; i < children.Length; i++)
			{
				if (children[i].ZIndex >= 0)
				{
					AddSortedChildrenToList(children[i], spriteList);
				}
			}
		}

		/// <summary>
		/// Passing false keeps the sprite's add order, so if it is added again its former position
		/// among equal ZIndex siblings is lost only if the entry is overwritten.
		/// </summary>
		private void RemoveSprite(ISprite sprite, bool removeSpriteFromAddOrder)
		{
			if (removeSpriteFromAddOrder) SpriteAddOrder.Remove(sprite);
			Sprites.Remove(sprite);
			var anim = sprite as Animation;
			if (anim != null)
				_animations.Remove(anim);
			var textInput = sprite as ITextInput;
			if (textInput != null)
				_textInputs.Remove(textInput);
			UpdateSprites();
		}

		public void RemoveSprite(ISprite sprite)
		{
			RemoveSprite(sprite, true);
		}

		public void DeactivateAllTextInputs()
		{
			foreach (var textInput in _textInputs)
			{
				if (textInput != null)
					textInput.RemoveFocus();
			}
		}

		public void DisposeVideos()
		{
			var videosToDestroy = new List<IVideo>();

			foreach (var sprite in Sprites)
			{
				var iVideo = sprite as IVideo;
				if (iVideo != null)
					videosToDestroy.Add(iVideo);
			}
			foreach (var iVideo in videosToDestroy)
			{
				iVideo.Dispose();
			}
		}

		public override void Dispose()
		{
            // Iterates over a copy so the loop stays valid if disposing a sprite changes Sprites.
            foreach (var sprite in Sprites.ToArray())
			{
				sprite.Dispose();
			}
			Sprites.Clear();
			SpriteAddOrder.Clear();
			_textInputs.Clear();
			base.Dispose();
		}
	}
}
