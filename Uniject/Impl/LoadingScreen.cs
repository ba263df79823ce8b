/*
 * Shows a loading screen prefab chosen by type, with a progress bar, a loading caption and a
 * status line. The instantiated screen and the bar's base position and scale are static, so all
 * instances share one screen. Show must come first: until then the setters do nothing, and Hide
 * destroys both the screen and its copied bar material.
 */
using Imagine.Interface.Framework;
using UnityEngine;
using Imagine.Activities;

namespace Uniject.Impl
{
	public class LoadingScreen : ILoadingScreen
	{
		private static GameObject _screen;
		
		private ILogger _logger;
		private ProductConfigurator _config;
		// store out center position and scale of _progressQuad
		private static Vector3 _progressBaseCenter;
		private static Vector3 _progressBaseScale;
		private static LoadingScreenType currentScreenType;

		public LoadingScreen(ILogger log, ProductConfigurator config)
		{
			_logger = log;
			_config = config;
		}

		protected static Transform FindInDescendants(Transform transform, string name)
		{
			// Depth-first search that returns the first match in pre-order, or null if no
			// descendant has the name.
			foreach (Transform t in transform)
			{
				if (t.name == name)
					return t;
				Transform sub = FindInDescendants(t, name);
				if (sub) return sub;
			}
			return null;
		}

		public void Show(LoadingScreenType type)
		{
			// A different type needs a different prefab, so the old screen is destroyed and a new
			// one is loaded below.
			if (_screen && currentScreenType != type)
				Hide();
			currentScreenType = type;
			
			if (!_screen)
			{
				// The prefab path is "Prefabs/LoadingScreen" followed by the enum name of the
				// type.
				_screen = (GameObject)Object.Instantiate(Resources.Load("Prefabs/LoadingScreen" + type.ToString(), typeof(GameObject)));
				
				if (!_screen)
					throw new System.InvalidOperationException("No prefab included for loding screen " + type);

				// Make a copy of the progress quad's material since 
				// it's what we will be modifying.
				var quad = _progressQuad;
				_progressBaseCenter = quad.transform.localPosition;
				_progressBaseScale = quad.transform.localScale;
                quad.GetComponent<Renderer>().sharedMaterial = new Material(quad.GetComponent<Renderer>().sharedMaterial);
			}
            LoadingText = _config.Translate(LanguageString.LoadingDefault);
			Progress = 0.0f;
			Status = string.Empty;
		}

        
		public string LoadingText
		{
			set
            {
                if (!_screen)
                    return;
                var hierarchyTransform = FindInDescendants(_screen.transform, "LoadingText");
                hierarchyTransform.GetComponent<TextMesh>().text = value;
            }
		}
		

        private GameObject _progressQuad
	    {
	        get
            {
                // Looked up on every access rather than cached, and valid only while _screen
                // exists.
                var hierarchyTransform = FindInDescendants(_screen.transform, "LoadingBarProgress");
                return hierarchyTransform.gameObject;
            }
	    }

		public float Progress
		{
			set
			{
				if (!_screen)
					return;

				var progress = value;
				var quad = _progressQuad;

				// Scales the bar from its left edge. For example, with base center 0, base width 2
				// and progress 0.5, posX = -0.5 and the width is 1, so the left edge stays at -1.
				var posX = (progress - 1) * _progressBaseScale.x * 0.5f + _progressBaseCenter.x;
				quad.transform.localPosition = new Vector3(posX, _progressBaseCenter.y, _progressBaseCenter.z);
				quad.transform.localScale = new Vector3(_progressBaseScale.x * progress, _progressBaseScale.y, _progressBaseScale.z);

                Material material = quad.GetComponent<Renderer>().sharedMaterial;
                // Shrinking the texture scale with the width crops the texture instead of
                // squeezing it.
                material.SetTextureScale("_MainTex", new Vector2(progress, 1.0f));
			}
		}

		public string Status
		{
			set{
				if (!_screen)
					return;
                var hierarchyTransform = FindInDescendants(_screen.transform, "StatusText");
                hierarchyTransform.GetComponent<TextMesh>().text = value;
            }
		}

		public void Hide()
		{
			if (_screen)
			{
				// Destroys the material copy made in Show, along with the screen.
				Object.Destroy(_progressQuad.GetComponent<Renderer>().sharedMaterial);
				Object.Destroy(_screen);
			}
			_screen = null;
		}
	}
}
