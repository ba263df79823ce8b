/*
 * Gathers everything a question player is built from into one object. Each player hands it to its
 * base-class constructor. Every property is settable and starts at its type's default, so the
 * creator must fill in whatever the players read.
 */
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Monitoring;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class QuestionPlayerDependencies
    {
        public Activity Activity { get; set; }
        public IRandomFactory RandomFactory { get; set; }
        public TestType TestType { get; set; }
        /// <summary>
        /// The two first-question flags refer to the question's layout and to its passage.
        /// </summary>
        public bool IsFirstQuestionOfLayout { get; set; }
        public bool IsFirstQuestionOfPassage { get; set; }
        public TestQuestion TestQuestion { get; set; }
        public TestResultsManager TestResults { get; set; }
        public LocationManager LocationManager { get; set; }
        public ILogger LoggingManager { get; set; }
        public bool Randomize { get; set; }
        public Dictionary<string, string> QuestionToQuestionData { get; set; }
        /// <summary>
        /// This has the same shape as the dictionary GetProgressDict returns.
        /// </summary>
        public Dictionary<string, int> ProgressBarData { get; set; }
    }
}
