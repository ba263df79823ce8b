/*
 * On enable, turns off emission on every child particle system. One frame later it turns emission
 * back on and plays each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	ParticleSystem[] systems;

	void OnEnable() {
		systems = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem ps in systems )
			ps.enableEmission = false;
		StartCoroutine("WaitFrame");
	}

	IEnumerator WaitFrame() {
		// Waits a single frame before turning emission back on.
		yield return null;
		foreach(ParticleSystem ps in systems){
			ps.enableEmission = true;
			ps.Play (true);
		}
	}
}
