namespace QuaviTix {
    /// <summary>
    /// Ordinal names for the interactions of a state, which are numbered from 0.
    /// </summary>
    public static class Constant {
        public const int FIRST = 0;
        public const int SECOND = 1;
        public const int THIRD = 2;
        public const int FOURTH = 3;
        public const int FIFTH = 4;
        public const int SIXTH = 5;
    }
}
