using System;
namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for the "Let's Go!" button. Covers data-passing and responses.
    /// </summary>
    public interface ILetsGoButton
    {
        /// <summary>
        /// A parameterless Action, so subscribers are not told what triggered the Let's Go.
        /// </summary>
        event Action OnLetsGo;
        /// <summary>
        /// Forces the button to activate or respond to a command (including from involved scripts and activities).
        /// </summary>
        void ForceLetsGo();
    }
}
