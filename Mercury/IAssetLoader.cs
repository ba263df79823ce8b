/*
 * Gathers the content a session uses behind one interface: message text, button sprite names,
 * paths to data files, audio clips and prefabs, plus lookups by name for skin textures, store
 * items and hats. Because it extends IDisposable, its owner should call Dispose once the loaded
 * content is no longer needed. DeserializeLocalFile turns the file at a path into an object of
 * whatever type the caller asks for.
 */
using Imagine.Mercury.AI.BehaviorTree;

using System;

using UnityEngine;

namespace Imagine.Mercury
{
	public interface IAssetLoader : IDisposable
	{
		string WelcomeMessage { get; }
		string ClickHereMessage { get; }
		string MonkeyTutorialMessage { get; }
		string StoreTutorialMessage { get; }
		string TimeWarningMessage { get; }
		string ClickLetsGoMessage { get; }
		/// <summary>
		/// These four names line up with the four ButtonState values, one sprite per state.
		/// </summary>
		string ActiveStateButtonSpriteName { get; }
		string InactiveStateButtonSpriteName { get; }
		string PressedStateButtonSpriteName { get; }
		string HighlightStateButtonSpriteName { get; }
		/// <summary>
		/// These return paths as strings rather than loaded content.
		/// </summary>
		string PlacementOptionsPath { get; }
		string MonkeyOptionsPath { get; }
		string HatStoreDataPath { get; }
		string JungleHabitatStoreDataPath { get; }
		string ILEActivityCameraPath { get; }
		AudioClip ButtonPressAudioClip { get; }
		AudioClip ClickLetsGoAudioClip { get; }
		AudioClip TimerWarningAudioClip { get; }
		AudioClip LightsOut1AudioClip { get; }
		AudioClip LightsOut2AudioClip { get; }
		AudioClip LightsOut3AudioClip { get; }
		AudioClip LightsOut4AudioClip { get; }
		AudioClip BananapultPull { get; }
		AudioClip BananapultLaunch { get; }
		AudioClip Bongos { get; }
		AudioClip TireSwingAudioClip { get; }
		AudioClip VenusFlytrapAudioClip { get; }
		AudioClip WelcomeAudioClip { get; }
		AudioClip MonkeyTutorialAudioClip { get; }
		AudioClip StoreTutorialAudioClip { get; }
		AudioClip MusicAudioClip { get; }
		AudioClip AmbientAudioClip { get; }
		AudioClip VolcanoEruptAudioClip { get; }
		AudioClip PianoChopsticks { get; }
		AudioClip PianoScales { get; }
		AudioClip PianoSlam { get; }
		GameObject MonkeyPrefab { get; }
		GameObject MonkeyCustomizerWidgetPrefab { get; }
		GameObject MonkeyCustomizerColorButtonPrefab { get; }
		GameObject MonkeyCustomizerHatButtonPrefab { get; }
		GameObject MonkeyCustomizerColorPickerPrefab { get; }
		GameObject JungleHabitatUIStorePrefab { get; }
		GameObject JungleHabitatSellBackConfirmUIPrefab { get; }
        GameObject UIRootPrefab { get; }
        GameObject NavMenuUIPrefab { get; }
		GameObject AdminMenuUIPrefab { get; }
		GameObject AdminPasswordMenuUIPrefab { get; }
		GameObject StoreButtonPrefab { get; }
		GameObject ThrowableBananaPrefab { get; }
		GameObject SandCastlePrefab { get; }
		GameObject SandMonsterPrefab { get; }
		GameObject TutorialArrow2DPrefab { get; }
		GameObject TutorialArrow3DPrefab { get; }
		GameObject PlacementIndicatorPrefab { get; }

		/// <summary>
		/// Unlike the fixed properties above, these each take the name of one texture or prefab and
		/// return that asset.
		/// </summary>
		Texture2D MonkeyCustomizerSkinColorTexture(string textureName);
		GameObject StoreItem(string prefabName);
		GameObject Hat(string prefabName);
		/// <summary>
		/// The caller chooses T, the type that the file's contents are read into.
		/// </summary>
		T DeserializeLocalFile<T>(string path);
	}
}
