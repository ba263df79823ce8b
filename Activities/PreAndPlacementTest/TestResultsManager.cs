/*
 * Records a student's answers to one test section as question and option instances, timestamped in
 * server time, and keeps a running count of correct picks for scoring. A manager is either built
 * new with a section id or rebuilt from a serialized section plus its correct count, so a section
 * can resume. For single-answer questions the call order is StartQuestion, AddOption for each
 * option, PickOption, then EndQuestion. Only ended questions enter ResultsData and count toward
 * NumberQuestions and Score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;
using Imagine.Interface.WireEntities.ActivityCompleted;

namespace Imagine.Activities.PreAndPlacementTest
{
    public static class TestTypeExtensions
    {
        public static bool BehavesLikePretest(this TestType testType)
        {
            return testType == TestType.PreTest || testType == TestType.SmallGroupPreTest;
        }
    }


    public class TestResultsManager
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Local clock minus server clock at construction; for example, local 10:00:05 against
        /// server 10:00:00 gives 5 seconds, which GetAdjustedTime subtracts again.
        /// </summary>
        private TimeSpan _serverTimeDelta;
        private IDateTime _dateTime;
        public readonly TestSectionInstance ResultsData;

        public int NumberCorrect { get; private set; }

        // Current question
        private TestQuestionInstance _currentQuestion;
        public bool HasStartedQuestion { get { return _currentQuestion != null; } }

        private bool _currentQuestionAllowsMultipleCorrects;

        public TestResultsManager(string testSectionInstanceId, DateTime serverDateTime, IDateTime dateTime, IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            SetTimes(serverDateTime, dateTime);

            ResultsData = new TestSectionInstance
            {
                TestSectionInstanceId = testSectionInstanceId,
                TestQuestionInstances = new List<TestQuestionInstance>()
            };
        }

        public TestResultsManager(string testSectionInstance, string numberCorrect, DateTime serverDateTime, IDateTime dateTime, IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;

            SetTimes(serverDateTime, dateTime);
            // int.Parse throws on non-numeric text; restoring the count lets Score continue across
            // a resumed session.
            NumberCorrect = int.Parse(numberCorrect);

            ResultsData = _dynamicDataProvider.GetFromJson<TestSectionInstance>(testSectionInstance);
            // JSON of another shape can deserialize without error, so a missing id or question
            // list is treated as invalid input.
            if (ResultsData.TestSectionInstanceId == null || ResultsData.TestQuestionInstances == null)
                throw new System.ArgumentException("Json was valid, but was not a Json representation of TestResults");
        }

        private void SetTimes(DateTime serverDateTime, IDateTime dateTime)
        {
            _dateTime = dateTime;
            _serverTimeDelta = _dateTime.Now - serverDateTime;
        }

        public string GetSerializedResults()
        {
            return _dynamicDataProvider.GetJson(ResultsData);
        }

        public void StartQuestion(string testQuestionId, bool allowsMultipleCorrects = false)
        {
            _currentQuestionAllowsMultipleCorrects = allowsMultipleCorrects;
            // Replaces any question that was started but not ended, so that question is dropped
            // without being recorded.
            _currentQuestion = new TestQuestionInstance
                {
                    TestQuestionId = testQuestionId,
                    TimeStarted = GetAdjustedTime(),
                    TestOptionInstances = new List<TestOptionInstance>()
                };
        }

        public void EndQuestion()
        {
            if (!HasStartedQuestion)
                throw new System.InvalidOperationException("You must call StartQuestion before calling EndQuestion.");
            
            _currentQuestionAllowsMultipleCorrects = false;


            _currentQuestion.TimeCompleted = GetAdjustedTime();
            // The question is stored only here, so a question that was started but never ended is
            // absent from the serialized results.
            ResultsData.TestQuestionInstances.Add(_currentQuestion);
            _currentQuestion = null;
        }

        public void AddOption(string testOptionId)
        {
            // Needs StartQuestion first, because _currentQuestion is null otherwise; PickOption
            // can only select ids added here.
            _currentQuestion.TestOptionInstances.Add(new TestOptionInstance()
                {
                    ClickCount = 0,
                    IsSelected = false,
                    ResponseLatency = 0,
                    TestOptionId = testOptionId
                });
        }

        public int NumberQuestions { get { return ResultsData.TestQuestionInstances.Count(); } }

        public double Score
        {
            get
            {
                if (NumberQuestions == 0)
                    return 0d;
                
                // Correct picks divided by ended questions; for example, 3 correct out of 4 ended
                // questions gives 0.75. With multiple corrects allowed, NumberCorrect can outgrow
                // the question count, so the result can exceed 1.
                return ((double)NumberCorrect)/(NumberQuestions);
            }
        }

        public List<string> AnsweredQuestionIds
        {
            get
            {
                return ResultsData.TestQuestionInstances.Select(question => question.TestQuestionId).ToList();
            }
        }

        public void PickOption(string testOptionId, bool correct)
        {
            // In single-answer mode, once any option is selected, later picks are ignored, so only
            // the first pick affects NumberCorrect and latency.
            if (!_currentQuestionAllowsMultipleCorrects && _currentQuestion.TestOptionInstances.Count(opt => opt.IsSelected) >= 1)
                return;

            if (correct)
                NumberCorrect++;

            // First throws if the id was never added with AddOption; latency is measured in
            // milliseconds from the question's start.
            var option = _currentQuestion.TestOptionInstances.First(opt => opt.TestOptionId == testOptionId);
            option.ClickCount++;
            option.IsSelected = true;
            option.ResponseLatency = (int) ((GetAdjustedTime() - _currentQuestion.TimeStarted).TotalMilliseconds);
        }

        public void PickMultiOptions(ISprite[] pickedOptions, int targetCorrect)
        {
            // Adds one point only when exactly targetCorrect sprites were picked and every one is
            // marked correct. For example, a target of 2 with 2 correct picks adds 1, while 3
            // picks add nothing. No option instances are recorded.
            int nowCorrect = 0;

            // Add one point to question if the number of corrects selected equals the number the problem expects
            if (pickedOptions.Count() == targetCorrect)
            {
                foreach (var action in pickedOptions)
                {
                    if ((bool) action.Vars["Correct"])
                        nowCorrect++;
                }

                if (nowCorrect == targetCorrect)
                    NumberCorrect++;
            }
        }

        public DateTime GetAdjustedTime()
        {
            // Converts the local clock to server time using the offset captured at construction.
            return _dateTime.Now - _serverTimeDelta;
        }
    }
}
