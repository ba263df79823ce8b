/*
 * Lists the habitat UI states. None is first, so it is the default value 0, and three values match
 * the MonkeyCustomizerTab tabs. ForceLetsGo shares its name with the IHabitatTimers event.
 */
namespace Imagine.Mercury
{
    public enum UIState
    {
        None            ,
        AdminPassword   ,
        Admin           ,
        MonkeySkinColor ,
        MonkeyFurColor  ,
        MonkeyHats      ,
        Store           ,
        Tutorial        ,
        SellBackAvailable ,
        SellBackConfirm ,
        Pause           ,
        ExitConfirm     ,
        ForceLetsGo
    }
}
