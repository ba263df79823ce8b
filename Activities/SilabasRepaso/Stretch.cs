/*
 * Each frame turns the object toward CenterPiece and stretches its z scale with distance.
 */
using UnityEngine;

namespace Imagine.Activities.SilabasRepaso
{
public class Stretch : MonoBehaviour {
	public GameObject CenterPiece;
	Vector3 _scale0 =new Vector3();
	// Use this for initialization
	void Start () {
		_scale0 = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(CenterPiece.transform.position);
		Vector3 cp = CenterPiece.transform.position;
		Vector3 newScale= _scale0;
		// With start z 2 and distance 5, z becomes 2 × 5 × 0.6 = 6.
		newScale.z = _scale0.z *(Vector3.Distance (transform.position, cp)*0.6f);
		transform.localScale = newScale;
	}
}
}
