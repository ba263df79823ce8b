/*
 * Runs the Spanish version of a letter shape and sound activity as a subclass that overrides state
 * handlers 1, 2, 3, 4 and 31 and the media setup. Each state method switches on
 * StateManager.Interaction, handles a few interaction numbers itself and passes the rest to the
 * inherited step (Initialize, IntroduceLetter, TraceLetter, SelectFirstLetterOfWord, Correct).
 * Datasets 49 to 52 add an intro video and "_HAndQ" instruction audio, and 51 and 52 also swap in
 * "letter_q" clips. Media is built through InitializeMedia, then InitializeSpanishMedia, then
 * InitializeUniqueAudiosAndGraphics, with each download handed to StateManager.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.LetterShapesAndSounds;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.LasLetrasYSusSonidos
{
  [ProductFeature(new[]{ Product.Pro })]
	[ActivityVisibility(ReleaseLevel.Staging, ReleaseVisibility.Experimental)]
	public class LasLetrasYSusSonidos: LetterShapesAndSounds.LetterShapesAndSounds
  {
    // Used as the pause in state 1, interaction 15, after the child is asked to say the letter.
    protected override int LETTER_SOUND_TIMER_DELAY { get { return 2000; } }
    protected override int LETTER_DRAWING_TOLERANCE { get { return 80; } }
    // With a minimum of 1, state 31 plays the correct-letter sequence as soon as CorrectClicks
    // reaches 1.
    protected override int CORRECT_FEEDBACK_MINIMUM { get { return 1; } }
    // State 31 plays _aLSAS_14 only while _correctClicks is below 2, so the prompt stops once the
    // second correct click is counted.
    protected override int CORRECT_FEEDBACK_MAXIMUM { get { return 2; } }

    protected IGraphic _tracingBackground;
    protected IGraphic _gFirstLetterHi;
    protected AudioSequence _tracingIntroduction;
    protected AudioSequence _aLSAS_8;
    protected AudioSequence _aLSAS_9;
    protected List<AudioSequence> _aRewardPossibilities;
    protected IGraphic _gLetterHi;

    protected IGraphic _gButtonYellow;

    private IVideo _introVideo;

    // State 1, interaction 0 sets this to "_HAndQ" for datasets 49 to 52 before it calls
    // InitializeMedia, because every instruction audio name is built from it there. Setting it
    // later would load the unsuffixed clips.
    private string HandQInstructions = "";

    // In state 4, the first-letter highlight gets an AliceBlue tint in these datasets only.
    private readonly List<int> _alternativeHighlightDatasets = new List<int>()
    {
      16, 23
    };

    private readonly char[] _vowelsLetters = { 'a', 'e', 'i'
, 'o', 'u' };
    // Lowercases the target letter and tests its first character against the five plain vowels.
    // For example, "E" becomes "e" and returns true, and "m" returns false. Accented characters
    // are not in the list.
    private bool IsVowel
    {
      get 
      {
        string letter = _targetLetter.ToLower();
        return _vowelsLetters.Contains(letter[0]);
      }
    }
    public LasLetrasYSusSonidos(ActivityDependencies dependencies)
      : base(dependencies)
    {
      // Pulls in the media of the "LetterShapesAndSounds" set so that the names this class
      // initializes can be found.
      StateManager.WaitFor(AddMediaFromAnotherMediaSet("LetterShapesAndSounds", true));
    }
    // Interaction 0 loads media and interaction 1 lays it out. Video datasets then jump straight
    // to state 2, skipping interactions 13 to 20. Other datasets run the letter prompt in 13 to 15
    // and finish in 20.
    [State(1)]
    public void EspanolInitialize()
    {
      switch(StateManager.Interaction)
      {
              case 0: 
          if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
          {
            // The video is created before InitializeMedia because HandQInstructions, set next,
            // must be in place while the audio names are built.
            _introVideo = InitializeVideo("_introVideo");
            HandQInstructions = "_HAndQ";
          }
          InitializeMedia();
          break;
              case 1: 
          if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
          {
            // The video is placed at the origin and given ZIndex 1000 so it covers the scene. The
            // regular letter is chosen and then hidden until the introduction reaches it.
            _introVideo.Location = Point.Origin;
            _introVideo.ZIndex = 1000;
            _introVideo.Visible = true; 
            _gLetter = _gRegularLetter;

            ConfigureMedia(); 
            _gLetter.Visible = false;
            StateManager.GoToState(2); 
          }
          else
          {
            ConfigureMedia(); 
            // Datasets that are neither capital nor LasLetras2 jump to interaction 10. The
            // inherited handler covers the interactions before 13 for them.
            if (!_isCapitalDataSet && !_isLasLetras2)
            {
              StateManager.GoToInteraction(10);
            }
          } 
          break;
              case 13:
          StateManager.WaitFor(AudioManager.Play(_aLSAS_5));
          break;
              case 14:
          StateManager.WaitFor(AudioManager.Play(_aSayLetter));
          break;
              case 15:
          StateManager.WaitFor(Delay(LETTER_SOUND_TIMER_DELAY, true));
          break;
              case 16: 
          // Skips interactions 17 to 19 so the handling below runs next.
          StateManager.GoToInteraction(20);
               break;
        case 20: 
          // Puts the letter one layer above the tracing-style background and attaches the
          // highlight as its child. The offset is the difference between the two rect centers,
          // which centers the child. For example, a 200x100 letter (center 100,50) and a 220x120
          // highlight (center 110,60) give (-10,-10), so the glow extends 10 pixels on every side.
          _gLetter.ZIndex = _gBackground5.ZIndex + 1;
          _gLetter.HighlightSprite = _gLetterHi;
          _gLetterHi.ChangeParentTo(_gLetter);
          _gLetterHi.Location = _gLetter.ScreenRect.RelativeCenter - _gLetterHi.ScreenRect.RelativeCenter;
          
          Initialize();
          break;
        default:
          Initialize();
          break;
      }
    }
    [State(2)]
    public void EspanolIntroduceLetter()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // The letter is disabled so it cannot be clicked while the video plays. The wait keeps
          // interaction 1 from starting until playback ends.
          _gLetter.Disable();
          if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
            StateManager.WaitFor(_introVideo.Play());
          
          break;
        case 1:
          if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
          {
            // Only the video datasets created the video, so only they dispose of it here.
            _introVideo.Dispose();
          }

          // Opacity starts at 0 so the 500 fade-in begins fully transparent while the old
          // background fades out.
          _tracingBackground.Location = Point.Origin;
          _tracingBackground.Visible = true;
          _tracingBackground.Opacity = 0;

          StateManager.WaitFor(_gBackground.FadeOut(500));
          StateManager.WaitFor(_tracingBackground.FadeIn(500));
          break;
        default:
          IntroduceLetter();
          break;
      }
    }
    [State(3)]
    public void EspanolTraceLetter()
    {
      switch (StateManager.Interaction)
      {
        // _timesTraced drives two passes of tracing. The spoken introduction plays only on the
        // first pass, and the first pass hears _aLSAS_9 where later passes hear _aLSAS_10.
        case 0:
          InitializeCommonTracingMedia();
          break;
        case 2:
          if (_timesTraced == 0)
            StateManager.WaitFor(AudioManager.Play(_tracingIntroduction));
          break;
        case 6:
          if (_timesTraced == 0)
            StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_9));
          else
            StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_10));
          break;
        case 12:
          // The count is raised before it is tested. The first completion gives 1 and calls
          // OnPlayAgainButton, and the second gives 2 and moves on to state 4.
          _timesTraced++;
          if (_timesTraced == 1)
            OnPlayAgainButton();
          else
            StateManager.GoToState(4);
          break;
        default:
          TraceLetter();
          break;
      }
    }
    protected override void ActivityTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
    {
      // Replays the letter sound on each timer tick, but only when no audio is playing, so it
      // never cuts into a prompt.
      if(AudioManager.IsFinished)
        AudioManager.Play(_aLetterSound);
    }
    [State(4)]
    public void EspanolSelectFirstLetterOfWord()
    {
      switch (StateManager.Interaction)
      {
        // Hides the large letter and attaches a centered highlight to the first letter of the
        // word, with the same center-difference offset used in state 1.
        case 4:
          _gLargeLetter4.Visible = false;

          if (_alternativeHighlightDatasets.Contains(DataSet))
            _gFirstLetterHi.Effect = new TintEffect() { TintColor = Colors.AliceBlue };
          _gFirstLetter4.HighlightSprite = _gFirstLetterHi;
          _gFirstLetterHi.ChangeParentTo(_gFirstLetter4);
          _gFirstLetterHi.Location = _gFirstLetter4.ScreenRect.RelativeCenter - _gFirstLetterHi.ScreenRect.RelativeCenter;

          SelectFirstLetterOfWord();
          break;
        // Interactions 1 and 5 are left empty, so the inherited handling for them is skipped in
        // this state.
        case 1:
          break;
        case 5:
          break;
        default:
        SelectFirstLetterOfWord();
        break;
      }
    } 
    [State(31)]
    public void EspanolCorrect()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // A new reward is drawn for each correct answer before the inherited Correct step runs.
          _aReward = GetRandomReward();
          Correct();
          break;
        case 1:
          // The yellow circle is parented to the clicked button at (0,0), so it marks that button
          // until interaction 3 unparents and hides it.
          _gButtonYellow.ChangeParentTo(_gClickedButton);
          _gButtonYellow.Location = new Point(0,0);
          _gButtonYellow.Visible = true;
          if (CorrectClicks >= CORRECT_FEEDBACK_MINIMUM)
            StateManager.WaitFor(AudioManager.Play(_aCorrectLetterSequence));
          break;
        case 3:
          _gButtonYellow.Visible = false;
          _gButtonYellow.ChangeParentTo(null);
          Correct();
          if (_correctClicks < CORRECT_FEEDBACK_MAXIMUM)
            StateManager.WaitFor(AudioManager.Play(_aLSAS_14));
          break;
        default:
          Correct();
          break;

      }
    }
    protected override void InitializeMedia()
    {
      // Spanish media is set up before the common media.
      InitializeSpanishMedia();
      InitializeCommonMedia();
    }
    private void InitializeSpanishMedia()
    {
      // InitializeUniqueAudiosAndGraphics must run before the next wait, because it is the method
      // that builds _aCorrectLetterSequence.
      _gButtonYellow = InitializeGraphic("yellowCircle");

      InitializeUniqueAudiosAndGraphics();
      StateManager.WaitFor(_aCorrectLetterSequence.Download());

      // _gBackground5 and _tracingBackground are two separate graphics made from the same asset.
      // One sets layering in state 1 and the other is faded in during state 2.
      _gBackground5 = InitializeGraphic("tracingBackground");
      _tracingBackground = InitializeGraphic("tracingBackground");
      // Four reward clips, "congrats1" to "congrats4", are built. The video datasets use the mer93
      // type and the rest use the female instruction type. All four are downloaded before one is
      // picked.
      if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
        _aRewardPossibilities = Enumerable.Range(1, 4).Select(num => InitializeAudioSequence("congrats" + num, 
          AudioType.mer93, true)).ToList();
      else
        _aRewardPossibilities = Enumerable.Range(1, 4).Select(num => InitializeAudioSequence("congrats" + num, 
          AudioType.InstructionsAudio_12k16bm2_Female, true)).ToList();
      StateManager.WaitFor(_aRewardPossibilities.Select(audio => audio.Download()).ToArray());
      _aReward = GetRandomReward();

      // These are the highlight graphics that are attached to the letter in state 1 and to the
      // first letter of the word in state 4.
      _gLetterHi = InitializeGraphic("letterHi");
      _gFirstLetterHi = InitializeGraphic("smallLetterHi");

      StateManager.WaitFor(_gLetterHi.Download(), _gFirstLetterHi.Download());
    }

    // This method is virtual, so a subclass can swap out the whole audio set. Most clips here end
    // with a letter-specific clip ("letter", "letterNameDown", "letterSound", "word") after an
    // instruction clip.
    protected virtual void InitializeUniqueAudiosAndGraphics()
    {
      if (DataSet == 49 || DataSet == 50)
      {
        _tracingIntroduction = new AudioSequence(
        InitializeAudio("LLYSS_8" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letterNameDown", AudioType.mer93)); 
      }
      else
      {
        _tracingIntroduction = new AudioSequence(
        InitializeAudio("LLYSS_8" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letter", AudioType.mer93));  
      }

      // The sequence uses "LLYSS_16" when the media set has a Spanish entry for it, and otherwise
      // falls back to "LLYSS_7" plus the HandQ suffix.
      if (MediaSet.Audios.ContainsKey(new AudioLookup("LLYSS_16", Language.Spanish)))
        _aLetterSoundAndWord = new AudioSequence(
          InitializeAudio("word", AudioType.mer93),
          InitializeAudio("LLYSS_16"),
          InitializeAudio("letterSound", AudioType.mer93),
          InitializeAudio("word", AudioType.mer93));
      else
        _aLetterSoundAndWord = new AudioSequence(
          InitializeAudio("word", AudioType.mer93),
          InitializeAudio("LLYSS_7" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letterSound", AudioType.mer93),
          InitializeAudio("word", AudioType.mer93));
      StateManager.WaitFor(_aLetterSoundAndWord.Download());

      _aLetterAndSound = new AudioSequence();
      _aLetterAndSound.Audios.Add(InitializeAudio("letter", AudioType.mer93));
      // For capital datasets, "mayuscula" is placed between the letter name and its sound.
      if (_isCapitalDataSet)
        _aLetterAndSound.Audios.Add(InitializeAudio("mayuscula", AudioType.mer93));
      _aLetterAndSound.Audios.Add(InitializeAudio("letterSound", AudioType.mer93));
      StateManager.WaitFor(_aLetterAndSound.Download());

      _aLetterCapital = InitializeAudioSequence(
        InitializeAudio("LLYSS_1"),
        InitializeAudio("letter", AudioType.mer93));
      // Vowels get a single "vowelSoundsLike" clip. Consonants get three clips, "laLetra", the
      // letter name and then "suena".
      if (IsVowel)
        _aLetterCapital.Audios.Add(InitializeAudio("vowelSoundsLike"));
      else
      {
        _aLetterCapital.Audios.Add(InitializeAudio("laLetra"));
        _aLetterCapital.Audios.Add(InitializeAudio("letterNameDown", AudioType.mer93));
        _aLetterCapital.Audios.Add(InitializeAudio("suena"));
      }

      _aSayLetterCapital = InitializeAudioSequence(
        InitializeAudio("letterSound", AudioType.mer93),
        InitializeAudio("LLYSS_5", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letterSound", AudioType.mer93));
      // Both fields refer to the same sequence object, so a change made through one is seen
      // through the other.
      _aSayLetter = _aSayLetterCapital;

      _aLSAS_2 = InitializeAudioSequence(
        InitializeAudio("teAcuerdas", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letterNameDown", AudioType.mer93),
        InitializeAudio("mayusculaQuestion", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required));

      _aLSAS_3 = InitializeAudioSequence("LLYSS_2");

      _aLSAS_4 = InitializeAudioSequence(
        InitializeAudio("laLetra", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letter", AudioType.mer93),
        InitializeAudio("minuscula", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("LLYSS_3", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letter", AudioType.mer93),
        InitializeAudio("mayuscula", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
        InitializeAudio("letterSound", AudioType.mer93));

      _aLSAS_5 = InitializeAudioSequence(
        InitializeAudio("LLYSS_4", AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required));

      var LETTER_NAME_INST = InitializeAudio("LLYSS_6" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required);
      _aLSAS_6 = InitializeAudioSequence(
        LETTER_NAME_INST);

      // In datasets 51 and 52 the tracing prompts are followed by the letter name or the letter
      // sound. In other datasets they are the instruction alone.
      if (DataSet == 51 || DataSet == 52)
      {
        _aLSAS_9 = new AudioSequence(
          InitializeAudio("LLYSS_9" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letterNameDown", AudioType.mer93));

        _aLSAS_10 = new AudioSequence(
          InitializeAudio("LLYSS_10" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letterSound", AudioType.mer93, AudioRequirement.Required));
      }
      else 
      {
        _aLSAS_9 = new AudioSequence(
          InitializeAudio("LLYSS_9" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required));

        _aLSAS_10 = new AudioSequence(
          InitializeAudio("LLYSS_10" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required));
      }
      
      StateManager.WaitFor(_aLSAS_9.Download());
      StateManager.WaitFor(_aLSAS_10.Download());

      _aLSAS_12 = new AudioSequence(
        InitializeAudio("letterSound", AudioType.mer93),
        InitializeAudio("word", AudioType.mer93));
      StateManager.WaitFor(_aLSAS_12.Download());

      if (DataSet == 51 || DataSet == 52)
      {
        // _aLSAS_14 and _aLSAS_16 are built identically in both branches. In datasets 51 and 52
        // they end with "letter_q", and elsewhere with "letterSound".
        _aLSAS_14 = new AudioSequence(
          InitializeAudio("LLYSS_11" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letter_q", AudioType.mer93));

        _aLSAS_16 = new AudioSequence(
          InitializeAudio("LLYSS_11" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letter_q", AudioType.mer93));
      }
      else
      {
        _aLSAS_14 = new AudioSequence(
          InitializeAudio("LLYSS_11" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letterSound", AudioType.mer93));

        _aLSAS_16 = new AudioSequence(
          InitializeAudio("LLYSS_11" + HandQInstructions, AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required),
          InitializeAudio("letterSound", AudioType.mer93));
      }

      StateManager.WaitFor(_aLSAS_14.Download());
      StateManager.WaitFor(_aLSAS_16.Download());

      _aLSAS_17 = InitializeAudioSequence(
        "LLYSS_13");

      _aLSAS_18 = InitializeAudioSequence(
        "LLYSS_14");

      _aCorrectLetterSequence = new AudioSequence(InitializeAudio("letter", AudioType.mer93));
      // The cast relies on GetDataProvider having created a LasLetrasYSusSonidosDataProvider.
      // Vowels and datasets 49 and 50 hear the letter name alone. For a consonant, dataset 51 adds
      // "letter_q" and dataset 10 adds "letterSound".
      if (!(_dataProvider as LasLetrasYSusSonidosDataProvider).IsLetterVowel(_targetLetter) && DataSet != 49 &&
        DataSet != 50) 
      {
        if (DataSet == 51 || DataSet == 52)
          _aCorrectLetterSequence.Audios.Add(InitializeAudio("letter_q", AudioType.mer93));
        else
          _aCorrectLetterSequence.Audios.Add(InitializeAudio("letterSound", AudioType.mer93));
      }
    }
    private AudioSequence GetRandomReward()
    {
      // The bound of 4 matches the four sequences built from Enumerable.Range(1, 4).
      return _aRewardPossibilities[RandomFactory.Next(4)];
    }
    protected override void GetDataProvider()
    {
      // InitializeUniqueAudiosAndGraphics casts _dataProvider back to this type to call
      // IsLetterVowel.
      _dataProvider = new LasLetrasYSusSonidosDataProvider(DynamicDataProvider);
    }

    protected override void PrepareIncorrectFeedback()
    {
      // The distractor clip name comes from the clicked button's "buttonNum" variable, so
      // buttonNum 2 loads "distractorLetter2". In the video datasets, "LLYSS_12" is loaded as
      // mer93 without the Required flag.
      if (DataSet == 49 || DataSet == 50 || DataSet == 51 || DataSet == 52)
      {
        _aLSAS_15 = new AudioSequence(
          InitializeAudio("LLYSS_12" , AudioType.mer93), 
          InitializeAudio("distractorLetter" + _gClickedButton.Vars["buttonNum"], AudioType.mer93));
      }
      else
      {
        _aLSAS_15 = new AudioSequence(
        InitializeAudio("LLYSS_12" , AudioType.InstructionsAudio_12k16bm2_Female, AudioRequirement.Required), 
        InitializeAudio("distractorLetter" + _gClickedButton.Vars["buttonNum"], AudioType.mer93));
      }

      StateManager.WaitFor(_aLSAS_15.Download());
    }
  }
}
