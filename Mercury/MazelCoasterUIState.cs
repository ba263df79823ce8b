/*
 * Lists the roller-coaster UI states. None is first, so it is the enum's default value 0, and
 * PauseScreen is last.
 */
namespace Imagine.Mercury
{
    public enum MazelCoasterUIState
    {
        None              ,
        Store             ,
        Customizer        ,
        Riding            ,
        PlacingTrack      ,
        AdminPassword     ,
        Admin             ,
        SellbackConfirm   ,
        Confirm           ,
        PauseScreen
    }
}
