/*
 * Hosts popup windows drawn with the engine's immediate-mode GUI. AddWindow registers a window,
 * activates the host object and deactivates the layout's text inputs. While any window is
 * registered, OnGUI applies the loaded skin at the configured font size and draws each window
 * centred on screen. The engine then calls WindowFunction with each window's ID, and
 * WindowFunction draws the close button and the children through the recursive RenderChildren.
 * User input is written back onto the window's model objects or raised as their events.
 * RemoveWindow only unregisters a window, and Update marks the host inactive once no windows
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
  public class UnityWindowController : ComponentBase, IWindowController
  {
    readonly GameObjectBase _gameObject;
    readonly int _fontSize;
    private readonly ILayoutManager _layoutManager;
    readonly List<IWindow> _activeWindows;

    readonly GUISkin _guiSkin;
    private readonly GUIStyle _unselectedOption;
    private readonly GUIStyle _selectedOption;
    private readonly Texture2D _retinaBackground;

    /// <summary>
    /// Builds two option styles that share a 1×1 gray texture. The unselected style shows it only
    /// on hover and press, while the selected style also uses it as its normal background, so the
    /// chosen option stays highlighted. When the font size is 30, an extra window background is
    /// loaded for OnGUI to use.
    /// </summary>
    public UnityWindowController( GameObjectBase gameObject, int fontSize, IResourceLoader resourceLoader, ILayoutManager layoutManager ) : base( gameObject )
    {
      gameObject.Name = "WindowController";
      _gameObject = gameObject;
      _layoutManager = layoutManager;
      _fontSize = fontSize;

      _guiSkin = resourceLoader.LoadResource< GUISkin >( "ILGUISkin" );
      _activeWindows = new List<IWindow>();

      var hoverTexture = new Texture2D( 1, 1 );
      hoverTexture.SetPixel( 0, 0, UnityEngine.Color.gray );
      hoverTexture.Apply();

      var normalTexture = new Texture2D( 1, 1 );
      normalTexture.SetPixel( 0, 0, UnityEngine.Color.white );
      normalTexture.Apply();

      _unselectedOption = new GUIStyle
      {
        padding = { left = 4, right = 4, top = 4, bottom = 4 },
        onHover = { background = hoverTexture },
        hover = { background = hoverTexture },
        onActive = { background = hoverTexture },
        active = { background = hoverTexture },
        fontSize = fontSize,
      };

      _selectedOption = new GUIStyle
      {
        padding = { left = 4, right = 4, top = 4, bottom = 4 },
        normal = { background = hoverTexture },
        onActive = { background = hoverTexture },
        active = { background = hoverTexture },
        fontSize = fontSize,
      };

      if( _fontSize == 30 )
      {
        _retinaBackground = resourceLoader.LoadResource<Texture2D>( "Materials/WindowTexRetina" );
      }
    }

    /// <summary>
    /// False before any window is added and after all windows are removed.
    /// </summary>
    public bool IsActive
    {
      get
      {
        return _activeWindows != null && _activeWindows.Count > 0;
      }
    }

    /// <summary>
    /// Once no window is registered, the host object is marked inactive. AddWindow is what sets it
    /// active again.
    /// </summary>
    protected override void Update()
    {
      if( _activeWindows.Count <= 0 )
      {
        _gameObject.Active = false;
      }
    }

    /// <summary>
    /// Sets the font size on each control style used here and sets the scrollbar sizes to the font
    /// size. These changes are made on the loaded skin object itself, so they persist across calls.
    /// </summary>
    public override void OnGUI()
    {
      if( _activeWindows.Count <= 0 )
      {
        return;
      }

      GUI.skin = _guiSkin;
      var toggle = GUI.skin.toggle;
      GUI.skin.window.fontSize = GUI.skin.button.fontSize = GUI.skin.box.fontSize =
        GUI.skin.textField.fontSize = GUI.skin.label.fontSize = toggle.fontSize = _fontSize;

      GUI.skin.horizontalScrollbar.fixedHeight = GUI.skin.horizontalScrollbarThumb.fixedHeight =
        GUI.skin.verticalScrollbar.fixedWidth = GUI.skin.verticalScrollbarThumb.fixedWidth = _fontSize;

      if (_fontSize == 30)
      {
        // Must get these manually loaded because the textures must be properly imported in the editor to use the "GUI Texture" type. 
        _guiSkin.window.normal.background = _retinaBackground;
        _guiSkin.window.onNormal.background = _retinaBackground;
        _guiSkin.window.border.top = 54;
      }

      // Each window's own position is discarded: AdjustForScreenSize keeps only the size and
      // centres the window on screen. The window ID routes the engine's callback to
      // WindowFunction.
      foreach( var activeWindow in _activeWindows )
      {
        GUI.Window( activeWindow.ID,
          activeWindow.Rect.ToUnityRect().AdjustForScreenSize(),
          WindowFunction,
          activeWindow.Content.Text );
      }
    }

    /// <summary>
    /// Callback from GUI.Window. An ID that matches no registered window draws nothing. The close
    /// button raises its event with the window's ID, so the handler knows which window to close.
    /// </summary>
    public void WindowFunction( int windowID )
    {
      var window = GetWindowByID( windowID );
      if( window != null )
      {
        if( GUI.Button( window.CloseButton.Rect.ToUnityRect(), window.CloseButton.Content.Text ) )
        {
          window.CloseButton.FirePressed( window.CloseButton, new PopupWindowButtonClickEventArgs { WindowId = window.ID } );
        }

        RenderChildren( window.Children );
      }
    }

    /// <summary>
    /// Draws each child according to its type and writes user input back onto the model. A disabled
    /// child is drawn with GUI.enabled set to false, and afterwards GUI.enabled is set to true
    /// rather than restored to its earlier value.
    /// </summary>
    void RenderChildren( IEnumerable< GuiObject > children )
    {
      foreach( var child in children )
      {
        if( !child.Enabled )
        {
          GUI.enabled = child.Enabled;
        }

        switch( child.GuiObjectType )
        {
          case GuiObjectType.Button:
          case GuiObjectType.SplitButton:
            {
              var button = child as Button;
              if( button != null && GUI.Button( button.Rect.ToUnityRect(), button.Content.Text ) )
              {
                // Unlike the close button, child buttons raise their event with default arguments,
                // carrying no window ID.
                button.FirePressed( button, new PopupWindowButtonClickEventArgs() );
              }
              break;
            }
          case ( GuiObjectType.Label ):
            {
              var label = child as Label;
              if( label != null )
              {
                GUI.Label( label.Rect.ToUnityRect(), label.Content.Text );
              }
              break;
            }
          case ( GuiObjectType.CheckBox ):
            {
              var checkbox = child as CheckBox;
              if( checkbox != null )
              {
                checkbox.Checked = GUI.Toggle( checkbox.Rect.ToUnityRect(), checkbox.Checked, checkbox.Label );
              }
              break;
            }
          case ( GuiObjectType.SelectionList ):
            {
              var selectionList = child as SelectionList;
              if( selectionList != null )
              {
                GUI.Box( selectionList.Rect.ToUnityRect(), string.Empty );
                var optionsCount = selectionList.Options.Count;
                var columns = selectionList.Columns;
                // Options fill a column from top to bottom before moving to the next column.
                // Example: 5 options in 2 columns give 3 rows, so options 0 to 2 fill column 0 and
                // options 3 and 4 take rows 0 and 1 of column 1.
                var rows = (int) Math.Ceiling( (double) optionsCount / columns );

                // Cells sit inside a 1-unit inset of the box and share its remaining width and
                // height evenly.
                var origin = new { X = selectionList.Rect.Left + 1.0, Y = selectionList.Rect.Top + 1.0 };
                var buttonPadding = new { Width = ( selectionList.Rect.Width - 2 ) / columns, Height = ( selectionList.Rect.Height - 2 ) / rows };

                var currentRow = 0;
                var currentCol = 0;

                for( var i = 0; i < optionsCount; i++ )
                {
                  var rect = new QuaviTix.Rect( origin.X + currentCol * buttonPadding.Width, origin.Y + currentRow * buttonPadding.Height, buttonPadding.Width, buttonPadding.Height );
                  if( GUI.Button( rect.ToUnityRect(),
                    selectionList.Options[i].Item2,
                    selectionList.SelectedIndex == i ? _selectedOption : _unselectedOption ) )
                  {
                    // Clicking an option only changes SelectedIndex; no event is raised here.
                    selectionList.SelectedIndex = i;
                  }
                  currentRow++;
                  if( currentRow == rows )
                  {
                    currentRow = 0;
                    currentCol++;
                  }
                }
              }
              break;
            }
          case ( GuiObjectType.TextField ):
            {
              var textBox = child as TextField;
              if( textBox != null )
              {
                var oldText = textBox.Text;
                textBox.Text = GUI.TextField( textBox.Rect.ToUnityRect(), textBox.Text );
                // The change event fires only in a frame where the text differs. Text areas and
                // password fields update their text without raising any event.
                if( oldText != textBox.Text )
                {
                  textBox.FireChanged( textBox, new PopupWindowButtonInputEventArgs { CurrentText = textBox.Text } );
                }
              }
              break;
            }
          case ( GuiObjectType.TextArea ):
            {
              var textArea = child as TextArea;
              if( textArea != null )
              {
                textArea.Text = GUI.TextArea( textArea.Rect.ToUnityRect(), textArea.Text );
              }
              break;
            }
          case ( GuiObjectType.PasswordField ):
            {
              var passwordField = child as PasswordField;
              if( passwordField != null )
              {
                passwordField.Text = GUI.PasswordField( passwordField.Rect.ToUnityRect(), passwordField.Text, passwordField.MaskChar );
              }
              break;
            }
          case ( GuiObjectType.ScrollView ):
            {
              var scrollView = child as ScrollView;
              // The scroll position is converted to an engine vector and back on each call.
              // Children are drawn inside the content rect until EndScrollView.
              var newScrollPositionUnityVector = GUI.BeginScrollView( scrollView.Rect.ToUnityRect(), new Vector2( (float) scrollView.ScrollPosition.X, (float) scrollView.ScrollPosition.Y ), scrollView.ChildrenContainerViewRect.ToUnityRect() );
              scrollView.ScrollPosition = new Point( newScrollPositionUnityVector.x, newScrollPositionUnityVector.y );
              RenderChildren( scrollView.Children );
              GUI.EndScrollView();
              break;
            }
        }

        if( !child.Enabled )
        {
          GUI.enabled = true;
        }
      }
    }

    /// <summary>
    /// Also sets active again the host object that Update marks inactive when no windows remain,
    /// and deactivates all of the layout manager's text inputs.
    /// </summary>
    public void AddWindow( IWindow window )
    {
      _activeWindows.Add( window );
      _gameObject.Active = true;
      _layoutManager.DeactivateAllTextInputs();
    }

    /// <summary>
    /// Does not deactivate the host; the next Update does that once the list is empty.
    /// </summary>
    public void RemoveWindow( IWindow window )
    {
      _activeWindows.Remove( window );
    }

    public IWindow GetWindowByID( int id )
    {
      return _activeWindows.FirstOrDefault( win => win.ID == id );
    }

    /// <summary>
    /// Returns 0 when no window is registered, otherwise the last registered window's ID plus 1.
    /// Example: with IDs 0 and 1 registered, it returns 2.
    /// </summary>
    public int GenerateWindowID()
    {
      return _activeWindows.Count == 0 ? _activeWindows.Count : _activeWindows[_activeWindows.Count - 1].ID + 1;
    }
  }
}
