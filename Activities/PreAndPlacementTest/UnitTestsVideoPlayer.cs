namespace Imagine.Activities.PreAndPlacementTest
{
  using System;
  using System.Linq;

  using Imagine.Interface.Event;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.Static;
  using Imagine.Interface.WireEntities;

  /// <summary>
  /// This class is the video player for the assessment question type.
  /// </summary>
  internal class UnitTestsVideoPlayer : TestQuestionPlayer
  {
    #region Constants

    /// <summary>
    /// The first time video.
    /// </summary>
    public const string PreFirstTime = "PPT_pre_first_time";

    /// <summary>
    /// The pre unit tests from the beginning video.
    /// </summary>
    public const string PreBeginning = "PPT_pre_intro";

    /// <summary>
    /// The pre unit tests resume from break video.
    /// </summary>
    public const string PreResume = "PPT_pre_resume";

    /// <summary>
    /// The pre unit tests ending video.
    /// </summary>
    public const string PreEnding = "PPT_pre_outro";

    /// <summary>
    /// The post unit tests from the beginning video.
    /// </summary>
    public const string PostBeginning = "PPT_post_intro";

    /// <summary>
    /// The retention check from the beginning video.
    /// </summary>
    public const string RetentionBeginning = "PPT_retention_intro";

    /// <summary>
    /// The post retention check resume from break video.
    /// </summary>
    public const string PostRetentionResume = "PPT_post_retention_resume";

    /// <summary>
    /// The post retention check ending video.
    /// </summary>
    public const string PostRetentionEnding = "PPT_post_retention_outro";
    #endregion

    #region Fields

    /// <summary>
    /// The video name.
    /// </summary>
    private readonly string _videoName;
    
    private IVideo _video;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructs a new instance of the <see cref="UnitTestsVideoPlayer"/> class.
    /// </summary>
    /// <param name="dependencies">
    /// The question player dependencies.
    /// </param>
    public UnitTestsVideoPlayer(QuestionPlayerDependencies dependencies)
      : base(dependencies)
    {
      // Taking the first video name throws if the question's media items hold no video names.
      this._videoName = this.Data.MediaItems.GetVideoNames().First();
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
      this._video = this.Factory.VideoFactory.Create(this.AudioManager, this.MediaSet, this._videoName);
      // The video's download is added to the base waits, so SetUp runs only once the video is
      // ready.
      return wait.Concat(new[] { new DownloadWaitEvent(this._video) }).ToArray();
    }

    /// <summary>
    /// Sets up the activity.
    /// </summary>
    public override void SetUp()
    {
      this._video.Location = new QuaviTix.Point(0, 0);
      this._video.Finished += OnVideoEnded;
      this.Videos.Add(this._video);
      // Hidden before base.SetUp and again after base.Play, since a video has no answer to check.
      this.CheckButton.Visible = false;
      base.SetUp();
    }

    /// <summary>
    /// Plays the video.
    /// </summary>
    public override void Play()
    {
      // The video starts before base.Play runs.
      this._video.Play();
      base.Play();
      this.CheckButton.Visible = false;
    }

    /// <summary>
    /// Disposes of all local unmanaged resources.
    /// Used for unsubscribing events and stopping audio.
    /// </summary>
    public override void Dispose()
    {
      this._video.Finished -= OnVideoEnded;
      base.Dispose();
    }
    #endregion

    /// <summary>
    /// Called when the video ends.
    /// </summary>
    /// <param name="sender">The sender of the video ended event.</param>
    /// <param name="e">The <see cref="EventArgs"/> of the event.</param>
    private void OnVideoEnded(object sender, EventArgs e)
    {
      // Reaching the end of the video counts as answering, which moves the test on with no learner
      // input.
      this.FireAnswered(this, new EventArgs());
    }
  }
}
