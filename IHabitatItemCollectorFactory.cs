using UnityEngine;
using Zenject;

/// <summary>
/// Behaviour with empty lifecycle methods.
/// </summary>
public class IHabitatItemCollectorFactory : MonoBehaviour
{

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
