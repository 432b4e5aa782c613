/*
 * Plain data holder for one level's IDs, board grid, block groups and path cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level
{
    public int levelID;
    public int remoteID;
    public int[,] boardTypes;
    public Dictionary<int, int[,]> blockGroups;
    public List<Vector2Int> paths;
}
