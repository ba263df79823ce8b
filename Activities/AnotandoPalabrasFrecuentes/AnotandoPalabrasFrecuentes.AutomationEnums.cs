/*
 * Gives the activity's eighteen states the names State1 through State18. Their values run from 1
 * to 18 with no gaps, so a member cast to int equals the number in its name.
 */
namespace Imagine.Activities.AnotandoPalabrasFrecuentes
{
    public partial class AnotandoPalabrasFrecuentes
    {
        /// <summary>
        /// The activity's states by number.
        /// </summary>
        public enum ProductFlow
        {
            State1 = 1,
            State2 = 2,
            State3 = 3,
            State4 = 4,
            State5 = 5,
            State6 = 6,
            State7 = 7,
            State8 = 8,
            State9 = 9,
            State10 = 10,
            State11 = 11,
            State12 = 12,
            State13 = 13,
            State14 = 14,
            State15 = 15,
            State16 = 16,
            State17 = 17,
            State18 = 18
        }
    }
}
