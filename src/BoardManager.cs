/*
 * Builds and runs a grid puzzle board. CreateBoard instantiates one prefab per cell from a level's
 * type matrix and records the start, end and necessary points. CheckDropIsPossible then tests
 * block groups, MoveToBoard places them and RemoveFromBoard lifts them off again. Three matrices
 * share the same [x, y] indexing: boardTypeMatrix holds the fixed cell type, boardFillMatrix holds
 * occupancy (0 when empty), and boardBlockMatrix holds the occupying object. After each placement
 * or removal, lines are redrawn and GlowNext floods connection colour outward from the start
 * through filled neighbours. When a path check over boardFillMatrix succeeds, a coroutine runs the
 * glow and the player walk and asks for the next level, while the previous board is kept so the
 * new one can be joined to its end object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class BoardManager : MonoBehaviour
{

    /// <summary>
    /// Singleton reference set in Awake. Other methods in this class also read board state through
    /// it, for example convertPathQueueLocalToGlobal and GlowAllForRun.
    /// </summary>
    public static BoardManager instance;

    /// <summary>
    /// Indexed by cell type value: CreateBoard instantiates typePrefaps[type] for each cell, so
    /// every type used in a level matrix needs an entry here, and that entry must carry a
    /// BoardBlock component.
    /// </summary>
    public GameObject[] typePrefaps;
    /// <summary>
    /// Fixed cell types copied from the level matrix. CheckDropIsPossible, MoveToBoard,
    /// RemoveFromBoard and DropBoardObjects consult it.
    /// </summary>
    public int[,] boardTypeMatrix;
    /// <summary>
    /// Occupancy per cell: 0 is empty, CreateBoard sets start and end to 1, and placed groups write
    /// their own block type value. GlowNext, GlowAllForRun and DrawBlockLines only follow cells
    /// equal to 1, while drop checks and DeleteBlockLines treat any nonzero value as filled.
    /// </summary>
    public int[,] boardFillMatrix;
    /// <summary>
    /// Object occupying each cell (the start, the end, or a placed group's block), or null.
    /// MoveToBoard and RemoveFromBoard keep it in step with boardFillMatrix.
    /// </summary>
    public GameObject[,] boardBlockMatrix;
    /// <summary>
    /// The instantiated cell object for every cell, whether or not it is occupied. World positions
    /// for the run path and for group placement come from here.
    /// </summary>
    public GameObject[,] boardObjectMatrix;
    public Vector2Int boardSize;
    public Vector2Int startPoint;
    public GameObject startObject;
    public Vector2Int endPoint;
    public GameObject endObject;
    /// <summary>
    /// Cells typed necessary. CreateBoard clears and refills this list. SetPathProgress uses it,
    /// and it decides whether availablePath asks for a shortest path through these points.
    /// </summary>
    public List<Vector2Int> necessaryPoints;
    /// <summary>
    /// Holder of the board that was shown before the current one. It is destroyed when yet another
    /// board is created, and waitDestroyPreviousBoard fades its blocks out.
    /// </summary>
    public GameObject previousLevelHolder;
    public GameObject levelHolder;
    /// <summary>
    /// End object of the previous board. The new board is placed against its finish point, and it
    /// is skipped when the previous board is faded out.
    /// </summary>
    public GameObject lastEndObject;

    /// <summary>
    /// Objects reached by the most recent connection or run flood. The floods append to it,
    /// MoveToBoard clears it, and GlowOffDisconnectedObj uses it to tell connected objects from the
    /// rest.
    /// </summary>
    private List<GameObject> glowObjectList;

    /// <summary>
    /// Set in BlocksMoveUp. MovePlayer sets levelEndTime and reports the difference, rounded to
    /// whole seconds.
    /// </summary>
    public float levelStartTime;
    public float levelEndTime;

    /// <summary>
    /// Visit counter for GlowAllForRun: each visited cell increments it, so the glow delay grows
    /// with visit order. movePlayer resets it to 0 before each run.
    /// </summary>
    float glowCounter;

    private void Awake()
    {
        // The first BoardManager keeps the slot, and any later one destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        CreateStartScene();
    }

    /// <summary>
    /// Builds level 0 as the home-screen board, with the home buttons hidden and the panels faded
    /// to zero.
    /// </summary>
    public void CreateStartScene()
    {
        HomePanel.instance.buttons.SetActive(false);
        PathProgress.instance.FadePathProgress(0, 0, 0);
        ButtonsPanel.instance.HideButtonsPanel(0, 0);
        HomePanel.instance.backgroundImage.GetComponent<Image>().color = new Color32(255, 255, 255, 80);
        // The environment rate is swapped to the home value only around InitGame so that board
        // creation uses it, then restored.
        float constantEnvironmentRate = Config.environmentRate;
        Config.environmentRate = Config.homeSceneEnvironmentRate;
        InitGame(0);
        // Runs after InitGame because InitGame turns the end object's connection colour off.
        endObject.GetComponent<LineDrawer>().ConnectColorOn(0, 0);
        Config.environmentRate = constantEnvironmentRate;

        // Camera size is the mean of the board dimensions, raised to Config.minCameraSize if
        // smaller, then times 1.5. For example, a 6x4 board gives 5, so 7.5 when the minimum is
        // below 5.
        float cameraTargetSize = (boardSize.x + boardSize.y) /2.0f;
        if(cameraTargetSize < Config.minCameraSize)
        {
            cameraTargetSize = Config.minCameraSize;
        }

        CameraManager.instance.SetCamera(levelHolder.transform.position,cameraTargetSize * 1.5f,2,0,null);
    }

    /// <summary>
    /// The order matters here: the board must exist first, because CreateGround reads the new
    /// levelHolder position. The method ends by clearing Config.isGameBusy, which MoveToBoard sets
    /// once a level is solved.
    /// </summary>
    public void InitGame(int _levelID,bool isRestart = false)
    {
        // Passing _levelID == 0 marks the start scene, which makes CreateBoard show the home
        // buttons.
        CreateBoard(LevelManager.instance.GetLevelBoardType(_levelID),isRestart, _levelID == 0);
        BlockGroupsManager.instance.CreateBlockGroupObjects(_levelID);
        WorldManager.instance.CreateGround(levelHolder.transform.position);
        HintManager.instance.ResetHints();
        endObject.GetComponent<LineDrawer>().ConnectColorOff(0, 0);
        endObject.GetComponent<LineDrawer>().GlowEnergyPointOff(0,0);
        Config.isGameBusy = false;
    }

	public void CreateBoard(int[,] _typeMatrix,bool isRestart = false, bool isStartScene = false)
	{
        // Only one previous board is kept: any older previous holder is destroyed, the current
        // holder becomes the previous one, and its end object is remembered for positioning the
        // new board.
        if (levelHolder != null)
        {
            if(previousLevelHolder != null)
            {
                Destroy(previousLevelHolder);
            }

            previousLevelHolder = levelHolder;
            previousLevelHolder.name = "previousLevelHolder";
            lastEndObject = endObject;
        }

        // The new holder is parented to this manager and tagged Board. All cell objects become its
        // children, so the whole level moves with it.
        levelHolder = new GameObject("LevelHolder");
        levelHolder.tag = "Board";
        levelHolder.transform.SetParent(transform);

        necessaryPoints.Clear();
        // Dimension 0 of the matrix is x and dimension 1 is y. All four matrices are reallocated
        // at that size, which drops the previous level's state.
        this.boardSize.x = _typeMatrix.GetLength(0);
        this.boardSize.y = _typeMatrix.GetLength(1);
        boardObjectMatrix = new GameObject[this.boardSize.x, this.boardSize.y];
        boardFillMatrix = new int[this.boardSize.x, this.boardSize.y];
        boardTypeMatrix = new int[this.boardSize.x, this.boardSize.y];
        boardBlockMatrix = new GameObject[this.boardSize.x, this.boardSize.y];
        glowObjectList = new List<GameObject>();

        for (int i = 0; i < boardSize.x; i++)
        {
            for (int j = 0; j < boardSize.y; j++)
            {
				int currentBlockType = _typeMatrix[i, j];
				GameObject newBlock = Instantiate(typePrefaps[currentBlockType], levelHolder.transform);

                // Cells of type 2 or 5 are shown at height 0. Every other type is hidden and
                // placed 3 units below.
                if (currentBlockType == 2 || currentBlockType == 5)
                {
                    newBlock.transform.localPosition = new Vector3(i, 0, j);
                    newBlock.SetActive(true);
                }
                else
                {
                    newBlock.transform.localPosition = new Vector3(i, -3, j);
                    newBlock.SetActive(false);
                }

                newBlock.tag = "BoardObject";
                boardObjectMatrix[i, j] = newBlock;
                boardTypeMatrix[i, j] = currentBlockType;

                // Each cell's BoardBlock stores its own grid position and type.
                BoardBlock block = newBlock.GetComponent<BoardBlock>();
                block.positionOnBoard.x = i;
                block.positionOnBoard.y = j;
                block.blockType = (BoardTypes)currentBlockType;


                // Start and end are overwritten by each matching cell, so a matrix with several of
                // them keeps the last one in x-then-y order. Necessary cells all accumulate in the
                // list.
                switch (currentBlockType)
                {
                    case (int)BoardTypes.start:
                        startPoint = new Vector2Int(i, j);
                        startObject = newBlock;
                        break;
                    case (int)BoardTypes.end:
                        endPoint = new Vector2Int(i, j);
                        endObject = newBlock;
                        break;
                    case (int)BoardTypes.necessary:
                        necessaryPoints.Add(new Vector2Int(i, j));
                        break;
                    default:
                        break;
                }

            }


        }

        // Kinematic trigger box covering the whole board. Cell centres sit at integer positions
        // from 0 to size-1, so a 5x3 board gets a 5 by 0.1 by 3 box centred at local (2, 0, 1).
        BoxCollider handCollider = levelHolder.AddComponent<BoxCollider>();
        Rigidbody handRigidbody = levelHolder.AddComponent<Rigidbody>();
        handRigidbody.isKinematic = true;
        handCollider.size = new Vector3(boardSize.x, 0.1f, boardSize.y);
        handCollider.center = new Vector3(boardSize.x / 2.0f - 0.5f, 0, boardSize.y / 2.0f - 0.5f);
        handCollider.isTrigger = true;

        // On the first board lastEndObject is null, so the holder is not moved. Only the touch
        // ground and the player are attached to it.
        SetObjectsPositions(startObject, lastEndObject);

        if (isStartScene)
        {
            HomePanel.instance.ShowButtons();
        }

   
        // Start and end count as filled (value 1), so paths and connection floods can begin and
        // end on them.
        boardFillMatrix[endPoint.x, endPoint.y] = 1;
        boardFillMatrix[startPoint.x, startPoint.y] = 1;
        boardBlockMatrix[endPoint.x, endPoint.y] = endObject;
        boardBlockMatrix[startPoint.x, startPoint.y] = startObject;

        if (isRestart)
        {
            PlayerManager.instance.ResetPlayer();
        }
    }


    /// <summary>
    /// Joins the new board to the previous one. The start object's beginPoint is set one unit from
    /// the start, along the direction from the previous finishPoint to the previous end object. The
    /// holder is then shifted so that beginPoint lands on that finishPoint.
    /// </summary>
    public void SetObjectsPositions(GameObject startObj, GameObject lastEndObj)
    {
        if (lastEndObj != null)
        {
            EndObject lastEnd = lastEndObj.GetComponent<EndObject>();
            StartObject beginning = startObj.GetComponent<StartObject>();

            Vector3 lastEndToStart = ((lastEndObj.transform).position - lastEnd.finishPoint.position);
            beginning.beginPoint.localPosition = Vector3.Normalize(lastEndToStart);

            // The new holder is still at the world origin here, so beginPoint.position equals its
            // offset from the holder, and this subtraction places beginPoint exactly on the
            // previous finishPoint.
            levelHolder.transform.position = lastEnd.finishPoint.position - beginning.beginPoint.position;

        }
        GameObject.FindWithTag("TouchGround").transform.position = levelHolder.transform.position;
        // The player is reparented to the current holder, so it moves with the board.
        PlayerManager.instance.transform.SetParent(levelHolder.transform);

    }


    /// <summary>
    /// Tests a group whose [0, 0] entry would land at (_posX, _posY) and recolours every block
    /// along the way. An occupied entry fails on a cell that is impassable, start, end, type 0 or
    /// already filled. Off-board entries fail the drop but keep the active colour, because only
    /// isDropAvailable is cleared for them. Every index of blockObjectMatrix is recoloured, so each
    /// index needs an object with a Block, even where blockTypeMatrix is empty.
    /// </summary>
    public bool CheckDropIsPossible(BlockGroup _blockGroup, int _posX, int _posY)
    {
        bool isDropAvailable = true;

        for (int i = 0; i < _blockGroup.size.x; i++)
        {
            for (int j = 0; j < _blockGroup.size.y; j++)
            {
                bool isBlockAvailable = true;
                Vector2Int newBoardPos = new Vector2Int(_posX + i, _posY + j);

                if (_blockGroup.blockTypeMatrix[i, j] > 0)
                {

                    if (newBoardPos.x >= 0 && newBoardPos.x < boardSize.x && newBoardPos.y >= 0 && newBoardPos.y < boardSize.y)
                    {
                        BoardTypes boardType = (BoardTypes)boardTypeMatrix[newBoardPos.x, newBoardPos.y];
                        if (boardType == BoardTypes.impassable || boardType == BoardTypes.start || boardType == BoardTypes.end || boardType == 0)
                        {
                            isBlockAvailable = false;
                            isDropAvailable = false;
                        }

                        if (boardFillMatrix[newBoardPos.x, newBoardPos.y] > 0)
                        {
                            isBlockAvailable = false;
                            isDropAvailable = false;
                        }

                    }

                    else
                    {
                        isDropAvailable = false;
                    }
                }



                if (isBlockAvailable)
                {
                    _blockGroup.blockObjectMatrix[i, j].GetComponent<Block>().changeToActiveColor();
                }
                else
                {
                    _blockGroup.blockObjectMatrix[i, j].GetComponent<Block>().changeToUnableColor();
                }
            }

        }
        // Runs after all blocks have their colour, so side colouring sees the final per-block
        // state.
        _blockGroup.changeUnableBlocksSideColor();
        _blockGroup.isDropAvailable = isDropAvailable;
        // On success the position is stored and the group's preview copy is shown there. On
        // failure the position becomes (-1, -1) and every waiting group's preview is hidden.
        if (isDropAvailable)
        {
            _blockGroup.availablePositionOnBoard = new Vector2Int(_posX, _posY);
            GlowBoard(_blockGroup, _posX, _posY);

        }
        else
        {

            _blockGroup.availablePositionOnBoard = Vector2Int.one * -1;
            ClearGlow();

        }

        return isDropAvailable;
    }

    /// <summary>
    /// Expects a position that CheckDropIsPossible accepted, since cells are written here without
    /// bounds checks.
    /// </summary>
    public void MoveToBoard(BlockGroup _blockGroup, Vector2Int _pos)
    {
        for (int i = 0; i < _blockGroup.size.x; i++)
        {
            for (int j = 0; j < _blockGroup.size.y; j++)
            {
                Vector2Int newBoardPos = new Vector2Int(_pos.x + i, _pos.y + j);

                if (_blockGroup.blockTypeMatrix[i, j] > 0)
                {
                    // The block's own type value is written as occupancy. Floods and line drawing
                    // test for exactly 1, so only blocks of type 1 join them.
                    boardFillMatrix[newBoardPos.x, newBoardPos.y] = _blockGroup.blockTypeMatrix[i, j];
                    boardBlockMatrix[newBoardPos.x, newBoardPos.y] = _blockGroup.blockObjectMatrix[i, j];
                    HintManager.instance.FadeOffFakeBlock(newBoardPos);


                    // A block placed on a necessary cell switches its inner point marker.
                    // RemoveFromBoard switches it back.
                    if (boardTypeMatrix[newBoardPos.x, newBoardPos.y] == (int)BoardTypes.necessary)
                    {
                        _blockGroup.blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeInnerPointToNecessaryPoint();
                    }
                }
            }

        }

        _blockGroup.transform.SetParent(levelHolder.transform);
        // The group is sent to the world position of the board cell under its [0, 0] entry.
        _blockGroup.SendToBoardPosition(boardObjectMatrix[_pos.x, _pos.y].transform.position);
        _blockGroup.onBoard = true;
        _blockGroup.onBoardPosition = _pos;
        _blockGroup.isDropAvailable = false;

        if(Config.isMoveableOnboard)
        {
            _blockGroup.ChangeColliderSizeOnBoard();
        }
        else
        {
            _blockGroup.TriggersOff();
        }

        // Connection state is rebuilt from scratch. Lines are redrawn, every object from the last
        // flood is marked unconnected and the list is cleared, and then GlowNext floods again from
        // the start. The reset has to come before GlowNext, because the flood skips objects whose
        // isConnected is true.
        ClearGlow();
        DrawBlockLines();
        foreach (var item in glowObjectList)
        {
            item.GetComponent<LineDrawer>().isConnected = false;
        }
        glowObjectList.Clear();
        GlowNext(startPoint);
        SetPathProgress();
        // A non-empty queue means the level is solved.
        Queue<Vector2Int> pathQueue = availablePath();


        if (pathQueue.Count > 0)
        {
            ConfettiManager.instance.ActivateConfetti(true);
            BlockGroupsManager.instance.setBlockGroupsToUnmovable();
            PathProgress.instance.GlowEndPoint();
            HintManager.instance.ResetHints();

            // Applies when the next unlock entry has type "l" and a value equal to the current
            // level. If the popup setting is on, the player can switch world or continue.
            // Otherwise the level popup opens after a 2.5-second delay.
            if (Config.unlockWorldType[Config.nextOrderIndex] == "l" && Config.unlockWorldValues[Config.nextOrderIndex] == LevelManager.instance.levelID)
            {
                if (Config.NextWorldPopup)
                {
                    MessagePopup messagePopup = PopupManager.instance.CreateMessagePopup();
                    messagePopup.SetMessageText("Congratulations!\nUNLOCKED NEW WORLD");
                    messagePopup.SetOKButtonText("GO TO WORLD");
                    // Records the event, stores the next world order index, then loads the scene
                    // given by Config.WorldID.
                    messagePopup.SetOKCallback(() =>
                    {
                        FirebaseManager.instance.SendEvent("worldChanged");
                        Config.WorldOrderIndex = Config.nextOrderIndex;
                        SceneManager.LoadScene(Config.WorldID);
                        messagePopup.ClosePopup();
                    });

                    messagePopup.SetNOButtonText("CONTINUE");
                    // CONTINUE opens the level popup with no delay.
                    messagePopup.SetNOCallback(() =>
                    {
                        levelPopup.instance.OpenPopup(LevelManager.instance.levelID,0);
                    });
                    messagePopup.Show();
                }
                else
                {
                    levelPopup.instance.OpenPopup(LevelManager.instance.levelID,2.5f);
                }
               


            }
            else
            {
                levelPopup.instance.OpenPopup(LevelManager.instance.levelID, 2.5f);
            }

            // Marks the game busy for the run. InitGame clears the flag on the next board.
            Config.isGameBusy = true;
            MovePlayer(convertPathQueueLocalToGlobal(pathQueue));
            FirebaseManager.instance.SendEvent("level_passed");
            // Stores the highest world index reached and reports it only when it increases.
            if (Config.WorldOrderIndex > SaveManager.GetLastWorldIndex())
            {
                SaveManager.SetLastWorldIndex(Config.WorldOrderIndex);
                //openning new world
                FirebaseManager.instance.SendEvent("new_world_opened");
            }
        }
    }

    /// <summary>
    /// Drains the given queue, so the caller's queue is empty afterwards. Each grid point becomes
    /// its cell object's world position, in the same order.
    /// </summary>
    public Queue<Vector3> convertPathQueueLocalToGlobal(Queue<Vector2Int> pathQueue)
    {
        Queue<Vector3> newQueue = new Queue<Vector3>();
        while (pathQueue.Count > 0)
        {
            Vector2Int pathPoint = pathQueue.Dequeue();
            newQueue.Enqueue(instance.boardObjectMatrix[pathPoint.x, pathPoint.y].transform.position);
        }

        return (newQueue);
    }
    
    /// <summary>
    /// Reverse of MoveToBoard, using the group's stored onBoardPosition. Its cells are cleared and
    /// their hints restored, then lines and connections are rebuilt.
    /// </summary>
    public void RemoveFromBoard(BlockGroup _blockGroup)
    {
        Vector2Int currentPos = _blockGroup.onBoardPosition;
        // Fades connection colour off on every object from the last flood before the board
        // changes. GlowNext below recolours whatever is still reachable.
        foreach (var item in glowObjectList)
        {
            item.GetComponent<LineDrawer>().ConnectColorOff(0.1f);
        }

   
        for (int i = 0; i < _blockGroup.size.x; i++)
        {
            for (int j = 0; j < _blockGroup.size.y; j++)
            {
                Vector2Int newBoardPos = new Vector2Int(currentPos.x + i, currentPos.y + j);

                if (_blockGroup.blockTypeMatrix[i, j] > 0)
                {
                    boardFillMatrix[newBoardPos.x, newBoardPos.y] = 0;
                    boardBlockMatrix[newBoardPos.x, newBoardPos.y] = null;
                    HintManager.instance.FadeOnFakeBlock(newBoardPos);
                    if (boardTypeMatrix[newBoardPos.x, newBoardPos.y] == (int)BoardTypes.necessary)
                    {
                        _blockGroup.blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeNecessaryPointToInnerPoint();
                    }
                }
            }

        }

        _blockGroup.onBoard = false;
        _blockGroup.isDropAvailable = false;
        // Shows the hint at the group's waiting spot again.
        HintManager.instance.FadeOnHint(_blockGroup.waitPointIndex);
        // Lines are rebuilt in this order: the group's own lines are removed, board lines facing a
        // now-empty cell are deleted, the group's sides are reconnected, all group connections are
        // reset, and then the flood runs from the start.
        _blockGroup.DeleteAllLines();
        DeleteBlockLines();
        _blockGroup.ConnectSides();
        BlockGroupsManager.instance.resetBlockGroupConnections();

        GlowNext(startPoint);

        // The collider goes back to its off-board size, and progress is recounted on the emptier
        // board.
        _blockGroup.ChangeColliderSizeOnAir();
        SetPathProgress();
    }

    /// <summary>
    /// ClearGlow first hides the previews of all waiting groups, then this group's preview is shown
    /// at the world position of cell (posX, posY).
    /// </summary>
    public void GlowBoard(BlockGroup blockGroup, int posX, int posY)
    {
        ClearGlow();
        blockGroup.fakeObject.SetActive(true);
        blockGroup.fakeObject.GetComponent<BlockGroup>().SendToBoardPosition(boardObjectMatrix[posX, posY].transform.position);

    }

    /// <summary>
    /// Hides the preview copy of every waiting group. Each entry must carry a BlockGroup.
    /// </summary>
    public void ClearGlow()
    {
        foreach (var waitBlock in BlockGroupsManager.instance.waitingBlockGroups)
        {
            waitBlock.GetComponent<BlockGroup>().fakeObject.SetActive(false);
        }
    }

    /// <summary>
    /// Empties the object, type and fill matrices and zeroes the size. boardBlockMatrix and
    /// necessaryPoints are left as they were.
    /// </summary>
    public void ResetBoard()
    {
        boardObjectMatrix = new GameObject[0, 0];
        boardTypeMatrix = new int[0, 0];
        boardFillMatrix = new int[0, 0];
        boardSize = Vector2Int.zero;
    }


    /// <summary>
    /// With necessary points, counts how many can be reached from the start over the fill matrix
    /// and lights that many progress points. For example, 3 necessary points with 2 reachable light
    /// 2. Without necessary points, it passes ConnecttedGroupCountWithStart instead.
    /// </summary>
    public void SetPathProgress()
    {
        int availableCount = 0;
        if (necessaryPoints.Count > 0)
        {
            foreach (Vector2Int item in necessaryPoints)
            {
                var tempPath = PathCalculater.AvailablePath(startPoint, item, boardFillMatrix);
                if (tempPath.Count > 0)
                {
                    availableCount++;
                }
            }
            PathProgress.instance.GlowPoints(availableCount);


        }
        else
        {
            PathProgress.instance.GlowPoints(BlockGroupsManager.instance.ConnecttedGroupCountWithStart, null, true);
        }
    }

    /// <summary>
    /// Returns the run path from start to end, or an empty queue when the level is not solved. A
    /// path to the end must exist first. If there are necessary points, ShortestPath must also find
    /// a route through them; otherwise the plain path to the end is used. Each failing case logs a
    /// message.
    /// </summary>
    public Queue<Vector2Int> availablePath()
    {
        List<Vector2Int> tempPath = new List<Vector2Int>();
        List<Vector2Int> endPointAvailablePath = PathCalculater.AvailablePath(startPoint, endPoint, boardFillMatrix);

        Queue<Vector2Int> pathQueue = new Queue<Vector2Int>();


        if (endPointAvailablePath.Count > 0)
        {
            if (necessaryPoints.Count > 0)
            {
                tempPath = PathCalculater.ShortestPath(startPoint, endPoint, boardFillMatrix, necessaryPoints);

                if (tempPath.Count == 0)
                {
                    print("Gerekli noktalara yol yok !!!");


                }
                else
                {
                    foreach (var item in tempPath)
                    {
                        pathQueue.Enqueue(item);
                    }

                }
            }
            else
            {
                foreach (var item in endPointAvailablePath)
                {
                    pathQueue.Enqueue(item);
                }


            }



        }
        else
        {
            print("Bitiş noktasına yol yok !!!");
        }


        return pathQueue;
    }

    public void GlowPath(Queue<Vector2Int> pathQueue)
    {

        int delay = 0;

        foreach (var point in pathQueue.ToArray())
        {
            if (point != endPoint && point != startPoint)
            {
                delay++;
            }
        }

    }

    /// <summary>
    /// Depth-first flood from point through the four neighbours whose fill value is exactly 1. Each
    /// newly reached object gets connection colour, its group is flagged as connected to the start
    /// when it has a Block, and it is added to glowObjectList. All four neighbours are handled
    /// before any recursion, in the order x-1, x+1, y-1, y+1. The only thing that stops revisits is
    /// each object's isConnected flag.
    /// </summary>
    public void GlowNext(Vector2Int point)
    {
        bool connectRight = false;
        bool connectLeft = false;
        bool connectDown = false;
        bool connectUp = false;

        if (point.x - 1 >= 0 && boardFillMatrix[point.x - 1, point.y] == 1)
        {
            if (!boardBlockMatrix[point.x - 1, point.y].GetComponent<LineDrawer>().isConnected)
            {
                boardBlockMatrix[point.x - 1, point.y].GetComponent<LineDrawer>().ConnectColorOn(0.1f);
                if (boardBlockMatrix[point.x - 1, point.y].GetComponent<Block>() != null)
                {
                    boardBlockMatrix[point.x - 1, point.y].GetComponent<Block>().blockGroup.isConnecttedWithStartPoint = true;
                }
                glowObjectList.Add(boardBlockMatrix[point.x - 1, point.y]);
                connectDown = true;
            }
        }

        if (point.x + 1 < boardSize.x && boardFillMatrix[point.x + 1, point.y] == 1)
        {
            if (!boardBlockMatrix[point.x + 1, point.y].GetComponent<LineDrawer>().isConnected)
            {
                boardBlockMatrix[point.x + 1, point.y].GetComponent<LineDrawer>().ConnectColorOn(0.1f);
                if (boardBlockMatrix[point.x + 1, point.y].GetComponent<Block>() != null)

                {
                    boardBlockMatrix[point.x + 1, point.y].GetComponent<Block>().blockGroup.isConnecttedWithStartPoint = true;
                }
                glowObjectList.Add(boardBlockMatrix[point.x + 1, point.y]);
                connectUp = true;
            }
        }

        if (point.y - 1 >= 0 && boardFillMatrix[point.x, point.y - 1] == 1)
        {
            if (!boardBlockMatrix[point.x, point.y - 1].GetComponent<LineDrawer>().isConnected)
            {
                boardBlockMatrix[point.x, point.y - 1].GetComponent<LineDrawer>().ConnectColorOn(0.1f);
                if (boardBlockMatrix[point.x, point.y - 1].GetComponent<Block>() != null)

                {
                    boardBlockMatrix[point.x, point.y - 1].GetComponent<Block>().blockGroup.isConnecttedWithStartPoint = true;
                }
                glowObjectList.Add(boardBlockMatrix[point.x, point.y - 1]);
                connectLeft = true;
            }
        }

        if (point.y + 1 < boardSize.y && boardFillMatrix[point.x, point.y + 1] == 1)
        {
            if (!boardBlockMatrix[point.x, point.y + 1].GetComponent<LineDrawer>().isConnected)
            {
                boardBlockMatrix[point.x, point.y + 1].GetComponent<LineDrawer>().ConnectColorOn(0.1f);
                if (boardBlockMatrix[point.x, point.y + 1].GetComponent<Block>() != null)

                {
                    boardBlockMatrix[point.x, point.y + 1].GetComponent<Block>().blockGroup.isConnecttedWithStartPoint = true;
                }
                glowObjectList.Add(boardBlockMatrix[point.x, point.y + 1]);
                connectRight = true;
            }
        }



        if (connectDown)
        {
            GlowNext(new Vector2Int(point.x - 1, point.y));

        }

        if (connectUp)
        {
            GlowNext(new Vector2Int(point.x + 1, point.y));
        }
        if (connectLeft)
        {
            GlowNext(new Vector2Int(point.x, point.y - 1));
        }
        if (connectRight)
        {
            GlowNext(new Vector2Int(point.x, point.y + 1));
        }
    }

    /// <summary>
    /// Turns connection colour off for every occupying object that is not in glowObjectList, so the
    /// result depends on a flood having just refilled the list.
    /// </summary>
    public void GlowOffDisconnectedObj()
    {
        foreach (GameObject obj in boardBlockMatrix)
        {
            if (obj != null && !glowObjectList.Contains(obj))
            {
                obj.GetComponent<LineDrawer>().ConnectColorOff(0.1f);
            }
        }
    }

    /// <summary>
    /// Same flood as GlowNext but for the run animation, guarded by isGlowing instead of
    /// isConnected. The point itself glows first if it is not glowing yet. glowCounter then rises
    /// once per visited cell, and neighbours glow after glowCounter times Config.glowAllDelay. From
    /// the start at counter 0, its neighbours wait 1 × glowAllDelay and their neighbours 2 ×.
    /// </summary>
    public void GlowAllForRun(Vector2Int point)
    {
        if (!boardBlockMatrix[point.x, point.y].GetComponent<LineDrawer>().isGlowing)
        {
            boardBlockMatrix[point.x, point.y].GetComponent<LineDrawer>().GlowColorOn(Config.glowAllDuration, glowCounter * Config.glowAllDelay);
            glowObjectList.Add(boardBlockMatrix[point.x, point.y]);
        }
        bool connectRight = false;
        bool connectLeft = false;
        bool connectDown = false;
        bool connectUp = false;
        glowCounter++;
        if (point.x - 1 >= 0 && boardFillMatrix[point.x - 1, point.y] == 1)
        {
            if (!boardBlockMatrix[point.x - 1, point.y].GetComponent<LineDrawer>().isGlowing)
            {
                // A neighbour that is the end cell's object glows with energyPointState false.
                // Every other neighbour passes true.
                bool energyPointState = true;
                if(boardObjectMatrix[point.x - 1, point.y] == instance.endObject)
                {
                    energyPointState = false;
                }
                boardBlockMatrix[point.x - 1, point.y].GetComponent<LineDrawer>().GlowColorOn(Config.glowAllDuration, glowCounter * Config.glowAllDelay, energyPointState);
                glowObjectList.Add(boardBlockMatrix[point.x - 1, point.y]);
                connectDown = true;
            }
        }

        if (point.x + 1 < boardSize.x && boardFillMatrix[point.x + 1, point.y] == 1)
        {
            if (!boardBlockMatrix[point.x + 1, point.y].GetComponent<LineDrawer>().isGlowing)
            {
                bool energyPointState = true;
                if (boardObjectMatrix[point.x + 1, point.y] == instance.endObject)
                {
                    energyPointState = false;
                }
                boardBlockMatrix[point.x + 1, point.y].GetComponent<LineDrawer>().GlowColorOn(Config.glowAllDuration, glowCounter * Config.glowAllDelay, energyPointState);
                glowObjectList.Add(boardBlockMatrix[point.x + 1, point.y]);
                connectUp = true;
            }
        }

        if (point.y - 1 >= 0 && boardFillMatrix[point.x, point.y - 1] == 1)
        {
            if (!boardBlockMatrix[point.x, point.y - 1].GetComponent<LineDrawer>().isGlowing)
            {
                bool energyPointState = true;
                if (boardObjectMatrix[point.x, point.y - 1] == instance.endObject)
                {
                    energyPointState = false;
                }
                boardBlockMatrix[point.x, point.y - 1].GetComponent<LineDrawer>().GlowColorOn(Config.glowAllDuration, glowCounter * Config.glowAllDelay, energyPointState);
                glowObjectList.Add(boardBlockMatrix[point.x, point.y - 1]);
                connectLeft = true;
            }
        }

        if (point.y + 1 < boardSize.y && boardFillMatrix[point.x, point.y + 1] == 1)
        {
            if (!boardBlockMatrix[point.x, point.y + 1].GetComponent<LineDrawer>().isGlowing)
            {
                bool energyPointState = true;
                if (boardObjectMatrix[point.x, point.y + 1] == instance.endObject)
                {
                    energyPointState = false;
                }
                boardBlockMatrix[point.x, point.y + 1].GetComponent<LineDrawer>().GlowColorOn(Config.glowAllDuration, glowCounter * Config.glowAllDelay, energyPointState);
                glowObjectList.Add(boardBlockMatrix[point.x, point.y + 1]);
                connectRight = true;
            }
        }



        if (connectDown)
        {
            GlowAllForRun(new Vector2Int(point.x - 1, point.y));

        }

        if (connectUp)
        {
            GlowAllForRun(new Vector2Int(point.x + 1, point.y));
        }
        if (connectLeft)
        {
            GlowAllForRun(new Vector2Int(point.x, point.y - 1));
        }
        if (connectRight)
        {
            GlowAllForRun(new Vector2Int(point.x, point.y + 1));
        }
    }

    /// <summary>
    /// Records the end time and reports the elapsed time in whole seconds (42.6 s rounds to 43) to
    /// the API and to analytics, then starts the run coroutine.
    /// </summary>
    public void MovePlayer(Queue<Vector3> pathQueue)
    {
        levelEndTime = Time.time;
        print("levelEndTime: " + levelEndTime);
        Api.instance.sendLevelSecond(LevelManager.instance.getRemoteIDFromLevelIndex(LevelManager.instance.levelID), Mathf.RoundToInt(levelEndTime - levelStartTime));
        FirebaseManager.instance.sendAnalyticsEvent("Level", "Second", (Mathf.RoundToInt(levelEndTime - levelStartTime)));
        StartCoroutine(movePlayer(pathQueue));
    }

    /// <summary>
    /// The run waits until the player is on the start point, floods the run glow, waits, shakes the
    /// camera, drops unused cells, waits one second and starts the player walk. LoadNextLevel is
    /// called right after the walk is started, in the same step of the coroutine.
    /// </summary>
    IEnumerator movePlayer(Queue<Vector3> pathQueue)
    {


        yield return new WaitUntil(() => PlayerManager.instance.onStartPoint == true); ;

        glowCounter = 0;
        instance.startObject.GetComponent<LineDrawer>().GlowColorOn(0.2f);
        GlowAllForRun(startPoint);

        // Waits one glow delay per path point, start and end included. For example, 8 points with
        // a 0.1 delay wait 0.8 seconds.
        yield return new WaitForSeconds(Config.glowAllDelay * pathQueue.Count);


        CameraManager.instance.Shake();

        DropBoardObjects();

     
        yield return new WaitForSeconds(1);
        PlayerManager.instance.MovePlayer(pathQueue);


        LevelManager.instance.LoadNextLevel();

    }

    /// <summary>
    /// Starts the level timer and fades in every cell except start and end. It then builds one
    /// progress point per necessary point, shows the level text and panels, and clears
    /// isNextLevelLoaded.
    /// </summary>
    public void BlocksMoveUp()
    {
        levelStartTime = Time.time;
        foreach (GameObject item in boardObjectMatrix)
        {
            if (item != startObject && item != endObject)
            {
                item.GetComponent<BoardBlock>().FadeIn();
            }
        }

        PathProgress.instance.CreatePoints(necessaryPoints.Count);
        PathProgress.instance.SetLevelText(LevelManager.instance.levelID);
        PathProgress.instance.FadePathProgress(1, 0.5f);
        ButtonsPanel.instance.ShowButtonsPanel(1, 0);
        LevelManager.instance.isNextLevelLoaded = false;
    }

    /// <summary>
    /// Each cell only looks at x+1 and y+1, so each adjacent pair with both fill values equal to 1
    /// is handled exactly once. Both cells get the shared line: the lower cell its right or up
    /// side, the higher cell its left or down side. The state flags are true exactly inside their
    /// branches, so each call sets one side.
    /// </summary>
    public void DrawBlockLines()
    {

        for (int i = 0; i < boardSize.x; i++)
        {
            for (int j = 0; j < boardSize.y; j++)
            {
                bool stateUp = false;
                bool stateRight = false;

                if (i + 1 < boardSize.x && boardFillMatrix[i, j] == 1 && boardFillMatrix[i + 1, j] == 1)
                {
                    stateRight = true;
                }

                if (j + 1 < boardSize.y && boardFillMatrix[i, j] == 1 && boardFillMatrix[i, j + 1] == 1)
                {
                    stateUp = true;
                }



                if (i + 1 < boardSize.x && boardFillMatrix[i, j] == 1 && boardFillMatrix[i + 1, j] == 1)
                {
                    boardBlockMatrix[i, j].GetComponent<LineDrawer>().DrawLines(false, false, false, stateRight,0.5f);
                    boardBlockMatrix[i + 1, j].GetComponent<LineDrawer>().DrawLines(false, false, stateRight, false,0.5f);
                    boardBlockMatrix[i, j].GetComponent<LineDrawer>().CheckOneConnection(0.3f);
                    boardBlockMatrix[i + 1, j].GetComponent<LineDrawer>().CheckOneConnection(0.3f);
                }

                if (j + 1 < boardSize.y && boardFillMatrix[i, j] == 1 && boardFillMatrix[i, j + 1] == 1)
                {
                    boardBlockMatrix[i, j].GetComponent<LineDrawer>().DrawLines(stateUp, false, false, false,0.5f);
                    boardBlockMatrix[i, j + 1].GetComponent<LineDrawer>().DrawLines(false, stateUp, false, false,0.5f);
                    boardBlockMatrix[i, j].GetComponent<LineDrawer>().CheckOneConnection(0.3f);
                    boardBlockMatrix[i, j + 1].GetComponent<LineDrawer>().CheckOneConnection(0.3f);
                }
            }
        }
    }

    /// <summary>
    /// For each adjacent pair where exactly one cell is filled (any nonzero value), the filled cell
    /// deletes its line facing the empty one.
    /// </summary>
    public void DeleteBlockLines()
    {
        for (int i = 0; i < boardSize.x; i++)
        {
            for (int j = 0; j < boardSize.y; j++)
            {
                if (i + 1 < boardSize.x)
                {
                    if (boardFillMatrix[i, j] != 0 && boardFillMatrix[i + 1, j] == 0)
                    {
                        boardBlockMatrix[i, j].GetComponent<LineDrawer>().DeleteRightLine(0.3f);
                    }

                    if (boardFillMatrix[i, j] == 0 && boardFillMatrix[i + 1, j] != 0)
                    {
                        boardBlockMatrix[i + 1, j].GetComponent<LineDrawer>().DeleteLeftLine(0.3f);

                    }
                }


                if (j + 1 < boardSize.y)
                {
                    if (boardFillMatrix[i, j] != 0 && boardFillMatrix[i, j + 1] == 0)
                    {
                        boardBlockMatrix[i, j].GetComponent<LineDrawer>().DeleteTopLine(0.3f);
                    }

                    if (boardFillMatrix[i, j] == 0 && boardFillMatrix[i, j + 1] != 0)
                    {
                        boardBlockMatrix[i, j + 1].GetComponent<LineDrawer>().DeleteDownLine(0.3f);

                    }
                }


            }
        }

    }

    /// <summary>
    /// Fades out and destroys cells of type value 1 whose fill value is not 1, leaving every other
    /// cell in place.
    /// </summary>
    public void DropBoardObjects()
    {
        if (boardObjectMatrix != null)
        {
            for (int i = 0; i < boardSize.x; i++)
            {
                for (int j = 0; j < boardSize.y; j++)
                {
                    GameObject obj = boardObjectMatrix[i, j];
                    if (boardTypeMatrix[i, j] == 1 && boardFillMatrix[i, j] != 1 && obj != null)
                    {
                        obj.GetComponent<BoardBlock>().FadeOutAndDestroy(1);
                    }

                }
            }

           
        }

    }


    public void DestroyPreviousBoard()
    {

        StartCoroutine(waitDestroyPreviousBoard());
    }

    /// <summary>
    /// Once the player is on the start point, fades out and destroys every BoardBlock of the
    /// previous board except its end object, which the current board is joined to.
    /// </summary>
    IEnumerator waitDestroyPreviousBoard()
    {
        yield return new WaitUntil(() => PlayerManager.instance.onStartPoint == true); ;
        if (previousLevelHolder != null)
        {
            foreach (BoardBlock boardBlock in previousLevelHolder.GetComponentsInChildren<BoardBlock>())
            {
                if (boardBlock.gameObject != lastEndObject)
                {
                    boardBlock.FadeOutAndDestroy(0);
                }
            }
        }

    }
}
