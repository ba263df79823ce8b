using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Interface.Factory;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.Activities.PreAndPlacementTest
{
    public class TestRandomizationGroup
    {
        public ClientTestFormatType Type { get; set; }
        public string Subsection { get; set; }
        public List<TestQuestion> Questions { get; set; }
    }

    public class TestRandomizer
    {
        public TestRandomizationOptions RandomizationOptions { get; set; }

        /// <summary>
        /// Questions are grouped by layout and subsection, each group is shuffled on its own, and
        /// groups are joined in order of first appearance. The result holds every input question
        /// exactly once, and an empty input gives an empty list.
        /// </summary>
        public List<TestQuestion> ShuffleQuestionInstances(IRandomFactory randomFactory, IList<TestQuestion> questionsToRandomize)
        {
            List<TestRandomizationGroup> groups = new List<TestRandomizationGroup>();

            for (int i = 0; i < questionsToRandomize.Count; i++) // For each question
            {
                var question = questionsToRandomize[i];

                // Enum.Parse throws if a question's Layout does not name a ClientTestFormatType
                // member, so one bad layout aborts the whole shuffle.
                var layout = (ClientTestFormatType)Enum.Parse(typeof(ClientTestFormatType), question.Layout);

                // Layouts with no subsection selector all share the empty subsection, so every
                // question of that layout lands in a single group.
                string subsection = RandomizationOptions.SubsectionsForType.ContainsKey(layout)
                    ? RandomizationOptions.SubsectionsForType[layout](question)
                    : string.Empty;

                // Find a group matching this question's type and subsection
                var groupIndex = groups.IndexOf(group => group.Type == layout && group.Subsection == subsection);
                
                if (groupIndex >= 0) // If we've added this type before, add this question to that group
                {
                    groups[groupIndex].Questions.Add(question);
                }
                else // Otherwise, create a new group, and start it off with this question
                {
                    groups.Add(new TestRandomizationGroup
                    {
                        Type = layout,
                        Subsection = subsection,
                        Questions = new List<TestQuestion> { question }
                    });
                }
            }


            for (int i = 0; i < groups.Count; i++)  // For each question type group
            {// Shuffle that group, if it isn't marked unshuffleable
                // Unshufflable groups keep their input order. Shuffling happens only inside a
                // group, so questions never move between groups.
                if (!RandomizationOptions.UnshufflableTypes.Contains(groups[i].Type))
                    groups[i].Questions.Shuffle(randomFactory);
            }

            List<TestQuestion> randomized = new List<TestQuestion>();

            // Group order follows the first question of each type and subsection. For input A1,
            // B1, A2 the output is the A group (A1 and A2 in some order) followed by B1.
            for (int i = 0; i < groups.Count; i++) // For each question type group, in order of apparence
                randomized.AddRange(groups[i].Questions); // Add all the shuffled questions back to the output array

            return randomized;
        }
    }
}
