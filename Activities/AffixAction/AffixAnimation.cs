/*
 * Animation names used by the Affix Action activity, from Bored through Bow.
 */
namespace Imagine.Activities.AffixAction {
	public enum AffixAnimation {
		Bored,
		Punch,
		CraneKick,
		SideKick,
		Egyptian,
		TigerBlock,
		ArmWave,
		BackFlip,
		ChickenDance,
		Windmill,
		Disco,
		BackKick,
		Moonwalk,
		Kick,
		HeelClick,
		Bow
	}
}
