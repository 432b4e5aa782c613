/*
 * Spawns one BlockGroup per matrix of the current level, then packs their wait points around the
 * board's lower left corner on a diagonal occupancy grid so the groups keep apart. SetPosition
 * rebuilds that grid before placement, and groups are placed largest first, each taking the first
 * free slot while the scan direction alternates between the path's two ends. Groups from the
 * previous level sit in previousBlockGroups until DestroyPreviousBlockGroups removes them. The
 * class also builds hint and glow copies and runs batch actions over the waiting groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockGroupsManager : MonoBehaviour
{
    public static BlockGroupsManager instance;

    public GameObject blockGroupPrefap;
    public GameObject waitBoardPrefap;
    public Transform[] waitPoints;
    public GameObject[] waitingBlockGroups;

    public Material hintObjectMaterial;
    public Material glowObjectMaterial;

    float offsetZ;
    float offsetX;
    /// <summary>
    /// Per layer and path slot: the local position for a wait point; waitFillBoard has the same
    /// shape and is true once a slot is blocked.
    /// </summary>
    Vector2[,] waitBoardPos;
    bool[,] waitFillBoard;
    Vector2Int boardSize;

    //test
    List<GameObject> testCubes;
    public bool createTestCube;

    // block groups of the previous level
    public List<GameObject> previousBlockGroups;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        previousBlockGroups = new List<GameObject>();
    }

    /// <summary>
    /// Flips only after a successful placement, so the scan direction carries over between calls
    /// and levels.
    /// </summary>
    bool wayRight = true;

    public void CreateBlockGroupObjects(int _levelID)
    {
        offsetZ = 0f;
        offsetX = 0f;
        //first detach block groups from previous level
        if (waitingBlockGroups != null)
        {
            foreach (GameObject go in waitingBlockGroups)
            {
                if(go != null)
                {
                    // Detached groups stay in the scene until DestroyPreviousBlockGroups runs.
                    go.transform.SetParent(null);
                    previousBlockGroups.Add(go);
                }
            }
        }


        // Matrices are read by keys 0 to Count - 1, and each needs a wait point at the same index.
        Dictionary<int, int[,]> blockTypeMatrixes = LevelManager.instance.GetLevelBlockType(_levelID);
        waitingBlockGroups = new GameObject[blockTypeMatrixes.Count];
        for (int i = 0; i < blockTypeMatrixes.Count; i++)
        {
            GameObject go = Instantiate(blockGroupPrefap, waitPoints[i]);
            go.transform.localPosition = Vector3.zero;
            // Awake has already run inside Instantiate, so CreateBlocks can use the cached holder
            // collider.
            go.GetComponent<BlockGroup>().CreateBlocks(blockTypeMatrixes[i], waitPoints[i]);
            go.GetComponent<BlockGroup>().waitPointIndex = i;
            waitingBlockGroups[i] = go;
        }

        // The wait board must be rebuilt before placement, which reads and fills it.
        SetPosition();

        // Sorting works on this copy, so waitingBlockGroups keeps spawn order and the returned
        // indices still address it.
        GameObject[] tempObje = new GameObject[waitingBlockGroups.Length];
        for (int i = 0; i < waitingBlockGroups.Length; i++)
        {
            tempObje[i] = waitingBlockGroups[i];
        }

        int[] waitIndexMatrix = SortWaitingGroups(tempObje);

        foreach (int item in waitIndexMatrix)
        {
            FindAndSendToEmptyPlace(waitingBlockGroups[item].GetComponent<BlockGroup>());
        }
    }

    /// <summary>
    /// Bubble sort by size.x + size.y, largest first, swapping an index list alongside; only
    /// strictly smaller sums swap, so ties keep their order. Sums [3, 5, 4] return [1, 2, 0].
    /// </summary>
    int[] SortWaitingGroups(GameObject[] waitingGroups)
    {
        int[] tempIndexList = new int[waitingGroups.Length];
        for (int i = 0; i < tempIndexList.Length; i++)
        {
            tempIndexList[i] = i;
        }

        for (int write = waitingGroups.Length - 1; write >= 0; write--)
        {
            for (int sort = 1; sort <= write; sort++)
            {
                int prev = waitingGroups[sort - 1].GetComponent<BlockGroup>().size.x + waitingGroups[sort - 1].GetComponent<BlockGroup>().size.y;
                int current = waitingGroups[sort].GetComponent<BlockGroup>().size.x + waitingGroups[sort].GetComponent<BlockGroup>().size.y;
                if (prev < current)
                {
                    GameObject temp = waitingGroups[sort - 1];
                    waitingGroups[sort - 1] = waitingGroups[sort];
                    waitingGroups[sort] = temp;

                    int tempIndex = tempIndexList[sort - 1];
                    tempIndexList[sort - 1] = tempIndexList[sort];
                    tempIndexList[sort] = tempIndex;
                }
            }
        }
        return tempIndexList;
    }

    public void SetPosition()
    {
        Vector3 vec = BoardManager.instance.levelHolder.transform.position;
        // The wait area origin lies two units below the level holder on both x and z.
        transform.position = vec + new Vector3(-2f, 0f, -2f);
        CreateWaitBoard();
    }

    public void CreateWaitBoard()
    {
        if(testCubes!= null)
        {
            foreach (GameObject go in testCubes)
            {
                Destroy(go);
            }
        }

        testCubes = new List<GameObject>();

        boardSize = BoardManager.instance.boardSize;

        List<Vector2> bottomPoss = new List<Vector2>();
        List<Vector2> leftPoss = new List<Vector2>();

        // The bound uses the current i, so the loop runs while 2i < 2n - 2, i.e. i = 0 to n - 2; a
        // board 4 wide gives bottom slots (0,-1), (1,-2), (2,-3).
        for (int i = 0; i < ((boardSize.x * 2) - i - 2); i++)
        {
            bottomPoss.Add(new Vector2Int(i, -i - 1));
        }

        for (int i = 0; i < ((boardSize.y * 2) - i - 2); i++)
        {
            leftPoss.Add(new Vector2Int(-i - 1, i));
        }

        // Reversed left slots, then bottom slots, form one path; a 4x4 board gives (-3,2), (-2,1),
        // (-1,0), (0,-1), (1,-2), (2,-3).
        leftPoss.Reverse();

        leftPoss.AddRange(bottomPoss);

        int posCount = leftPoss.Count;
        int boardCount = 20;
        waitBoardPos = new Vector2[boardCount, posCount];
        waitFillBoard = new bool[boardCount, posCount];

        for (int i = 0; i < boardCount; i++)
        {
            for (int j = 0; j < posCount; j++)
            {
                // Slots where layer plus slot index is odd start blocked, leaving a checkerboard
                // of open slots.
                var result = (j + i) % 2 != 0 ? 0 : 1;
                bool isActive = result != 0;
                waitFillBoard[i, j] = !isActive;
                // Each layer shifts the path by -i on both axes, then it is halved: slot (-1,0) is
                // (-0.5, 0) on layer 0 and (-1, -0.5) on layer 1.
                waitBoardPos[i, j] = new Vector2((leftPoss[j].x - i) / 2f, (leftPoss[j].y - i) / 2f);
                if (createTestCube)
                {
                    createPrimitiveCube(new Vector3(waitBoardPos[i, j].x, -.55f, waitBoardPos[i, j].y), i, j, isActive);
                }
            }
        }
    }

    /// <summary>
    /// Scans layers innermost first, and within a layer from the path's start or end by wayRight,
    /// placing the group at the first slot that fits. The cell loops only require a type 1 cell;
    /// the search tests the whole group. If nothing fits, the wait point stays put.
    /// </summary>
    public void FindAndSendToEmptyPlace(BlockGroup blockGroup)
    {
        Vector2Int blockSize = new Vector2Int(blockGroup.blockTypeMatrix.GetLength(0), blockGroup.blockTypeMatrix.GetLength(1));
        for (int i = 0; i < blockSize.x; i++)
        {
            for (int j = 0; j < blockSize.y; j++)
            {
                if (blockGroup.blockTypeMatrix[i, j] == 1)
                {
                    bool loopState = false;
                    if (wayRight)
                    {
                        for (int k = 0; k < waitBoardPos.GetLength(0); k++)
                        {
                            for (int l = 0; l < waitBoardPos.GetLength(1); l++)
                            {
                                Vector2Int boardPos = new Vector2Int(k, l);
                                if (isFitBoardPos(boardPos, blockGroup, blockSize))
                                {
                                    FillBoardForBlockGroup(boardPos, blockGroup, blockSize);
                                    // The group's parent, its wait point, is what moves.
                                    SendToBoardPosition(waitBoardPos[k, l], blockGroup.transform.parent, blockSize);

                                    loopState = true;
                                    break;
                                }

                            }
                            if (loopState)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < waitBoardPos.GetLength(0); k++)
                        {
                            for (int l = waitBoardPos.GetLength(1) - 1; l >= 0; l--)
                            {
                                Vector2Int boardPos = new Vector2Int(k, l);
                                if (isFitBoardPos(boardPos, blockGroup, blockSize))
                                {
                                    FillBoardForBlockGroup(boardPos, blockGroup, blockSize);
                                    SendToBoardPosition(waitBoardPos[k, l], blockGroup.transform.parent, blockSize);

                                    loopState = true;
                                    break;
                                }

                            }
                            if (loopState)
                            {
                                break;
                            }
                        }
                    }
                    if (loopState)
                    {
                        wayRight = !wayRight;
                        return;
                    }
                }
            }
        }
    }

    public void SendToBoardPosition(Vector2 _pos, Transform waitPoint, Vector2Int blockSize)
    {
        Vector3 _vec3 = new Vector3(_pos.x, 0f, _pos.y);
        // Half the group's extent is added so _pos is where block (0,0) goes: a 3x2 group gets (1,
        // 0, 0.5).
        Vector3 centerCorrection = new Vector3(blockSize.x / 2f - .5f, 0f, blockSize.y / 2f - .5f);
        waitPoint.localPosition = _vec3 + centerCorrection;
    }

    /// <summary>
    /// Maps block cell (i, j) to slot (x - i - j, y - j + i), which keeps the parity of x + y, so a
    /// group anchored on an open checkerboard slot lands only on open-parity slots. Fails if any
    /// type 1 cell is off the grid or blocked; other types go unchecked. Anchor (2,3) with cell
    /// (1,0) checks (1,4).
    /// </summary>
    public bool isFitBoardPos(Vector2Int boardPos, BlockGroup blockGroup, Vector2Int blockSize)
    {
        for (int i = 0; i < blockSize.x; i++)
        {
            for (int j = 0; j < blockSize.y; j++)
            {
                if (blockGroup.blockTypeMatrix[i, j] == 1)
                {
                    Vector2Int thisBlockBoardPos = new Vector2Int(boardPos.x - i - j, boardPos.y - j + i);
                    if (thisBlockBoardPos.x < waitFillBoard.GetLength(0) && thisBlockBoardPos.x >= 0 && thisBlockBoardPos.y < waitFillBoard.GetLength(1) && thisBlockBoardPos.y >= 0)
                    {
                        if (waitFillBoard[thisBlockBoardPos.x, thisBlockBoardPos.y] == true)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
            }
        }

        return true;
    }

    /// <summary>
    /// For each type 1 cell, blocks slots two steps away on each axis and the 3x3 square around it
    /// so later groups stay clear. Only shifted indices are range-checked, so the cell itself must
    /// be on the grid, as isFitBoardPos confirms first.
    /// </summary>
    public void FillBoardForBlockGroup(Vector2Int boardPos, BlockGroup blockGroup, Vector2Int blockSize)
    {
        for (int i = 0; i < blockSize.x; i++)
        {
            for (int j = 0; j < blockSize.y; j++)
            {
                Vector2Int thisBlockBoardPos = new Vector2Int(boardPos.x - i - j, boardPos.y - j + i);
                if (blockGroup.blockTypeMatrix[i, j] == 1)
                {

                    for (int k = -2; k <= 2; k += 2)
                    {
                        if (thisBlockBoardPos.x + k >= 0 && thisBlockBoardPos.x + k < waitFillBoard.GetLength(0))
                            waitFillBoard[thisBlockBoardPos.x + k, thisBlockBoardPos.y] = true;
                        if (thisBlockBoardPos.y + k >= 0 && thisBlockBoardPos.y + k < waitFillBoard.GetLength(1))
                            waitFillBoard[thisBlockBoardPos.x, thisBlockBoardPos.y + k] = true;
                    }

                    for (int k = -1; k <= 1; k++)
                    {
                        for (int l = -1; l <= 1; l++)
                        {
                            if (thisBlockBoardPos.x + k >= 0 && thisBlockBoardPos.x + k < waitFillBoard.GetLength(0) && thisBlockBoardPos.y + l >= 0 && thisBlockBoardPos.y + l < waitFillBoard.GetLength(1))
                                waitFillBoard[thisBlockBoardPos.x + k, thisBlockBoardPos.y + l] = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Debug marker drawn only when createTestCube is set: blue for blocked slots, named
    /// layer_slot.
    /// </summary>
    public void createPrimitiveCube(Vector3 pos, int x, int y, bool isActive)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        if (!isActive)
        {
            go.GetComponent<Renderer>().material.color = Color.blue;
        }
        go.transform.SetParent(transform);
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one * .5f;
        testCubes.Add(go);
        go.name = x + "_" + y;
    }

    /// <summary>
    /// isFake is set before CreateBlocks so the copy keeps its zero position and ignores drags;
    /// destroying every collider lets raycasts pass through, and every renderer takes the hint or
    /// glow material.
    /// </summary>
    public GameObject CreateFakeBlockGroup(int index, bool isHint = true)
    {
        Dictionary<int, int[,]> blockTypeMatrixes = LevelManager.instance.GetLevelBlockType(LevelManager.instance.levelID);
        GameObject go = Instantiate(blockGroupPrefap, BoardManager.instance.levelHolder.transform);
        go.GetComponent<BlockGroup>().isFake = true;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<BlockGroup>().CreateBlocks(blockTypeMatrixes[index], waitPoints[index]);
        go.name = "FakeBlockGroup_" + index;

        Collider[] colliders = go.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            Destroy(col);
        }
        Renderer[] rndrs = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rndrs)
        {
            if (isHint)
                rend.material = hintObjectMaterial;
            else
                rend.material = glowObjectMaterial;
        }

        return go;
    }

    /// <summary>
    /// Every entry of waitingBlockGroups must be present for this count.
    /// </summary>
    public int ConnecttedGroupCountWithStart
    {
        get
        {
            int count = 0;
            foreach (GameObject go in waitingBlockGroups)
            {
                if (go.GetComponent<BlockGroup>().isConnecttedWithStartPoint)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public void MoveUpBlockGroups(float duration = 1f, float delay = 0f)
    {
        foreach (GameObject go in waitingBlockGroups)
        {
            go.GetComponent<BlockGroup>().MoveUp(duration, delay);
        }

        // Tutorial levels restart the tutorial with the same delay as the rise.
        if (LevelManager.instance.levelID <= Config.maxTutorialLevelID)
        {
            TutorialManager.instance.isTutorialShowed = false;
            TutorialManager.instance.ShowTutorial(delay);
        }
    }

    public void setBlockGroupsToUnmovable()
    {
        foreach (GameObject go in waitingBlockGroups)
        {
            go.GetComponent<BlockGroup>().isUnmovable = true;
        }
    }
    public void resetBlockGroupConnections()
    {
        foreach (GameObject go in waitingBlockGroups)
        {
            go.GetComponent<BlockGroup>().isConnecttedWithStartPoint = false;
        }
    }

    // when the level completed then the block groups destroyed but the board was not so we need to destroy old block groups when
    // spawned the new block groups
    public void DestroyPreviousBlockGroups()
    {
        // Walking backwards means no removal shifts an unvisited entry; the list ends empty.
        for (int i = previousBlockGroups.Count-1; i >= 0; i--)
        {
            GameObject go = previousBlockGroups[i];
            previousBlockGroups.Remove(go);
            Destroy(go);
        }
    }
}
