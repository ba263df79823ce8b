/*
 * When a ClickToLoad enters this 2D trigger and the name of its fruit prefab contains this
 * object's name, this reloads that source and hides this object.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;

public class DragToLoad : MonoBehaviour
{
	public void OnTriggerEnter2D(Collider2D other)
	{
		var clickToLoad = other.GetComponent<ClickToLoad>();

		if (clickToLoad == null)
			return;

		if (clickToLoad.FruitToLoad.gameObject.name.Contains(gameObject.name))
		{
			clickToLoad.Reload();
			gameObject.SetActive(false);
		}
	}
}
