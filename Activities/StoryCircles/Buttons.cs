/*
 * Builds the draggable story-element buttons, one per button data entry, each made of a graphic, a
 * narration clip and a text label parented to the graphic. A Button listens to its graphic's press
 * events and re-raises them with itself as sender. Buttons subscribes to every Button and forwards
 * those events as selected, moved, dropped and pressed. It records the Button whose press began as
 * CurrentButton. The group methods leave alone any button already placed in the diagram and work
 * on indexes 0 to 5 only. Download gathers the wait events of every button.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.StoryCircles
{
    public class Buttons
    {
        /// <summary>
        /// Buttons are kept in data order. Position i holds the button whose audio is named
        /// "button" plus i + 1.
        /// </summary>
        readonly List<Button> _buttons;

        private EventHandler<PressEventArgs> _buttonSelected;
        public event EventHandler<PressEventArgs> ButtonSelected
        {
            add { _buttonSelected += value; }
            remove { _buttonSelected -= value; }
        }

        private EventHandler<PressEventArgs> _buttonMoved;
        public event EventHandler<PressEventArgs> ButtonMoved
        {
            add { _buttonMoved += value; }
            remove { _buttonMoved -= value; }
        }

        private EventHandler<PressEventArgs> _buttonDropped;
        public event EventHandler<PressEventArgs> ButtonDropped
        {
            add { _buttonDropped += value; }
            remove { _buttonDropped -= value; }
        }

        private EventHandler<PressEventArgs> _buttonPressed;
        public event EventHandler<PressEventArgs> ButtonPressed
        {
            add { _buttonPressed += value; }
            remove { _buttonPressed -= value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers affect this group.
        /// </summary>
        public List<Button> ButtonsList
        {
            get { return _buttons; }
        }

        public Buttons(List<StoryCirclesButtonData> storyCirclesButtonData,
            IMediaSet mediaSet,
            IGraphicFactory graphicFactory,
            IAudioFactory audioFactory,
            ITextFactory textFactory)
        {

            _buttons = new List<Button>();

            // The loop index is passed on so each button can name its narration clip after its
            // position.
            for (var i = 0; i < storyCirclesButtonData.Count; i++)
            {
                var buttonData = storyCirclesButtonData[i];
                var button = new Button(mediaSet, graphicFactory, audioFactory, textFactory, buttonData, i);

                button.ButtonPressBegan += NewButtonOnButtonPressBegan;
                button.ButtonPressMoved += NewButtonOnButtonPressMoved;
                button.ButtonPressEnded += NewButtonOnButtonPressEnded;
                button.ButtonPressed += NewButtonOnButtonPressed;

                _buttons.Add(button);
            }

        }

        /// <summary>
        /// The sender is the Button, because Button raises its events with itself, so subscribers
        /// receive the Button and not the raw graphic.
        /// </summary>
        void NewButtonOnButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            _buttonPressed.RaiseEvent(sender, pressEventArgs);
        }

        void NewButtonOnButtonPressMoved(object sender, PressEventArgs eventArgs)
        {
            _buttonMoved.RaiseEvent(sender, eventArgs);
        }

        void NewButtonOnButtonPressEnded(object sender, PressEventArgs eventArgs)
        {
            _buttonDropped.RaiseEvent(sender, eventArgs);
        }

        void NewButtonOnButtonPressBegan(object sender, PressEventArgs eventArgs)
        {
            // CurrentButton is set before ButtonSelected fires, so subscribers already see the
            // pressed button. DisableAndGray reads it to leave the dragged button alone.
            CurrentButton = (Button)sender;
            _buttonSelected.RaiseEvent(sender, eventArgs);
        }

        /// <summary>
        /// Nothing here clears this on release. It keeps the last pressed button until the next
        /// press begins or a caller sets it.
        /// </summary>
        public Button CurrentButton { get; set; }

        public void Show()
        {
            foreach (var button in _buttons)
                button.Show();
        }

        public void EnableAndUngray()
        {
            // Works on indexes 0 to 5 only, so the list must hold at least six buttons. Any button
            // past the sixth is not touched.
            for (var i = 0; i < 6; i++)
            {
                if (!_buttons[i].IsInDiagram)
                    _buttons[i].EnableAndUngray();
            }
        }

        /// <summary>
        /// Skips placed buttons and the current one, so the button being dragged keeps its enabled
        /// look while the rest go gray.
        /// </summary>
        public void DisableAndGray()
        {
            for (var i = 0; i < 6; i++)
            {
                if (!_buttons[i].IsInDiagram && _buttons[i] != CurrentButton)
                    _buttons[i].DisableAndGray();
            }
        }

        public void StartFlashing()
        {
            // IsGray changes only through Button.Gray and Ungray. Buttons grayed by DisableAndGray
            // still count as not gray here.
            for (var i = 0; i < 6; i++)
            {
                if (!_buttons[i].IsGray && !_buttons[i].IsInDiagram)
                    _buttons[i].StartFlashing();
            }

        }

        public void StopFlashing()
        {
            for (var i = 0; i < 6; i++)
            {
                if (!_buttons[i].IsGray && !_buttons[i].IsInDiagram)
                    _buttons[i].StopFlashing();
            }
        }

        public bool ButtonsLeft()
        {
            // Returns true at the first of the six buttons that is not yet in the diagram. It
            // returns false only once all six are placed.
            for (int i = 0; i < 6; i++)
            {
                if (!_buttons[i].IsInDiagram)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The events are flattened into one array in button order, two per button (graphic, then
        /// audio). Six buttons give twelve.
        /// </summary>
        public WaitEvent[] Download()
        {
            var downloads = new List<WaitEvent>();
            foreach (var button in _buttons)
            {
                downloads.AddRange(button.Download());
            }
            return downloads.ToArray();
        }
    }

    /// <summary>
    /// Wraps one graphic with its label and narration. Its press events are re-raised with the
    /// Button as sender.
    /// </summary>
    public class Button
    {
        /// <summary>
        /// The text is drawn at 22, above the graphic at 20. Show and Resize both reapply these
        /// values.
        /// </summary>
        const int ButtonZindex = 20;
        const int ButtonTextZindex = 22;
        /// <summary>
        /// This is subtracted from the graphic width to get the label width, e.g. a 200-wide
        /// graphic gives a 180-wide label.
        /// </summary>
        const int TextPadding = 20;
        /// <summary>
        /// This is the home position from the data. Location is the graphic's current position,
        /// which moves while the button is dragged.
        /// </summary>
        readonly Point _location;
        readonly StoryCirclesButtonData _data;
        readonly int _buttonIndex;
        readonly IGraphic _button;
        readonly IText _text;
        bool _isGray;

        public Point StartLocation
        {
            get { return _location; }
        }

        public IAudio ButtonAudio { get; private set; }

        private EventHandler<PressEventArgs> _buttonPressBegan;
        public event EventHandler<PressEventArgs> ButtonPressBegan
        {
            add { _buttonPressBegan += value; }
            remove { _buttonPressBegan -= value; }
        }

        private EventHandler<PressEventArgs> _buttonPressMoved;

        public event EventHandler<PressEventArgs> ButtonPressMoved
        {
            add { _buttonPressMoved += value; }
            remove { _buttonPressMoved -= value; }
        }

        private EventHandler<PressEventArgs> _buttonPressEnded;
        public event EventHandler<PressEventArgs> ButtonPressEnded
        {
            add { _buttonPressEnded += value; }
            remove { _buttonPressEnded -= value; }
        }

        private EventHandler<PressEventArgs> _buttonPressed;
        public event EventHandler<PressEventArgs> ButtonPressed
        {
            add { _buttonPressed += value; }
            remove { _buttonPressed -= value; }
        }

        public IGraphic ButtonGraphic
        {
            get { return _button; }
        }

        public bool IsGray
        {
            get { return _isGray; }
            set { _isGray = value; }
        }

        public bool IsInDiagram { get; set; }

        /// <summary>
        /// Starts at 0 in the constructor. Nothing in this class changes it.
        /// </summary>
        public int TimesWrong { get; set; }

        public Point Location
        {
            get { return _button.Location; }
            set { _button.Location = value; }
        }

        public RegionLocation CorrectRegion { get; set; }

        public IGraphic IGraphic
        {
            get { return _button; }
        }

        public Button(IMediaSet mediaSet, IGraphicFactory graphicFactory, IAudioFactory audioFactory, ITextFactory textFactory,
                      StoryCirclesButtonData data, int index)
        {
            _data = data;
            // The stored index is one-based: list index 0 loads the narration named "button1".
            _buttonIndex = index + 1;
            TimesWrong = 0;
            ButtonAudio = audioFactory.Create(mediaSet, "button" + _buttonIndex, AudioType.Narration, AudioRequirement.Required);
            // The graphic name comes from the first single digit in ButtonGraphic, e.g. "circle3"
            // gives "button3", and "b12" gives "button1". A value with no digit makes int.Parse
            // throw FormatException. The graphic and the audio name can therefore point to
            // different numbers.
            _button = graphicFactory.Create(mediaSet, "button" + int.Parse(Regex.Match(_data.ButtonGraphic, @"\d").ToString()), null, false);
            _button.HighlightEffect = new FillEffect { FillColor = new Color(156, 250, 255)};
            _button.GrayEffect = new TintEffect {TintColor = new Color(255, 255, 255, 77)};
            _button.PassthroughEvents = true;
            
            _button.Dragging.IsEnabled = true;

            _button.PressBegan += ButtonOnPressBegan;
            _button.PressMoved += ButtonOnPressMoved;
            _button.PressEnded += ButtonOnPressEnded;
            _button.Pressed += ButtonOnPressed;
            // The label's ParentSprite is the graphic. SetUpTextBox sizes the label from that
            // parent.
            _text = textFactory.Create(_data.Text, _button);
            _text.FontSize = 22;
            _text.WordWrap = true;
            CorrectRegion = _data.CorrectRegion;
            _location = _data.Location;
            IsInDiagram = false;
            _isGray = false;
        }

        public IEnumerable<WaitEvent> Download()
        {
            return new List<WaitEvent>
                {
                    _button.Download(),
                    ButtonAudio.Download()
                };
        }

        public void Show()
        {
            // Every Show puts the graphic back at its home position, so a dragged button returns
            // home.
            _button.Location = _location;
            SetUpTextBox();
            _button.ZIndex = ButtonZindex;
            _text.ZIndex = ButtonTextZindex;
        }

        public void EnableAndUngray()
        {
            _button.Enable();
            _button.Ungray();
            _text.SetColor(Colors.Black);
        }

        public void DisableAndGray()
        {
            _button.Disable();
            _text.SetColor(Colors.Gray);
            _button.Gray();
        }

        public void Disable()
        {
            _button.Disable();
        }

        /// <summary>
        /// The font size is multiplied by scale each time and truncated, so calls compound. With 22
        /// and scale 0.5 it becomes 11, then 5 on a second call.
        /// </summary>
        public void Resize(double scale)
        {
            _button.ZIndex = ButtonZindex;
            _text.ZIndex = ButtonTextZindex;
            _button.Resize(scale, true);
            // The label size is taken after the graphic is resized, so it matches the new graphic
            // size.
            _text.Width = _button.Width - TextPadding;
            _text.Height = _button.Height;
            _text.FontSize = (int)(_text.FontSize * scale);
        }

        void SetUpTextBox()
        {
            _text.WordWrap = true;
            // Fills the parent's height and its width less the padding, centers the text both
            // ways, and moves it up 4.
            _text.Width = _text.ParentSprite.Width - TextPadding;
            _text.Height = _text.ParentSprite.Height;
            _text.TextAlignment = QuaviTix.TextAlignment.Center;
            _text.VerticalContentAlignment = VerticalContentAlignment.Center;
            _text.Location = new Point(0, -4);
        }

        public void StartFlashing()
        {
            _button.StartFlashing();
        }

        public void StopFlashing()
        {
            _button.StopFlashing();
        }

        /// <summary>
        /// Gray and Ungray keep _isGray in step with the graphic. DisableAndGray and
        /// EnableAndUngray change only the graphic and the text color.
        /// </summary>
        public void Gray()
        {
            _isGray = true;
            _button.Gray();
        }

        public void Ungray()
        {
            _isGray = false;
            _button.Ungray();
        }

        public void ButtonOnPressBegan(object sender, PressEventArgs e)
        {
            _buttonPressBegan.RaiseEvent(this, e);
        }

        void ButtonOnPressMoved(object sender, PressEventArgs e)
        {
            _buttonPressMoved.RaiseEvent(this, e);
        }

        void ButtonOnPressEnded(object sender, PressEventArgs e)
        {
            _buttonPressEnded.RaiseEvent(this, e);
        }

        void ButtonOnPressed(object sender, PressEventArgs e)
        {
            _buttonPressed.RaiseEvent(this, e);
        }
    }
}
