/*
 * Plays a video named "animation" in one activity state, whose interaction number picks each step:
 * load, place at the origin and size to 800 by 600, play and wait, then call LetsGo.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Zones;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Drawables;
using Imagine.Interface.GenericForms;
using Drawing = Imagine.Interface.IResources.Drawing;

namespace Imagine.Activities.ThemeSong
{
[
ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Debug),
ProductFeature(Product.Both)
]
public partial class ThemeSong : Activity
{
	/// <summary>
	/// Ties IntroVideo_State to this state through the State attribute.
	/// </summary>
	protected const int IntroVideo = 1;
	IVideo _intro;

	public ThemeSong(ActivityDependencies dependencies)
	: base(dependencies)
	{
	}

	[State(IntroVideo)]
	public void IntroVideo_State()
	{
		switch (StateManager.Interaction)
		{
			case 0:
				_intro = InitializeVideo("animation");
				break;
			// _intro is set in case 0, so this case depends on that one having run first.
			case 1:
				_intro.Location = new Point(0, 0);
				_intro.Resize(800, 600, true);
				break;
			case 2:
				StateManager.WaitFor(_intro.Play());
				break;
			// Cases 3 and 4 do nothing.
			case 3:
			case 4:
				break;
			case 5:
				LetsGo();
				break;
			default:
				StateManager.RepeatInteraction();
				break;
		}
	}
}

}
