/*
 * Shows the end-of-section screen, with the section name, a score line and a unit title, and
 * speaks the result. The correct and possible counts are read from the test results once in the
 * constructor. Those counts pick which number recordings are loaded and build the score text.
 * Initialize creates the media, SetUp positions it and hooks the closing instruction, and Play
 * speaks the result sentence. When the final click-when-done prompt starts, the move-on button
 * flashes, and pressing it raises Answered instead of running the base move-on.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
  using System.Collections.Generic;

  using System.Linq;

  using Imagine.Interface.Event;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.Static;
  using Imagine.Interface.Media;

  /// <summary>
  /// This class is the player for the section feedback question type.
  /// </summary>
  internal class TestSectionFeedbackPlayer : TestQuestionPlayer
  {
    #region Fields

    /// <summary>
    /// Both counts are fixed at construction, before Initialize builds the audio names and score
    /// text from them.
    /// </summary>
    private readonly int _numCorrect;
    private readonly int _numPossible;

    private IGraphic _backgroundGraphic;
    private IAudio _youveFinishedAudio;
    private IAudio _outOfAudio;
    private IAudio _numTotalAudio;
    private IAudio _youGotAudio;
    private IAudio _numCorrectAudio;
    private IAudio _correctAudio;
    private IAudio _clickHereWhenDone;
    private IText _scoreText;
    private IText _sectionText;
    private IText _titleText;
    private string[] _dataStrings;

    private string _sectionName;

    private string _unitNumber;

    /// <summary>
    /// Never reassigned, so the title always reads as a post test.
    /// </summary>
    private string _testType = "Post";
    #endregion

    #region Constructor

    /// <summary>
    /// Constructs a new instance of the <see cref="TestSectionFeedbackPlayer"/> class.
    /// </summary>
    /// <param name="dependencies">The question player dependencies</param>
    /// <param name="sectionName">The test section name</param>
    /// <param name="unitNumber">The unit number</param>
    public TestSectionFeedbackPlayer(
      QuestionPlayerDependencies dependencies, 
      string sectionName,
      string unitNumber)
      : base(dependencies)
    {
      this._sectionName = sectionName;
      this._unitNumber = unitNumber;
      this._numPossible = this.TestResults.NumberQuestions;
      this._numCorrect = this.TestResults.NumberCorrect;
    }
    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <returns>The download wait events for all of the resources.</returns>
    public override WaitEvent[] Initialize()
    {
      var wait = new List<WaitEvent>(base.Initialize());
      this._backgroundGraphic = this.Factory.GraphicFactory.Create(this.MediaSet, "PPT_endscreen", null);
      this.QuestionDisposables.Add(this._backgroundGraphic);
      wait.Add(this._backgroundGraphic.Download());

      this._youveFinishedAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_finishedpart_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_finishedpart_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      this._youGotAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_questionsyougot_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_questionsyougot_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      this._outOfAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_outof_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_outof_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      this._correctAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_instruction_correct_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_correct_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      // Number recordings are chosen by value: 10 possible and 7 correct load PPT_number_10_audio
      // and PPT_number_7_audio. A count without a matching recording therefore has no audio to
      // load.
      this._numTotalAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_number_" + this._numPossible + "_audio",
          this.GetAudioTypeByAudioName("PPT_number_" + this._numPossible + "_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      this._clickHereWhenDone = 
        this.Factory.AudioFactory.Create(
          this.MediaSet, 
          "PPT_instruction_clickwhendone_audio",
          this.GetAudioTypeByAudioName("PPT_instruction_clickwhendone_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);
      this._numCorrectAudio = 
        this.Factory.AudioFactory.Create(
          this.MediaSet,
          "PPT_number_" + this._numCorrect + "_audio",
          this.GetAudioTypeByAudioName("PPT_number_" + this._numCorrect + "_audio"), 
          Imagine.Interface.Enum.AudioRequirement.Required);

      // The text is built from the helper methods before SetUp, so the counts and names must
      // already be set.
      this._scoreText = this.Factory.TextFactory.Create(this.SetScoreText(), null);
      this._sectionText = this.Factory.TextFactory.Create(this.SetSectionText(), null);
      this._titleText = this.Factory.TextFactory.Create(this.SetTitleText(), null);
      this.QuestionDisposables.Add(this._scoreText);
      this.QuestionDisposables.Add(this._sectionText);
      this.QuestionDisposables.Add(this._titleText);
      wait.Add(this._numTotalAudio.Download());
      wait.Add(this._clickHereWhenDone.Download());
      wait.Add(this._numCorrectAudio.Download());
      wait.Add(this._youGotAudio.Download());
      wait.Add(this._outOfAudio.Download());
      wait.Add(this._correctAudio.Download());

      return wait.ToArray();
    }

    /// <summary>
    /// Sets up the activity.
    /// </summary>
    public override void SetUp()
    {
      base.SetUp();
      this._backgroundGraphic.Location = new QuaviTix.Point(17, 25);

      this._scoreText.FontFamily = QuaviTix.FontFamily.SansExpert;
      this._scoreText.FontSize = 48;
      this._scoreText.TextAlignment = QuaviTix.TextAlignment.Center;
      this._scoreText.Width = 200;
      // Text boxes are centered on x 300 by subtracting half the width: the 200-wide score lands
      // at x 200, and the 350-wide section line at x 125.
      this._scoreText.Location = new QuaviTix.Point(300 - (this._scoreText.Width / 2), 300);

      this._sectionText.FontFamily = QuaviTix.FontFamily.SansExpert;
      this._sectionText.FontSize = 36;
      this._sectionText.TextAlignment = QuaviTix.TextAlignment.Center;
      this._sectionText.Width = 350;
      this._sectionText.Location =
        new QuaviTix.Point(300 - (this._sectionText.Width / 2), 175);

      this._titleText.FontFamily = QuaviTix.FontFamily.SansExpert;
      this._titleText.FontSize = 48;
      this._titleText.SetColor(new QuaviTix.Color(119, 97, 168));
      // The title has no width set here, so it is centered on x 400 using the width it was created
      // with.
      this._titleText.Location = new QuaviTix.Point(400 - (this._titleText.Width / 2), 70);

      this._clickHereWhenDone.Started += ClickHereWhenDoneStarted;
      this._clickHereWhenDone.Stopped += ClickHereWhenDoneStopped;
    }

    /// <summary>
    /// Plays the audio.
    /// </summary>
    public override void Play()
    {
      base.Play();

      // The check button is hidden by opacity, since this screen ends through the nav bar's
      // move-on button instead.
      this.CheckButton.Opacity = 0.0;
      // Plays the clips in array order: finished, out-of, total, you-got, correct count, correct,
      // then the click-when-done prompt.
      this.AudioManager.Play(
        new AudioSequence(
          new[] 
          { 
            this._youveFinishedAudio, 
            this._outOfAudio,
            this._numTotalAudio,
            this._youGotAudio,
            this._numCorrectAudio,
            this._correctAudio,
            this._clickHereWhenDone
          }));
      this.AudioManager.SetLastInstruction(this._clickHereWhenDone);
    }

    private string SetScoreText()
    {
      // For example, 7 correct of 10 gives "7 of 10 correct".
      string text = this._numCorrect + " of " + this._numPossible + " correct";
      return text;
    }

    private string SetSectionText()
    {
      // Every period becomes a comma, so "1.2" is shown as "1,2".
      string sectionName = this._sectionName.Replace(".", ",");
      return sectionName;
    }

    private string SetTitleText()
    {
      // With unit "3" this yields "Unit 3 Post Test".
      string title = "Unit " + this._unitNumber + " " + this._testType + " Test";
      return title;
    }

    /// <summary>
    /// Shows the nav bar and starts the move-on button flashing while the final prompt plays.
    /// </summary>
    private void ClickHereWhenDoneStarted(object sender, AudioEventArgs audioEventArgs)
    {
      this.NavBar.EnableButton(Imagine.Interface.Enum.NavBarButton.MoveOn, false);
      this.NavBar.LegacyShow(false, false);
      this.NavBar.StartFlashing(Imagine.Interface.Enum.NavBarButton.MoveOn);
    }

    private void ClickHereWhenDoneStopped(object sender, AudioEventArgs e)
    {
      // Input is switched on when the prompt ends, so the flashing move-on button can be pressed.
      if (!UserInput.IsEnabled)
      {
        EnableUserInput();
      }

      this.NavBar.StopFlashing(Imagine.Interface.Enum.NavBarButton.MoveOn);
    }

    /// <summary>
    /// Moves on to the next question.
    /// </summary>
    public override void MoveOnButton(System.Action baseMoveOn)
    {
      // The base move-on action passed in is never invoked; this screen finishes by raising
      // Answered directly.
      this.FireAnswered(this, new System.EventArgs());
    }

    /// <summary>
    /// Disposes local resources.
    /// </summary>
    public override void Dispose()
    {
      // Removes the two handlers that SetUp attached.
      this._clickHereWhenDone.Started -= ClickHereWhenDoneStarted;
      this._clickHereWhenDone.Stopped -= ClickHereWhenDoneStopped;
      base.Dispose();
    }
    #endregion
  }
}
