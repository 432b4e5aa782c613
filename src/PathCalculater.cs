using PathFind;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PathCalculater
{
    public static List<Vector2Int> AvailablePath(Vector2Int _startPoint, Vector2Int _endPoint, int[,] boardFillMatrix)
    {
        Vector2Int boardSize = new Vector2Int(boardFillMatrix.GetLength(0), boardFillMatrix.GetLength(1));
        PathFind.Grid grid = new PathFind.Grid(boardFillMatrix); //create a grid
        return Pathfinding.FindPath(grid, _startPoint, _endPoint);
    }

    /// <summary>
    /// Tries every visiting order of the necessary points and keeps the path with the fewest cells;
    /// with n points that is n! searches (4 points gives 24). An empty list gives the direct path
    /// from start to end; unreachable orders give empty paths, which are kept only when no order
    /// is reachable.
    /// </summary>
    public static List<Vector2Int> ShortestPath(Vector2Int _startPoint, Vector2Int _endPoint, int[,] boardFillMatrix, List<Vector2Int> _necessaryPoints)
    {
        if (_necessaryPoints.Count == 0)
        {
            return AvailablePath(_startPoint, _endPoint, boardFillMatrix);
        }
        List<List<Vector2Int>> allPaths = new List<List<Vector2Int>>();
        foreach (List<Vector2Int> sortedPoints in Permutate(_necessaryPoints, _necessaryPoints.Count))
        {
            Queue<Vector2Int> sortedNecessaryPoints = new Queue<Vector2Int>();
            foreach (Vector2Int point in sortedPoints)
            {
                sortedNecessaryPoints.Enqueue(point);
            }
            allPaths.Add(findOnePath(_startPoint, _endPoint, boardFillMatrix, sortedNecessaryPoints));
        }

        List<Vector2Int> shortestPath = new List<Vector2Int>();
        shortestPath = allPaths[0];
        foreach (List<Vector2Int> path in allPaths)
        {
            // An empty path from an unreachable order never replaces a valid one.
            if (shortestPath.Count == 0 || (path.Count > 0 && path.Count < shortestPath.Count))
            {
                shortestPath = path;
            }
        }

        return shortestPath;
    }

    /// <summary>
    /// Consumes the queue. Each leg's cells are appended in order, and an unreachable leg, the
    /// last one to the end too, discards everything gathered so far.
    /// </summary>
    public static List<Vector2Int> findOnePath(Vector2Int _startPoint, Vector2Int _endPoint, int[,] boardFillMatrix, Queue<Vector2Int> _sortedNecessaryPoints, List<Vector2Int> onePath = null)
    {
        if(onePath == null)
        {
            onePath = new List<Vector2Int>();
        }
        if (_sortedNecessaryPoints.Count > 0)
        {
            Vector2Int nextPoint = _sortedNecessaryPoints.Dequeue();

            List<Vector2Int> pathToNextPoint = AvailablePath(_startPoint, nextPoint, boardFillMatrix);
            if (pathToNextPoint.Count == 0)
            {
                return new List<Vector2Int>();
            }
            else
            {
                onePath.AddRange(pathToNextPoint);
            }

            if (_sortedNecessaryPoints.Count > 0)
            {
                onePath = findOnePath(nextPoint, _endPoint, boardFillMatrix, _sortedNecessaryPoints, onePath);
            }
            else
            {
                List<Vector2Int> pathToEnd = AvailablePath(nextPoint, _endPoint, boardFillMatrix);
                if (pathToEnd.Count == 0)
                {
                    return new List<Vector2Int>();
                }
                onePath.AddRange(pathToEnd);
            }
        }

        return onePath;
    }

    /// <summary>
    /// Moves element count-1 to the front, rotating the first count items one step right.
    /// </summary>
    public static void RotateRight(List<Vector2Int> sequence, int count)
    {
        Vector2Int tmp = sequence[count - 1];
        sequence.RemoveAt(count - 1);
        sequence.Insert(0, tmp);
    }

    /// <summary>
    /// Heap-style rotation over one shared list: each yielded list is the same instance, mutated
    /// later. Callers must copy it before advancing. count 0 never hits the base case.
    /// </summary>
    public static IEnumerable<List<Vector2Int>> Permutate(List<Vector2Int> sequence, int count)
    {
        // The full sequence is yielded, not only its first count items.
        if (count == 1) yield return sequence;
        else
        {
            for (int i = 0; i < count; i++)
            {
                foreach (var perm in Permutate(sequence, count - 1))
                    yield return perm;
                RotateRight(sequence, count);
            }
        }
    }
}
