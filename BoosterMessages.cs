/*
 * Shows booster prompts in the injected message box and plays the matching clip through one shared
 * audio source, asking the ducking manager to duck for the clip's length. Start registers the
 * component with the pause manager, so Pause and Unpause suspend and resume that source along with
 * everything else.
 */
using Imagine.Mercury;
using UnityEngine;
using Zenject;

public class BoosterMessages : MonoBehaviour, IPauseable
{
    private const string TIME_WARNING_MESSAGE = "Sizzling circuits! It's time to go!";
    private const string LETS_GO_MESSAGE ="Let's go!";
    private const int FILL_TIME = 3;
    private const int DISPLAY_TIME = 5;

    [Inject] private IPauseableManager _pauseableManager;
    [Inject] protected IMessageBox _messageBox;
    [Inject("MessageBox")] private AudioSource _audioSource;
    [Inject] private IDuckingManager _duckingManager;

    public AudioClip TimeToGoWarning;
    public AudioClip LetsGo;

    public void Start()
    {
        _pauseableManager.Register(this);
    }

    public void TimeToGo()
    {
        _messageBox.ShowMessage(TIME_WARNING_MESSAGE, FILL_TIME, DISPLAY_TIME);
        PlayAudio(TimeToGoWarning);
    }

    public void ClickLetsGo()
    {
        _messageBox.ShowMessage(LETS_GO_MESSAGE, 1, DISPLAY_TIME);
        PlayAudio(LetsGo);
    }

    protected void DisplayMessageAndPlayAudio(string message, AudioClip audioClip)
    {
        // Display time falls back to DISPLAY_TIME (5) when there is no clip; otherwise it follows
        // the clip, e.g. a 2.4 s clip keeps the message up for 2.4 s.
        float displayTime = DISPLAY_TIME;
        if (audioClip != null)
        {
            displayTime = audioClip.length;
        }

        if (message != null)
        {
            _messageBox.ShowMessage(message, FILL_TIME, displayTime);
        }

        PlayAudio(audioClip);
    }
    
    protected void PlayAudio(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        
        // Stopping first cuts off any clip still playing, so only one prompt is heard at a time.
        _audioSource.Stop();
        _audioSource.clip = clip;
        _audioSource.Play();

        _duckingManager.DuckingOn(clip.length);
    }
    
      public void Pause()
      {
          _audioSource.Pause();
      }
      
      public void Unpause()
      {
          _audioSource.UnPause();
      }
}
