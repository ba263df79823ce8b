using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Imagine.Unity3D.SimplyAStar
{
    /// <summary>
    /// A* over a grid laid on the ground between the start and the end (with a margin around
    /// them). With FullGridRayCast every cell is tested with a ray cast straight down: a cell is
    /// walkable when the first thing the ray hits is the ground (layer 14), so anything standing
    /// on the ground blocks it. The path found is complete when FindPath returns.
    /// </summary>
    public class Pathfinding : IPathFinder
    {
        private const int GroundLayer = 14;
        private const float CellSize = 0.5f;
        private const float Margin = 5f;
        private const float RayHeight = 100f;

        /// <summary>
        /// FullGridRayCast is the one way of finding the walkable cells.
        /// </summary>
        public Pathfinding(PathfinderType pathfinderType)
        {
            Path = new List<Vector3>();
        }

        public List<Vector3> Path { get; private set; }

        public void FindPath(Vector3 start, Vector3 end, Action<bool> pathSet)
        {
            Path.Clear();

            float minX = Mathf.Min(start.x, end.x) - Margin, minZ = Mathf.Min(start.z, end.z) - Margin;
            int width = (int)((Mathf.Abs(end.x - start.x) + 2 * Margin) / CellSize) + 1;
            int depth = (int)((Mathf.Abs(end.z - start.z) + 2 * Margin) / CellSize) + 1;
            Func<int, int, Vector3> cellCentre = (x, z) => new Vector3(minX + x * CellSize, start.y, minZ + z * CellSize);

            var walkable = new bool[width, depth];
            var ground = new float[width, depth];
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < depth; z++)
                {
                    RaycastHit hit;
                    var centre = cellCentre(x, z);
                    walkable[x, z] = Physics.Raycast(new Ray(centre + RayHeight * Vector3.up, Vector3.down), out hit) &&
                                     hit.collider.gameObject.layer == GroundLayer;
                    ground[x, z] = walkable[x, z] ? hit.point.y : centre.y;
                }
            }

            var from = new KeyValuePair<int, int>((int)Math.Round((start.x - minX) / CellSize), (int)Math.Round((start.z - minZ) / CellSize));
            var to = new KeyValuePair<int, int>((int)Math.Round((end.x - minX) / CellSize), (int)Math.Round((end.z - minZ) / CellSize));
            // The cells under the start and the end are taken as walkable: the mover stands on one
            // and the target was chosen as a place to stand.
            walkable[from.Key, from.Value] = walkable[to.Key, to.Value] = true;

            var cameFrom = new Dictionary<KeyValuePair<int, int>, KeyValuePair<int, int>>();
            var cost = new Dictionary<KeyValuePair<int, int>, float> { { from, 0f } };
            var open = new List<KeyValuePair<int, int>> { from };
            Func<KeyValuePair<int, int>, KeyValuePair<int, int>, float> distance =
                (a, b) => Mathf.Sqrt((a.Key - b.Key) * (a.Key - b.Key) + (a.Value - b.Value) * (a.Value - b.Value));

            while (open.Count > 0)
            {
                var current = open.OrderBy(cell => cost[cell] + distance(cell, to)).First();
                if (current.Equals(to))
                {
                    // The cells on the way, then the end itself rather than its cell's centre.
                    for (var cell = to; !cell.Equals(from); cell = cameFrom[cell])
                    {
                        if (!cell.Equals(to))
                        {
                            Path.Insert(0, new Vector3(minX + cell.Key * CellSize, ground[cell.Key, cell.Value], minZ + cell.Value * CellSize));
                        }
                    }
                    Path.Add(end);
                    break;
                }
                open.Remove(current);

                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        var next = new KeyValuePair<int, int>(current.Key + dx, current.Value + dz);
                        if ((dx == 0 && dz == 0) || next.Key < 0 || next.Value < 0 || next.Key >= width || next.Value >= depth || !walkable[next.Key, next.Value])
                        {
                            continue;
                        }
                        float nextCost = cost[current] + distance(current, next);
                        float known;
                        if (!cost.TryGetValue(next, out known) || nextCost < known)
                        {
                            cost[next] = nextCost;
                            cameFrom[next] = current;
                            if (!open.Contains(next))
                            {
                                open.Add(next);
                            }
                        }
                    }
                }
            }

            pathSet(Path.Count > 0);
        }
    }
}
