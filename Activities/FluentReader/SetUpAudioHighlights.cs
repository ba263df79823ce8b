/*
 * Pairs audios with highlightables by index and subscribes to each audio's Started and Stopped
 * events, so the paired item is highlighted, or made to flash, while that audio plays.
 * Highlightables and Audios can each be set only once, and their setters register downloadables.
 * Step 0 builds the map and attaches the handlers, step 1 finishes, and Dispose detaches them.
 */
namespace Imagine.Activities.FluentReader
{
  using QuaviTix.Extensions;
  using Imagine.Interface.Manager;
  using Imagine.Interface.Sprites;
  using Imagine.Interface.UI;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Imagine.Interface.Factory;

  internal class SetUpAudioHighlights : BaseMultiStateActivityModule
  {
    private IHighlightable[] _highlightables;
    private IAudio[] _audios;
    /// <summary>
    /// Keyed by audio instance: if one audio appears at two indexes, the later highlightable wins
    /// in the map while handlers are attached twice.
    /// </summary>
    private Dictionary<IAudio, IHighlightable> _highlightMap;

    public IHighlightable[] Highlightables
    {
      get { return _highlightables; }
      set
      {
        // Only a non-null value locks the property, so assigning null first still allows a later
        // assignment.
        if (_highlightables != null)
        {
          throw new InvalidOperationException("Cannot change Highlightables after it has been set the first time.");
        }
        _highlightables = value;
        if (_highlightables == null)
        {
          return;
        }

        // Only elements that implement IDownloadable are registered; the others are skipped.
        foreach (var downloadable in _highlightables.OfType<IDownloadable>())
        {
          AddDownloadable(downloadable);
        }
      }
    }

    public IAudio[] Audios
    {
      get { return _audios; }
      set
      {
        if (_audios != null)
        {
          throw new InvalidOperationException("Cannot change Audios after it has been set the first time.");
        }
        _audios = value;
        if (_audios == null)
        {
          return;
        }

        foreach (var audio in _audios)
        {
          AddDownloadable(audio);
        }
      }
    }

    /// <summary>
    /// Matched to Audios by index; a missing or shorter array means plain highlighting for the
    /// uncovered indexes.
    /// </summary>
    public bool[] FlashHighlights { get; set; }

    public IActivityModule OnHighlightablesSetUp
    {
      get { return this.Connections["OnHighlightablesSetUp"]; }
      set { this.Connections["OnHighlightablesSetUp"] = value; }
    }

    public SetUpAudioHighlights(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager,
      INavBar navbar)
      : base(stateManager, audioManager, timeoutManager, navbar)
    {
      _highlightMap = new Dictionary<IAudio, IHighlightable>();
    }

    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0: // set up highlights
          // These assignments write the fields directly, so after step 0 both setters throw even
          // if they were never used.
          _highlightables = _highlightables ?? new IHighlightable[0];
          _audios = _audios ?? new IAudio[0];
          FlashHighlights = FlashHighlights ?? new bool[0];

          // Pairs only up to the shorter array: with 3 highlightables and 5 audios, indexes 0 to 2
          // are paired and audios 3 and 4 get no handlers.
          for (int i = 0; i < Highlightables.Length && i < Audios.Length; i++)
          {
            var audio = Audios[i];
            _highlightMap[audio] = Highlightables[i];

            // With FlashHighlights {true} and three pairs, index 0 flashes while indexes 1 and 2
            // highlight.
            var shouldFlash = i < FlashHighlights.Length && FlashHighlights[i];
            if (shouldFlash)
            {
              audio.Started += this.OnFlashStarted;
              audio.Stopped += this.OnFlashStopped;
            }
            else
            {
              audio.Started += this.OnHighlightStarted;
              audio.Stopped += this.OnHighlightStopped;
            }
          }
          break;

        case 1: // finish
          FinishModule(OnHighlightablesSetUp);
          break;

        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }

    void OnFlashStopped(object sender, AudioEventArgs audioEventArgs)
    {
      var audio = audioEventArgs.Audio;
      // Looks up the highlightable by the audio carried in the event args, which must be the same
      // instance used as the map key.
      _highlightMap[audio].StopFlashing();
    }

    void OnFlashStarted(object sender, AudioEventArgs audioEventArgs)
    {
      var audio = audioEventArgs.Audio;
      _highlightMap[audio].StartFlashing();
    }

    void OnHighlightStopped(object sender, AudioEventArgs audioEventArgs)
    {
      var audio = audioEventArgs.Audio;
      _highlightMap[audio].Unhighlight();
    }

    void OnHighlightStarted(object sender, AudioEventArgs audioEventArgs)
    {
      var audio = audioEventArgs.Audio;
      _highlightMap[audio].Highlight();
    }

    /// <summary>
    /// No record is kept of which handler pair each audio got, so all four are removed; removing a
    /// handler that was never added has no effect in C#.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      // Audios may still be null if never set or run; then there is nothing to detach.
      foreach (var audio in (Audios ?? new IAudio[0]).Where(a => a != null))
      {
        audio.Started -= this.OnHighlightStarted;
        audio.Started -= this.OnFlashStarted;
        audio.Stopped -= this.OnHighlightStopped;
        audio.Stopped -= this.OnFlashStopped;
      }
    }
  }
}
