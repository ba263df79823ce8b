/*
 * Shows the product's closing screen in a single state. The first interaction draws the background
 * and sets up the printing button. The next one leaves Done enabled and flashing, turns on input
 * and stops timeouts. Every later interaction repeats, so the activity stays here until Done is
 * used.
 */
#region Using

using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Reporting;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using When = Imagine.Interface.Static.When;

#endregion

namespace Imagine.Activities.EndOfProduct
{
    [ActivityVisibility(ReleaseLevel.Complete, ReleaseVisibility.Internal)]
    [ProductFeature(Product.Level1)]
    public class EndOfProduct: Activity
    {
        #region Private Variables

        /// <summary>
        /// Set at interaction 0 and kept so the background persists while the screen waits.
        /// </summary>
        private IGraphic _background;

        #endregion

        #region Public Methods

        public EndOfProduct(ActivityDependencies dependencies)
            : base(dependencies) { }

        #region States

        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _background = InitializeGraphic("background");
                    // The background is pinned to the top-left corner.
                    _background.Location = new Point(0, 0);
                    // The Printing button is touched only when printing is enabled for this
                    // session.
                    if (IsPrintingEnabled)
                        NavBar.EnableButton(NavBarButton.Printing, false);
                    break;
                case 1:
                    // Help is disabled so that Done becomes the action to take.
                    NavBar.DisableButton(NavBarButton.Help);
                    NavBar.EnableButton(NavBarButton.Done, false);
                    NavBar.StartFlashing(NavBarButton.Done);
                    NavBar.LegacyShow(false);
                    UserInput.Enable();
                    // Stops the timeout manager, so no timeout fires while the screen waits for
                    // Done.
                    TimeOutManager.Stop();
                    break;
                default:
                    // Any interaction past 1 repeats itself, which holds the activity on this
                    // screen.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        #endregion
    }
}
