/*
 * Captures a PNG of a screen region for automation. TakeScreenshot creates a helper GameObject and
 * attaches an AutomationScreenshotProcess. It converts the requested rectangle, or an 800×600
 * default area, from Translator points to screen pixels with the main camera, then starts the
 * process coroutine. At the end of the frame the coroutine reads the pixels, passes the PNG bytes
 * to the caller's action and raises its own event. AutomationScreenshot relays that event through
 * ScreenshotCompleted, sets IsScreenshotComplete and destroys the helper object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using QuaviTix;
using System.Collections;
using Rect = UnityEngine.Rect;

namespace Imagine.Automation.Screenshot
{
    public class AutomationScreenshot
    {
        AutomationScreenshotProcess _asp;
        /// <summary>
        /// Reset to false by each TakeScreenshot and set to true in the completion handler, so
        /// callers can poll it.
        /// </summary>
        public bool IsScreenshotComplete = false;
		private GameObject _gO = null;

		/// <summary>
		/// Event for screenshot completed.
		/// </summary>
		public event EventHandler<ScreenshotEventArgs> ScreenshotCompleted
		{
			add { _screenShotCompleted += value; }
			remove { _screenShotCompleted -= value; }
		}
		private EventHandler<ScreenshotEventArgs> _screenShotCompleted;
		
		/// <summary>
		/// Initiate taking a screenshot.
		/// </summary>
		/// <param name="completeAction">Event for screenshot taken</param>
		/// <param name="rect">Rectangle</param>
		public void TakeScreenshot(Action<byte[]> completeAction, Rect? rect = null)
        {
            IsScreenshotComplete = false;
			_gO = new GameObject("AutomationScreenShotObject");
            UnityEngine.Camera camera = UnityEngine.Camera.main;
			
			if (_asp == null) _asp = _gO.AddComponent<AutomationScreenshotProcess>();
			_asp.CompleteAction = completeAction;

			if (rect == null)
			{
				var v1 = Translator.PointToVector(new Point(0, 0));
				var v2 = Translator.PointToVector(new Point(800, 600));
				
				v1 = camera.WorldToScreenPoint(v1);
				v2 = camera.WorldToScreenPoint(v2);

				// Uses v2.y as the bottom edge and v1.y - v2.y as the height, so the height is
				// positive only when the first corner maps higher on screen. For example, v1.y=600
				// and v2.y=0 give y 0 and height 600.
				_asp.Rect = new Rect(v1.x, v2.y, (v2.x - v1.x), (v1.y - v2.y));
			}
			else
			{
				var v1 = Translator.PointToVector(new Point(rect.Value.xMin, rect.Value.yMin));
				var v2 = Translator.PointToVector(new Point(rect.Value.xMax, rect.Value.yMax));

				v1 = camera.WorldToScreenPoint(v1);
				v2 = camera.WorldToScreenPoint(v2);

				_asp.Rect = new Rect(v1.x, v2.y, (v2.x - v1.x), (v1.y - v2.y));
			}

            // The handler is added on every call and removes itself on completion, so one
            // screenshot does not notify twice.
            _asp.ScreenshotCompleted += new EventHandler<ScreenshotEventArgs>(asp_ScreenshotCompleted);
            _asp.StartCoroutine(_asp.TakeScreenShot());
        }

		/// <summary>
		/// Event for screenshot completed, raises the screenshot completed event and destroys the game object.
		/// </summary>
		/// <param name="sender">screenshot process object</param>
		/// <param name="e">Event args</param>
        void asp_ScreenshotCompleted(object sender, ScreenshotEventArgs e)
        {
            _asp.ScreenshotCompleted -= new EventHandler<ScreenshotEventArgs>(asp_ScreenshotCompleted);
            IsScreenshotComplete = true;
            // The relayed arguments carry the same byte array but leave ScreenshotObject null
            // instead of passing the process component.
            _screenShotCompleted.RaiseEvent(this, 
				new ScreenshotEventArgs { ImageBytes = e.ImageBytes, ScreenshotObject = null });
			if (_gO != null)
			{
				UnityEngine.Object.Destroy(_gO);
			}
        }
    }

    public class ScreenshotEventArgs : EventArgs
    {
        public byte[] ImageBytes { get; protected internal set; }
        public string Handled { get; protected internal set; }
        public UnityEngine.Object ScreenshotObject { get; protected internal set; }
    }

	/// <summary>
	/// Automation screenshot process.
	/// </summary>
	public class AutomationScreenshotProcess : MonoBehaviour
	{
		/// <summary>
		/// Screen-pixel area that TakeScreenShot reads. It must be set before the coroutine starts.
		/// </summary>
		public Rect Rect;

		public Action<byte[]> CompleteAction;

		/// <summary>
		/// Event for Screenshot completed
		/// </summary>
		public event EventHandler<ScreenshotEventArgs> ScreenshotCompleted
		{
			add { _screenShotCompleted += value; }
			remove { _screenShotCompleted -= value; }
		}
		private EventHandler<ScreenshotEventArgs> _screenShotCompleted;

		/// <summary>
		/// Take a screenshot of the rectangle.
		/// </summary>
		/// <returns></returns>
		public IEnumerator TakeScreenShot()
		{
			// ReadPixels copies from the rendered frame, so the read waits until rendering for
			// this frame has finished.
			yield return new WaitForEndOfFrame();

			// The size is truncated to whole pixels, so a width of 799.6 becomes 799.
			Texture2D renderResult = new Texture2D((int)Rect.width, (int)Rect.height);
			renderResult.ReadPixels(Rect, 0, 0);
			renderResult.Apply();

			byte[] bytes = renderResult.EncodeToPNG();
			// Only the PNG byte array outlives the texture, which is destroyed right after
			// encoding.
			UnityEngine.Object.Destroy(renderResult);
			// The caller's action runs before the event, and invoking a null CompleteAction
			// throws.
			CompleteAction.Invoke(bytes);

			_screenShotCompleted.RaiseEvent(this, new ScreenshotEventArgs { ImageBytes = bytes, ScreenshotObject = this });
		}
	}
}
