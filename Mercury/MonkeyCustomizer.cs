/*
 * Tracks which monkey customizer tab is selected and broadcasts an active or inactive state for
 * every tab through the event bus. The three tab-press handlers change tab only when the pressed
 * tab differs from the current one, while opening the customizer always resets to the skin colour
 * tab. The constructor subscribes four handlers and Dispose removes the same four.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using System;

namespace Imagine.Mercury
{
    public class MonkeyCustomizer : IDisposable
    {
        private IEventBus _eventBus;

        /// <summary>
        /// Holds the enum's default value until the customizer is opened or a tab is pressed; a
        /// press matching that value before then sends no state.
        /// </summary>
        private MonkeyCustomizerTab _currentTab;

        public MonkeyCustomizer(IEventBus eventBus)
        {
            _eventBus = eventBus;

            _eventBus.OnMonkeyCustomizerSkinColorTabPressed += MonkeyCustomizerSkinColorTabPressed;
            _eventBus.OnMonkeyCustomizerFurColorTabPressed += MonkeyCustomizerFurColorTabPressed;
            _eventBus.OnMonkeyCustomizerHatTabPressed += MonkeyCustomizerHatTabPressed;

            _eventBus.OnMonkeyCustomizerOpenPressed += MonkeyCustomizerOpenPressed;
        }

        public void Dispose()
        {
            _eventBus.OnMonkeyCustomizerSkinColorTabPressed -= MonkeyCustomizerSkinColorTabPressed;
            _eventBus.OnMonkeyCustomizerFurColorTabPressed -= MonkeyCustomizerFurColorTabPressed;
            _eventBus.OnMonkeyCustomizerHatTabPressed -= MonkeyCustomizerHatTabPressed;

            _eventBus.OnMonkeyCustomizerOpenPressed -= MonkeyCustomizerOpenPressed;
        }

        private void MonkeyCustomizerSkinColorTabPressed(object sender, EventArgs e)
        {
            if (_currentTab != MonkeyCustomizerTab.SkinColor)
            {
                ChangeTab(MonkeyCustomizerTab.SkinColor);
            }
        }

        private void MonkeyCustomizerFurColorTabPressed(object sender, EventArgs e)
        {
            if (_currentTab != MonkeyCustomizerTab.FurColor)
            {
                ChangeTab(MonkeyCustomizerTab.FurColor);
            }
        }

        private void MonkeyCustomizerHatTabPressed(object sender, EventArgs e)
        {
            if (_currentTab != MonkeyCustomizerTab.Hats)
            {
                ChangeTab(MonkeyCustomizerTab.Hats);
            }
        }

        private void MonkeyCustomizerOpenPressed(object sender, EventArgs e)
        {
            // With no equality check here, each opening re-sends all tab states even when skin
            // colour is already current.
            ChangeTab(MonkeyCustomizerTab.SkinColor);
        }

        private void ChangeTab(MonkeyCustomizerTab tab)
        {
            _currentTab = tab;

            // One request per enum member: the current tab gets Active and every other gets
            // Inactive, so tab buttons need no memory of the previous tab.
            foreach (MonkeyCustomizerTab item in Enum.GetValues(typeof(MonkeyCustomizerTab)))
            {
                if (item != _currentTab)
                {
                    _eventBus.OnCustomizerTabStateButtonChangeRequested.RaiseEvent(null, new CustomizerTabStateButtonChangeRequestedArgs(item, ButtonState.Inactive));
                }
                else
                {
                    _eventBus.OnCustomizerTabStateButtonChangeRequested.RaiseEvent(null, new CustomizerTabStateButtonChangeRequestedArgs(item, ButtonState.Active));
                }
            }
        }
    }
}
