/*
 * Spawns the habitat monkey and keeps its colour, pattern and hat in step with two downloads that
 * may finish before or after the monkey exists. The constructor subscribes to the monkey data and
 * hat data events, and Dispose removes the same three handlers. Each download handler stores what
 * it received and applies it at once if Create has already run. Otherwise Create applies it later
 * by checking the downloaded flags. Hats are instantiated under the monkey's head joint, and
 * loaded hat prefabs are cached by hat type.
 */
namespace Imagine.Mercury
{
	using System;
	using System.Collections.Generic;

	using QuaviTix;
	using QuaviTix.Extensions;
	using Imagine.Interface.Framework;
	using Uniject.Impl;

	using UnityEngine;
	using Object = UnityEngine.Object;

	///<summary>
	/// Creates the Monkey
	///</summary>
	public class MonkeyFactory : IDisposable, IMonkeyFactory, IReady
	{
		private IAssetLoader _assetLoader;
		private IMonoBehaviourHookFactory _hookFactory;
		private IEventBus _eventBus;
		private IMonkeyAIFactory _monkeyAIFactory;
		private IMonkeyData _monkeyData;
		private IHatData _hatData;
		private Imagine.Interface.Framework.ILogger _logger;

		/// <summary>
		/// Set by Create from the renderer. ApplyMonkeyCustomization needs it, so that method is
		/// only called inside Create after this is set, or once _monkeyCreated is true.
		/// </summary>
		private Material _monkeyMaterial;
		private QuaviTix.Color _monkeyColor;
		private string _monkeyTextureName;
		private bool _monkeyCustomizationDownloaded;
		private bool _monkeyCreated;
		private GameObject _monkeyHeadJoint;
		private Transform _monkeyTransform;

		private bool _hatDataDownloaded;
		private GameObject _currentlyEquippedHat;
		/// <summary>
		/// Keyed by hat type only, so a type's prefab name matters only the first time that type is
		/// loaded.
		/// </summary>
		private Dictionary<HatType, GameObject> _cachedHats = new Dictionary<HatType, GameObject>();
		private HatType _requestedHatType;
		private string _requestedHatPrefabName = string.Empty;

		public MonkeyFactory(IEventBus eventBus, IAssetLoader assetLoader, IMonoBehaviourHookFactory hookFactory, IMonkeyAIFactory monkeyAIFactory, IMonkeyData monkeyData, IHatData hatData, Imagine.Interface.Framework.ILogger logger)
		{
			this._assetLoader = assetLoader;
			this._hookFactory = hookFactory;
			this._eventBus = eventBus;
			this._monkeyAIFactory = monkeyAIFactory;
			this._monkeyData = monkeyData;
			this._hatData = hatData;
			this._logger = logger;

			this._monkeyData.Downloaded += MonkeyDataDownloaded;
			this._hatData.Downloaded += HatDataDownloaded;
			this._hatData.HatSelected += HatSelected;
		}

		/// <summary>
		/// Becomes true after the first monkey data download attempt, whether it succeeded or
		/// failed.
		/// </summary>
		public bool IsReady { get; private set; }
			
     	public void Dispose()
		{
			this._monkeyData.Downloaded -= MonkeyDataDownloaded;
			this._hatData.Downloaded -= HatDataDownloaded;
			this._hatData.HatSelected -= HatSelected;
		}

		private void MonkeyDataDownloaded(object sender, SuccessArgs successArgs)
		{
			if (successArgs.Success) 
			{
				this._monkeyColor = this._monkeyData.ImagineColor;
				this._monkeyTextureName = this._monkeyData.PatternName;

				if (this._monkeyCreated) 
				{
					this.ApplyMonkeyCustomization();
				}
			}
			else
			{
				this._logger.Warning("Downloading MonkeyCustomization failed. Using default monkey instead.");
			}
			
			// Set even on failure, so Create still calls ApplyMonkeyCustomization with whatever
			// colour and pattern name are currently held.
			this._monkeyCustomizationDownloaded = true;
			IsReady = true;
		}

		private void HatDataDownloaded(object sender, SuccessArgs e)
		{
			if (e.Success) 
			{
				this._requestedHatType = this._hatData.CurrentlyEquippedHatType;
				this._requestedHatPrefabName = this._hatData.CurrentlyEquippedHatPrefabName;
			}
			else
			{
				this._logger.Warning("Downloading HatData failed.");
			}

			// On failure, the previously held type and prefab name are equipped again.
			if (this._monkeyCreated) 
			{
				this.HatSelected(sender, new HatEquippedArgs(this._requestedHatType, this._requestedHatPrefabName));
			}

			this._hatDataDownloaded = true;
		}

    	public IDisposable Create()
		{
			GameObject monkey = Object.Instantiate(this._assetLoader.MonkeyPrefab) as GameObject;

			this._monkeyTransform = monkey.transform;
			// Fixed spawn position in world space, with the rotation reset to identity.
			monkey.transform.position = new Vector3(5.34f, 0.1f, -2.72f);
			monkey.transform.rotation = Quaternion.identity;

			// Renderer.material gives this renderer its own material instance, so later colour and
			// texture changes affect only this monkey.
			this._monkeyMaterial = monkey.transform.Find("MESH/Mesh").GetComponent<Renderer>().material;

			if (_monkeyCustomizationDownloaded) 
			{
				this.ApplyMonkeyCustomization();
			}

			IAI monkeyAI = _monkeyAIFactory.Create(monkey);

			var monkeyController = new HabitatMonkeyController(this._eventBus, monkeyAI, monkeyMaterial: this._monkeyMaterial);

			this._hookFactory.Create(monkeyController, monkey);

			// HatSelected treats a null head joint as meaning no monkey exists yet, so the joint
			// must be set before the pending hat is equipped just below.
			this._monkeyHeadJoint = monkey.transform.Find("BND/monkey14:Neck_BND/monkey14:Head_BND").gameObject;

			if (this._hatDataDownloaded)
			{
				this.HatSelected(null, new HatEquippedArgs(this._requestedHatType, this._requestedHatPrefabName));
			}
			
			// Set last, so download handlers that run after this point apply their changes
			// directly instead of waiting for Create.
			this._monkeyCreated = true;

			return monkeyController;
		}

		public Transform GetMonkeyTransform()
		{
			return this._monkeyTransform;
		}
	
		/// <summary>
		/// Handles live HatSelected events as well as the calls from HatDataDownloaded and Create.
		/// Before Create there is no head joint, so the request is only stored and flagged for
		/// Create to equip later.
		/// </summary>
		public void HatSelected(object sender, HatEquippedArgs e)
		{
			this._requestedHatType = e.HatType;
			this._requestedHatPrefabName = e.PrefabName;

			if (this._monkeyHeadJoint == null)
			{
				this._hatDataDownloaded = true;
				return;
			}

			if (this._currentlyEquippedHat != null)
			{
				Object.Destroy(this._currentlyEquippedHat);
			}

			// HatType.None removes the current hat without adding a new one.
			if (e.HatType == HatType.None)
			{
				return;
			}

			GameObject hatInAssetBundle = null;
			if (_cachedHats.ContainsKey(e.HatType))
			{
				hatInAssetBundle = _cachedHats[e.HatType];
			}

			if (hatInAssetBundle == null)
			{
				hatInAssetBundle = this._assetLoader.Hat(e.PrefabName);
				_cachedHats.Add(e.HatType, hatInAssetBundle);
			}

			GameObject hat = UnityEngine.Object.Instantiate(hatInAssetBundle) as GameObject;

			hat.transform.parent = this._monkeyHeadJoint.transform;
			hat.transform.localPosition = Vector3.zero;
			// The hat is snapped to the head joint's origin with a fixed local rotation and unit
			// scale.
			hat.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, -90.0f);
			hat.transform.localScale = Vector3.one;
			this._currentlyEquippedHat = hat;
		}

		private void ApplyMonkeyCustomization()
		{
			this._monkeyMaterial.color = this._monkeyColor.ToUnityColor();
			Texture2D monkeyPattern = this._assetLoader.MonkeyCustomizerSkinColorTexture(this._monkeyTextureName);

			// A missing texture leaves the material's current texture in place, while the colour
			// above still changes.
			if (monkeyPattern != null)
			{
				this._monkeyMaterial.mainTexture = monkeyPattern;
			}
		}
	}
}
