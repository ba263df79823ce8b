using UnityEngine;

// Simple script to make an object rotate around a certain axis with a certain speed.

public class CFX2_AutoRotate : MonoBehaviour {
    /// <summary>
    /// Degrees per second on each axis; the default is 40 around Y.
    /// </summary>
    public Vector3 speed = new Vector3(0, 40, 0);
    
    private void Update()
    {
        // Uses scaled time, so it stops when timeScale is 0.
        transform.Rotate(speed*Time.deltaTime);
    }
}
