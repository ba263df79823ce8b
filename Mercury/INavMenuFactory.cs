/*
 * Builds the nav menu under an NGUI UIRoot and exposes its message-box UILabel.
 */
namespace Imagine.Mercury
{
    public interface INavMenuFactory
    {
        void Create(UIRoot uiRoot, UnityEngine.GameObject panel);

        UILabel GetMessageBoxLabel();
    }
}
