namespace Imagine.Activities.Test_FiccionYNoFiccionPrueba
{
    public partial class Test_FiccionYNoFiccionPrueba
    {
        /// <summary>
        /// The FiccionYNoFiccionPrueba state numbers (the activity's state constants).
        /// </summary>
        public enum State
        {
            Intro = 1,
            Play = 2,
            Wrong = 3,
            Correct = 4,
            End = 5,
        }
    }
}
