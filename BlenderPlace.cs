/*
 * On reaching the tin, this collection target only hides itself; misses are still reported by the
 * base class.
 */
using Imagine.Activities.MouseTutorial;

public class BlenderPlace : FruitCollection
{
	protected override void Collected()
	{
		gameObject.SetActive(false);
	}
}
