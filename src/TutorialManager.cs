using DG.Tweening;
using UnityEngine;

/// <summary>
/// Singleton that shows a hand dragging the first block group from its wait point to its place on
/// the level's path, until the player drags a group.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;

    public GameObject hand;
    public bool isTutorialShowed;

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

        hand.SetActive(false);
    }

    /// <summary>
    /// Shown once until isTutorialShowed is cleared. The hand appears after the delay and loops
    /// from group 0 to the spot its [0,0] cell takes on path cell 0 (as a hint would place it).
    /// </summary>
    public void ShowTutorial(float delay)
    {
        if (isTutorialShowed)
            return;

        var paths = LevelManager.instance.GetLevelPaths(LevelManager.instance.levelID);
        if (paths.Count == 0 || BlockGroupsManager.instance.waitingBlockGroups.Length == 0)
            return;

        isTutorialShowed = true;
        BlockGroup blockGroup = BlockGroupsManager.instance.waitingBlockGroups[0].GetComponent<BlockGroup>();
        Vector3 centerCorrection = new Vector3(blockGroup.size.x / 2f - .5f, 0, blockGroup.size.y / 2f - .5f);
        Vector3 from = blockGroup.firstPoint.position;
        Vector3 to = BoardManager.instance.boardObjectMatrix[paths[0].x, paths[0].y].transform.position + centerCorrection;
        from.y = 0;
        to.y = 0;

        hand.transform.DOKill();
        hand.transform.position = from;
        // The hand stays hidden during the delay, until the loop starts.
        hand.transform.DOMove(to, 1.5f).SetDelay(delay).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Restart)
            .OnStart(() => { hand.SetActive(true); });
    }

    public void StopTutorial()
    {
        hand.transform.DOKill();
        hand.SetActive(false);
    }
}
