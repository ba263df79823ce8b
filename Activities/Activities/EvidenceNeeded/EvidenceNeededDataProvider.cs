/*
 * Builds an EvidenceNeededData object from a dataset's JSON, which is fetched through the injected
 * IDynamicDataProvider. GetDatasetData walks each question info and its question items in order,
 * and each item's Description decides whether it sets a single field or appends a paragraph, a
 * section or evidence. Nested items attach to the most recently added paragraph or section, so the
 * order in the JSON decides the structure. Failed substring checks and unknown descriptions raise
 * EvidenceNeededDataException.
 */
using System;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Activities.EvidenceNeeded
{
    class EvidenceNeededDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public EvidenceNeededDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// If the dataset has no question infos, the result carries only its id.
        /// </summary>
        public EvidenceNeededData GetDatasetData(int dataset)
        {
            var dictionaryDatasetInfos = _dynamicDataProvider.GetDatasetJson(dataset);

            // The id on the result comes from the JSON's Dataset entry, not from the requested
            // number.
            int datasetId = Convert.ToInt32(dictionaryDatasetInfos["Dataset"]);

            var enData = new EvidenceNeededData(datasetId);

            var dictionaryQuestionInfos = _dynamicDataProvider.ToArrayOfDictionaries(dictionaryDatasetInfos["QuestionInfos"]);
            if (dictionaryQuestionInfos == null) return enData;

            foreach (var dictionary1 in dictionaryQuestionInfos)
            {
                var dictionaryListQuestionItems = _dynamicDataProvider.ToArrayOfDictionaries(dictionary1["QuestionItems"]);
                if (dictionaryListQuestionItems == null) continue;

                foreach (var dictionary2 in dictionaryListQuestionItems)
                {
                    var text = dictionary2["Text"].ToString();

                    // Placeholder and empty texts are dropped before the switch, so their
                    // Description is never checked; other casings such as "N/a" still go through.
                    if (text == "n/a" || text == "N/A" || String.IsNullOrEmpty(text)) continue;

                    // Each case ends with continue, which moves to the next question item; Grade,
                    // Dataset Name and Evidence Present items are accepted but ignored.
                    switch (dictionary2["Description"].ToString())
                    {
                        case "Grade":
                            continue;
                        case "Skill Name":
                            enData.Skillname = text;
                            continue;
                        case "Passage Title":
                            enData.Title = text;
                            continue;
                        case "Passage Author":
                            enData.Author = text;
                            continue;
                        case "Dataset Name":
                            continue;
                        case "Paragraph 1":
                            enData.IntroParagraph = text;
                            continue;
                        case "Topic Sentence":
                            // This check reads IntroParagraph, so a Paragraph 1 item must come
                            // earlier in the JSON.
                            if (!enData.IntroParagraph.Contains(text))
                                throw new EvidenceNeededDataProvider.EvidenceNeededDataException("The topic must be an exact substring of the intro paragraph.");
                            enData.MainPoint = text;
                            continue;
                        case "Paragraph 2":
                        case "Paragraph 3":
                        case "Paragraph 4":
                            // The number in the description is not used; paragraphs are appended
                            // in the order they appear.
                            enData.Paragraphs.Add(new EvidenceNeededData.EN_Paragraph(text));
                            continue;
                        case "Paragraph 2 Section 1":
                        case "Paragraph 2 Section 2":
                        case "Paragraph 3 Section 1":
                        case "Paragraph 3 Section 2":
                        case "Paragraph 4 Section 1":
                        case "Paragraph 4 Section 2":
                            // Sections go to the last paragraph added, whatever number their
                            // description holds: after Paragraph 2 and then Paragraph 3, a
                            // Paragraph 2 Section 1 item lands on paragraph 3. Last() throws
                            // InvalidOperationException if no paragraph came first.
                            if (!enData.Paragraphs.Last().Text.Contains(text))
                                throw new EvidenceNeededDataProvider.EvidenceNeededDataException("All sections must be exact substrings of their paragraphs.");
                            enData.Paragraphs.Last().Sections.Add(new EvidenceNeededData.Section(text));
                            continue;
                        case "Paragraph 2 Section 1 Evidence Present":
                        case "Paragraph 2 Section 2 Evidence Present":
                        case "Paragraph 3 Section 1 Evidence Present":
                        case "Paragraph 3 Section 2 Evidence Present":
                        case "Paragraph 4 Section 1 Evidence Present":
                        case "Paragraph 4 Section 2 Evidence Present":
                            continue;
                        case "Paragraph 2 Section 1 Evidence Text":
                        case "Paragraph 2 Section 2 Evidence Text":
                        case "Paragraph 3 Section 1 Evidence Text":
                        case "Paragraph 3 Section 2 Evidence Text":
                        case "Paragraph 4 Section 1 Evidence Text":
                        case "Paragraph 4 Section 2 Evidence Text":
                            // Evidence text must lie inside the newest section of the newest
                            // paragraph, and it replaces any evidence set there before.
                            if (!enData.Paragraphs.Last().Sections.Last().Text.Contains(text))
                                throw new EvidenceNeededDataProvider.EvidenceNeededDataException("All evidence texts must be exact substrings of their sections.");
                            enData.Paragraphs.Last().Sections.Last().Evidence = new EvidenceNeededData.Evidence(text);
                            continue;
                        case "Paragraph 2 Section 1 Evidence Type":
                        case "Paragraph 2 Section 2 Evidence Type":
                        case "Paragraph 3 Section 1 Evidence Type":
                        case "Paragraph 3 Section 2 Evidence Type":
                        case "Paragraph 4 Section 1 Evidence Type":
                        case "Paragraph 4 Section 2 Evidence Type":
                            // Enum.Parse here is case-sensitive and throws ArgumentException for a
                            // name not in EvidenceType; the type is set on the evidence from the
                            // preceding Evidence Text item.
                            enData.Paragraphs.Last().Sections.Last().Evidence.Type = (EvidenceType)Enum.Parse(typeof(EvidenceType), text);
                            continue;
                        // Any description not listed above stops the parse, and the message names
                        // that description.
                        default:
                            throw new EvidenceNeededDataProvider.EvidenceNeededDataException(
                                $"Unacceptable description found in JSON: [{dictionary2["Description"]}]");
                    }
                }
            }
            return enData;
        }

        /// <summary>
        /// Because this derives from ArgumentException, a caller catching ArgumentException also
        /// receives Enum.Parse failures along with these validation errors.
        /// </summary>
        public class EvidenceNeededDataException : ArgumentException
        {
            public EvidenceNeededDataException(string msg) : base(msg)
            {
            }
        }

    }
}
