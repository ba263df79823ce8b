/*
 * Builds shirt or pants toggle buttons from item data: it attaches the toggle component matching
 * Type, passes in the picker and item, then groups each toggle under ButtonParent's object.
 */
using System;
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
  public class AvatarItemToggleFactory : ItemButtonFactory
  {
    public enum ToggleType
    {
      Shirt,
      Pants
    }

    public AvatarCustomizationPicker Picker;
    public ToggleType Type;

    protected override void BuildButtons()
    {
      foreach (var itemData in items)
      {
        BuildButton(itemData);
      }
    }

    protected override void BuildButton(ItemData item)
    {
      // Build basic button
      base.BuildButton(item);

      AvatarCustomizationToggle newButton;
      switch (Type)
      {
        case ToggleType.Shirt:
          newButton = _instantiator.AddComponent<AvatarCustomizationShirtToggle>(button);
          break;
        case ToggleType.Pants:
          newButton = _instantiator.AddComponent<AvatarCustomizationPantsToggle>(button);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      newButton.InjectPicker(Picker);
      newButton.Initialize(item);
      // Using ButtonParent as the toggle group object groups all toggles from this factory
      // together.
      newButton.SetToggleGroup(ButtonParent.gameObject);
    }
  }
}
