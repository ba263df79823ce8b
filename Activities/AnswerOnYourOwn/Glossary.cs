/*
 * Shows a pop-up definition box for a word inside an activity. The constructor builds a hidden box
 * that holds close and translate buttons and five text lines, and wires their press handlers once.
 * Callers fill the texts and audio through SetUpGlossaryForWord or the setters, then call Show to
 * place and raise the box and Enable to make its parts pressable. Pressing a text plays its audio,
 * and audio hooked by SetUpAudio highlights its text while it plays. Close hides the box and
 * disables its parts, and Dispose releases the box, buttons, texts and any audio that was set.
 */
namespace Imagine.Activities.AnswerOnYourOwn
{
  using Imagine.Interface;
  using Imagine.Interface.Util;
  using Imagine.Interface.Manager;
  using Imagine.Interface.Sprites;
  using QuaviTix;

  public class Glossary
  {
    /// <summary>
    /// Shared Z order for the box and both buttons in Show; the texts are placed one above it, at
    /// 51, so they draw over the box.
    /// </summary>
    const int GlossaryBoxZIndex = 50;

    readonly Activity _activity;
    readonly IGraphic _glossaryBox;
    readonly IGraphic _closeButton;
    readonly IGraphic _translateButton;
    readonly IText _wordText;
    readonly IText _definitionText;
    readonly IText _partOfSpeechText;
    readonly IText _extraText;
    readonly IText _extraDetailText;
    /// <summary>
    /// Backing strings for the five text lines; the getters return these, and each setter updates
    /// both the string and its displayed text.
    /// </summary>
    string _word;
    string _definition;
    string _partOfSpeech;
    string _extra;
    string _extraDetail;
    /// <summary>
    /// Audio for each line stays null until assigned, and Dispose and the string SetUpAudio
    /// overload check for null before using it.
    /// </summary>
    IAudio _wordAudio;
    IAudio _definitionAudio;
    IAudio _partOfSpeechAudio;
    IAudio _extraAudio;
    IAudio _extraDetailAudio;

    public Glossary (Activity activity, string word = "", string definition = "", string partOfSpeech = "", 
      string extra = "", string extraDetail = "")
    {

      _activity = activity;
      _word = word;
      _definition = definition;
      _partOfSpeech = partOfSpeech;
      _extra = extra;
      _extraDetail = extraDetail;
      // The box is created first because the buttons and texts below take it as their parent; each
      // highlight sprite is parented to its own button.
      _glossaryBox = _activity.InitializeGraphic(_activity.MediaSet, "glossary_defbox");
      _closeButton = _activity.InitializeGraphic(_activity.MediaSet, "glossary_defbox_close", _glossaryBox);
      _closeButton.HighlightSprite = _activity.InitializeGraphic(_activity.MediaSet, "glossary_defbox_close_hi", _closeButton);
      _translateButton = _activity.InitializeGraphic(_activity.MediaSet, "glossary_translate_button", _glossaryBox);
      _translateButton.HighlightSprite = _activity.InitializeGraphic(_activity.MediaSet, "glossary_translate_button_hi", _translateButton);
      _wordText = _activity.InitializeText(_word, _glossaryBox);
      _definitionText = _activity.InitializeText(_definition, _glossaryBox);
      _partOfSpeechText = _activity.InitializeText(_partOfSpeech, _glossaryBox);
      _extraText = _activity.InitializeText(_extra, _glossaryBox);
      _extraDetailText = _activity.InitializeText(_extraDetail, _glossaryBox);
      // Starts hidden, so the glossary appears only after Show.
      _glossaryBox.Visible = false;
      // Handlers are attached once here; calling AddPressEvents again would add a second set to
      // every part.
      AddPressEvents();
    }

    /// <summary>
    /// Press feedback, the close and translate actions, and playing audio on a text press are all
    /// wired here once.
    /// </summary>
    void AddPressEvents()
    {
      // The highlight lasts from press start to press end, giving feedback while the press is
      // held, and the action itself runs on Pressed.
      _closeButton.PressBegan += delegate(object sender, PressEventArgs args) {
        _closeButton.Highlight();
      };
      _closeButton.PressEnded += delegate(object sender, PressEventArgs args) {
        _closeButton.Unhighlight();
      };
      _closeButton.Pressed += delegate(object sender, PressEventArgs args) {
        Close();
      };

      _translateButton.PressBegan += delegate(object sender, PressEventArgs args) {
        _translateButton.Highlight();
      };
      _translateButton.PressEnded += delegate(object sender, PressEventArgs args) {
        _translateButton.Unhighlight();
      };
      _translateButton.Pressed += delegate(object sender, PressEventArgs args) {
        Translate();
      };

      // Only word, definition and part of speech get press highlighting; the two extra lines play
      // audio on press but are not highlighted by it.
      _wordText.PressBegan += delegate(object sender, PressEventArgs args) {
        _wordText.Highlight();
      };
      _wordText.PressEnded += delegate(object sender, PressEventArgs args) {
        _wordText.Unhighlight();
      };
      _definitionText.PressBegan += delegate(object sender, PressEventArgs args) {
        _definitionText.Highlight();
      };
      _definitionText.PressEnded += delegate(object sender, PressEventArgs args) {
        _definitionText.Unhighlight();
      };
      _partOfSpeechText.PressBegan += delegate(object sender, PressEventArgs args) {
        _partOfSpeechText.Highlight();
      };
      _partOfSpeechText.PressEnded += delegate(object sender, PressEventArgs args) {
        _partOfSpeechText.Unhighlight();
      };
      // The second argument to Play is false for every line, and the audio field played may still
      // be null if no audio was set up for that line.
      _wordText.Pressed += delegate(object sender, PressEventArgs args) {
        _activity.AudioManager.Play(_wordAudio, false);
      };
      _definitionText.Pressed += delegate(object sender, PressEventArgs args) {
        _activity.AudioManager.Play(_definitionAudio, false);
      };
      _partOfSpeechText.Pressed += delegate(object sender, PressEventArgs args) {
        _activity.AudioManager.Play(_partOfSpeechAudio, false);
      };
      _extraText.Pressed += delegate(object sender, PressEventArgs args) {
        _activity.AudioManager.Play(_extraAudio, false);
      };
      _extraDetailText.Pressed += delegate(object sender, PressEventArgs args) {
        _activity.AudioManager.Play(_extraDetailAudio, false);
      };
    }

    void Close()
    {
      // Nothing is disposed here, so Show can reopen the same box; Enable must be called again
      // because Disable leaves the parts unpressable.
      _glossaryBox.Visible = false;
      Disable();
    }

    void Translate()
    {
      
    }

    /// <summary>
    /// Fills every text line through its setter, so each displayed text changes along with its
    /// backing string, then runs the string SetUpAudio overload.
    /// </summary>
    public void SetUpGlossaryForWord(string word, string wordAudioFile, string definition, string defAudioFile,
      string partOfSpeech, string partAudioFile, string extra, string extraAudioFile, string extraDetail, string extraDetailAudioFile)
    {
      SetWord(word);
      SetDefinition(definition);
      SetPartOfSpeech(partOfSpeech);
      SetExtra(extra);
      SetExtraDetail(extraDetail);
      SetUpAudio(wordAudioFile, defAudioFile, partAudioFile, extraAudioFile, extraDetailAudioFile);
    }

    /// <summary>
    /// Two-line variant: only word and definition change, and the part of speech and extra lines
    /// keep whatever text they had.
    /// </summary>
    public void SetUpGlossaryForWord(string wordString, string defString, IAudio wordAudio, IAudio defAudio)
    {
      SetWord(wordString);
      SetDefinition(defString);
      SetUpAudio(wordAudio, defAudio);
    }

    public void SetUpAudio(IAudio wordAudio, IAudio defAudio)
    {
      // Both arguments must be non-null, because subscribing to an event on a null reference
      // throws; each call adds another pair of handlers to the given audio.
      _wordAudio = wordAudio;
      _definitionAudio = defAudio;
      // The Started and Stopped events highlight the matching text for as long as it plays, on top
      // of the highlight from a press.
      _wordAudio.Started += delegate(object sender, AudioEventArgs args) {
        _wordText.Highlight();
      };
      _wordAudio.Stopped += delegate(object sender, AudioEventArgs args) {
        _wordText.Unhighlight();
      };
      _definitionAudio.Started += delegate(object sender, AudioEventArgs args) {
        _definitionText.Highlight();
      };
      _definitionAudio.Stopped += delegate(object sender, AudioEventArgs args) {
        _definitionText.Unhighlight();
      };
    }

    /// <summary>
    /// Each audio field is hooked only if already set.
    /// </summary>
    public void SetUpAudio(string wordAudioFile, string defAudioFile, string partAudioFile, string extraAudioFile, string extraDetailAudioFile)
    {
      // For each of the five lines the same Started and Stopped pair is attached as in the
      // two-audio overload.
      if (_wordAudio != null)
      {
        _wordAudio.Started += delegate(object sender, AudioEventArgs args) {
          _wordText.Highlight();
        };
        _wordAudio.Stopped += delegate(object sender, AudioEventArgs args) {
          _wordText.Unhighlight();
        };
      }
      if (_partOfSpeechAudio != null)
      {
        _partOfSpeechAudio.Started += delegate(object sender, AudioEventArgs args) {
          _partOfSpeechText.Highlight();
        };
        _partOfSpeechAudio.Stopped += delegate(object sender, AudioEventArgs args) {
          _partOfSpeechText.Unhighlight();
        };
      }
      if (_definitionAudio != null)
      {
        _definitionAudio.Started += delegate(object sender, AudioEventArgs args) {
          _definitionText.Highlight();
        };
        _definitionAudio.Stopped += delegate(object sender, AudioEventArgs args) {
          _definitionText.Unhighlight();
        };
      }
      if (_extraAudio != null)
      {
        _extraAudio.Started += delegate(object sender, AudioEventArgs args) {
          _extraText.Highlight();
        };
        _extraAudio.Stopped += delegate(object sender, AudioEventArgs args) {
          _extraText.Unhighlight();
        };
      }
      if (_extraDetailAudio != null)
      {
        _extraDetailAudio.Started += delegate(object sender, AudioEventArgs args) {
          _extraDetailText.Highlight();
        };
        _extraDetailAudio.Stopped += delegate(object sender, AudioEventArgs args) {
          _extraDetailText.Unhighlight();
        };
      }
    }

    public string GetWord()
    {
      return _word;
    }

    public string GetDefinition()
    {
      return _definition;
    }

    /// <summary>
    /// Setters replace the string and redraw its text immediately, whether or not the box is shown.
    /// </summary>
    public void SetWord(string word)
    {
      _word = word;
      _wordText.SetText(_word);
    }

    public void SetDefinition(string def)
    {
      _definition = def;
      _definitionText.SetText(_definition);
    }

    public void SetPartOfSpeech(string part)
    {
      _partOfSpeech = part;
      _partOfSpeechText.SetText(_partOfSpeech);
    }

    public void SetExtra(string extra)
    {
      _extra = extra;
      _extraText.SetText(_extra);
    }
    public void SetExtraDetail(string extraDetail)
    {
      _extraDetail = extraDetail;
      _extraDetailText.SetText(_extraDetail);
    }
    /// <summary>
    /// Getters return the stored audio, or null if none was assigned.
    /// </summary>
    public IAudio GetWordAudio()
    {
      return _wordAudio;
    }

    public IAudio GetPartOfSpeechAudio()
    {
      return _partOfSpeechAudio;
    }

    public IAudio GetDefinitionAudio()
    {
      return _definitionAudio;
    }

    public IAudio GetExtraAudio()
    {
      return _extraAudio;
    }

    public IAudio GetExtraDetailAudio()
    {
      return _extraDetailAudio;
    }

    public void Show()
    {
      // Positions, sizes and styles are fixed values reapplied on every call, so repeated Show
      // calls lay out the box the same way.
      _glossaryBox.Visible = true;
      _glossaryBox.ZIndex = GlossaryBoxZIndex;
      _closeButton.ZIndex = GlossaryBoxZIndex;
      _translateButton.ZIndex = GlossaryBoxZIndex;
      _glossaryBox.Location = new Point(55, 59);
      _closeButton.Location = new Point(534, 22);
      _translateButton.Location = new Point(40, 371);
      _closeButton.Resize(80, 80);
      _translateButton.Resize(80, 80);
      _wordText.Location = new Point(70, 80);
      _wordText.SetHighlightColor(Colors.Orange);
      // Texts sit at ZIndex 51, one above the box's 50.
      _wordText.ZIndex = _glossaryBox.ZIndex + 1;
      _definitionText.Location = new Point(70, 145);
      _definitionText.SetColor(117,216,181,255);
      _definitionText.SetHighlightColor(Colors.Orange);
      // The definition wraps within a width of 450 and is left-aligned, so a long definition runs
      // onto further lines from its start at (70, 145).
      _definitionText.WordWrap = true;
      _definitionText.Width = 450;
      _definitionText.TextAlignment = TextAlignment.Left;
      _definitionText.ZIndex = _glossaryBox.ZIndex + 1;
      // The two extra lines get no location or style here.
      _partOfSpeechText.Location = new Point(415, 80);
      _partOfSpeechText.SetColor(117,216,181,255);
      _partOfSpeechText.SetHighlightColor(Colors.Orange);
      _partOfSpeechText.ZIndex = _glossaryBox.ZIndex + 1;

    }
    /// <summary>
    /// The translate button is not part of Enable or Disable, so its pressable state is not changed
    /// by either.
    /// </summary>
    public void Enable()
    {
      _wordText.Enable();
      _definitionText.Enable();
      _partOfSpeechText.Enable();
      _extraText.Enable();
      _extraDetailText.Enable();
      _closeButton.Enable();
    }

    public void Disable()
    {
      _wordText.Disable();
      _definitionText.Disable();
      _partOfSpeechText.Disable();
      _extraText.Disable();
      _extraDetailText.Disable();
      _closeButton.Disable();
    }

    /// <summary>
    /// The box's visibility is the open state: Show sets it true, while Close and the constructor
    /// set it false.
    /// </summary>
    public bool IsOpen()
    {
      return _glossaryBox.Visible;
    }

    public void Dispose()
    {
      // Texts and audio are released before the buttons, and the box goes last, after the parts
      // created with it as parent.
      _wordText.Dispose();
      _definitionText.Dispose();
      _partOfSpeechText.Dispose();
      _extraText.Dispose();
      _extraDetailText.Dispose();
      // Audio fields may never have been assigned, hence a null check before each is disposed.
      if (_wordAudio != null)
        _wordAudio.Dispose();
      if (_definitionAudio != null)
        _definitionAudio.Dispose();
      if (_partOfSpeechAudio != null)
        _partOfSpeechAudio.Dispose();
      if (_extraAudio != null)
        _extraAudio.Dispose();
      if (_extraDetailAudio != null)
        _extraDetailAudio.Dispose();
      _translateButton.Dispose();
      _closeButton.Dispose();
      _glossaryBox.Dispose();
    }
  }
}
