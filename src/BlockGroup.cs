/*
 * Builds one draggable group of blocks from a matrix of block type values and lays the block
 * objects out centred on a holder. It moves the group by touch drags that raycast onto ground
 * tagged TouchGround. CreateBlocks needs Awake to have cached the camera and holder collider
 * first, and it then wires side lines through ConnectSides. When a drag ends, the group goes to
 * BoardManager if isDropAvailable is set, otherwise it tweens back to firstPoint. The remaining
 * methods switch colliders, recolour lines and play rise, sink and fall-apart tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BlockGroup : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Indexed directly by each block type value, so every value in the matrix must be a valid
    /// index here.
    /// </summary>
    [SerializeField] GameObject[] typePrefaps;

    public Vector2Int size;
    public Transform firstPoint;
    /// <summary>
    /// Set by the manager after CreateBlocks returns, which is still before Start reads it.
    /// </summary>
    public int waitPointIndex;
    public int[,] blockTypeMatrix;
    public GameObject[,] blockObjectMatrix;

    public bool isThisDragging = false;
    public bool onBoard;
    public Vector2Int onBoardPosition;
    public bool isDropAvailable;
    public Vector2Int availablePositionOnBoard;
    public bool isFake;
    public GameObject fakeObject;

    public bool isConnecttedWithStartPoint;

    public Transform holder;

    [HideInInspector] public bool isUnmovable = false;

    Camera cam;

    BoxCollider handleCollider;

    private void Awake()
    {
        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        handleCollider = holder.GetComponent<BoxCollider>();
        isConnecttedWithStartPoint = false;
    }

    private void Start()
    {
        // Builds the glow (non-hint) copy of this wait point's group and hides it until needed.
        fakeObject = BlockGroupsManager.instance.CreateFakeBlockGroup(waitPointIndex, false);
        fakeObject.SetActive(false);
    }

    public void CreateBlocks(int[,] _blockTypeMatrix, Transform _firstPoint)
    {
        firstPoint = _firstPoint;

        blockTypeMatrix = _blockTypeMatrix;
        size.x = blockTypeMatrix.GetLength(0);
        size.y = blockTypeMatrix.GetLength(1);
        blockObjectMatrix = new GameObject[size.x, size.y];
        // Centres the grid on the holder: for a 3x2 matrix the correction is (1, 0, 0.5), so block
        // (0,0) sits at local (-1, 0, -0.5) and block (2,1) at (1, 0, 0.5).
        Vector3 centerCorrection = new Vector3(size.x / 2f - .5f, 0, size.y / 2f - .5f);
        for (int i = 0; i < size.x; i++)
        {
            for (int j = 0; j < size.y; j++)
            {
                int blockType = blockTypeMatrix[i, j];
                GameObject go = Instantiate(typePrefaps[blockType], holder);
                go.transform.localPosition = new Vector3(i - centerCorrection.x, 0f, j - centerCorrection.z);
                go.GetComponent<Block>().blockType = (BlockTypes)blockType;
                go.tag = "BlockObject";
                blockObjectMatrix[i, j] = go;
                // Only the corner block (0,0) keeps its collider and is flagged as base; every
                // other block starts with its collider off.
                if (i == 0 && j == 0)
                {
                    go.GetComponent<BoxCollider>().enabled = true;
                    go.GetComponent<Block>().isBase = true;
                }
                else
                {
                    go.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
        ConnectSides();
        // The thin handle covers the group plus a quarter unit on each side, e.g. 3.5 by 2.5 for a
        // 3x2 group.
        handleCollider.size = new Vector3(size.x + 0.5f, 0.1f, size.y + 0.5f);
        // Real groups start one unit below their wait point until MoveUp raises them; copies have
        // isFake set before this call and keep their position.
        if (!isFake)
            transform.localPosition = Vector3.down;

    }

    #region Interface Methods

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isFake)
            return;

        if (isUnmovable)
            return;

        if (Config.isGameBusy)
            return;

        // Only pointer id 0 starts or ends a drag; Unity reports touches by finger id and mouse
        // buttons by negative ids, so only the first finger drags.
        if (eventData.pointerId != 0)
            return;

        isThisDragging = true;
        
        if (onBoard)
            BoardManager.instance.RemoveFromBoard(this);
        
        SoundManager.instance.PlaySound("blockDrag");

        SetPosition(eventData);

        TutorialManager.instance.StopTutorial();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isFake)
            return;

        if (isUnmovable)
            return;

        if (Config.isGameBusy)
            return;

        // OnDrag has no pointer check; the flag set in OnBeginDrag limits movement to the accepted
        // pointer.
        if (isThisDragging)
        {
            SetPosition(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isFake)
            return;

        if (isUnmovable)
            return;

        if (Config.isGameBusy)
            return;

        if (eventData.pointerId != 0)
            return;

        // This class only reads isDropAvailable and availablePositionOnBoard, so the drop target
        // is whatever they hold when the drag ends.
        if (isDropAvailable)
        {
            BoardManager.instance.MoveToBoard(this, availablePositionOnBoard);
            TutorialManager.instance.StopTutorial();
            SoundManager.instance.PlaySound("blockDrop");
        }
        else
        {
            GotoFirstPosition();
        }

        isThisDragging = false;
    }

    #endregion

    void SetPosition(PointerEventData eventData)
    {
        // Raises the ray Config.handleDistance pixels above the touch so the group shows above the
        // finger; each TouchGround hit moves the group, so the last such hit in the array decides.
        Vector2 newPosition = eventData.position + new Vector2(0, Config.handleDistance);
        Ray ray = cam.ScreenPointToRay(newPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, 100f);
        foreach (RaycastHit item in hits)
        {
            if (item.collider != null && item.transform.tag == "TouchGround")
            {
                Vector3 newPos = item.point;
                newPos.y = 0.2f;
                transform.position = newPos;
            }
        }
    }

    /// <summary>
    /// Turns off the handle and every child collider, so raycasts and drags no longer reach the
    /// group.
    /// </summary>
    public void TriggersOff()
    {
        handleCollider.enabled = false;

        Collider[] triggers = GetComponentsInChildren<Collider>();
        foreach (Collider item in triggers)
        {
            item.enabled = false;
        }
    }

    public void ChangeColliderSizeOnBoard()
    {
        // On the board the handle is switched off and only standart blocks are resized.
        holder.GetComponent<BoxCollider>().enabled = false;

        Block[] blocks = GetComponentsInChildren<Block>();
        foreach (Block child in blocks)
        {
            if (child.blockType == BlockTypes.standart)
            {
                child.changeColliderSizeOnboard();
            }
        }
    }

    public void ChangeColliderSizeOnAir()
    {
        Block[] blocks = GetComponentsInChildren<Block>();
        foreach (Block child in blocks)
        {
            // In the air the base block is resized too, whatever its type, since it holds the one
            // enabled block collider.
            if (child.blockType == BlockTypes.standart || child.isBase)
            {
                child.changeColliderSizeOnAir();
            }
        }
    }

    public void GotoFirstPosition()
    {
        // Tweens for half a second to the wait point's position as read now, re-enables the handle
        // and releases any board cells held.
        transform.DOMove(firstPoint.position, .5f);
        holder.GetComponent<BoxCollider>().enabled = true;
        if (onBoard)
            BoardManager.instance.RemoveFromBoard(this);
    }

    public void SendToBoardPosition(Vector3 _pos)
    {
        // Applies CreateBlocks' centre correction so _pos lands under block (0,0): a 3x2 group
        // sent to (4,0,2) gets its root at (5,0,2.5).
        Vector3 centerCorrection = new Vector3(size.x / 2f - .5f, 0, size.y / 2f - .5f);
        transform.position = _pos + centerCorrection;
    }

    public void GlowBlocks()
    {
    }

    public void FadeOutAndDestroy(float durationMax = 1f)
    {
        // The zero-length scale tween is only a timer: after a random delay in [0, durationMax]
        // the rigidbody turns dynamic, each material fades over one second, and the object is
        // destroyed duration + 1 seconds later.
        GetComponent<BoxCollider>().enabled = false;
        float duration = Random.Range(0f, durationMax);
        transform.DOScale(1f, 0f).SetDelay(duration).OnComplete(() =>
        {
            GetComponent<Rigidbody>().isKinematic = false;

            Renderer[] rds = transform.GetComponentsInChildren<Renderer>();
            foreach (Renderer rd in rds)
            {
                rd.material.DOFade(0f, 1f);
            }

            Destroy(gameObject, duration + 1f);
        });
    }

    public void MoveUp(float duration = 1f, float delay = 0f)
    {
        transform.DOLocalMoveY(0f, duration).SetDelay(delay).SetEase(Ease.OutQuad);
    }

    public void FadeOut(float duration = 1f)
    {
        // Sinks the group to local y -2; materials are left unchanged.
        transform.DOLocalMoveY(-2f, duration).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Lines join only adjacent type 1 cells along +i (right) and +j (top); for a 2x1 matrix of two
    /// 1s, cell (0,0) opens right and cell (1,0) opens nothing. Other cell types get no OpenSides
    /// call.
    /// </summary>
    public void ConnectSides()
    {
        for (int i = 0; i < size.x; i++)
        {
            for (int j = 0; j < size.y; j++)
            {
                bool top = false;
                bool right = false;
                if (i + 1 < size.x)
                {
                    if (blockTypeMatrix[i, j] == 1)
                    {
                        if (blockTypeMatrix[i + 1, j] == 1)
                        {
                            right = true;
                        }
                    }
                }

                if (j + 1 < size.y)
                {
                    if (blockTypeMatrix[i, j] == 1)
                    {
                        if (blockTypeMatrix[i, j + 1] == 1)
                        {
                            top = true;
                        }
                    }
                }

                if (blockTypeMatrix[i, j] == 1)
                {
                    blockObjectMatrix[i, j].GetComponent<LineDrawer>().OpenSides(top, right);
                }
            }
        }
    }

    public void DeleteAllLines()
    {
        // Blocks without a LineDrawer are skipped.
        foreach (GameObject go in blockObjectMatrix)
        {
            if (go.GetComponent<LineDrawer>() != null)
                go.GetComponent<LineDrawer>().DeleteAllLines(.3f);
        }
    }

    public void changeBlockObjectsToActiveColor()
    {
        foreach (GameObject go in blockObjectMatrix)
        {
            Block block = go.GetComponent<Block>();
            block.changeToActiveColor();
        }
    }
    /// <summary>
    /// Same neighbour scan as ConnectSides but tests isUnable on both blocks: a side between two
    /// unable blocks gets the unable colour, and every other side of a type 1 cell is reset to the
    /// top block colour.
    /// </summary>
    public void changeUnableBlocksSideColor()
    {
        for (int i = 0; i < size.x; i++)
        {
            for (int j = 0; j < size.y; j++)
            {
                bool top = false;
                bool right = false;
                if (i + 1 < size.x)
                {
                    if (blockObjectMatrix[i, j].GetComponent<Block>().isUnable &&
                        blockObjectMatrix[i + 1, j].GetComponent<Block>().isUnable)
                    {
                        right = true;
                    }
                }

                if (j + 1 < size.y)
                {
                    if (blockObjectMatrix[i, j].GetComponent<Block>().isUnable &&
                        blockObjectMatrix[i, j + 1].GetComponent<Block>().isUnable)
                    {
                        top = true;
                    }
                }

                if (blockTypeMatrix[i, j] == 1)
                {
                    if (top)
                    {
                        blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeSideTopColor(ThemeManager.GetUnableBlockColor);
                    }
                    else
                    {
                        blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeSideTopColor(ThemeManager.GetTopBlockColor);
                    }
                    if (right)
                    {
                        blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeSideRightColor(ThemeManager.GetUnableBlockColor);
                    }
                    else
                    {
                        blockObjectMatrix[i, j].GetComponent<LineDrawer>().changeSideRightColor(ThemeManager.GetTopBlockColor);
                    }
                }
            }
        }
    }
}
