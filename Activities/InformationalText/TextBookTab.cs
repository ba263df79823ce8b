/*
 * Wraps a table-of-contents, glossary or index tab graphic, optionally paired with a flipped
 * variant, so the pair acts as one pressable, highlightable and grayable control. Assigning Side
 * places the tab from fixed coordinate tables chosen by tab type, copies that position to the
 * flipped graphic, resets highlight registration points and toggles which graphic is shown.
 * Highlight, gray, enable and disable calls go to whichever graphic VisibleTab reports as shown. A
 * press begin or end on either graphic unhighlights or rehighlights that shown graphic.
 */
using System;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText {
    public class TextBookTab : IHighlightable, IGrayable, IDisposable {
        /// <summary>
        /// X positions: index 0 is the left ToC spot, 1 is the right edge that every type uses, and
        /// 2 is the left glossary spot.
        /// </summary>
        private readonly double[] LEFT_RIGHT_X = new double[] {-3, 777, -7};
        /// <summary>
        /// Y position for each tab type, in ToC, glossary, index order.
        /// </summary>
        private readonly double[] TAB_Y = new double[] {12, 270, 400};

        private readonly IGraphic _tab;
        private readonly IGraphic _tabFlipped;
        private readonly TextBookTabType Type;
        private Side _side;
        public Side Side {
            get { return _side; }
            set {
                _side = value;

                // Example: a glossary tab set to Left moves to (-7, 270) and set to Right moves to
                // (777, 270); an index tab stays at (777, 400) on either side.
                switch(Type) {
                    case TextBookTabType.ToCTab:
                        _tab.Location = new Point(LEFT_RIGHT_X[(int) _side], TAB_Y[0]);
                        break;
                    case TextBookTabType.GlossTab:
                        _tab.Location = new Point(LEFT_RIGHT_X[_side == Side.Left ? 2 : 1], TAB_Y[1]);
                        break;
                    case TextBookTabType.IndexTab:
                        _tab.Location = new Point(LEFT_RIGHT_X[1], TAB_Y[2]);
                        break;
                }

                // Both graphics share one position, so swapping which one is visible does not move
                // the tab.
                if (_tabFlipped != null) _tabFlipped.Location = _tab.Location;

                SetRegPoint();
                // Each assignment toggles visibility, even when the new side equals the old one,
                // so the graphic that shows depends on how many times Side was set, not on its
                // value.
                SwapVisibility();
            }
        }

        public IGraphic VisibleTab {
            get {
                // Without a flipped graphic, SwapVisibility always leaves _tab visible, so after
                // construction this returns _tab.
                return !_tab.Visible ? _tabFlipped : _tab;
            }
        }

         public TextBookTab(IGraphic tab, TextBookTabType type, IGraphic tabFlipped = null) {
            _tab = tab;
            // The pressed graphic is passed on as the sender, not this tab; these forwarders are
            // never removed, so Pressed still fires after DisablePressEvents.
            _tab.Pressed += (s, e) => _pressed?.Invoke(s, e);
            _tab.Visible = false;
            _tabFlipped = tabFlipped;
            if (tabFlipped != null) {
                _tabFlipped.Pressed += (s, e) => _pressed?.Invoke(s, e);
                _tabFlipped.Visible = true;
            }

            EnablePressEvents();

            // Type must be set before Side, because the Side setter switches on it; that first
            // assignment toggles the starting visibility so _tab shows and _tabFlipped is hidden.
            Type = type;

            Side = Side.Right;
        }

        private EventHandler<PressEventArgs> _pressed;
        public event EventHandler<PressEventArgs> Pressed {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        private void Tab_PressBegan(object sender, PressEventArgs e) {
            VisibleTab.Unhighlight();
        }

        private void Tab_PressEnded(object sender, PressEventArgs e) {
            VisibleTab.Highlight();
        }

        /// <summary>
        /// Calling this while already enabled subscribes the handlers a second time, and each
        /// DisablePressEvents call removes only one subscription.
        /// </summary>
        public void EnablePressEvents() {
            _tab.PressBegan += Tab_PressBegan;
            _tab.PressEnded += Tab_PressEnded;

            if(_tabFlipped is null) return;
            _tabFlipped.PressBegan += Tab_PressBegan;
            _tabFlipped.PressEnded += Tab_PressEnded;
        }

        public void DisablePressEvents() {
            _tab.PressBegan -= Tab_PressBegan;
            _tab.PressEnded -= Tab_PressEnded;

            if(_tabFlipped is null) return;
            _tabFlipped.PressBegan -= Tab_PressBegan;
            _tabFlipped.PressEnded -= Tab_PressEnded;

        }

        /// <summary>
        /// Only the graphic shown now is enabled or disabled; after a swap the other graphic keeps
        /// its earlier state.
        /// </summary>
        public void Enable() {
            VisibleTab.Enable();
        }

        public void Disable() {
            VisibleTab.Disable();
        }

        private void SwapVisibility() {
            if (_tabFlipped != null) _tabFlipped.Visible = !_tabFlipped.Visible;
            // With a flipped graphic, both visibilities invert, so they stay opposite because the
            // constructor starts them opposite; without one, _tab is forced visible.
            _tab.Visible = _tabFlipped is null || !_tab.Visible;
        }

        private void SetRegPoint() {
            // Returns early when either highlight sprite is missing and also when there is no
            // flipped graphic, so a single-graphic tab keeps its registration points unchanged.
            if(_tab.HighlightSprite is null || _tabFlipped?.HighlightSprite is null) return;

            switch(Type) {
                case TextBookTabType.ToCTab:
                    _tab.HighlightSprite.RegPoint = new Point(25, 25);
                    _tabFlipped.HighlightSprite.RegPoint = new Point(9, 17);
                    break;
                case TextBookTabType.GlossTab:
                    _tab.HighlightSprite.RegPoint = new Point(13, 8);
                    break;
                case TextBookTabType.IndexTab:
                    _tab.HighlightSprite.RegPoint = new Point(12, 12);
                    break;
            }
        }

        public QuaviTix.Effects.IEffect HighlightEffect { get; set; }
        /// <summary>
        /// Public read-only views of the flags that IHighlightable sets through its explicit
        /// members.
        /// </summary>
        public bool IsHighlighted => ((IHighlightable)this).IsHighlighted;
        bool IHighlightable.IsHighlighted { get; set; }
        public bool IsFlashing => ((IHighlightable)this).IsFlashing;
        bool IHighlightable.IsFlashing { get; set; }

        void IHighlightable._Highlight() => VisibleTab.Highlight();
        void IHighlightable._Unhighlight() => VisibleTab.Unhighlight();

        public void AddToFlashManager() {
        }

        public void RemoveFromFlashManager() {
        }

        public QuaviTix.Effects.IEffect GrayEffect { get; set; }
        public bool IsGrayed => ((IGrayable)this).IsGrayed;
        bool IGrayable.IsGrayed { get; set; }

        void IGrayable._Gray() => VisibleTab.Gray();
        void IGrayable._Ungray() => VisibleTab.Ungray();

        public void Dispose() {
            _tab.Dispose();
            _tabFlipped?.Dispose();
        }
    }
}
