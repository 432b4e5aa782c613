namespace PathFind
{
    /// <summary>
    /// Walkable map for Pathfinding: a cell can be walked when its value in the given matrix is
    /// exactly 1 (the board's fill value of a joining block, start and end).
    /// </summary>
    public class Grid
    {
        public readonly bool[,] walkable;

        public Grid(int[,] values)
        {
            walkable = new bool[values.GetLength(0), values.GetLength(1)];
            for (int x = 0; x < values.GetLength(0); x++)
            {
                for (int y = 0; y < values.GetLength(1); y++)
                {
                    walkable[x, y] = values[x, y] == 1;
                }
            }
        }

        public int Width
        {
            get { return walkable.GetLength(0); }
        }

        public int Height
        {
            get { return walkable.GetLength(1); }
        }

        public bool IsWalkable(int x, int y)
        {
            return x >= 0 && x < Width && y >= 0 && y < Height && walkable[x, y];
        }
    }
}
