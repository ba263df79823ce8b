/*
 * Lists the hats a character can wear; None comes first, so a default HatType means no hat.
 */
namespace Imagine.Mercury
{
	public enum HatType
	{
		None,
		Tophat,
		Fez,
		VikingHelmet,
		CowboyHat,
		FootballHelmet,
		Pinwheel,
		RomanHelmet,
		ScubaHelmet,
		SpaceHelmet
	}
}
