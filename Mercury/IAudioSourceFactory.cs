/*
 * Create3DAudioSource gives a given object its own sound source, while Get2DAudioSource fetches
 * one by AudioSourceType.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IAudioSourceFactory
	{
		AudioSource Create3DAudioSource(GameObject gameObject);
		AudioSource Get2DAudioSource(AudioSourceType type);
	}
}
