/*
 * Names, for automation, the activity's eight datasets by number and its states by the activity's
 * own constants. Every member therefore converts directly to the integer the activity uses.
 */
namespace Imagine.Activities.MonitorYourProgress
{
    public partial class MonitorYourProgress
    {
        public enum MonitorYourProgressDataSets
        {
            /// <summary>
            /// Values match the names, from DataSet1 = 1 up to DataSet8 = 8.
            /// </summary>
            DataSet1 = 1,
            DataSet2 = 2,
            DataSet3 = 3,
            DataSet4 = 4,
            DataSet5 = 5,
            DataSet6 = 6,
            DataSet7 = 7,
            DataSet8 = 8
        }

        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum MonitorYourProgressStates
        {
            TitleState = MonitorYourProgress.Introduction,
            FlashGraphTypeOneState = MonitorYourProgress.GraphTypeOne,
            FillGraphTypeOneState = MonitorYourProgress.FillGraphTypeOne,
            /// <summary>
            /// Aliases the constant spelled GraphyTypeTwo, so renaming that constant stops this
            /// line from compiling until it is edited too.
            /// </summary>
            FlashGraphTypeTwoState = MonitorYourProgress.GraphyTypeTwo,
            FillGraphTypeTwoState = MonitorYourProgress.FillGraphTypeTwo,
            FlashGraphTypeThreeState = MonitorYourProgress.GraphTypeThree,
            FillGraphTypeThreeState = MonitorYourProgress.FillGraphTypeThree,
            PrintState = MonitorYourProgress.Print,
            EndState = MonitorYourProgress.Final
        }
    }
}
