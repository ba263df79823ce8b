namespace Imagine.Activities.Test_TextTypes
{
    public partial class Test_TextTypes
    {
        /// <summary>
        /// The TextTypes state numbers, as the activity's State1..State13 handlers are numbered
        /// (there is no state 12).
        /// </summary>
        public static class States
        {
            public const int SplashScreen = 1;
            public const int InformationalBook = 2;
            public const int LitBook1_State = 3;
            public const int LitBook2_State = 4;
            public const int LitSubjectWindow_State = 5;
            public const int LitInternet_State = 6;
            public const int LitNewspaper_State = 7;
            public const int LitTextbook_State = 8;
            public const int InformationQuest = 9;
            public const int VerifyAnswer = 10;
            public const int InformationQuestRepeat = 11;
            public const int Credits = 13;
        }
    }
}
