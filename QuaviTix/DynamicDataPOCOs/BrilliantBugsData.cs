using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class BrilliantBugsData {
        
        public int Dataset { get; set; }

        //This wrapper is here for consistency with other activities
        public List<Word> Words { get; set; }

        /// <summary>
        /// Words starts empty, so callers can add to it without a null check.
        /// </summary>
        public BrilliantBugsData() {
            Words = new List<Word>();
        }

        //The name of this class is 'Word' because I didn't want to have to overload constructors for wrapping widthwords
        //in a more sensible class like 'Question'
        public class Word {
            /// <summary>
            /// Word is nested, so code outside this class refers to it as BrilliantBugsData.Word.
            /// </summary>
            public string SkillName { get; set; }
            public string Text { get; set; }
            public string Sentence { get; set; }
        }
    }
}
