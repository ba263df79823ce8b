/*
 * Spins the transform at the given degrees per second, in self or world space.
 */
using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
	public Space space = Space.Self;
	public Vector3 rotation;
	
	void Update ()
	{
		transform.Rotate(rotation*Time.deltaTime, space);
	}
}
