/*
 * Holds the dataset for one decodable book at a time, loaded from a JSON file through the injected
 * dynamic data provider. InitializeForBook must run first: it loads the file and records which
 * book number is cached. Each getter taking a book number answers from the cache only when that
 * number matches the cached book. Otherwise it returns a fallback such as an empty string or list,
 * 0, -1 or a default Point. HasIllustrator and HasACountryOfOrigin ignore the cache and decide
 * from the book number alone.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.DecodableBooks
{
    public class DecodableBooksData
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Null until the first InitializeForBook call, so every getter checks it as well as the
        /// book number.
        /// </summary>
        private DecodableBooksDatasetData _currentDatasetData;
        private int _bookNum;

        public DecodableBooksData(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Reloads only when nothing is cached or a different book is asked for, so repeated calls
        /// for the same book reuse the loaded data.
        /// </summary>
        public void InitializeForBook(int bookNum)
        {
            if (_currentDatasetData == null || _bookNum != bookNum)
            {
                // For example, book 12 resolves to
                // BookDynamicData/DecodableBooks/DecodableBooksDS12.json.
                var path = $"BookDynamicData/DecodableBooks/DecodableBooksDS{bookNum}.json";
                _currentDatasetData = _dynamicDataProvider.LoadJsonFile<DecodableBooksDatasetData>(path);
            }
            _bookNum = bookNum;
        }

        /// <summary>
        /// Pages are one-based: page 3 reads index 2, and a page above the page count returns an
        /// empty string.
        /// </summary>
        public string GetPageTextPropertiesXML(int bookNum, int page)
        {
            if (_currentDatasetData != null && _bookNum == bookNum && page <= _currentDatasetData.PageXmlData.Count)
            {
                return _currentDatasetData.PageXmlData[page - 1];
            }
            return "";
        }

        /// <summary>
        /// Parsing ignores case, so "mid" maps to BookSegment.Mid, while a name that matches no
        /// member makes Enum.Parse throw.
        /// </summary>
        public int GetStartPage(int bookNum, string segment)
        {
            return GetStartPage(bookNum, (BookSegment)System.Enum.Parse(typeof(BookSegment), segment, true));
        }

        /// <summary>
        /// Any segment other than Mid or End falls through and returns 0, as does an uncached book.
        /// </summary>
        public int GetStartPage(int bookNum, BookSegment segment)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                switch (segment)
                {
                    case BookSegment.Mid:
                        return _currentDatasetData.MidStartPage;
                    case BookSegment.End:
                        return _currentDatasetData.EndStartPage;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns -1 rather than 0 for an uncached book, so callers can tell it apart from a book
        /// with no pages.
        /// </summary>
        public int GetPageCount(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.PageXmlData.Count;
            }
            return -1;
        }

        public List<string> GetStretchWords(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.StretchWords;
            }
            return new List<string>();
        }

        public List<string> GetSightWords(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.SightWords;
            }
            return new List<string>();
        }

        public string GetBookName(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.BookName;
            }
            return "";
        }

        /// <summary>
        /// Reads no dataset, so the answer does not depend on InitializeForBook; only the listed
        /// book numbers return false.
        /// </summary>
        public bool HasIllustrator(int bookNum)
        {
            if (bookNum == 1029 || bookNum == 2029 || bookNum == 1030 || bookNum == 2038 || bookNum == 3007
                || bookNum == 3008)
            {
                return false;
            }
            return true;
        }
        
        public int GetLessonNumber(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.LessonNumber;
            }
            return -1;
        }
		
        public Point GetTitleLoc(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.TitleLoc;
            }
            return new Point();
        }
        
        public Point GetAuthorLoc(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.AuthorLoc;
            }
            return new Point(0, 0);
        }
        
        public Point GetIllustratorLoc(int bookNum)
        {
            if (_currentDatasetData != null && _bookNum == bookNum)
            {
                return _currentDatasetData.IllustratorLoc;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// The range is inclusive, so books 55 and 62 return true and 63 returns false.
        /// </summary>
        public bool HasACountryOfOrigin(int bookNum)
        {
            return bookNum >= 55 && bookNum <= 62;
        }
    }
}
