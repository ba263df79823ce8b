using Imagine.Mercury;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A customizer tab that can be enabled and disabled.
    /// </summary>
    public class CustomizerTab : uCustomizerTab
    {
    }
}
