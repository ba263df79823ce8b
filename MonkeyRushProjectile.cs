/*
 * Moves a thrown banana along its forward direction at Speed units per second. It is destroyed
 * once it is more than 11.3 units from the base, or when it feeds a monkey that is still hunting.
 */
using System;
using Zenject;
using UnityEngine;

public class MonkeyRushProjectile : MonoBehaviour
{
    [Inject("BasePosition")]
    private Transform _base;

	public Single Speed = 1f;

	private void Update ()
	{
		transform.position += transform.TransformDirection(Vector3.forward) * Time.deltaTime * Speed;

		if ( (transform.position - _base.position).magnitude > 11.3f )
			Destroy (gameObject);
	}

	public void OnTriggerEnter(Collider c)
	{
		var monkey = c.transform.GetComponent<HungryMonkey>();
		if (monkey == null || !monkey.IsFeedable())
			return;

		monkey.Feed ();
		Destroy (gameObject);
	}
}
