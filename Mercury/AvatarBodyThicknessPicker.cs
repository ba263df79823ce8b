/*
 * Connects a slider to the avatar's body thickness in both directions: slider changes are raised
 * as BodyThicknessSelected with the slider's value, and BodyThicknessSet notifications from the
 * injected avatar data move the slider.
 */
using QuaviTix.Extensions;
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
  [RequireComponent (typeof(UISlider))]
  public class AvatarBodyThicknessPicker : MonoBehaviour, IBodyThicknessPicker
  {
    public event EventHandler<FloatEventArgs> BodyThicknessSelected;

    [Inject]
    private IAvatarData _avatarData;

    private UISlider _slider;
    
    public void Start ()
    {
      _avatarData.BodyThicknessSet += BodyThicknessChanged;
      _slider = GetComponent<UISlider>();
      EventDelegate.Add (_slider.onChange, UpdateBodyThickness);
    }
    
    private void UpdateBodyThickness()
    {
      SelectBodyThickness(_slider.value);
    }

    public void SelectBodyThickness(float value)
    {
      BodyThicknessSelected.RaiseEvent(this, new FloatEventArgs(value));
    }

    public void BodyThicknessChanged (object sender, FloatEventArgs e)
    {
      // Guards calls that arrive before Start has fetched the slider.
      if (_slider != null) {
        _slider.value = e.Value;
      }
    }
  }
}
