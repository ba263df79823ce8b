/*
 * Plays every particle system in the Particles list at once when DoFireworks is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireworkController : MonoBehaviour
{
	public List<ParticleSystem> Particles = new List<ParticleSystem>();
	
	public void DoFireworks()
	{
		foreach(ParticleSystem particle in Particles)
		{
			particle.Play();
		}
	}
}
