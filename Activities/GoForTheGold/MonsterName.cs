/*
 * Monster names for Go For The Gold, used as enum values.
 */
namespace Imagine.Activities.GoForTheGold {
    public enum MonsterName {
        blueMonster,
        catapillar,
        greenMonster,
        mummy,
        orangeThing,
        redDevil,
        linusGirl,
    }
}
