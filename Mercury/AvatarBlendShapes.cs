/*
 * Drives blend shape weights on the body's SkinnedMeshRenderer, and on an optional skirt mesh,
 * from avatar customization events. ManualInjection caches both renderers once injection is done,
 * and Start subscribes the four handlers to the injected avatar data, so events must arrive after
 * both have run. The shirt and pants handlers put one shape of their group at full weight and zero
 * the rest. The last pants type is kept so that pants thickness only takes effect while pants are
 * chosen. Pants also enable the thickness tab, and only leggings show the skirt.
 */
using System;
using Imagine.Interface.Framework;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury {
  [RequireComponent(typeof(SkinnedMeshRenderer))]
  public class AvatarBlendShapes : MonoBehaviour {

    public GameObject Skirt;

    public AvatarBlendShapes() {

    }

    /// <summary>
    /// Called by Zenject after fields are injected, so _logger is ready for the error below.
    /// </summary>
    [PostInject]
    public void ManualInjection() {
      _bodySkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
      if (Skirt != null) {
        _skirtSkinnedMeshRenderer = Skirt.GetComponent<SkinnedMeshRenderer>();
        if (_skirtSkinnedMeshRenderer == null) {
          _logger.Error("No SkinnedMeshRenderer found on " + Skirt.name);
        }
      }
    }

    public void Start() {
      _avatarData.BodyThicknessSet += BodyThicknessSelected;
      _avatarData.ShirtTypeSet += ShirtTypeSet;
      _avatarData.PantsTypeSet += PantsTypeSet;
      _avatarData.PantsThicknessSet += PantsThicknessSelected;
    }

    public void BodyThicknessSelected(object sender, FloatEventArgs e) {
      // Event values are scaled by BLEND_MAX, so 0.4 gives weight 40; the skirt mesh takes the
      // same weight on its blend shape 0.
      _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Thickness, e.Value * BLEND_MAX);
      if (_skirtSkinnedMeshRenderer != null) {
        _skirtSkinnedMeshRenderer.SetBlendShapeWeight(0, e.Value * BLEND_MAX);
      }
    }

    public void PantsThicknessSelected(object sender, FloatEventArgs e) {
      if (_currentPantsType == PantsType.Pants) {
        // Tights moves opposite to Pants: a value of 0.5 gives Tights -50 and Pants 50.
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Tights, e.Value * -100);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Pants, e.Value * BLEND_MAX);
      }
    }

    public void ShirtTypeSet(object sender, ShirtEventArgs e) {
      var shirtType = e.Type;
      // Zeroing the other two shapes clears whatever shirt was chosen before.
      switch (shirtType) {
      case ShirtType.ShortSleeve:
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shirt, BLEND_MAX);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.GirlShirt, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.LongSleeve, 0);
        break;
      case ShirtType.TankTop:
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shirt, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.GirlShirt, BLEND_MAX);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.LongSleeve, 0);
        break;
      case ShirtType.LongSleeve:
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shirt, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.GirlShirt, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.LongSleeve, BLEND_MAX);
        break;
      default:
        _logger.Warning("Unknown shirt type detected: " + shirtType);
        break;
      }
    }

    public void PantsTypeSet(object sender, PantsEventArgs e) {
      var pantsType = e.Type;
      // Stored before the switch, so an unknown type is still recorded and later thickness events
      // are then ignored.
      _currentPantsType = pantsType;
      switch (pantsType) {
      case PantsType.Pants:
        _pantsThicknessTab.Enable();
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Pants, BLEND_MAX);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shorts, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Tights, 0);
        if (_skirtSkinnedMeshRenderer != null) {
          _skirtSkinnedMeshRenderer.enabled = false;
        }
        break;
      case PantsType.Shorts:
        _pantsThicknessTab.Disable();
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Pants, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shorts, BLEND_MAX);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Tights, 0);
        if (_skirtSkinnedMeshRenderer != null) {
          _skirtSkinnedMeshRenderer.enabled = false;
        }
        break;
      case PantsType.Leggings:
        _pantsThicknessTab.Disable();
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Pants, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Shorts, 0);
        _bodySkinnedMeshRenderer.SetBlendShapeWeight((int)AvatarBlends.Tights, BLEND_MAX);
        if (_skirtSkinnedMeshRenderer != null) {
          _skirtSkinnedMeshRenderer.enabled = true;
        }
        break;
      default:
        _logger.Warning("Unknown pants type detected: " + pantsType);
        break;
      }
    }

    [Inject]
    private IAvatarData _avatarData;
    [Inject]
    private ILogger _logger;
    [Inject("PantsThicknessTab")]
    private CustomizerTab _pantsThicknessTab;
    private SkinnedMeshRenderer _bodySkinnedMeshRenderer;
    private SkinnedMeshRenderer _skirtSkinnedMeshRenderer;
    private PantsType _currentPantsType = PantsType.Pants;
    /// <summary>
    /// Weights here run on a 0 to 100 scale.
    /// </summary>
    private const float BLEND_MAX = 100;

    /// <summary>
    /// Values are cast to int and used as blend shape indices on the body mesh, so their order must
    /// match the mesh's blend shape order.
    /// </summary>
    enum AvatarBlends {
      MouthPucker,
      BlinkRight,
      MouthPuckerSide,
      BrowOutUp,
      BrowOutDown,
      BrowInUp,
      MouthOpen,
      MouthSmileOpen,
      BlinkLeft,
      Blink,
      MouthSmile,
      BrowInDown,
      GirlShirt,
      Tights,
      LongSleeve,
      Shorts,
      Pants,
      Shirt,
      Thickness
    }
  }
}
