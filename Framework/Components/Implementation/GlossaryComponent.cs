/*
 * Builds a glossary card inside a container sprite and, on each request, shows one word on it and
 * plays that word's voiceover. The constructor creates the container, both card graphics, the
 * close button and the word text once. Each display replaces the icon and the reading left by the
 * previous word. Close-button presses and the reading's stop are forwarded as the component's own
 * events, with the component as sender.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    /// <summary>
    /// The glossary card a book opens on a glossary word: the word on a card (the card with an
    /// icon when the media set holds the word's picture, "glossary_&lt;word&gt;"), read aloud
    /// from the word's glossary audio of the same name, and a close button.
    /// </summary>
    public class GlossaryComponent : IGlossaryComponent, IDownloadable
    {
        /// <summary>
        /// Kept so the per-word icon and reading can be created on each display, long after
        /// construction.
        /// </summary>
        private readonly IGraphicFactory _graphicFactory;
        private readonly IAudioFactory _audioFactory;
        private readonly IAudioManager _audioManager;
        private readonly IMediaSet _mediaSet;

        /// <summary>
        /// Every sprite the component creates is parented to this container, and Location, ZIndex
        /// and HideGlossary act on the container alone.
        /// </summary>
        protected readonly IRectangleSprite _glossaryContainer;
        protected readonly IGraphic _glossaryCard;
        protected readonly IGraphic _glossaryCardWithIcon;
        protected readonly IButtonSprite _closeButton;
        private readonly IText _wordText;
        /// <summary>
        /// Replaced on each display, and null while the current word has no picture.
        /// </summary>
        private IGraphic _icon;
        /// <summary>
        /// The current word's voiceover; it is replaced on each display and disposed in Dispose.
        /// </summary>
        private IAudio _reading;

        /// <summary>
        /// Raised synchronously once the card is visible, before the reading is created.
        /// </summary>
        public event EventHandler DisplayCompleted;
        public event EventHandler<PressEventArgs> GlossaryCloseButtonPressed;
        public event EventHandler<AudioEventArgs> ReadingStopped;

        public GlossaryComponent(GameObjectBase gameObject, IGraphicFactory graphicFactory, IButtonFactory buttonFactory, ITextFactory textFactory, IAudioFactory audioFactory, IAudioManager audioManager, IMediaSet mediaSet, IRectangleFactory rectangleFactory, Point location, ISprite parent)
        {
            _graphicFactory = graphicFactory;
            _audioFactory = audioFactory;
            _audioManager = audioManager;
            _mediaSet = mediaSet;

            // Created first because every sprite made below takes it as parent.
            _glossaryContainer = rectangleFactory.Create(parent);
            _glossaryContainer.Location = location;
            _glossaryCard = graphicFactory.Create(mediaSet, "glossary_card", _glossaryContainer);
            _glossaryCardWithIcon = graphicFactory.Create(mediaSet, "glossary_card_icon", _glossaryContainer);
            _closeButton = buttonFactory.Create(mediaSet, "glossary_close", parentSprite: _glossaryContainer);
            // The lambda raises the event with this as sender, so listeners get the component
            // rather than the button, and the press args pass through unchanged.
            _closeButton.Pressed += (sender, args) => GlossaryCloseButtonPressed.RaiseEvent(this, args);
            _wordText = textFactory.Create("", _glossaryContainer);
        }

        /// <summary>
        /// Height and Width always report the plain card's size, even while the icon card is the
        /// one showing.
        /// </summary>
        public double Height
        {
            get { return _glossaryCard.Height; }
        }

        public double Width
        {
            get { return _glossaryCard.Width; }
        }

        /// <summary>
        /// Reflects only the last EnableGlossary or DisableGlossary call, and starts false.
        /// </summary>
        public bool IsEnabled { get; private set; }

        public Point Location
        {
            get { return _glossaryContainer.Location; }
            set { _glossaryContainer.Location = value; }
        }

        public int ZIndex
        {
            get { return _glossaryContainer.ZIndex; }
            set { _glossaryContainer.ZIndex = value; }
        }

        public bool IsDownloaded
        {
            // Counts only the sprites made in the constructor; the per-word icon is not included.
            get { return _glossaryCard.IsDownloaded && _glossaryCardWithIcon.IsDownloaded && _closeButton.IsDownloaded; }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public void DisableGlossary()
        {
            IsEnabled = false;
            _closeButton.Disable();
        }

        public void EnableGlossary()
        {
            // The close button is the glossary's one press; enabling the glossary makes it pressable.
            IsEnabled = true;
            _closeButton.Enable();
        }

        public void HideGlossary()
        {
            // Hides the container only; it does not stop the reading or change IsEnabled.
            _glossaryContainer.Visible = false;
        }

        /// <summary>
        /// Shows the entry's card, raises DisplayCompleted, then reads the entry; ReadingStopped
        /// follows when the reading ends.
        /// </summary>
        public void SetAndDisplayGlossaryInfo(GlossaryEntryData glossaryEntryData)
        {
            // For example, Word "Hot Dog" gives "glossary_hot_dog"; only spaces become
            // underscores, and a null Word throws.
            var mediaName = "glossary_" + glossaryEntryData.Word.ToLower().Replace(' ', '_');
            // The icon card is chosen only when the media set has a graphic with exactly this
            // name.
            var withIcon = _mediaSet.Graphics.ContainsKey(mediaName);

            // The previous word's icon is disposed before the new one is made, so icons do not
            // pile up in the container.
            _icon?.Dispose();
            _icon = withIcon ? _graphicFactory.Create(_mediaSet, mediaName, _glossaryContainer) : null;
            _wordText.SetText(glossaryEntryData.Word);
            // New sprites start off screen: the cards fill the container, the close button sits
            // at their top right.
            _glossaryCard.Location = _glossaryCardWithIcon.Location = new Point(0, 0);
            // The button sits flush with the card's right edge: a 400-wide card and a 50-wide
            // button put it at x = 350.
            _closeButton.Location = new Point(_glossaryCard.Width - _closeButton.Width, 0);
            // Exactly one of the two cards is visible at a time.
            _glossaryCard.Visible = !withIcon;
            _glossaryCardWithIcon.Visible = withIcon;
            _glossaryContainer.Visible = true;
            // Listeners run before the new reading exists, while nothing from this word is playing
            // yet.
            DisplayCompleted.RaiseEvent(this);

            _reading?.Dispose();
            _reading = _audioFactory.Create(_mediaSet, mediaName, AudioType.Voiceover);
            // Each new reading gets its own handler, so each reading forwards its own stop to
            // ReadingStopped.
            _reading.Stopped += (sender, args) => ReadingStopped.RaiseEvent(this, args);
            _audioManager.Play(_reading);
        }

        public void StartFlashingCloseButton()
        {
            _closeButton.StartFlashing();
        }

        public void StopFlashingCloseButton()
        {
            _closeButton.StopFlashing();
        }

        /// <summary>
        /// The reading is disposed before the container, and the events keep their subscribers.
        /// </summary>
        public void Dispose()
        {
            _reading?.Dispose();
            _glossaryContainer.Dispose();
        }
    }
}
