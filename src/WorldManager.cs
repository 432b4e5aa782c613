/*
 * Keeps a 2x2 block of pooled ground tiles around a given point and scatters environment props
 * around the level board. CreateGround snaps the point to a multiple of 10 and works out four tile
 * positions 100 units apart. Tiles for new positions come from a queue of inactive objects, and
 * tiles no longer in the block go back to that queue; groundBoard maps each live position to its
 * tile, and previousPosList carries the last block between calls. Each CreateGround call ends by
 * building a new environment parent from BoardManager's board size, end point and level holder,
 * and the parent it replaces stays alive until DestroyPreviousEnvironment is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//managing the world and environment
public class WorldManager : MonoBehaviour
{
    public static WorldManager instance;
    public GameObject[] groundPrefaps;
    public Material groundMaterial;

    public GameObject groundParent;
    /// <summary>
    /// Positions placed by the last CreateGround call; any still listed after the placement loop
    /// get their tiles recycled.
    /// </summary>
    public List<Vector2Int> previousPosList = new List<Vector2Int>();
    /// <summary>
    /// Live tiles keyed by grid position; CreateGround is the only code here that adds or removes
    /// entries.
    /// </summary>
    public Dictionary<Vector2Int, GameObject> groundBoard;

    public List<Vector2Int> posList;
    /// <summary>
    /// Inactive tiles parked at -5000; null until the first GetGroundObject or
    /// CreateGroundObjectPool call.
    /// </summary>
    public Queue<GameObject> unusedGroundObjects;
    public GameObject[] environmentObjects;
    GameObject environmentParent;
    /// <summary>
    /// Held so DestroyPreviousEnvironment can remove it once a new parent exists.
    /// </summary>
    public GameObject previousEnvironmentParent;




    public virtual void Awake()
    {
        
    }

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
        
    }

    public virtual void CreateGround(Vector3 centerPos)
    {
        posList = new List<Vector2Int>();


        if (groundParent == null)
        {
            groundParent = new GameObject("GroundParent");
            groundParent.transform.position = Vector3.zero;
        }

        if (groundBoard == null)
        {
            groundBoard = new Dictionary<Vector2Int, GameObject>();


        }

        // C# % keeps the sign, so this moves negatives toward zero: 137 becomes 130, and -37
        // becomes -30.
        int xPos = Mathf.RoundToInt(centerPos.x);
        xPos -= (xPos % 10);
        int zPos = Mathf.RoundToInt(centerPos.z);
        zPos -= (zPos % 10);

        // i and j only take -1 and 0, so four tiles: a center of (130,250) gives (30,150),
        // (30,250), (130,150) and (130,250).
        for (int i = -1; i < 1; i++)
        {

            for (int j = -1; j < 1; j++)
            {
                var gridPos = new Vector2Int(xPos + (i * 100), zPos + (j * 100));
                posList.Add(gridPos);


                if (!groundBoard.ContainsKey(gridPos))
                {

                    var parent = GetGroundObject();
                    parent.name = $"Part_{i}_{j}";
                    parent.transform.localPosition = new Vector3(gridPos.x, -0.9f, gridPos.y);

                    groundBoard.Add(new Vector2Int(gridPos.x, gridPos.y), parent);
                }
                else
                {
                    // Taking a kept position out of previousPosList stops the loop below from
                    // recycling its tile.
                    previousPosList.Remove(gridPos);
                }
            }
        }

        // What remains are positions from the last call that are not in the new block.
        foreach (var item in previousPosList)
        {
            var previousGround = groundBoard[item];
            groundBoard.Remove(item);
            RemoveGroundObject(previousGround);
        }

        //clear list
        previousPosList = new List<Vector2Int>();
        // The block just placed becomes the set compared against on the next call.
        foreach (var item in posList)
        {

            previousPosList.Add(item);

        }


        CreateEnvironment();
    }

    public void CreateGroundObjectPool()
    {

        if (groundParent == null)
        {
            groundParent = new GameObject("GroundParent");
            groundParent.transform.position = Vector3.zero;
        }

        if (groundBoard == null)
        {
            groundBoard = new Dictionary<Vector2Int, GameObject>();


        }

        unusedGroundObjects = new Queue<GameObject>();

        // Eight tiles are made up front; GetGroundObject makes more one at a time when the queue
        // runs dry.
        for (int i = 0; i < 8; i++)
        {

            var newGroundObj = CreateGroundObject();
            newGroundObj.SetActive(false);
            newGroundObj.transform.position = Vector3.one * -5000f;
            unusedGroundObjects.Enqueue(newGroundObj);
        }

    }

    public GameObject CreateGroundObject()
    {

        // Needs a non-empty groundPrefaps and a set groundParent; the int Range excludes its upper
        // bound.
        var prefab = Random.Range(0, groundPrefaps.Length);
        var newGround = Instantiate(groundPrefaps[prefab], groundParent.transform);


        newGround.name = "GroundPart";

        return newGround;
    }

    public GameObject GetGroundObject()
    {
        if (unusedGroundObjects == null)
        {
            CreateGroundObjectPool();
        }
        else if (unusedGroundObjects.Count == 0)
        {
            var newGround = CreateGroundObject();
            unusedGroundObjects.Enqueue(newGround);
        }

        var ground = unusedGroundObjects.Dequeue();

        ground.SetActive(true);

        return ground;

    }

    public void RemoveGroundObject(GameObject groundObject)
    {
        groundObject.SetActive(false);
        groundObject.transform.position = Vector3.one * -5000f;
        // Assumes the pool queue already exists.
        unusedGroundObjects.Enqueue(groundObject);
    }



    public virtual void CreateEnvironment()
    {

        if (environmentParent != null)
        {
            previousEnvironmentParent = environmentParent;
            
        }

        environmentParent = new GameObject("environmentParent");

        Vector2Int boardSize = BoardManager.instance.boardSize;
        environmentParent.transform.position = BoardManager.instance.levelHolder.transform.position;
        Vector2Int endPoint = BoardManager.instance.endPoint;


        // Returns after the new empty parent is made, so the previous one is still replaced.
        if (environmentObjects == null || environmentObjects.Length == 0)
        {

            return;
        }

        // Scans a grid three times the board size in the parent's local coordinates.
        for (int x = 0; x < boardSize.x * 3; x++)
        {

            for (int y = 0; y < boardSize.y * 3; y++)
            {

                // Skips cells where both x <= boardSize.x and y <= boardSize.y, the board plus one
                // extra row and column.
                if (x > boardSize.x || y > boardSize.y)
                {
                    // Spawns only when the end point is more than one cell away on both axes: with
                    // end (5,12), cell (6,20) is skipped since 5 == 6-1, while (8,20) can spawn.
                    if (endPoint.x != x && endPoint.y != y && endPoint.x != x + 1 && endPoint.y != y + 1 && endPoint.x != x - 1 && endPoint.y != y - 1)
                    {
                        var random = Random.Range(0f, 1f);

                        // environmentRate acts as a per-cell spawn probability.
                        if (random < Config.environmentRate)
                        {
                            var spawnObject = Instantiate(environmentObjects[Random.Range(0, environmentObjects.Length)], environmentParent.transform);
                            spawnObject.transform.localPosition = new Vector3(x, -1, y);
                            spawnObject.transform.localRotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);


                            //set material color if not null
                            if (spawnObject.GetComponent<Renderer>() != null)
                            {
                                // Only the root is colored when it has a Renderer; otherwise every
                                // child Renderer is.
                                spawnObject.GetComponent<Renderer>().material.color = ThemeManager.GetEnvironmentColor;
                            }


                            //or its child
                            else
                            {
                                foreach (var item in spawnObject.GetComponentsInChildren<Renderer>())
                                {
                                    item.material.color = ThemeManager.GetEnvironmentColor;
                                }
                            }

                        }
                    }


                }
            }
        }

    }

    public void DestroyPreviousEnvironment()
    {
        if(previousEnvironmentParent != null)
        {
            // Only the replaced parent is destroyed; the current one stays.
            Destroy(previousEnvironmentParent);
        }
    }
}
