/*
 * Wraps a page graphic whose front-facing state and curl are delegated to its page controller,
 * with SetCurlAmount turning a progress value into the controller's curl value.
 */
using Imagine.Activities.Media;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
	public class PageSprite : Graphic, IPageSprite
	{
		private readonly IPageController _pageController;

		public PageSprite(
			IMediaSet mediaSet, 
			string mediaName, 
			IPageController pageController, 
			ISprite parentSprite, 
			LayoutManager layoutManager,
			BlinkManager blinkManager,
            FlashManager flashManager,
			MediaElementLoaderFactory mediaElementLoaderFactory,
		    TweenFactory tweenFactory,
            StateManager stateManager)
			: base(mediaSet, mediaName, pageController, false, parentSprite, layoutManager, blinkManager, flashManager, mediaElementLoaderFactory, tweenFactory, stateManager)
		{
			_pageController = pageController;
		}

		public bool? IsInFront
		{
			get
			{
				return _pageController.IsInFront;
			}

			set
			{
				_pageController.IsInFront = value;
			}
		}

		public void SetCurlAmount(float t)
		{
			// Maps t inversely onto a quarter range: t of 1 gives 0, t of 0 gives 0.25, and t
			// above 1 goes negative before Clamp(0f, 1f) is applied.
			float curlValue = (1.0f - t) * 0.25f;
			_pageController.SetCurlAmount(curlValue.Clamp(0f, 1f));
		}
	}
}
