/*
 * Shows a draggable, resizable, half-transparent overlay with the current activity, interaction
 * state and skill scores. The constructor builds a chain of sprites: a header strip that parents a
 * background, which in turn parents a resize handle and the text. It places them at the rectangle
 * saved in Persistent, or at a default when none is saved, and leaves the window hidden. Show
 * registers UpdateDebuggingInfo with the state manager so the text is rebuilt by GetDebugInfo
 * whenever registered actions run, and Hide unregisters it. The end of any drag writes the
 * background's screen rect back to Persistent, so the next instance reopens there.
 */
namespace Imagine.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using QuaviTix;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;
    using Imagine.Interface.Framework;

    public class DebugStatusWindow : IDisposable
    {
        /// <summary>
        /// Used only when Persistent holds no saved rect: a 260 by 120 window at (0, 480).
        /// </summary>
        private readonly Rect DefaultRect = new Rect(0, 480, 260, 120);

        /// <summary>
        /// Height of the draggable header strip; the text is later pushed down by the same 12 so it
        /// sits below the strip.
        /// </summary>
        private const int HeaderHeight = 12;
        private const int DraggableSquareDimension = 10;

        private IRectangleSprite _debugWindowBackground;
        private IRectangleSprite _debugWindowHeader;
        private IRectangleSprite _debugWindowResizer;
        private IText _debugText;

        private readonly IStateManager _stateManager;
        private readonly ISequenceDataProvider _sequenceDataProvider;

        public DebugStatusWindow(IStateManager stateManager, IRectangleFactory rectFactory, ITextFactory textFactory, ISequenceDataProvider sequenceDataProvider)
        {
            _stateManager = stateManager;
            _sequenceDataProvider = sequenceDataProvider;

            // A rect equal to default(Rect) is treated as never saved, so the default is stored
            // and then used like any saved rect.
            if (Persistent.DebugStatusWindowRect == default(Rect))
            {
                Persistent.DebugStatusWindowRect = DefaultRect;
            }

            CreateDebugWindow(rectFactory, textFactory, Persistent.DebugStatusWindowRect);
            // Starts hidden so the first Show passes its IsVisible guard and registers the update
            // action exactly once.
            _debugWindowHeader.Visible = false;
        }

        public bool IsVisible
        {
            // Show, Hide and Dispose all key off this one flag, which is read from the header.
            get { return _debugWindowHeader != null && _debugWindowHeader.Visible; }
        }

        public void Show()
        {
            // Without this guard a second Show would register UpdateDebuggingInfo a second time.
            if (IsVisible)
            {
                return;
            }
            Persistent.DebugStatusWindowShowing = true;
            _debugWindowHeader.Visible = true;
            _stateManager.RegisterAction(UpdateDebuggingInfo);
        }

        public void Hide()
        {
            if (!IsVisible)
            {
                return;
            }
            Persistent.DebugStatusWindowShowing = false;
            _debugWindowHeader.Visible = false;
            _stateManager.UnRegisterAction(UpdateDebuggingInfo);
        }

        private void CreateDebugWindow(IRectangleFactory rectFactory, ITextFactory textFactory, Rect rect)
        {
            // The header is the root sprite and the drag target that moves the whole window; only
            // its height is fixed, at HeaderHeight.
            _debugWindowHeader = rectFactory.Create(new Rect(rect.X, rect.Y, rect.Width, HeaderHeight));
            _debugWindowHeader.SetColor(Colors.Black);
            _debugWindowHeader.Opacity = .5;
            _debugWindowHeader.ZIndex = 9999;
            _debugWindowHeader.Dragging.IsEnabled = true;
            _debugWindowHeader.Enable();
            _debugWindowHeader.SpriteController.Name = "Debug Status Window";
            _debugWindowHeader.PressEnded += DebugWindowPressEnded;

            // Given (0, 0) with the header as parent, and ZIndex -1 so it draws behind the header
            // it overlaps.
            _debugWindowBackground = rectFactory.Create(new Rect(0, 0, rect.Width, rect.Height), _debugWindowHeader);
            _debugWindowBackground.SetColor(Colors.White);
            _debugWindowBackground.Opacity = .5;
            _debugWindowBackground.ZIndex = -1;

            // Puts the 10 by 10 handle in the background's bottom-right corner; for the default
            // 260 by 120 window it sits at (250, 110).
            _debugWindowResizer = rectFactory.Create(new Rect(rect.Width - DraggableSquareDimension,
                rect.Height - DraggableSquareDimension, DraggableSquareDimension, DraggableSquareDimension),
                _debugWindowBackground);
            _debugWindowResizer.SetColor(Colors.Black);
            _debugWindowResizer.Opacity = .5;
            _debugWindowResizer.Dragging.IsEnabled = true;
            _debugWindowResizer.Enable();
            _debugWindowResizer.PressMoved += DebugWindowResizerDragged;
            // Both the header and the handle save the rect when a press ends, so moves and resizes
            // both persist.
            _debugWindowResizer.PressEnded += DebugWindowPressEnded;

            _debugText = textFactory.Create(_debugWindowBackground);
            _debugText.Width = _debugWindowBackground.Width;
            _debugText.Height = _debugWindowBackground.Height;
            _debugText.Location = new Point(0, 12);
            _debugText.FontSize = 12;
        }

        /// <summary>
        /// The handle's new location inside the background gives the new size from its right and
        /// bottom edges. For example, dragging it to (300, 150) makes the header, background and
        /// text 310 wide, and the background and text 160 high; the header keeps its height.
        /// </summary>
        private void DebugWindowResizerDragged(object sender, PressEventArgs args)
        {
            Point resizerStartingPoint = _debugWindowResizer.Location;

            // set the header, background and text bounds
            _debugWindowHeader.Width = resizerStartingPoint.X + _debugWindowResizer.Width;

            _debugText.Width = _debugWindowBackground.Width = _debugWindowHeader.Width;
            _debugText.Height = _debugWindowBackground.Height = resizerStartingPoint.Y + _debugWindowResizer.Height;
        }

        private void DebugWindowPressEnded(object sender, PressEventArgs args)
        {
            // The saved value is the background's screen rect, which holds both the window
            // position and its size.
            Persistent.DebugStatusWindowRect = _debugWindowBackground.ScreenRect;
        }

        private void UpdateDebuggingInfo()
        {
            // Skips rebuilding the string while the window is hidden.
            if(_debugWindowBackground != null && _debugWindowBackground.Visible && _debugText != null)
            {
                _debugText.SetText(GetDebugInfo());
            }
        }

        /// <summary>
        /// Builds the lines for the activity and the interaction, then one section per score
        /// dictionary, each skipped when its dictionary is null. A percentage is 100 × NumCorrect /
        /// NumPossible, so 3 of 4 prints 75%.
        /// </summary>
        private string GetDebugInfo()
        {
            StringBuilder info = new StringBuilder();

            info.Append("Activity: ").Append(_stateManager.Activity.GetType().Name)
                .Append(": ").Append(_stateManager.Activity.DataSet).Append("\n");
            info.Append("Interaction: ").Append(_stateManager.State).Append(".").Append(_stateManager.WaitInteraction)
                .Append("\n");

            if (_sequenceDataProvider.MasteryScores != null)
            {
                info.Append("Current Mastery Skills: \n");
                foreach (KeyValuePair<string, bool> skillScore in _sequenceDataProvider.MasteryScores)
                {
                    info.Append(skillScore.Key).Append(": ").Append(skillScore.Value).Append("\n");
                }
                info.Append("\n");
            }

            if (_sequenceDataProvider.PercentageScores != null)
            {
                info.Append("Current Percentage Skills Skills: \n");
                foreach (KeyValuePair<string, ActivityPercentageData> skillPercentage in _sequenceDataProvider.PercentageScores)
                {
                    info.Append(skillPercentage.Key).Append(": ")
                        .Append(100.0 * ((double)skillPercentage.Value.NumCorrect / (double)skillPercentage.Value.NumPossible))
                        .Append("%\n");
                }
                info.Append("\n");
            }

            return info.ToString();
        }

        public void Dispose()
        {
            // Unregisters first so the state manager stops calling UpdateDebuggingInfo before the
            // sprites it writes to are disposed.
            if (IsVisible)
            {
                _stateManager.UnRegisterAction(UpdateDebuggingInfo);
                _debugWindowHeader.Visible = false;
            }
            // Each sprite's handlers are detached before it is disposed, and the children are
            // disposed before the header.
            if (_debugWindowResizer != null)
            {
                _debugWindowResizer.PressMoved -= DebugWindowResizerDragged;
                _debugWindowResizer.PressEnded -= DebugWindowPressEnded;
                _debugWindowResizer.Dispose();
            }
            if (_debugText != null)
            {
                _debugText.Dispose();
            }
            if (_debugWindowBackground != null)
            {
                _debugWindowBackground.Dispose();
            }
            if (_debugWindowHeader != null)
            {
                _debugWindowHeader.PressEnded -= DebugWindowPressEnded;
                _debugWindowHeader.Dispose();
            }
        }
    }
}
