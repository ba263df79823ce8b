/*
 * Holds one dataset's layout as public lists of points, indices and prepositions, read through
 * PutItThereDataProvider. The nested lists hold several points or indices per entry, for example
 * several slot positions for each item.
 */
using System.Collections.Generic;
using QuaviTix;

namespace Imagine.Activities.PutItThere
{
    public class PutItThereDatasetData
    {
        public List<Point> ArtifactIconLocations;
        public List<Point> ArtifactLocations;
        public List<Point> ArtifactHighlightLocations;
        public List<Point> TargetHighlightLocations;
        public List<Point> CorrectLocations;
        public List<Point> CorrectHighlightLocations;
        public List<Point> StaticPieceLocations;
        public List<List<Point>> SlotLocations;
        public List<List<Point>> SlotRolloverLocations;
        public List<int> StaticPieceTargetIndex;
        public List<string> TargetPrepositions;
        public List<List<int>> PlaceSlotBehindStaticPiece;
        public List<int> PlaceCorrectBehindStaticPiece;
    }
}
