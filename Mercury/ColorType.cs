/*
 * Lists the six parts of a character whose color can be chosen.
 */
namespace Imagine.Mercury
{
	public enum ColorType
	{
		Skin,
		Hair,
		Eye,
		Shirt,
		Pants,
		Shoes
	}
}
