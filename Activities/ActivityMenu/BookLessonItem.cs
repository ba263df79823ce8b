/*
 * Builds a lesson item whose book cover image becomes the inherited Icon, then places that Icon
 * with the shared between-text sizing after base setup.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ActivityMenu
{
	public class BookLessonItem : LessonItem
	{
		public BookLessonItem(IFactory factory, IMediaSet mediaSet, string backgroundImage, string bookCoverImage, ISprite parent = null)
			: base(factory, mediaSet, backgroundImage, bookCoverImage, null, parent)
		{
		}

		public override void Initialize(int width, int height)
		{
			base.Initialize(width, height);
			// Runs after base.Initialize, so this placement overrides any Icon layout the base
			// applied.
			SizeAndPlaceGraphicBetweenText(Icon, width, height);
		}
	}
}
