/*
 * Lists the three monkey customizer tabs: skin colour, fur colour and hats.
 */
namespace Imagine.Mercury
{
    public enum MonkeyCustomizerTab
    {
        SkinColor    ,
        FurColor    ,
        Hats
    }
}
