/*
 * Serves as the jungle habitat's asset source for the Mercury IAssetLoader interface. Fixed
 * strings give Resources-relative JSON and prefab paths, button sprite names and on-screen
 * messages. Audio clips, prefabs and lookup arrays are assigned to public fields on this component
 * and handed out through read-only properties. Name lookups scan the Hats, StoreItems and skin
 * texture arrays for an exact object name. Data files are read in two steps: LoadLocalResource
 * pulls a TextAsset through Resources.Load, and DeserializeLocalFile parses its text with
 * Json.NET, so a caller such as the store info needs only a path property and a target type.
 */
using System;
using Newtonsoft.Json;
using Imagine.Interface.Framework;
using UnityEngine;

public class JungleHabitatAssetLoader : MonoBehaviour, IDisposable, Imagine.Mercury.IAssetLoader
{
    /// <summary>
    /// Resources.Load paths are relative to a Resources folder and carry no file extension, so this
    /// and the three JSON paths below name TextAssets stored under JsonData, meant to be passed to
    /// DeserializeLocalFile.
    /// </summary>
    public string PlacementOptionsPath {
        get {
            return "JsonData/PlacementOptionsData";
        }
    }

    public string MonkeyOptionsPath {
        get {
            return "JsonData/MonkeyOptions";
        }
    }

    public string HatStoreDataPath { 
        get {
            return "JsonData/HatStoreData";
        }
    }

    /// <summary>
    /// JungleHabitatStoreInfo passes this path to DeserializeLocalFile in its constructor to build
    /// its price and type tables, so renaming the asset breaks store setup as soon as that object
    /// is built.
    /// </summary>
    public string JungleHabitatStoreDataPath { 
        get {
            return "JsonData/JungleHabitatStoreData";
        }
    }

    //Path to camera used during ILE activity
    public string ILEActivityCameraPath {
        //Camera used for Jungle Habitat
        get {
            // Also a Resources-relative path, but it points at a prefab rather than a JSON file.
            return "Prefabs/Cameras/2D Camera";
        }
    }
    

    //Sprite Strings
    public string ActiveStateButtonSpriteName {
        // The four button-state getters only return fixed names, so a renamed sprite needs the
        // matching string changed here.
        get {
            return "Button_Base_Normal";
        }
    }

    public string InactiveStateButtonSpriteName {
        get {
            return "Button_Base_Dim";
        }
    }

    public string PressedStateButtonSpriteName {
        get {
            return "Button_Base_Depressed";
        }
    }

    public string HighlightStateButtonSpriteName {
        get {
            return "Button_Base_Hi";
        }
    }

    //Messages
    public string WelcomeMessage {
        // Message text is hard-coded English in these getters rather than read from the JSON data,
        // so changing the wording means editing this class.
        get { return "Welcome to your Imagine Museum Exhibit."; }
    }

    public string ClickHereMessage {
        get { return "Click Here"; }
    }

    public string MonkeyTutorialMessage {
        get { return "Click here to meet your monkey."; }
    }

    public string StoreTutorialMessage {
        get { return "Click here to go to the store."; }
    }

    public string TimeWarningMessage {
        get { return "Sizzling circuits! It's time to go!"; }
    }

    public string ClickLetsGoMessage {
        get { return "Click let's go!"; }
    }

    //AudioClips
    public AudioClip ButtonPressAudioClipInjection;
    /// <summary>
    /// Like ButtonPressAudioClipInjection above, these public fields are serialized by Unity and
    /// set in the Inspector; nothing in this class assigns them, so a slot left empty stays null.
    /// </summary>
    public AudioClip ClickLetsGoAudioClipInjection;
    public AudioClip TimerWarningAudioClipInjection;
    public AudioClip LightsOut1AudioClipInjection;
    public AudioClip LightsOut2AudioClipInjection;
    public AudioClip LightsOut3AudioClipInjection;
    public AudioClip LightsOut4AudioClipInjection;
    public AudioClip BananapultPullInjection;
    public AudioClip BananapultLaunchInjection;
    public AudioClip BongosInjection;
    public AudioClip TireSwingAudioClipInjection;
    public AudioClip VenusFlytrapAudioClipInjection;
    public AudioClip WelcomeAudioClipInjection;
    public AudioClip MonkeyTutorialAudioClipInjection;
    public AudioClip StoreTutorialAudioClipInjection;
    public AudioClip MusicAudioClipInjection;
    public AudioClip AmbientAudioClipInjection;
    public AudioClip VolcanoEruptAudioClipInjection;
    public AudioClip PianoChopsticksInjection;
    public AudioClip PianoScalesInjection;
    public AudioClip PianoSlamInjection;

    /// <summary>
    /// Each property below only returns its matching Injection field, exposing the Inspector
    /// assignments through IAssetLoader without giving callers a setter.
    /// </summary>
    public AudioClip ButtonPressAudioClip {
        get { return ButtonPressAudioClipInjection; }
    }

    public AudioClip ClickLetsGoAudioClip {
        get { return ClickLetsGoAudioClipInjection; }
    }

    public AudioClip TimerWarningAudioClip { 
        get { return TimerWarningAudioClipInjection; }
    }

    public AudioClip LightsOut1AudioClip {
        get { return LightsOut1AudioClipInjection; }
    }

    public AudioClip LightsOut2AudioClip { 
        get { return LightsOut2AudioClipInjection; }
    }

    public AudioClip LightsOut3AudioClip {
        get { return LightsOut3AudioClipInjection; }
    }

    public AudioClip LightsOut4AudioClip { 
        get { return LightsOut4AudioClipInjection; }
    }
    
    public AudioClip BananapultPull {
        get { return BananapultPullInjection; }
    }

    public AudioClip BananapultLaunch {
        get { return BananapultLaunchInjection; }
    }

    public AudioClip Bongos {
        get { return BongosInjection; }
    }

    public AudioClip TireSwingAudioClip {
        get { return TireSwingAudioClipInjection; }
    }

    public AudioClip VenusFlytrapAudioClip {
        get { return VenusFlytrapAudioClipInjection; }
    }

    public AudioClip WelcomeAudioClip {
        get { return WelcomeAudioClipInjection; }
    }

    public AudioClip MonkeyTutorialAudioClip {
        get { return MonkeyTutorialAudioClipInjection; }
    }

    public AudioClip StoreTutorialAudioClip {
        get { return StoreTutorialAudioClipInjection; }
    }
    
    /// <summary>
    /// The music and ambient clips are what JungleHabitatSceneManager.StartScene hands to the audio
    /// source manager when the scene starts.
    /// </summary>
    public AudioClip MusicAudioClip {
        get { return MusicAudioClipInjection; }
    }

    public AudioClip AmbientAudioClip { 
        get { return AmbientAudioClipInjection; }
    }

    public AudioClip VolcanoEruptAudioClip {
        get { return VolcanoEruptAudioClipInjection; }
    }

    public AudioClip PianoChopsticks { 
        get { return PianoChopsticksInjection; }
    }

    public AudioClip PianoScales {
        get { return PianoScalesInjection; }
    }

    public AudioClip PianoSlam {
        get { return PianoSlamInjection; }
    }

    //Prefabs
    public GameObject MonkeyPrefabInjection;
    /// <summary>
    /// Prefab references follow the same pattern as the clips: they are set in the Inspector and
    /// read back through the properties further down.
    /// </summary>
    public GameObject MonkeyCustomizerWidgetPrefabInjection;
    public GameObject MonkeyCustomizerColorButtonPrefabInjection;
    public GameObject MonkeyCustomizerHatButtonPrefabInjection;
    public GameObject MonkeyCustomizerColorPickerPrefabInjection;
    public GameObject JungleHabitatUIStorePrefabInjection;
    public GameObject JungleHabitatSellBackConfirmUIPrefabInjection;
    public GameObject UIRootPrefabInjection;
    public GameObject NavMenuUIPrefabInjection;
    public GameObject AdminMenuUIPrefabInjection;
    public GameObject AdminPasswordMenuUIPrefabInjection;
    public GameObject StoreButtonPrefabInjection;
    public GameObject ThrowableBananaPrefabInjection;
    public GameObject SandCastlePrefabInjection;
    public GameObject SandMonsterPrefabInjection;
    public GameObject TutorialArrow2DPrefabInjection;
    public GameObject TutorialArrow3DPrefabInjection;
    public GameObject PlacementIndicatorPrefabInjection;

    public GameObject MonkeyPrefab {
        get { return MonkeyPrefabInjection; }
    }

    public GameObject MonkeyCustomizerWidgetPrefab {
        get { return MonkeyCustomizerWidgetPrefabInjection; }
    }

    public GameObject MonkeyCustomizerColorButtonPrefab { 
        get { return MonkeyCustomizerColorButtonPrefabInjection; }
    }

    public GameObject MonkeyCustomizerHatButtonPrefab {
        get { return MonkeyCustomizerHatButtonPrefabInjection; }
    }

    public GameObject MonkeyCustomizerColorPickerPrefab {
        get { return MonkeyCustomizerColorPickerPrefabInjection; }
    }

    public GameObject JungleHabitatUIStorePrefab {
        get { return JungleHabitatUIStorePrefabInjection; }
    }

    public GameObject JungleHabitatSellBackConfirmUIPrefab {
        get { return JungleHabitatSellBackConfirmUIPrefabInjection; }
    }

    public GameObject UIRootPrefab {
        get { return UIRootPrefabInjection; }
    }

    public GameObject NavMenuUIPrefab {
        get { return NavMenuUIPrefabInjection; }
    }

    public GameObject AdminMenuUIPrefab {
        get { return AdminMenuUIPrefabInjection; }
    }

    public GameObject AdminPasswordMenuUIPrefab {
        get { return AdminPasswordMenuUIPrefabInjection; }
    }

    public GameObject StoreButtonPrefab {
        get { return StoreButtonPrefabInjection; }
    }

    public GameObject ThrowableBananaPrefab {
        get { return ThrowableBananaPrefabInjection; }
    }

    public GameObject SandCastlePrefab {
        get { return SandCastlePrefabInjection; }
    }

    public GameObject SandMonsterPrefab {
        get { return SandMonsterPrefabInjection; }
    }

    public GameObject TutorialArrow2DPrefab {
        get { return TutorialArrow2DPrefabInjection; }
    }

    public GameObject TutorialArrow3DPrefab {
        get { return TutorialArrow3DPrefabInjection; }
    }

    public GameObject PlacementIndicatorPrefab {
        get { return PlacementIndicatorPrefabInjection; }
    }

    /// <summary>
    /// These arrays back the name lookups below; element order only matters when two entries share
    /// a name, because the first match is returned.
    /// </summary>
    public Texture2D[] MonkeyCustomizerSkinColorTextures;
    public GameObject[] StoreItems;
    public GameObject[] Hats;

    /// <summary>
    /// Scans the array in order, comparing each texture's Unity object name exactly and
    /// case-sensitively. It returns the first match, or null when no texture has that name, and
    /// repeats the full scan on every call.
    /// </summary>
    public Texture2D MonkeyCustomizerSkinColorTexture(string textureName) {
        foreach (Texture2D texture in MonkeyCustomizerSkinColorTextures) {
            if (texture.name == textureName) {
                return texture;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same exact-name scan over StoreItems, but a miss returns this loader's own
    /// GameObject rather than null, so a caller cannot detect a miss with a null check.
    /// </summary>
    public GameObject StoreItem(string prefabName) {
        foreach (GameObject storeItem in StoreItems) {
            if (storeItem.name == prefabName) {
                return storeItem;
            }
        }
        return this.gameObject;       
    }

    /// <summary>
    /// Hat uses the same exact-name scan and the same fallback to this component's GameObject when
    /// no hat matches.
    /// </summary>
    public GameObject Hat(string prefabName) {
        foreach (GameObject hat in Hats) {
            if (hat.name == prefabName) {
                return hat;
            }
        }
        return this.gameObject;       
    }

    /// <summary>
    /// Loads the TextAsset at a Resources-relative path and parses its whole text with JsonConvert
    /// into T; JungleHabitatStoreInfo, for example, asks for a JungleHabitatStore from
    /// JungleHabitatStoreDataPath. Resources.Load returns null when nothing is at the path, so the
    /// asset.text read then throws before any parsing happens. Malformed JSON surfaces as a
    /// Json.NET exception.
    /// </summary>
    public T DeserializeLocalFile<T>(string path) {
        TextAsset asset = LoadLocalResource<TextAsset>(path);
        string text = asset.text;
        return JsonConvert.DeserializeObject<T>(text);
    }

    /// <summary>
    /// Resources.Load&lt;T&gt; returns null both when the path is missing and when the asset there
    /// is not of type T.
    /// </summary>
    public T LoadLocalResource<T>(string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path);
    }

    public void Dispose() {

    }
}
