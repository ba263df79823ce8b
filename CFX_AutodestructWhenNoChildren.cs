/*
 * Destroys this GameObject on the first frame that it has no children.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
	void Update()
	{
		if(transform.childCount == 0)
			Destroy(gameObject);
	}
}
