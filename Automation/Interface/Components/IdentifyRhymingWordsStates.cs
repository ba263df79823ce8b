namespace Imagine.Automation.Interface.Components
{
    /// <summary>
    /// IdentifyRhymingWords' states, numbered as the activity numbers them.
    /// </summary>
    public enum IdentifyRhymingWordsStates
    {
        State1_Introduction = 1,
        State2_Game = 2,
        State3_IncorrectChoice = 3,
        State4_CorrectChoice = 4,
        RewardScreen = Imagine.Activities.Activity.RewardScreenStateNumber
    }
}
