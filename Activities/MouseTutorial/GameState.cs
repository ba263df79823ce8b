
/*
 * Names the four phases of the mouse tutorial game.
 */
namespace Imagine.Activities.MouseTutorial
{
    public enum GameState
    {
        PreGame,
        PickingFruitAndLaunching,
        CelebrateFuitCollection,
        EndScreen
    }
}
