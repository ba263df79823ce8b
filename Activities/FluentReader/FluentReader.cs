/*
 * Runs a reading-fluency activity as a chain of modules described by the embedded JSON. State1
 * turns the data set into a placeholder dictionary, has the deserializer build the modules and
 * their connections, takes the start module, then hands off to State2. State2 is re-entered
 * repeatedly: it runs the current module until that module reports Done, then steps to its
 * NextModule and enters State2 again. _currModule is the state the two states share, and LetsGo
 * disposes the modules through the deserializer's AllModules when the student leaves.
 */
namespace Imagine.Activities.FluentReader
{
  using QuaviTix.Extensions;
  using QuaviTix.Logging;
  using Imagine.Interface.Attributes;
  using Imagine.Interface.Enum;
  using Imagine.Interface.Event;
  using Imagine.Interface.Factory;
  using Imagine.Interface.Framework;
  using Imagine.Interface.Manager;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.UI;

  /// <summary>
  /// Reading fluency activity where the user is shown a passage and records themselves
  /// reading it aloud for a fixed amount of time.
  /// </summary>
  [ProductFeature(Product.ReadingPen)]
  [ActivityVisibility(ReleaseLevel.Retired, ReleaseVisibility.LegacyOnly)]
  public partial class FluentReader : Activity
  {
    /// <summary>
    /// The module currently running; State2 follows NextModule links until they run out.
    /// </summary>
    protected IActivityModule _currModule;
    /// <summary>
    /// Kept as a field because LetsGo reads AllModules from it after State1 has called Deserialize.
    /// </summary>
    private readonly ModuleDeserializer _moduleDeserializer;
    /// <summary>
    /// Turns the activity's DataSet into the dictionary whose values replace the $-marked
    /// placeholders in JSON.
    /// </summary>
    private readonly FluentReaderDataProvider _dataProvider;

    /// <summary>
    /// These ids link the [State] attributes to the GoToState calls, so a renumbered constant moves
    /// both together.
    /// </summary>
    protected const int STATE_BEGIN = 1;
    protected const int STATE_RUN_MODULES = 2;

    /// <summary>
    /// Describes media, modules, their connections and the start module; $Title$, $Passage$,
    /// $FontSize$ and $RecordingName$ are filled from the data dictionary at load.
    /// </summary>
    private const string JSON = "{\"medias\": {\"splashBg\": {\"type\": \"Graphic\",\"mediaName\": \"splashBG\"},\"recordBtn\": {\"type\": \"Graphic\",\"mediaName\": \"recordBtn\",\"highlightSprite\": \"recordBtn_hi\"},\"envelopeBtn\": {\"type\": \"Graphic\",\"mediaName\": \"emvelope\"},\"mainBg\": {\"type\": \"Graphic\",\"mediaName\": \"bg\"},\"recordBtn_on\": {\"type\": \"Graphic\",\"mediaName\": \"recordBtn_on\"},\"envelopeTop\": {\"type\": \"Graphic\",\"mediaName\": \"envelope_top\"},\"envelopeBottom\": {\"type\": \"Graphic\",\"mediaName\": \"envelope_bottom\"},\"introVid\": {\"type\": \"Video\",\"mediaName\": \"intro\"},\"audio1\": {\"type\": \"Audio\",\"mediaName\": \"splashaudio\"},\"audio2\": {\"type\": \"Audio\",\"mediaName\": \"instruct7\",\"audioType\": \"L1Fade\"},\"audio3\": {\"type\": \"Audio\",\"mediaName\": \"instruct8\",\"audioType\": \"L1Fade\"},\"audio4\": {\"type\": \"Audio\",\"mediaName\": \"instruct9\",\"audioType\": \"L1Fade\"},\"audio5\": {\"type\": \"Audio\",\"mediaName\": \"instruct10\",\"audioType\": \"L1Fade\"},\"audio6\": {\"type\": \"Audio\",\"mediaName\": \"instruct11\"},\"audio7\": {\"type\": \"Audio\",\"mediaName\": \"beep\",\"audioType\": \"Sfx\"},\"wooshSfx\": {\"type\": \"Audio\",\"mediaName\": \"wooshSfx\",\"audioType\": \"Sfx\"},\"navbar\": {\"type\": \"Graphic\",\"mediaName\": \"navbar\"}},\"modules\": {\"m_SetupSprites\": {\"type\": \"SetupSpritesModule\",\"sprites\": [\"mainBg\",\"recordBtn\",\"recordBtn_on\",\"splashBg\",\"envelopeBtn\",\"navbar\"],\"spriteLocations\": [\"0,0\",\"350,505\",\"350,505\",\"0,0\",\"310,600\",\"0,517\"],\"spriteZIndicies\": [0,4,5,1,2,10],\"spriteVisibilities\": [\"true\",\"false\",\"false\",\"true\",\"true\",\"false\"]},\"m_SetupAudioHighlights\": {\"type\": \"SetUpAudioHighlights\",\"audios\": [\"audio2\",\"audio3\",\"audio5\"],\"highlightables\": [\"recordBtn\",\"recordBtn\",\"envelopeBtn\"]},\"m_SplashScreen\": {\"type\": \"SplashScreenModule\",\"screenGraphic\": \"splashBg\",\"screenAudio\": \"audio1\",\"disposeOnEnd\": \"false\"},\"m_PlayVideo\": {\"type\": \"VideoPlayerModule\",\"video\": \"introVid\",\"videoZIndex\": 2,\"disposeOnEnd\": \"false\"},\"m_DisposeIntroSprites\": {\"type\": \"DisposeSpritesModule\",\"sprites\": [\"splashBg\",\"introVid\"]},\"m_DisplayPassage\": {\"type\": \"DisplayPassageModule\",\"title\": \"$Title$\",\"titleBuffer\": 10,\"passage\": \"$Passage$\",\"passageLoc\": \"30,45\",\"passageZIndex\": 1,\"passageWidth\": 750,\"passageFontSize\": \"$FontSize$\",\"titleFontSize\": 24},\"m_PressRecordBtn\": {\"type\": \"ButtonPressModule\",\"buttonGraphic\": \"recordBtn\",\"buttonAudio\": \"audio2\",\"highlightOnPress\": \"true\",\"repeatAudio\": \"audio3\",\"postAudio\": \"audio7\"},\"m_ShowRecordOnBtn\": {\"type\": \"SetupSpritesModule\",\"sprites\": [\"recordBtn\",\"recordBtn_on\"],\"spriteVisibilities\": [\"false\",\"true\"]},\"m_StartRecording\": {\"type\": \"StartRecordingModule\",\"recordingName\": \"$RecordingName$\"},\"m_ShowRecordOffBtn\": {\"type\": \"SetupSpritesModule\",\"sprites\": [\"recordBtn\",\"recordBtn_on\"],\"spriteVisibilities\": [\"true\",\"false\"]},\"m_DelayOneMinue\": {\"type\": \"DelayTimerModule\",\"interval\": 60000,\"postAudio\": \"audio4\"},\"m_DelayTwoSeconds\": {\"type\": \"DelayTimerModule\",\"interval\": 2000},\"m_StopRecording\": {\"type\": \"StopRecordingModule\",\"recordingName\": \"$RecordingName$\",\"saveRecording\": \"true\"},\"m_MoveEnvelopeOnScreen\": {\"type\": \"MoveSpritesModule\",\"sprites\": [\"envelopeBtn\"],\"destinations\": [\"310,340\"],\"times\": [500],\"easeTypes\": [\"EaseInOutQuad\"]},\"m_HideRecordBtn\": {\"type\": \"SetupSpritesModule\",\"sprites\": [\"recordBtn\",\"recordBtn_on\"],\"spriteVisibilities\": [\"false\",\"false\"]},\"m_PressEnvelopeBtn\": {\"type\": \"ButtonPressModule\",\"buttonGraphic\": \"envelopeBtn\",\"buttonAudio\": \"audio5\",\"highlightOnPress\": \"true\",\"repeatAudio\": \"audio5\",\"buttonTimeoutInterval\": 4000,\"pauseOnlyOnEnable\": \"true\"},\"m_MoveEnvelopeOffScreen\": {\"type\": \"MoveSpritesModule\",\"sprites\": [\"envelopeBtn\"],\"destinations\": [\"850,300\"],\"times\": [500],\"easeTypes\": [\"EaseInBack\"],\"moveAudio\": \"wooshSfx\"},\"m_ShowLetsGoBtn\": {\"type\": \"NavbarModule\",\"buttonsToEnable\": [\"LetsGo\"],\"showNavbar\": \"true\",\"postAudio\": \"audio6\",\"repeatAudio\": \"audio6\"},\"END\": {\"type\": \"ActivityEndModule\"}},\"connections\": {\"m_SetupSprites\": {\"OnSpritesSetup\": \"m_SetupAudioHighlights\"},\"m_SetupAudioHighlights\": {\"OnHighlightablesSetUp\": \"m_SplashScreen\"},\"m_SplashScreen\": {\"OnSplashScreenEnd\": \"m_PlayVideo\"},\"m_PlayVideo\": {\"OnVideoEnd\": \"m_DisposeIntroSprites\"},\"m_DisposeIntroSprites\": {\"OnSpritesDisposed\": \"m_DisplayPassage\"},\"m_DisplayPassage\": {\"OnPassageShown\": \"m_PressRecordBtn\"},\"m_PressRecordBtn\": {\"OnButtonPressed\": \"m_ShowRecordOnBtn\"},\"m_ShowRecordOnBtn\": {\"OnSpritesSetup\": \"m_StartRecording\"},\"m_StartRecording\": {\"OnRecordingStart\": \"m_DelayOneMinue\"},\"m_DelayOneMinue\": {\"OnDelayEnded\": \"m_ShowRecordOffBtn\"},\"m_ShowRecordOffBtn\": {\"OnSpritesSetup\": \"m_DelayTwoSeconds\"},\"m_DelayTwoSeconds\": {\"OnDelayEnded\": \"m_StopRecording\"},\"m_StopRecording\": {\"OnRecordingStop\": \"m_HideRecordBtn\"},\"m_HideRecordBtn\": {\"OnSpritesSetup\": \"m_MoveEnvelopeOnScreen\"},\"m_MoveEnvelopeOnScreen\": {\"OnSpritesMoveEnded\": \"m_PressEnvelopeBtn\"},\"m_PressEnvelopeBtn\": {\"OnButtonPressed\": \"m_MoveEnvelopeOffScreen\",\"OnButtonTimeout\": \"m_MoveEnvelopeOffScreen\"},\"m_MoveEnvelopeOffScreen\": {\"OnSpritesMoveEnded\": \"m_ShowLetsGoBtn\"},\"m_ShowLetsGoBtn\": {\"OnNavbarDone\": \"END\"}},\"startModule\": \"m_SetupSprites\"}";

    public FluentReader(ActivityDependencies dependencies) : base(dependencies)
    {
      // Receives the managers, factories and uploader that module constructors take. For example,
      // ButtonPressModule receives the timer factory, and the recording modules receive the
      // recording manager and uploader.
      this._moduleDeserializer = new ModuleDeserializer(
        DynamicDataProvider,
        Factory.GraphicFactory,
        Factory.AudioFactory,
        Factory.VideoFactory,
        Factory.TextFactory,
        MediaSet,
        StateManager,
        AudioManager,
        RecordingManager,
        _recordingsUploader,
        Factory.ActivityTimerFactory,
        TimeOutManager,
        NavBar,
        DataSet
      );

      _dataProvider = new FluentReaderDataProvider(DynamicDataProvider, LoggingManager);
    }

    [State(STATE_BEGIN)]
    public void State1()
    {
      // Interaction counts from 0 for each entry into the state, so case 0 runs once per activity
      // start.
      switch (StateManager.Interaction)
      {
        // Modules must be built from the data set before State2 runs, since State2 relies on
        // _currModule.
        case 0: // Standard initialization
          // The dictionary is built once per start. m_StartRecording and m_StopRecording both use
          // $RecordingName$, so both resolve to the same recording key.
          var data = _dataProvider.GetDatasetDataDictionary(base.DataSet);
          // Deserialize must finish before StartModule is read on the next line, since that value
          // comes from this call.
          this._moduleDeserializer.Deserialize(JSON, data);
          // With this JSON, the first module is m_SetupSprites. A null start module would make
          // State2 stop with only its warning.
          _currModule = this._moduleDeserializer.StartModule;
          break;
        case 1:
          // Moving to a separate state lets State2 be re-entered for each module step.
          StateManager.GoToState(STATE_RUN_MODULES);
          // The interactions of the new state start over, so State2 does not inherit this state's
          // count.
          break;

        // Any interaction after the state change repeats instead of advancing, which keeps State1
        // idle.
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Each call either runs one interaction of the current module or advances the chain. It never
    /// does both in the same call.
    /// </summary>
    [State(STATE_RUN_MODULES)]
    public void State2()
    {
      // A null module stops the activity in place with only a warning; this also happens after the
      // last module if its NextModule is null.
      if (_currModule == null)
      {
        // Logging is the only signal here; nothing ends the activity or moves the student on from
        // this point.
        LoggingManager.Warning("_currModule is null; activity module transitions may have not been set up properly.");
        // Returning leaves the state in place, so State2 is entered with the same null module and
        // warns again each time.
        return;
      }

      // Re-entering the same state after advancing lets the next module start on a fresh
      // interaction count.
      if (_currModule.Done)
      {
        // Following the JSON connections, m_PressEnvelopeBtn's press and timeout both name
        // m_MoveEnvelopeOffScreen, so either outcome continues at the same module.
        _currModule = _currModule.NextModule;
        // Going back to the same state restarts the interaction count at 0, which the next
        // module's InternalRun switch relies on for its setup case.
        StateManager.GoToState(STATE_RUN_MODULES);
      }
      else
        _currModule.Run();
    }

    /// <summary>
    /// Disposing every module here unhooks button and audio handlers once the student leaves.
    /// </summary>
    public override void LetsGo()
    {
      // The base activity's own LetsGo handling runs before any module is disposed.
      base.LetsGo();

      // AllModules covers every module built from the JSON, not only those the chain reached, so
      // modules that never ran are disposed as well; ButtonPressModule's Dispose removes its
      // handlers even if they were never added.
      foreach (var module in _moduleDeserializer.AllModules)
      {
        // SafeDispose comes from QuaviTix.Extensions and is called on each module in turn.
        module.SafeDispose();
      }
    }
  }
}
