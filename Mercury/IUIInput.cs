/*
 * Exposes an input field's string value under NGUI's lowercase member name.
 */
namespace Imagine.Mercury
{
    public interface IUIInput
    {
        string value { get; set; }
    }
}
