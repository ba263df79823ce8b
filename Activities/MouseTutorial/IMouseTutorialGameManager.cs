/*
 * Contract for starting a game and reading its win flag, make count and miss count; only the fruit
 * target can be set.
 */
namespace Imagine.Activities.MouseTutorial
{
    public interface IMouseTutorialGameManager
    {
        bool GameWon { get; }
        int FruitsRequiredToWin { get; set; }
        int MakeCount { get; }
        int MissCount { get; }
        void StartGame();
    }
}
