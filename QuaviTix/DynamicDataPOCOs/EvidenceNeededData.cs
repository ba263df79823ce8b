/*
 * Models an evidence-needed passage as a data set with a title, author, intro and main point. The
 * passage holds paragraphs, each split into sections that may each carry one piece of typed
 * evidence. Lookups by paragraph and section index return null instead of throwing when either
 * index is out of range, and HasEvidence reuses that lookup. The column-name constants list
 * workbook headers in the same paragraph, section and evidence shape.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.DynamicDataPOCOs {
    public class EvidenceNeededData {
        /// <summary>
        /// Every string starts empty rather than null, and Paragraphs starts as an empty list that
        /// callers fill; only the list reference itself is fixed.
        /// </summary>
        public EvidenceNeededData(int dataSetNum) {
            DataSetNumber = dataSetNum;
            Skillname = "";
            Title = "";
            Author = "";
            IntroParagraph = "";
            MainPoint = "";
            Paragraphs = new List<EN_Paragraph>();
        }

        public int DataSetNumber { get; set; }
        public string Skillname { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string IntroParagraph { get; set; }
        public string MainPoint { get; set; }

        public List<EN_Paragraph> Paragraphs { get; private set; }

        public bool HasEvidence(int paragraphIndex, int sectionIndex) {
            return GetEvidence(paragraphIndex, sectionIndex) != null;
        }

        /// <summary>
        /// Catches the ArgumentOutOfRangeException that List indexing throws for negative or
        /// too-large indexes. So GetEvidence(5, 0) on two paragraphs returns null, just as it does
        /// for a section whose Evidence was never set.
        /// </summary>
        public Evidence GetEvidence(int paragraphIndex, int sectionIndex) {
            try {
                return Paragraphs[paragraphIndex].Sections[sectionIndex].Evidence;
            }
            catch(System.ArgumentOutOfRangeException) {
                return null;
            }
        }

        /// <summary>
        /// Yields one entry per section, nulls included, so two paragraphs with two and one
        /// sections give three entries. The query is lazy and reads the lists as they are when
        /// enumerated.
        /// </summary>
        public IEnumerable<Evidence> GetAllEvidence() {
            return Paragraphs.SelectMany(x => x.Sections.Select(y => y.Evidence));
        }

        public class EN_Paragraph {
            public string Text { get; private set; }

            public List<Section> Sections { get; private set; }
            
            public EN_Paragraph(string text) {
                Text = text;
                Sections = new List<Section>();
            }

            
        }

        public class Section {
            public string Text { get; private set; }

            public Evidence Evidence { get; set; }

            public Section(string text) {
                Text = text;
                // Evidence is optional, and null marks a section without any.
                Evidence = null;
            }
        }

        public class Evidence {
            public string Text { get; private set; }
            public EvidenceType Type { get; set; }

            public Evidence(string text) {
                Text = text;
                // New evidence starts as EvidenceType.None until a caller sets Type.
                Type = EvidenceType.None;
            }
        }
    }
    
    //strings for column descriptions in EVIDENCE NEEDED table in .xlsm
    public class EvidenceNeededColumns {
        /// <summary>
        /// Paragraphs 2 to 4 each have two sections, and each section has its own presence, text
        /// and type header alongside its text header.
        /// </summary>
        public const string GRADE = "Grade";
        public const string DATA_SET_NAME = "Dataset Name";
        public const string SKILL_NAME = "Skill Name";
        public const string TITLE = "Passage Title";
        public const string AUTHOR = "Passage Author";
        public const string P1 = "Paragraph 1";
        public const string TOPIC = "Topic Sentence";
        public const string P2 = "Paragraph 2";
        public const string P2_S1 = "Paragraph 2 Section 1";
        public const string P2_S1_PRESENT = "Paragraph 2 Section 1 Evidence Present";
        public const string P2_S1_TEXT = "Paragraph 2 Section 1 Evidence Text";
        public const string P2_S1_TYPE = "Paragraph 2 Section 1 Evidence Type";
        public const string P2_S2 = "Paragraph 2 Section 2";
        public const string P2_S2_PRESENT = "Paragraph 2 Section 2 Evidence Present";
        public const string P2_S2_TEXT = "Paragraph 2 Section 2 Evidence Text";
        public const string P2_S2_TYPE = "Paragraph 2 Section 2 Evidence Type";
        public const string P3 = "Paragraph 3";
        public const string P3_S1 = "Paragraph 3 Section 1";
        public const string P3_S1_PRESENT = "Paragraph 3 Section 1 Evidence Present";
        public const string P3_S1_TEXT = "Paragraph 3 Section 1 Evidence Text";
        public const string P3_S1_TYPE = "Paragraph 3 Section 1 Evidence Type";
        public const string P3_S2 = "Paragraph 3 Section 2";
        public const string P3_S2_PRESENT = "Paragraph 3 Section 2 Evidence Present";
        public const string P3_S2_TEXT = "Paragraph 3 Section 2 Evidence Text";
        public const string P3_S2_TYPE = "Paragraph 3 Section 2 Evidence Type";
        public const string P4 = "Paragraph 4";
        public const string P4_S1 = "Paragraph 4 Section 1";
        public const string P4_S1_PRESENT = "Paragraph 4 Section 1 Evidence Present";
        public const string P4_S1_TEXT = "Paragraph 4 Section 1 Evidence Text";
        public const string P4_S1_TYPE = "Paragraph 4 Section 1 Evidence Type";
        public const string P4_S2 = "Paragraph 4 Section 2";
        public const string P4_S2_PRESENT = "Paragraph 4 Section 2 Evidence Present";
        public const string P4_S2_TEXT = "Paragraph 4 Section 2 Evidence Text";
        public const string P4_S2_TYPE = "Paragraph 4 Section 2 Evidence Type";

        /// <summary>
        /// A literal kept beside the headers; adding or removing a header constant does not change
        /// it.
        /// </summary>
        public const int COLUMN_COUNT = 35;
    }
}
