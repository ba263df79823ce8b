/*
 * Runs a syllable-count question in which the child clicks one circle per sound heard in a target
 * word and then submits. Initialize creates the instruction audio and one circle with its
 * highlight sprite per test option. SetUp lays the circles out and wires the audio events. Play
 * then runs the question audio. After the target word finishes, only the first circle is enabled.
 * Each press then lets the child add the next circle or undo the last highlighted one. The check
 * button is enabled only while the first circle is highlighted. Dispose removes the same handlers
 * SetUp added, under the same IsFirstTime condition.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
  using System.Collections.Generic;

  using System.Linq;

  using Imagine.Interface.Event;
  using Imagine.Interface.Media;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.WireEntities;

  /// <summary>
  /// This class is the player for the Syllable Count assessment question type.
  /// </summary>
  internal class SyllableCountPlayer : TestQuestionPlayer
  {
    #region Fields

    private IGraphic _currentGraphic;
    private IGraphic _nextGraphic;
    private List<IGraphic> _circlesGraphics;
    private List<IGraphic> _circleHighlights;

    private AudioSequence _questionAudio;
    private IAudio _clickForEachSoundAudio;
    private IAudio _clickHereSubmitAnswerAudio;
    private IAudio _howManySoundsInWordAudio;
    private IAudio _targetWordAudio;
    private IAudio _clickHereAudio;
    #endregion

    #region Constructor

    /// <summary>
    /// Constructs a new instance of the <see cref="SyllableCountPlayer"/> class.
    /// </summary>
    /// <param name="dependencies">The question player dependencies</param>
    public SyllableCountPlayer(QuestionPlayerDependencies dependencies)
      : base(dependencies)
    {
      this.SetUpUnitTestIcon = true;
      this.AllowsMultipleCorrects = true;
      // Randomization is off; SetUp pairs option j with circle j in enumeration order and places
      // it by index.
      this.ShouldRandomize = false;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <returns>The download wait events for all of the resources.</returns>
    public override WaitEvent[] Initialize() 
    {
      WaitEvent[] wait = base.Initialize();
      this._questionAudio = new AudioSequence();

      this._clickForEachSoundAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_clickcirclesound_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_clickcirclesound_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);

      // The click-submit audio is created only on the first visit. Every later use of
      // _clickHereSubmitAnswerAudio is guarded by the same IsFirstTime check.
      if (this.IsFirstTime)
      {
        this._clickHereSubmitAnswerAudio = this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_clicksubmit_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"),
          Imagine.Interface.Enum.AudioRequirement.Required);
        // The click-for-each-sound instruction always exists, but it is part of the opening
        // sequence only on the first visit. It is also reused in the last-instruction replay set
        // by CirclePressed.
        this._questionAudio.Audios.Add(this._clickForEachSoundAudio);
        this._questionAudio.Audios.Add(this._clickHereSubmitAnswerAudio);
        this.QuestionDisposables.Add(this._clickHereSubmitAnswerAudio);
      }
      this._howManySoundsInWordAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_howmanysounds_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_howmanysounds_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);

      // The target word is the second audio name in the question data, so the data must list at
      // least two audio names or indexing throws.
      this._targetWordAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          this.Data.MediaItems.GetAudioNames().ToList()[1],
          this.GetAudioTypeByAudioName(this.Data.MediaItems.GetAudioNames().ToList()[1]),
          Imagine.Interface.Enum.AudioRequirement.Required);

      this._questionAudio.Audios.Add(this._howManySoundsInWordAudio);
      this._questionAudio.Audios.Add(this._targetWordAudio);

      // This audio is not in the opening sequence; it becomes the replayable last instruction once
      // the first circle is highlighted.
      this._clickHereAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_clickhere_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);

      var options = new List<DownloadWaitEvent>();
      this._circlesGraphics = new List<IGraphic>();
      this._circleHighlights = new List<IGraphic>();
      // Each test option gets its own button graphic and highlight graphic, so the circle count
      // equals the option count. The download of every graphic is returned as a wait event.
      for (var i = 0; i < this.Data.TestQuestionTestOptions.Count; i++)
      {
        var playerOption0 = 
          this.Factory.GraphicFactory.Create(this.MediaSet, "PPT_phonics_button", null);
        var playerOption1 = 
          this.Factory.GraphicFactory.Create(this.MediaSet, "PPT_phonics_button_hi", null);
        this._circlesGraphics.Add(playerOption0);
        this._circleHighlights.Add(playerOption1);

        this.QuestionDisposables.Add(playerOption0);
        this.QuestionDisposables.Add(playerOption1);
        options.Add(playerOption0.Download());
        options.Add(playerOption1.Download());
      }

      // Set the disposables
      this.QuestionDisposables.Add(this._clickForEachSoundAudio);
      this.QuestionDisposables.Add(this._howManySoundsInWordAudio);
      this.QuestionDisposables.Add(this._targetWordAudio);
      this.QuestionDisposables.Add(this._clickHereAudio);
    
      this.QuestionDisposables.Add(this._clickHereAudio);
      return wait.Concat(options.ToArray()).ToArray();
    }

    /// <summary>
    /// Sets up the activity.
    /// </summary>
    public override void SetUp()
    {
      base.SetUp();
      const int StartLocation = 50;
      int locationOffset = 0;
      int j = 0;

      var wrappedOptions = new List<ISprite>();
      foreach (var item in this.Data.TestQuestionTestOptions)
      {
        this.SetSpriteProperties(item, this._circlesGraphics[j]);
        // Circles sit in one row at y 275, starting at x 50 and stepping by 150: with three
        // options they land at x 50, 200 and 350.
        this._circlesGraphics[j].Location =
          new QuaviTix.Point(StartLocation + locationOffset, 275);
        this._circlesGraphics[j].Resize(100.0, 100.0);
        this._circleHighlights[j].Resize(100.0, 100.0);
        this._circlesGraphics[j].ZIndex = 2;
        locationOffset += 150;
        this._circlesGraphics[j].Pressed += CirclePressed;
        // Every circle starts disabled; TargetWordStopped later enables the first one.
        this._circlesGraphics[j].Disable();
        wrappedOptions.Add(this._circlesGraphics[j]);
        j++;
      }

      this.Options = wrappedOptions;
    
      for (var i = 0; i < this.Options.Count; i++)
      {
        var option = (IGraphic)this.Options[i];
        // Options was just built from _circlesGraphics in the same order, so index i pairs each
        // circle with its own highlight.
        option.HighlightSprite = this._circleHighlights[i];
      }

      // Both trackers start at the first circle, which is the one CirclePressed disables first and
      // the first candidate for the next circle.
      this._currentGraphic = this._circlesGraphics[0];
      this._nextGraphic = this._circlesGraphics[0];

      this._clickForEachSoundAudio.Started += ClickForEachSoundStarted;
      if (this.IsFirstTime)
      {
        this._clickHereSubmitAnswerAudio.Started += ClickHereSubmitAnswerStarted;
        this._clickHereSubmitAnswerAudio.Stopped += ClickHereSubmitAnswerStopped;
      }

      this._targetWordAudio.Stopped += TargetWordStopped;
      this._clickHereAudio.Started += ClickHereStarted;
      this._clickHereAudio.Stopped += ClickHereStopped;

      // Until a circle is pressed, replaying the last instruction repeats the question and the
      // target word.
      var lastInstruction = new AudioSequence(this._howManySoundsInWordAudio, this._targetWordAudio);
      this.AudioManager.SetLastInstruction(lastInstruction);
    }
    #endregion

    #region Non-public methods

    private void ClickForEachSoundStarted(object sender, AudioEventArgs e)
    {
      // Input stays off while the instructions play.
      this.DisableUserInput();
    }

    private void ClickHereSubmitAnswerStarted(object sender, AudioEventArgs e)
    {
      this.CheckButton.Highlight();
    }

    private void ClickHereSubmitAnswerStopped(object sender, AudioEventArgs e)
    {
      this.CheckButton.Unhighlight();
    }

    private void TargetWordStopped(object sender, AudioEventArgs e)
    {
      // Input returns only after the word has been heard, and only the first circle is made
      // pressable.
      this.EnableUserInput();
      this._circlesGraphics[0].Enable();
    }

    private void ClickHereStarted(object sender, AudioEventArgs e)
    {
      this.CheckButton.StartFlashing();
    }

    private void ClickHereStopped(object sender, AudioEventArgs e)
    {
      this.CheckButton.StopFlashing();
    }

    /// <summary>
    /// Walks the circles in order, disabling each one. Highlighted circles become _currentGraphic,
    /// and the first unhighlighted circle becomes _nextGraphic, is enabled, and ends the walk. For
    /// example, with circles 0 and 1 highlighted out of three, circle 2 is enabled as next and
    /// circle 1 is re-enabled as current. Only those two stay pressable, so circles are added or
    /// removed from the end. When every circle is highlighted, no next circle is enabled.
    /// </summary>
    private void CirclePressed(object sender, Imagine.Interface.Manager.PressEventArgs e)
    {
      foreach (var item in this._circlesGraphics)
      {
        item.Disable();
        this._nextGraphic.Disable();
        if (item.IsHighlighted)
        {
          this._currentGraphic = item;
        }
        else
        {
          this._nextGraphic = item;
          this._nextGraphic.Enable();
          break;
        }
      }
      
      this._currentGraphic.Enable();
      // At least one circle is highlighted only when the first one is, so this decides whether an
      // answer can be submitted.
      if (this._circlesGraphics.First().IsHighlighted)
      {
        this.AudioManager.SetLastInstruction(this._clickHereAudio);
        this.CheckButton.Enable();
      }
      else
      {
        // With nothing selected, the replay goes back to the click-each-sound instruction plus the
        // word, and submitting is blocked.
        var lastInstruction = new AudioSequence(
          this._clickForEachSoundAudio, this._targetWordAudio);
        this.AudioManager.SetLastInstruction(lastInstruction);
        this.CheckButton.Disable();
      }
    }

    /// <summary>
    /// Disposes of all of the local non-managed resources.
    /// </summary>
    public override void Dispose()
    {
      foreach (var item in this._circlesGraphics)
      {
        item.Pressed -= CirclePressed;
      }

      this._clickForEachSoundAudio.Started -= ClickForEachSoundStarted;
      // Mirrors the condition in SetUp; the submit audio and its handlers exist only on the first
      // visit.
      if (this.IsFirstTime)
      {
        this._clickHereSubmitAnswerAudio.Started -= ClickHereSubmitAnswerStarted;
        this._clickHereSubmitAnswerAudio.Stopped -= ClickHereSubmitAnswerStopped;
      }

      this._targetWordAudio.Stopped -= TargetWordStopped;
      this._clickHereAudio.Started -= ClickHereStarted;
      this._clickHereAudio.Stopped -= ClickHereStopped;
      
      base.Dispose();
    }

    /// <summary>
    /// Plays the entire question.
    /// </summary>
    public override void Play()
    {
      base.Play();

      // Plays the sequence assembled in Initialize: the first-visit instructions, if present, then
      // the how-many prompt and the target word.
      this.AudioManager.Play(this._questionAudio);
    }
    #endregion
  }
}
