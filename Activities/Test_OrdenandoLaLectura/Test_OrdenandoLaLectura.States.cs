namespace Imagine.Activities.Test_OrdenandoLaLectura
{
    public partial class Test_OrdenandoLaLectura
    {
        /// <summary>
        /// The OrdenandoLaLectura state numbers (the activity's state constants).
        /// </summary>
        public enum State
        {
            MainPlay = 1,
            Incorrect = 2,
            Review = 3,
            MovePage = 4,
            ReturnToQuestion = 5,
            ForceCorrect = 6,
            Reward = 7,
        }
    }
}
