/*
 * MonoBehaviour component whose Start and Update hooks do nothing when called.
 */
using UnityEngine;

public class DefaultHabitatTimer : MonoBehaviour
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
