/*
 * Builds TestQuestion objects for instructional screens rather than scored items: each factory
 * method starts from BlankQuestionOfType, which sets the layout name from the format type and a
 * TestQuestionId of "-1", then adds a passage with options or a single video clip. The static
 * fields each hold one prebuilt question, so every caller reading a field gets the same shared
 * instance.
 */
using System.Collections.Generic;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.Activities.PreAndPlacementTest
{
    public static class InstructionalQuestions
    {
        /// <summary>
        /// Expects questionInformation in this order: passage text, question text, the target
        /// option, then any number of further options. Fewer than three entries throws an index
        /// exception.
        /// </summary>
        public static TestQuestion LexileFeedbackQuestion(string[] questionInformation)
        {
            var testQuestion = BlankQuestionOfType(ClientTestFormatType.LexileFeedback);
            testQuestion.TestPassage = new TestPassage {Text = questionInformation[0]};
            testQuestion.Text = questionInformation[1];
            testQuestion.TestQuestionTestOptions = new List<TestQuestionTestOption>
            {
                    new TestQuestionTestOption {Text = questionInformation[2], Target = true, TestOptionId = "-1"}
            };
            // Option ids continue counting down from the target's "-1". Index 3 gives (-3)+1 = -2
            // and index 4 gives -3, so each option gets a distinct negative id in array order.
            for (var i = 3; i < questionInformation.Length; i++)
            {
                var option = questionInformation[i];
                testQuestion.TestQuestionTestOptions.Add(new TestQuestionTestOption{Text = option, TestOptionId = ((i * -1) + 1).ToString()});
            }

            return testQuestion;
        }

        public static TestQuestion LexileVideoQuestion(string videoName)
        {
            var testQuestion = BlankQuestionOfType(ClientTestFormatType.LexileVideo);
            testQuestion.MediaItems = new List<TestMedia>
            {
                new TestMedia {MediaName = videoName, MediaType = "Clip"}
            };
            return testQuestion;
        }

        public static TestQuestion UnitTestVideoQuestion(string videoName)
        {
            var testQuestion = BlankQuestionOfType(ClientTestFormatType.UnitTestsVideoPlayer);
            testQuestion.MediaItems = new List<TestMedia>
            {
                new TestMedia {MediaName = videoName, MediaType = "Clip"}
            };
            return testQuestion;
        }

        /// <summary>
        /// The layout string is the enum member's name, so renaming a ClientTestFormatType member
        /// changes the layout sent with the question.
        /// </summary>
        public static TestQuestion BlankQuestionOfType(ClientTestFormatType type)
        {
            return new TestQuestion
            {
                Layout = type.ToString(),
                TestQuestionId = "-1",
                TestQuestionTestOptions = new List<TestQuestionTestOption>()
            };
        }

        /// <summary>
        /// Six options with ids -1 to -6 in display order; only the last option, "D", is marked as
        /// the target.
        /// </summary>
        public static TestQuestion PlacementTestTutorialQuestion = new TestQuestion
        {
            Layout = ClientTestFormatType.PlacementTestIntroduction.ToString(),
            TestQuestionId = "-1",
            TestQuestionTestOptions = new List<TestQuestionTestOption>
            {
                new TestQuestionTestOption{Text = "C", Target = false, TestOptionId = "-1"},
                new TestQuestionTestOption{Text = "Z", Target = false, TestOptionId = "-2"},
                new TestQuestionTestOption{Text = "A", Target = false, TestOptionId = "-3"},
                new TestQuestionTestOption{Text = "Q", Target = false, TestOptionId = "-4"},
                new TestQuestionTestOption{Text = "U", Target = false, TestOptionId = "-5"},
                new TestQuestionTestOption{Text = "D", Target = true, TestOptionId = "-6"}
            }
        };

        /// <summary>
        /// Built through BlankQuestionOfType during static initialization, so this field and those
        /// below have an empty option list and no passage or media.
        /// </summary>
        public static TestQuestion PlacementTestWraparoundQuestion =
            BlankQuestionOfType(ClientTestFormatType.PlacementTestIslandWalk);

        public static TestQuestion PretestIntroductionQuestion =
            BlankQuestionOfType(ClientTestFormatType.PretestIntroduction);

        public static TestQuestion PretestConclusionQuestion =
            BlankQuestionOfType(ClientTestFormatType.PretestConclusion);

        public static TestQuestion LexileReminderQuestion =
            BlankQuestionOfType(ClientTestFormatType.LexileReminder);
    }
}
