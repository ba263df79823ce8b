namespace Imagine.Activities.Book {
    /// <summary>
    /// The book catalogue, by book number (the data set a book activity runs). Decodable books are
    /// numbered 1 to 62 (the automation runs the decodable states for data sets up to 62) and
    /// readable books from 1000 (the recordings of data sets below 1000 are stored as decodable).
    /// </summary>
    public static class Book {
        public const int LastDecodableBook = 62;
        public const int FirstReadableBook = 1000;

        /// <summary>
        /// Books from 37 on get the recording instruction of the later decodables (DBS_9b).
        /// </summary>
        public const int FirstUpperDecodableBook = 37;

        /// <summary>
        /// Every sixth decodable book reviews the five before it.
        /// </summary>
        public const int ReviewInterval = 6;

        public static BookType GetType(int bookNumber) {
            if (1 <= bookNumber && bookNumber <= LastDecodableBook) {
                return BookType.Decodable;
            }
            return bookNumber >= FirstReadableBook ? BookType.Readable : BookType.Invalid;
        }

        public static bool IsLowerDecodable(int bookNumber) {
            return GetType(bookNumber) == BookType.Decodable && bookNumber < FirstUpperDecodableBook;
        }

        public static bool IsReview(int bookNumber) {
            return GetType(bookNumber) == BookType.Decodable && bookNumber % ReviewInterval == 0;
        }
    }
}
