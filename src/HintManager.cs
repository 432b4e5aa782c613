/*
 * Shows solution hints one at a time by placing ghost copies of block groups at the cells stored
 * in the level path. ShowHint takes the next path cell, asks BlockGroupsManager for a fake group
 * with that index, sends it to the board and records its cells in fakeBlockMatrix, sending back
 * any real group that sits on them. ResetHints destroys earlier ghosts and sizes the grid to the
 * current board. The Fade methods hide or show ghosts by hint index or by board cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintManager : MonoBehaviour
{
    public static HintManager instance = null;
    public List<GameObject> hintObjectList;
    /// <summary>
    /// Index of the next hint, equal to the number already shown; it also indexes the path list and
    /// waitingBlockGroups.
    /// </summary>
    int currentHintCount;
    public GameObject[,] fakeBlockMatrix;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    void Start()
    {
        ResetHints();
    }

    public void ShowHint()
    {
        ButtonsPanel.instance.hintUsed = true;
        // The path length caps the hints: a path of (0,1) and (1,4) allows two calls, and any
        // later call does nothing.
        if (currentHintCount < LevelManager.instance.GetLevelPaths(LevelManager.instance.levelID).Count)
        {
            Vector2Int _pos;         
            _pos = LevelManager.instance.GetLevelPaths(LevelManager.instance.levelID)[currentHintCount];

            GameObject fake = BlockGroupsManager.instance.CreateFakeBlockGroup(currentHintCount, true);
            hintObjectList.Add(fake);
            Vector3 triggerPos = BoardManager.instance.boardObjectMatrix[_pos.x, _pos.y].transform.position;
            // Puts the target at ground height, whatever height the board object has.
            triggerPos.y = 0f;

            fake.GetComponent<BlockGroup>().SendToBoardPosition(triggerPos);
            MoveToFakeBoard(fake.GetComponent<BlockGroup>(), _pos);

            // The real group with the same index goes back to its start position unless the player
            // is dragging it.
            if(!BlockGroupsManager.instance.waitingBlockGroups[currentHintCount].GetComponent<BlockGroup>().isThisDragging)
            {
                BlockGroupsManager.instance.waitingBlockGroups[currentHintCount].GetComponent<BlockGroup>().GotoFirstPosition();
            }
            currentHintCount++;
        }
    }

    public void ResetHints()
    {
        currentHintCount = 0;

        if (hintObjectList != null)
        {
            foreach (var fake in hintObjectList)
            {
                Destroy(fake);
            }
        }
        hintObjectList = new List<GameObject>();
        Vector2Int size = BoardManager.instance.boardSize;
        // Reads BoardManager.instance, so the board must exist before this runs; calling it from
        // Start satisfies that, because Start runs after every Awake.
        fakeBlockMatrix = new GameObject[size.x, size.y];
    }

    public void FadeOffHint(int index)
    {
        if(index < hintObjectList.Count)
            hintObjectList[index].SetActive(false);
    }

    public void FadeOnHint(int index)
    {
        if(index < hintObjectList.Count)
            hintObjectList[index].SetActive(true);
    }

    public void MoveToFakeBoard(BlockGroup _blockGroup, Vector2Int _pos)
    {
        for (int i = 0; i < _blockGroup.size.x; i++)
        {
            for (int j = 0; j < _blockGroup.size.y; j++)
            {
                Vector2Int newPos = new Vector2Int(_pos.x + i, _pos.y + j);
                // _pos is the board cell for the group's [0,0] cell, and i and j are offsets from
                // it; only cells with a type above zero are recorded.
                if (_blockGroup.blockTypeMatrix[i, j] > 0)
                {
                    fakeBlockMatrix[newPos.x, newPos.y] = _blockGroup.blockObjectMatrix[i, j];
                    if (BoardManager.instance.boardBlockMatrix[newPos.x, newPos.y] != null && BoardManager.instance.boardBlockMatrix[newPos.x, newPos.y].GetComponentInParent<BlockGroup>() != null && BoardManager.instance.boardBlockMatrix[newPos.x, newPos.y].GetComponentInParent<BlockGroup>().onBoard)
                    {
                        BoardManager.instance.boardBlockMatrix[newPos.x, newPos.y].GetComponentInParent<BlockGroup>().GotoFirstPosition();
                    }
                }
            }
        }
    }

    public void FadeOnFakeBlock(Vector2Int pos)
    {
        if(fakeBlockMatrix[pos.x, pos.y] != null)
        {
            if (fakeBlockMatrix[pos.x, pos.y].GetComponentInParent<BlockGroup>().waitPointIndex < hintObjectList.Count)
            {
                fakeBlockMatrix[pos.x, pos.y].SetActive(true);
            }
        }
    }

    public void FadeOffFakeBlock(Vector2Int pos)
    {
        if (fakeBlockMatrix[pos.x, pos.y] != null)
        {
            if (fakeBlockMatrix[pos.x, pos.y].GetComponentInParent<BlockGroup>().waitPointIndex <= hintObjectList.Count)
            {
                fakeBlockMatrix[pos.x, pos.y].SetActive(false);
            }
        }
    }
}
