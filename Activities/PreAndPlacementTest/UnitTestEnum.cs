/*
 * Which unit test is given: pretest, posttest or retention.
 */
namespace Imagine.Activities.PreAndPlacementTest {
    internal enum UnitTestEnum {
        Pretest, Posttest, Retention
    }
}
