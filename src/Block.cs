/*
 * One cube of a draggable block group. Only the base cube's trigger reacts to the board. Entering
 * a board cell asks BoardManager whether the group can drop there, and leaving the board clears
 * the drop flag and glow and restores colors. The cube also switches its collider size between
 * on-board and in-air, and recolors its top and inner parts between the active and unable colors.
 */
using UnityEngine;
using DG.Tweening;
public class Block : MonoBehaviour
{
    public BlockTypes blockType = BlockTypes.all;
    public BlockGroup blockGroup;
    public bool isBase = false;
    public GameObject topObject;


    BoxCollider boxcollider;
    private bool isGlowed;
    Material defaultInnerMaterial;


    
 

    public bool isUnable = false;

    private void Awake()
    {
        // The parent group is looked up again in Start.
        blockGroup = GetComponentInParent<BlockGroup>();
        boxcollider = GetComponent<BoxCollider>();
        if (topObject != null)
        {
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        }
    }


    void Start()
    {
        blockGroup = GetComponentInParent<BlockGroup>();
    }

    /// <summary>
    /// Skipped for non-base cubes, fake groups and groups already placed, so each group in the air
    /// reports through a single trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!isBase)
        {
            return;
        }


        if (blockGroup.isFake)
        {
            return;
        }

        if (blockGroup.onBoard)
        {
            return;
        }

        if (other.tag == "BoardObject")
        {
            // The cell's grid coordinates come from its BoardBlock and are passed as x and y.
            Vector2Int boardPosition = other.GetComponent<BoardBlock>().positionOnBoard;
            BoardManager.instance.CheckDropIsPossible(blockGroup, boardPosition.x, boardPosition.y);
        }



    }

    void OnTriggerExit(Collider other)
    {
        if (!isBase)
        {
            return;
        }


        if (blockGroup.isFake)
        {
            return;
        }


        if (other.tag == "Board")
        {
            blockGroup.isDropAvailable = false;
            BoardManager.instance.ClearGlow();
            blockGroup.changeBlockObjectsToActiveColor();
            blockGroup.changeUnableBlocksSideColor();
        }
    }


    public void changeColliderSizeOnboard()
    {

        boxcollider.enabled = true;
        boxcollider.size = Config.blockColliderOnboardSize;
    }

    public void changeColliderSizeOnAir()
    {
        // In the air only the base cube keeps its collider enabled; on the board every cube does.
        boxcollider.enabled = isBase;
        boxcollider.size = Config.blockColliderOnAirSize;
    }

    public void changeToUnableColor()
    {
        // When Config.UnableBlockColorOn is false, or there is no top object, nothing changes,
        // including isUnable.
        if (topObject != null && Config.UnableBlockColorOn)
        {
            isUnable = true;
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetUnableBlockColor;
            GetComponent<LineDrawer>().innerPoint.GetComponent<Renderer>().material.color = ThemeManager.GetUnableBlockColor;
        }
    }

    public void changeToActiveColor()
    {
        if (topObject != null && Config.UnableBlockColorOn)
        {
            isUnable = false;
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
            GetComponent<LineDrawer>().innerPoint.GetComponent<Renderer>().material.color = ThemeManager.GetInnerBaseColor;
        }
    }
}
