using System;
using Imagine.Mercury;

/// <summary>
/// The LetsGo button isn't used on the End of Session scene
/// as the Exit button is used instead.
/// </summary>
public class NoopLetsGo : ILetsGoButton
{
    /// <inheritdoc />
    public event Action OnLetsGo;

    /// <inheritdoc />
    public void ForceLetsGo()
    {
    }
}
