using System;

namespace Imagine.Interface.Primitives.Handlers
{
    /// <summary>
    /// Handles a choice in a GUI selection list.
    /// </summary>
    public delegate void SelectionListHandler(object sender, EventArgs e);
}
