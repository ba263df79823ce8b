namespace QuaviTix {
    /// <summary>
    /// The size of the activity stage, in stage units: 800 wide and 600 high.
    /// </summary>
    public static class Block {
        public const int Width = 800;
        public const int Height = 600;
    }
}
