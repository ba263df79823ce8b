namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// Named state numbers for use in [State(...)] and in automation flow lists. Each activity
    /// numbers its own states from 1, so each group below follows the activity that uses it; names
    /// do not repeat across groups.
    /// </summary>
    public static class StateNames
    {
        // Story-map introduction: Intro, Play, the five story parts, End.
        public const int Intro_State = 1;
        public const int Play_State = 2;
        public const int ViewPersonajes_State = 3;
        public const int ViewEscenario_State = 4;
        public const int ViewProblema_State = 5;
        public const int ViewTrama_State = 6;
        public const int ViewSolucion_State = 7;
        public const int End_State = 8;

        // Word rain: after Intro_State and Play_State.
        public const int GameLoop_State = 3;
        public const int FadeOut_State = 4;
        public const int Conclusion_State = 5;

        // Sound counting, as its automation test numbers them (2 is not used).
        public const int INTRO = 1;
        public const int COUNTSOUNDS = 3;
        public const int _BUTTONCLICKED = 4;
        public const int CORRECTANIMATION = 5;
        public const int FIRSTINCORRECTANIMATION = 6;
        public const int SECONDINCORRECTANIMATION = 7;
        public const int ENDINGANIMATION = 8;
    }
}
