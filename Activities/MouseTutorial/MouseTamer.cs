/*
 * Keeps the cursor locked and hidden by reapplying both every frame while locking is on, which it
 * is from the start. UnlockCursor stops this and frees the cursor.
 */
using UnityEngine;

namespace Imagine.Activities.MouseTutorial

{
	public class MouseTamer : MonoBehaviour
	{
	    private bool _locking = true;

	    public void LockCursor()
	    {
	        _locking = true;
	    }

	    public void UnlockCursor()
	    {
	        _locking = false;
	        Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
	    }

		private void Update()
	    {
	        if (_locking)
	        {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
	        }
	    }
	}
}
