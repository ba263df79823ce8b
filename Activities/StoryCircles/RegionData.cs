/*
 * Keys for the data a Story Circles region uses: locations, icons, region art and audio.
 */
namespace Imagine.Activities.StoryCircles {
	public enum RegionData {
		RegionLocation,
		RegionHiLocation,
		RegionDimLocation,
		Icon1Location,
		Icon2Location,
		ButtonLocation1,
		ButtonLocation2,
		ButtonLocation3,
		Icon1,
		Icon2,
		Region,
		RegionDim,
		RegionHi,
		RegionAudio
	}
}
