using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the customizer tab whose button should change and
    /// the state it should change to.
    /// </summary>
    public class CustomizerTabStateButtonChangeRequestedArgs : EventArgs
    {
        public MonkeyCustomizerTab Tab;
        public ButtonState TabState;

        public CustomizerTabStateButtonChangeRequestedArgs(MonkeyCustomizerTab tab, ButtonState tabState)
        {
            this.Tab = tab;
            this.TabState = tabState;
        }
    }
}
