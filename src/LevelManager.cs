using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding every world's levels (parsed from Config.remoteLeveltext) and the current
/// level ID; it restarts the level and moves on to the next one.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    /// <summary>
    /// Indexed by world order index, then by level ID; level 0 is the world's home board.
    /// </summary>
    public List<List<Level>> WorldsLevels;
    public bool isLevelsCreated;
    public int levelID;
    /// <summary>
    /// Set once the next level is built, cleared by BoardManager.BlocksMoveUp when it starts.
    /// </summary>
    public bool isNextLevelLoaded;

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

        CreateLevels();
    }

    /// <summary>
    /// w1..w6 become worlds 0..5; each world keeps its own home board (level 0), and a world
    /// whose data holds no level past it plays w1's levels from 1 on. A world the data leaves
    /// out uses all of w1.
    /// </summary>
    void CreateLevels()
    {
        RemoteLevelCollection collection = JsonUtility.FromJson<RemoteLevelCollection>(Config.remoteLeveltext);
        RemoteLevel[][] remoteWorlds = { collection.w1, collection.w2, collection.w3, collection.w4, collection.w5, collection.w6 };

        WorldsLevels = new List<List<Level>>();
        foreach (RemoteLevel[] remoteLevels in remoteWorlds)
        {
            RemoteLevel[] own = remoteLevels != null && remoteLevels.Length > 0 ? remoteLevels : collection.w1;
            RemoteLevel[] source = own.Length > 1 ? own : collection.w1;
            List<Level> levels = new List<Level>();
            for (int i = 0; i < source.Length; i++)
            {
                Level level = (i == 0 ? own : source)[i].ConvertLevel();
                level.levelID = i;
                levels.Add(level);
            }
            WorldsLevels.Add(levels);
        }
        isLevelsCreated = true;
    }

    List<Level> CurrentWorldLevels
    {
        get { return WorldsLevels[Config.WorldOrderIndex]; }
    }

    public int[,] GetLevelBoardType(int _levelID)
    {
        return CurrentWorldLevels[_levelID].boardTypes;
    }

    public Dictionary<int, int[,]> GetLevelBlockType(int _levelID)
    {
        return CurrentWorldLevels[_levelID].blockGroups;
    }

    public List<Vector2Int> GetLevelPaths(int _levelID)
    {
        return CurrentWorldLevels[_levelID].paths;
    }

    /// <summary>
    /// The level ID in the current world with the given remote ID, or -1 when there is none.
    /// </summary>
    public int getLevelIndexFromRemoteID(int remoteID)
    {
        for (int i = 0; i < CurrentWorldLevels.Count; i++)
        {
            if (CurrentWorldLevels[i].remoteID == remoteID)
            {
                return i;
            }
        }
        return -1;
    }

    public int getRemoteIDFromLevelIndex(int levelIndex)
    {
        return CurrentWorldLevels[levelIndex].remoteID;
    }

    /// <summary>
    /// Builds the same level again beyond the current board; the player is put on its start and
    /// the camera frames it as a new level.
    /// </summary>
    public void RestartLevel()
    {
        ButtonsPanel.instance.HideButtonsPanel();
        BoardManager.instance.InitGame(levelID, true);
        StartCoroutine(waitAndSetCamera());
    }

    /// <summary>
    /// Runs once per solved level: saves and builds the next level (after the last comes level 1,
    /// since 0 is the home board), shows an interstitial and frames the new board when the player
    /// reaches its start.
    /// </summary>
    public void LoadNextLevel()
    {
        if (isNextLevelLoaded)
            return;
        isNextLevelLoaded = true;

        int nextLevelID = levelID + 1;
        if (nextLevelID >= CurrentWorldLevels.Count)
        {
            nextLevelID = 1;
        }
        SaveManager.SetLevel(Config.WorldOrderIndex, nextLevelID);
        levelID = nextLevelID;
        BoardManager.instance.InitGame(levelID);
        AdSystem.instance.showInterstitial();
        StartCoroutine(waitAndSetCamera());
    }

    /// <summary>
    /// The same framing as the home PLAY button (HomePanel.waitAndSetCamera).
    /// </summary>
    IEnumerator waitAndSetCamera()
    {
        yield return new WaitUntil(() => PlayerManager.instance.onStartPoint);
        CameraManager.instance.SetCameraWithBoardSize(BoardManager.instance.boardSize, BoardManager.instance.levelHolder.transform.position, 2, 0);
    }
}
