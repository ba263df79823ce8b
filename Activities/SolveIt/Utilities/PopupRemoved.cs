/*
 * Handler signature raised when a popup is removed, with PopupRemovedArgs.
 */
using QuaviTix;

namespace Imagine.Activities.SolveIt.Utilities {
    public delegate void PopupRemoved(object sender, PopupRemovedArgs args);
}
