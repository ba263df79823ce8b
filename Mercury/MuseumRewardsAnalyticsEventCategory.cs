/*
 * Lists four analytics categories: store, customizer, nav bar and bananapult.
 */
namespace Imagine.Mercury
{
    public enum MuseumRewardsAnalyticsEventCategory
    {
        JungleHabitatStore,
        MonkeyCustomizer,
        JungleHabitatNavBar,
        Bananapult
    }
}
