/*
 * Builds a gallery of saved avatar slots from downloaded student data and keeps it in step with
 * the avatar being edited. Once the gallery list arrives, Update alternates frames: one frame
 * applies a saved avatar through _avatarData, and the next captures it with the screenshot camera
 * into a new button, so each saved slot gets a thumbnail. After the last saved slot, the remaining
 * slots up to MAX_SLOTS get empty priced buttons, the current avatar is reapplied and IsReady
 * turns true. Edits are then written back into the current slot, and SaveAllItems uploads the
 * whole list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Imagine.Activities;
using QuaviTix.Extensions;
using Imagine.Espanol;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
  public class AvatarGalleryManager : MonoBehaviour, IGalleryManager, IReady
  {
    [Inject]
    private IStudentDataProvider _studentDataProvider;
    [Inject]
    private IAvatarData _avatarData;
    [Inject]
    private IAvatarCustomizer _avatarCustomizer;
    [Inject]
    private IGalleryButtonFactory _galleryButtonFactory;
    [Inject]
    private IScreenshotCamera _screenshotCamera;
    [Inject]
    private ILetsGoButton _letsGoButton;
    [Inject]
    private Imagine.Interface.Framework.ILogger _logger;
    [Inject]
    private Activity _activity;
    [Inject("Customizer")]
    private IUITreeNode _customizerTreeNode;
    [Inject("GalleryButton")]
    private ActivatableAction _galleryButton;

    /// <summary>
    /// Pixel size of every thumbnail capture: 232 wide, 376 high.
    /// </summary>
    private readonly Vector2 AVATAR_IMAGE_DIMENSIONS = new Vector2(232, 376);

    private List<AvatarDataSerializable> _avatars;

    public event Action OnItemUpdated;
    public event Action OnItemSelected;

    public int SlotsPurchased
    {
      get
      {
        return _avatars.Count;
      }
    }

    public int CurrentItemID
    {
      get
      {
        return _currentAvatarID;
      }
    }

    public bool IsReady { get; private set; }

    private int _currentAvatarID;
    private int _photoBoothIndex;

    private List<AvatarGalleryButton> _galleryButtons = new List<AvatarGalleryButton>();

    /// <summary>
    /// Slot ids run from 0 to 30; with 3 saved avatars, buttons 3 to 30 are built empty.
    /// </summary>
    private const int MAX_SLOTS = 31;
    private const int INITIAL_SLOT_COST = 300;
    private const int ADDITIONAL_SLOT_COST = 50;

    private bool _studentDataReceived;
    private bool _galleryCreationFinished;
    private bool _photoBoothStarted;
    private bool _waitATick;

    /// <summary>
    /// True only once data has arrived, the photo booth has run and every button exists, so
    /// AvatarChanged ignores the avatars applied during thumbnail capture.
    /// </summary>
    private bool _initialized
    {
      get
      {
        return _studentDataReceived && _galleryCreationFinished && _photoBoothStarted;
      }
    }

    public void Update()
    {
      if (!_galleryCreationFinished)
      {
        // First frame of a pair: apply the next saved avatar and hold off capture so it is on
        // screen before the screenshot. _photoBoothStarted is set only here, so finishing needs at
        // least one saved slot.
        if (_studentDataReceived && _photoBoothIndex < SlotsPurchased && !_waitATick)
        {
          _photoBoothStarted = true;
          _avatarData.SetAvatar(_avatars[_photoBoothIndex]);
          _waitATick = true;
        }
        else if (_waitATick)
        {
          _waitATick = false;
        }

        if (!_waitATick)
        {
          CreateNextFilledGalleryButton();
        }
      }
    }

    private void StudentDataDownloaded(object sender, StudentDataProviderEventArgs e)
    {
      if (e.Success)
      {
        if (e.Key == StudentDataKey.AvatarGallery.ToString())
        {
          try
          {
            _avatars = e.GetValue<List<AvatarDataSerializable>>();
          }
          catch (Newtonsoft.Json.JsonSerializationException)
          {
            _logger.Error("Unable to read student avatar gallery data.");
            // Returning early skips the received flag below, so if no earlier list was loaded the
            // gallery is not built and SaveAllItems does nothing.
            return;
          }

          if (_avatars == null)
          {
            _avatars = new List<AvatarDataSerializable>();
            PurchaseSlot(0);
          }
          else
          {
            // Set the current item ID
            _currentAvatarID = _avatars.FindIndex(x => x == _avatarData.CurrentAvatarData);
            // Falls back to slot 0 when the avatar in use matches no saved entry.
            if (_currentAvatarID == -1)
            {
              _currentAvatarID = 0;
            }
          }
        }
      }

      if (_avatars != null)
      {
        _studentDataReceived = true;
      }
    }

    private void CreateNextFilledGalleryButton()
    {
      // Check if we need to fill all filled slots
      if (_studentDataReceived && _photoBoothIndex < SlotsPurchased && _photoBoothStarted)
      {
        AvatarGalleryButton button = _galleryButtonFactory.Build();
        Texture2D tex = _screenshotCamera.Capture(AVATAR_IMAGE_DIMENSIONS);
        // Reached on the frame after SetAvatar, so the capture shows that saved avatar; saved
        // slots cost 0.
        button.InitializeButton(_photoBoothIndex, _photoBoothIndex, tex, _photoBoothIndex < SlotsPurchased ? 0 : CalculatePrice(_photoBoothIndex));
        _galleryButtons.Add(button);

        _photoBoothIndex++;
      }
      else if (_studentDataReceived && !_galleryCreationFinished && _photoBoothStarted)
      {
        // Every saved slot has a thumbnail now: fill the rest, then restore the avatar chosen at
        // download, which the booth replaced.
        CreateEmptyGalleryButtons();

        _avatarData.SetAvatar(_avatars[_currentAvatarID]);
        _galleryCreationFinished = true;
        IsReady = true;
      }
    }

    private void CreateEmptyGalleryButtons()
    {
      for (int i = SlotsPurchased; i < MAX_SLOTS; i++)
      {
        AvatarGalleryButton button = _galleryButtonFactory.Build();
        button.InitializeButton(i, i, null, i < SlotsPurchased ? 0 : CalculatePrice(i));
        _galleryButtons.Add(button);
      }
    }

    private int CalculatePrice(int id)
    {
      // Slot 1 costs 300 and each later slot 50 more, so slot 4 is 300 + 3 * 50 = 450.
      return INITIAL_SLOT_COST + (id - 1) * ADDITIONAL_SLOT_COST;
    }

    public void SetItem(int id)
    {
      if (id < SlotsPurchased)
      {
        _currentAvatarID = id;
        _avatarData.SetAvatar(_avatars[id]);

        // Clears undo/redo history
        _avatarCustomizer.ClearHistory();

        // Toggle customizer tree on so that it activates
        _customizerTreeNode.Toggle(true);
      }
    }

    /// <summary>
    /// Expects id to equal the current slot count, since it becomes the index of the blank avatar
    /// appended below.
    /// </summary>
    public void PurchaseSlot(int id)
    {
      _currentAvatarID = id;

      // Clear avatar data
      _avatarData.SetAvatar(null);

      // Clears undo/redo history
      _avatarCustomizer.ClearHistory();

      // Add to data
      _avatars.Add(_avatarData.CurrentAvatarData);

      // Toggle customizer tree on so that it activates
      _customizerTreeNode.Toggle(true);
    }

    public void SaveAllItems()
    {
      // Skipped until a gallery list has been loaded, so nothing is written before data exists.
      if (!_studentDataReceived)
      {
        return;
      }

      if (_studentDataProvider != null)
      {
        _studentDataProvider.SetValueAsync(StudentDataKey.AvatarGallery.ToString(), _avatars);
      }
    }

    private void LetsGo()
    {
      SaveAllItems();
    }

    private void AvatarChanged()
    {
      // The id check also covers the moment in PurchaseSlot after the id is set but before the
      // entry is appended.
      if (_avatars == null || _currentAvatarID >= SlotsPurchased || !_initialized)
      {
        return;
      }

      _avatars[_currentAvatarID] = _avatarData.CurrentAvatarData;
      OnItemUpdated.RaiseAction();
    }

    private void GalleryButtonPressed()
    {
      StartCoroutine(ScreenshotCurrentAvatar());
    }

    private IEnumerator ScreenshotCurrentAvatar()
    {
      // Waiting for the end of the frame lets the current edits render before capture; the button
      // index matches the slot id because buttons were added in id order.
      yield return new WaitForEndOfFrame();
      _galleryButtons[_currentAvatarID].UpdateAvatarImage(_screenshotCamera.Capture(AVATAR_IMAGE_DIMENSIONS));
    }
  }
}
