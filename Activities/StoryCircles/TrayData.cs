/*
 * Two sets of tray entries, each with a title, setting, character, problem and solution.
 */
namespace Imagine.Activities.StoryCircles {
	public enum TrayData {
		Title1,
		Setting1,
		Character1,
		Problem1,
		Solution1,
		Title2,
		Setting2,
		Character2,
		Problem2,
		Solution2
	}
}
