/*
 * Searches a PathFind.Grid for a route between two cells. Grid.IsWalkable does both the bounds
 * check and the cell test, so no neighbour off the board is ever indexed. The search stores each
 * reached cell's predecessor and rebuilds the route by following that chain back from the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathFind
{
    public static class Pathfinding
    {
        static readonly Vector2Int[] directions =
        {
            new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1)
        };

        /// <summary>
        /// Shortest 4-neighbour path (breadth-first) over walkable cells. The list leaves out
        /// `from` and ends with `to`; it is empty when `to` cannot be reached or equals `from`.
        /// </summary>
        public static List<Vector2Int> FindPath(Grid grid, Vector2Int from, Vector2Int to)
        {
            List<Vector2Int> path = new List<Vector2Int>();
            // Only the target is checked for walkability, not the start, so a search may begin on
            // a blocked cell and still leave it through walkable neighbours.
            if (from == to || !grid.IsWalkable(to.x, to.y))
            {
                return path;
            }

            Vector2Int?[,] cameFrom = new Vector2Int?[grid.Width, grid.Height];
            bool[,] visited = new bool[grid.Width, grid.Height];
            Queue<Vector2Int> open = new Queue<Vector2Int>();
            open.Enqueue(from);
            // A start outside the grid is still queued and expanded, just not marked visited; no
            // neighbour can lead back to it, since IsWalkable rejects it.
            if (from.x >= 0 && from.x < grid.Width && from.y >= 0 && from.y < grid.Height)
            {
                visited[from.x, from.y] = true;
            }

            while (open.Count > 0)
            {
                Vector2Int current = open.Dequeue();
                if (current == to)
                {
                    // Walks back from the target; the start itself has no predecessor.
                    while (current != from)
                    {
                        path.Add(current);
                        current = cameFrom[current.x, current.y].Value;
                    }
                    path.Reverse();
                    return path;
                }

                foreach (Vector2Int direction in directions)
                {
                    Vector2Int next = current + direction;
                    // Marking a cell visited when it is queued keeps it in the queue at most once
                    // and keeps the first, shortest predecessor; e.g. from (0,0) to (2,0) on an
                    // open row, cameFrom chains (2,0) to (1,0) to (0,0), giving [(1,0), (2,0)].
                    if (grid.IsWalkable(next.x, next.y) && !visited[next.x, next.y])
                    {
                        visited[next.x, next.y] = true;
                        cameFrom[next.x, next.y] = current;
                        open.Enqueue(next);
                    }
                }
            }

            return path;
        }
    }
}
