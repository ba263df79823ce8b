namespace Imagine.Activities.CombinacionDeSonidosPractica
{
    public partial class CombinacionDeSonidosPractica
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum GameStates
        {
            ACTIVITY_START = ActivityStart,
            TUTORIAL_A = TutorialA,
            TUTORIAL_B = TutorialB,
            RECORD_SETUP = RecordSetup,
            QUICK_RECORDING = RecordStart,
            ASSESSMENT_START = AssessmentStart,
            ASSESSMENT_FINISH = AssessmentFinish,
            ACTIVITY_END = ActivityEnd
        }

        /// <summary>
        /// Interaction numbers the test looks for: the first and last interaction of a state, the
        /// assessment's choice and input interactions, and the record setup's recording interaction.
        /// The shared practice waits for input at 11 (at 10 it only enables it) and at its end at 2,
        /// as in Test_CombinacionDeSilabasPractica.
        /// </summary>
        public static class GlobalInteractionIDs
        {
            public const int INTERACTION_START = 0;
            public const int INTERACTION_FINISH = 2;
            public const int LISTENING = 9;
            public const int WAITING_FOR_INPUT = 11;
            public const int RECORDING_AUDIO = 11;
        }
    }
}
