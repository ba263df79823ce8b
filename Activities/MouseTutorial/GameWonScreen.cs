/*
 * Holds no logic of its own; it is an empty MonoBehaviour.
 */
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
	public class GameWonScreen : MonoBehaviour
	{
		
	}
}
