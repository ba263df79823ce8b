/*
 * Holds a draggable button sprite that moves between a start point and a cart point, along with
 * its fiction flag, audio and text. Moving it to the cart sets a flag that the dragging methods
 * check. Building one enables the sprite and sets its layer.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FiccionYNoFiccionPrueba
{
    public class Label
    {
        #region Constants
        /// <summary>
        /// Z index given to the sprite when it is built.
        /// </summary>
        private const int Layer = 4;

        #endregion

        #region Fields
        private IButtonSprite _label;
        private Point _originalPoint;
        private Point _cartPoint;
        private bool _onCart;
        private bool _isFiction;
        private IAudio _labelAudio;
        private string text;


        #endregion

        #region Construction

        public Label(IButtonSprite label, Point origPoint, Point cartPoint, bool isFiction, IAudio audio)
        {
            _label = label;
            _originalPoint = origPoint;
            _cartPoint = cartPoint;
            // Only SetToCartLoc changes this flag, and nothing in this class sets it back to
            // false.
            _onCart = false;
            _isFiction = isFiction;
            _labelAudio = audio;

            _label.Enable();
            _label.ZIndex = Layer;

        }
        #endregion

        #region Properties

        public IButtonSprite LabelSprite
        {
            get { return _label; }
        }

        public bool IsFiction
        {
            get { return _isFiction; }
        }

        public bool OnCart
        {
            get { return _onCart; }
        }

        public IAudio LabelAudio
        {
            get { return _labelAudio; }
        }

        public string Text
        {
            get { return text; }
        }
        #endregion

        #region Methods

        public void SetText(string newText)
        {
            text = newText;

        }
        /// <summary>
        /// Moves the sprite back without clearing the on-cart flag.
        /// </summary>
        public void SetToOriginalLoc()
        {
            _label.Location = _originalPoint;
        }

        public void SetToCartLoc()
        {
            _label.Location = _cartPoint;
            _onCart = true;
        }
        public void EnableDragging()
        {
            // Once the label has been put on the cart, this does nothing, so the label stays
            // fixed.
            if (!_onCart)
            {
                _label.Dragging.IsEnabled = true;
                _label.Enable();
            }
        }

        /// <summary>
        /// Works whether or not the label is on the cart.
        /// </summary>
        public void DisableDragging()
        {
            _label.Dragging.IsEnabled = false;
            _label.Disable();
        }
        #endregion
    }
}
