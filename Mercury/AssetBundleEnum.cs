/*
 * Lists the two asset bundles that can be chosen: the museum and the jungle habitat.
 */
namespace Imagine.Mercury
{
	public enum AssetBundleEnum
	{
		Museum,
		JungleHabitat
	}
}
