/*
 * Analytics actions for store, customizer, item, Let's Go and banana events. LetsGoButtonPressed
 * and LetsGoForced are separate values.
 */
namespace Imagine.Mercury
{
    public enum MuseumRewardsAnalyticsEventAction
    {
        StoreButtonPressed,
        MonkeyCustomizerButtonPressed,
        SkinColorSelected,
        FurColorSelected,
        HatPurchased,
        HatEquipped,
        ItemPurchased,
        ItemSold,
        ItemMoved,
        LetsGoButtonPressed,
        LetsGoForced,
        BananaLaunched
    }
}
