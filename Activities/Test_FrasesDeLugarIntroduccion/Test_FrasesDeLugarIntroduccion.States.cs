namespace Imagine.Activities.Test_FrasesDeLugarIntroduccion
{
    public partial class Test_FrasesDeLugarIntroduccion
    {
        /// <summary>
        /// The FrasesDeLugarIntroduccion state numbers (the activity's state constants).
        /// </summary>
        public enum State
        {
            Start = 1,
            Play = 2,
            Wrong = 3,
            CorrectCrayon = 4,
            Zoom = 5,
            End = 6,
        }
    }
}
