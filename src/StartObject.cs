using UnityEngine;

/// <summary>
/// The start tile. Its begin point, one unit outside the board, is where the player enters and
/// where the board is joined to the previous level's finish point.
/// </summary>
public class StartObject : BoardBlock
{
    public Transform beginPoint;
}
