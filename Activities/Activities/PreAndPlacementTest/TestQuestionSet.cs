/*
 * Wraps the test questions passed to the constructor, keeping the caller's array reference as the
 * set's contents.
 */
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.Activities.PreAndPlacementTest
{
    public class TestQuestionSet
    {
        private readonly TestQuestion[] _questions;

        public TestQuestionSet(params TestQuestion[] questions)
        {
            _questions = questions;
        }

    }
}
