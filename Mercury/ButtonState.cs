/*
 * Lists the four button states, matching the four button sprite names in IAssetLoader.
 */
namespace Imagine.Mercury
{
	public enum ButtonState
	{
		Active,
		Inactive,
		Pressed,
		Highlight,
	}
}
