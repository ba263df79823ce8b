/*
 * Tracks which island locations a student has passed through and picks the next one at random,
 * exposing asset names and map coordinates for the current and previous stops. The history comes
 * in as a comma-separated string in the constructor and goes out through UsedWraparoundsString in
 * the same format, so the two round-trip. PickNextLocation advances the current and previous stops
 * together, while GoToFinale swaps the last stop for the finale.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Factory;

namespace Imagine.Activities.PreAndPlacementTest
{
    public class LocationManager
    {
        private readonly IRandomFactory _randomFactory;
        private List<IslandLocation> _visitedLocations;
        private IslandLocation _currentLocation;
        private IslandLocation _previousLocation;

        public string CurrentLocationBackgroundName
        {
            // Asset names use the numeric enum value, so Cave gives "wrapbg_2".
            get { return "wrapbg_" + (int) _currentLocation; }
        }

        public Point CurrentLocationMapMarkerPoint
        {
            get { return GetPointForIslandLocation(_currentLocation); }
        }

        public string CurrentLocationMapMarkerName
        {
            get { return "wrapicon_" + (int )_currentLocation; }
        }

        public string CurrentLocationVideoName
        {
            get { return "wrapvideo_" + (int)_currentLocation; }
        }

        public string PreviousLocationVideoName
        {
            get { return "wrapvideo_" + (int)_previousLocation; }
        }

        public Point PreviousLocationMapMarkerPoint
        {
            get { return GetPointForIslandLocation(_previousLocation); }
        }

        public string PreviousLocationMapMarkerName
        {
            get { return "wrapicon_" + (int )_previousLocation; }
        }

        public string UsedWraparoundsString
        {
            // Writes enum names, which Enum.Parse in the constructor reads back; visiting Seashore
            // then Cave yields "Seashore,Cave".
            get {return string.Join(",", _visitedLocations.Select(str => str.ToString()).ToArray());}
        }

        public LocationManager(string usedLocations, IRandomFactory randomFactory)
        {
            _randomFactory = randomFactory;
            _visitedLocations = new List<IslandLocation>();
            // With a fresh history, or a single saved entry, _previousLocation keeps its default,
            // the zero member Seashore.
            if (usedLocations == string.Empty)
            {
                _currentLocation = IslandLocation.Seashore;
                _visitedLocations.Add(_currentLocation);
            }
            else
            {
                var locations = usedLocations.Split(',');
                foreach (var location in locations)
                {
                    // Enum.Parse accepts member names or numeric strings and throws on anything
                    // else, including the empty piece left by a trailing comma.
                    _visitedLocations.Add((IslandLocation)System.Enum.Parse(typeof(IslandLocation), location));
                }
                _currentLocation = _visitedLocations.Last();
                if (_visitedLocations.Count >= 2)
                {
                    _previousLocation = _visitedLocations[_visitedLocations.Count - 2];
                }
            }
        }

        public void PickNextLocation()
        {
            // The previous location must be set before the pick because the candidate filter reads
            // its parity.
            _previousLocation = _currentLocation;
            _currentLocation = GetRandomNextLocation();
            _visitedLocations.Add(_currentLocation);
        }

        public void GoToFinale()
        {
            // Replaces the stop just picked instead of appending, so the finale takes its place in
            // the history while the previous location stays unchanged.
            _visitedLocations.RemoveAt(_visitedLocations.Count - 1);
            _currentLocation = IslandLocation.Finale;
            _visitedLocations.Add(_currentLocation);
        }

        private IslandLocation GetRandomNextLocation()
        {
            var possibleLocations = GetPossibleIslandLocations();

            // Once every candidate of the needed parity has been visited, the history is cut back
            // to the current and previous stops so the others become eligible again. At least four
            // locations of the opposite parity then remain, so the second query is never empty.
            if (possibleLocations.Count <= 0)
            {
                _visitedLocations = new List<IslandLocation> { _currentLocation, _previousLocation };
                possibleLocations = GetPossibleIslandLocations();
            }

            return possibleLocations[_randomFactory.Next(possibleLocations.Count)];
        }

        private List<IslandLocation> GetPossibleIslandLocations()
        {
            // Keeps unvisited, non-finale locations whose numeric value has the opposite parity to
            // the previous stop, so stops alternate between even and odd members. If the previous
            // stop was Cave (2), the candidates are Lighthouse, Snowy, IceCrevasse and Ruins,
            // minus any already visited.
            var locationsQuery = System.Enum.GetValues(typeof(IslandLocation))
                .Cast<IslandLocation>()
                .Except(_visitedLocations)
                .Except(new[] { IslandLocation.Finale })
                .Where(location => (int)location % 2 != (int)_previousLocation % 2);
            return locationsQuery.ToList();
        }

        private Point GetPointForIslandLocation(IslandLocation location)
        {
            switch (location)
            {
                case IslandLocation.Seashore:
                    return new Point(623, 224);
                case IslandLocation.Lighthouse:
                    return new Point(34, 2);
                case IslandLocation.Cave:
                    return new Point(378, 107);
                case IslandLocation.Snowy:
                    return new Point(229, 52);
                case IslandLocation.Forest:
                    return new Point(422, 40);
                case IslandLocation.IceCrevasse:
                    return new Point(147, 74);
                case IslandLocation.GoblinRock:
                    return new Point(452, 0);
                case IslandLocation.Ruins:
                    return new Point(151, 205);
                case IslandLocation.CoralReef:
                    return new Point(675, -5);
                case IslandLocation.Finale:
                    return new Point(113, 426);
                default:
                    return new Point();
            }
        }

        /// <summary>
        /// Member order fixes the numeric values used in asset names and in the parity alternation,
        /// so reordering or inserting members changes both.
        /// </summary>
        private enum IslandLocation
        {
            Seashore,
            Lighthouse,
            Cave,
            Snowy,
            Forest,
            IceCrevasse,
            GoblinRock,
            Ruins,
            CoralReef,
            Finale
        }
    }
}
