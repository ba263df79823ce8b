using QuaviTix.Extensions;
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
  /// <summary>
  /// The pants counterpart of AvatarBodyThicknessPicker: Start reads the slider with GetComponent,
  /// so one must sit on the same object.
  /// </summary>
  [RequireComponent (typeof(UISlider))]
  public class AvatarPantsThicknessPicker : MonoBehaviour, IPantsThicknessPicker
  {
    public event EventHandler<FloatEventArgs> PantsThicknessSelected;

    [Inject]
    private IAvatarData _avatarData;

    private UISlider _slider;

    /// <summary>
    /// Before Start runs, _slider is null, and PantsThicknessChanged ignores updates.
    /// </summary>
    public void Start ()
    {
      _avatarData.PantsThicknessSet += PantsThicknessChanged;
      _slider = GetComponent<UISlider>();
      EventDelegate.Add (_slider.onChange, UpdatePantsThickness);
    }

    private void UpdatePantsThickness()
    {
      SelectPantsThickness(_slider.value);
    }

    public void SelectPantsThickness(float value)
    {
      PantsThicknessSelected.RaiseEvent(this, new FloatEventArgs(value));
    }

    /// <summary>
    /// Mirrors thickness changes made elsewhere onto the slider. If setting the value fires
    /// onChange, PantsThicknessSelected is raised again.
    /// </summary>
    public void PantsThicknessChanged (object sender, FloatEventArgs e)
    {
      if (_slider != null) {
        _slider.value = e.Value;
      }
    }
  }
}
