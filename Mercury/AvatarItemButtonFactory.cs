/*
 * Creates customization buttons from item data, attaching the button component that matches the
 * configured Type and giving it the shared picker. While building, it collects the IDs of items
 * priced 0, and after all buttons exist it passes each category's list to the purchase manager in
 * one call so that free items count as owned. Only the list for this factory's Type fills; the
 * others are passed empty.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Zenject;

namespace Imagine.Mercury
{
  public class AvatarItemButtonFactory : ItemButtonFactory
  {
    [Inject]
    private IPurchaseManager _purchaseManager;

    public enum ButtonType
    {
      Hair,
      Glasses,
      ShirtPattern,
      PantsPattern,
      Color,
      Logo
    }

    public AvatarCustomizationPicker Picker;
    public ButtonType Type;

    private List<int> _hairItems = new List<int>();
    private List<int> _glassesItems = new List<int>();
    private List<int> _patternItems = new List<int>();
    private List<int> _logoItems = new List<int>();

    /// <summary>
    /// Buttons are built before the mass purchase so the free-item lists are complete when sent.
    /// </summary>
    protected override void BuildButtons()
    {
      // Build the buttons
      foreach (var itemData in items)
      {
        BuildButton(itemData);
      }

      // Mark default items as purchased
      _purchaseManager.MassPurchase(AvatarCustomizationItemType.Hair.ToString(), _hairItems);
      _purchaseManager.MassPurchase(AvatarCustomizationItemType.Glasses.ToString(), _glassesItems);
      _purchaseManager.MassPurchase(AvatarCustomizationItemType.Pattern.ToString(), _patternItems);
      _purchaseManager.MassPurchase(AvatarCustomizationItemType.Logo.ToString(), _logoItems);
    }

    protected override void BuildButton(ItemData item)
    {
      // Build basic button
      base.BuildButton(item);

      AvatarCustomizationButton newButton;

      // Set the button type
      switch (Type)
      {
        case ButtonType.Hair:
          newButton = _instantiator.AddComponent<AvatarCustomizationHairButton>(button);

          // Mark as purchased
          if (item.Price == 0)
          {
            _hairItems.Add(item.ID);
          }
          break;
        case ButtonType.Glasses:
          newButton = _instantiator.AddComponent<AvatarCustomizationGlassesButton>(button);

          // Mark as purchased
          if (item.Price == 0)
          {
            _glassesItems.Add(item.ID);
          }
          break;
        case ButtonType.ShirtPattern:
          // Shirt and pants patterns share _patternItems and are purchased together under the
          // Pattern category; only PatternType tells them apart.
          newButton = _instantiator.AddComponent<AvatarCustomizationPatternButton>(button);
          (newButton as AvatarCustomizationPatternButton).PatternType = PatternType.Shirt;

          // Mark as purchased
          if (item.Price == 0)
          {
            _patternItems.Add(item.ID);
          }
          break;
        case ButtonType.PantsPattern:
          newButton = _instantiator.AddComponent<AvatarCustomizationPatternButton>(button);
          (newButton as AvatarCustomizationPatternButton).PatternType = PatternType.Pants;

          // Mark as purchased
          if (item.Price == 0)
          {
            _patternItems.Add(item.ID);
          }
          break;
        case ButtonType.Color:
          // Color items are never recorded as purchased, whatever their price.
          newButton = _instantiator.AddComponent<AvatarCustomizationColorButton>(button);
          break;
        case ButtonType.Logo:
          newButton = _instantiator.AddComponent<AvatarCustomizationLogoButton>(button);

          // Mark as purchased
          if (item.Price == 0)
          {
            _logoItems.Add(item.ID);
          }
          break;
        default:
          // Reached only for a Type value outside the declared enum members, such as one cast from
          // an unlisted integer.
          throw new ArgumentOutOfRangeException();
      }

      // The picker is handed over before Initialize receives the item data.
      newButton.InjectPicker(Picker);
      newButton.Initialize(item);
    }
  }
}
