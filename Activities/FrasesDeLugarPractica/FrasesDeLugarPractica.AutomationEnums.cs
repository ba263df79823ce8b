namespace Imagine.Activities.FrasesDeLugarPractica
{
    public partial class FrasesDeLugarPractica
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum StatesList
        {
            ActivityStart = 1,
            CreateObjectToPlace = 2,
            Correct = 3,
            Incorrect = 4,
            End = 5
        }
    }
}
