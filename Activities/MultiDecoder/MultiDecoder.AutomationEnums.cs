/*
 * Holds the activity's state numbers as int constants rather than an enum, so they compare with an
 * int state without a cast and can serve as switch case labels.
 */
namespace Imagine.Activities.MultiDecoder
{
    public partial class MultiDecoder
    {
        /// <summary>
        /// The activity's states by number.
        /// </summary>
        public static class MultiDecoderStates
        {
            public const int Introduction = 1;
            public const int Blending = 2;
            public const int ChooseTheMazel = 3;
            public const int Correct = 4;
            public const int WrapUpQuestion = 5;
            /// <summary>
            /// Names that start with a digit carry a leading underscore, because a C# identifier
            /// cannot begin with a digit.
            /// </summary>
            public const int _6IncorrectOnce = 6;
            public const int _7IncorrectTwice = 7;
            public const int ReviewWords = 8;
            /// <summary>
            /// The numbers skip 9 and 12, then jump to 30–33 for the tutorial and syllable states;
            /// only the listed values are named.
            /// </summary>
            public const int MazelShelf = 10;
            public const int AnimateNewMazels = 11;
            public const int LetsGo = 13;
            public const int FullTutorialForChoosingTheMazel = 30;
            public const int PartialTutorialForChoosingTheMazel = 31;
            public const int HighlightSyllables = 32;
            public const int IncorrectHighlightSyllable = 33;
        }
    }
}
