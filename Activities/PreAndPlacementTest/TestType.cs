namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Which kind of test a pre-and-placement session runs. Data sets name it as text, so the
    /// member names are what matter.
    /// </summary>
    public enum TestType
    {
        None,
        Pre,
        Post,
        PreTest,
        SmallGroupPreTest,
        Lexile,
        Unit,
        Word,
        PPT,
        PPTRetake,
        Finale,
        IslandPlacement,
        IslandPlacementTemplate,
        IslandWalkFinale
    }
}
