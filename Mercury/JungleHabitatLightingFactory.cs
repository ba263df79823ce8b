/*
 * Builds the jungle habitat lighting from objects already in the scene. Create finds the
 * JungleHabitatLights object by name and takes the Light components from four named children. It
 * gets a 2D audio source for lights and passes all of these to a new controller. Then it gives the
 * controller and the scene object to the hook factory.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public class JungleHabitatLightingFactory : ILightingFactory
	{
		private IEventBus _eventBus;
		private IAssetLoader _assetLoader;

		private IMonoBehaviourHookFactory _hookFactory;
		private IAudioSourceFactory _audioSourceFactory;

		public JungleHabitatLightingFactory(IEventBus eventBus,
												IAssetLoader assetLoader,
												IMonoBehaviourHookFactory hookFactory,
												IAudioSourceFactory audioSourceFactory)
		{
			_eventBus = eventBus;
			_assetLoader = assetLoader;

			_hookFactory = hookFactory;
			_audioSourceFactory = audioSourceFactory;
		}

		public void Create()
		{
			// GameObject.Find only returns active objects and returns null when none matches, so
			// the scene must be loaded with this object active.
			GameObject jungleHabitatLights = GameObject.Find("JungleHabitatLights");

			// Transform.Find returns null for a missing child name, so each name must match
			// exactly or the chained GetComponent call throws.
			Light directionalLight = jungleHabitatLights.transform.Find("DirectionalLight").GetComponent<Light>();
			Light spotlightCenter = jungleHabitatLights.transform.Find("SpotlightCenter").GetComponent<Light>();
			Light spotlightLeft = jungleHabitatLights.transform.Find("SpotlightLeft").GetComponent<Light>();
			Light spotlightRight = jungleHabitatLights.transform.Find("SpotlightRight").GetComponent<Light>();


			//Get AudioSource
			AudioSource audioSource = _audioSourceFactory.Get2DAudioSource(AudioSourceType.Lights);

			//Create Controller
			JungleHabitatLightingController jungleHabitatLightingController = new JungleHabitatLightingController(_eventBus,
																													_assetLoader,
																													directionalLight,
																													spotlightCenter,
																													spotlightLeft,
																													spotlightRight,
																													audioSource);

			//Create MonoBehaviour Hook
			_hookFactory.Create(jungleHabitatLightingController, jungleHabitatLights);
		}
	}
}
