namespace Imagine.Activities.AffixAction
{
    public partial class AffixAction
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum InteractionStates
        {
            Intro_State = AffixAction.IntroState,
            Practice_State = AffixAction.PracticeState,
            CheckAnswer_State = AffixAction.CheckAnswerState,
            Correct_State = AffixAction.CorrectState,
            FirstIncorrect_State = AffixAction.FirstIncorrectState,
            SecondIncorrect_State = AffixAction.SecondIncorrectState,
            PickAction_State = AffixAction.PickActionState,
            SpellingChange_State = AffixAction.SpellingChangeState,
            Reward_State = AffixAction.RewardState,
            SecondIncorrectClickMore_State = AffixAction.SecondIncorrectClickMoreState,
            OnePartWrong_State = AffixAction.OnePartWrongState,
            TwoPartsWrong_State = AffixAction.TwoPartsWrongState,
            AllPartsWrong_State = AffixAction.AllPartsWrongState,
            RewardScreenStates = RewardScreenStateNumber
        }

        /// <summary>
        /// Interactions of Practice_State.
        /// </summary>
        public enum MainPanelLayers
        {
            BaseGraphic_InputArea = 4
        }

        /// <summary>
        /// Interactions of CheckAnswer_State.
        /// </summary>
        public enum CheckAnswerMainOrder
        {
            CheckMark_Prefix_Base = 0
        }

        /// <summary>
        /// Interactions of Correct_State.
        /// </summary>
        public enum CorrectOrder
        {
            CheckMark_Prefix_Base = 0,
            WaitForMark_Start = 9,
            Reply_Action = 12
        }

        /// <summary>
        /// Interactions of SecondIncorrect_State.
        /// </summary>
        public enum SecondIncorrectOrder
        {
            WaitForPick_Start = 0,
            Reply_Action = 5
        }

        /// <summary>
        /// Interactions of SpellingChange_State.
        /// </summary>
        public enum SpellingChangeOrder
        {
            WaitForClickOnSpellingLocation = 3,
            Hotspot_Action = 4
        }

        /// <summary>
        /// Interactions of Reward_State.
        /// </summary>
        public enum RewardOrder
        {
            WaitForMark_Start = 9
        }

        /// <summary>
        /// Interactions of SecondIncorrectClickMore_State.
        /// </summary>
        public enum SecondIncorrectClickMoreOrder
        {
            Reply_Action = 1
        }

        /// <summary>
        /// Interactions of OnePartWrong_State.
        /// </summary>
        public enum OnePartWrongOrder
        {
            CheckMark_Action = 4
        }

        /// <summary>
        /// Interactions of TwoPartsWrong_State.
        /// </summary>
        public enum TwoPartsWrongOrder
        {
            CheckMark_Action = 3
        }

        /// <summary>
        /// Interactions of AllPartsWrong_State.
        /// </summary>
        public enum AllPartsWrongOrder
        {
            CheckMark_Action = 0,
            Reply_Action = 3
        }

        /// <summary>
        /// Interactions of the reward screen state: it waits for Let's Go at 43, as the other
        /// tests' reward states do.
        /// </summary>
        public enum RewardScreenStateOrder
        {
            WaitForMark_End = 43
        }
    }
}
