/*
 * A board cell that takes its bottom and top colours from the theme on Awake. It rises into place
 * with a delay that grows along the diagonal and falls apart on request. When its collectible is
 * taken, it marks its cell in BoardManager's matrix.
 */
using DG.Tweening;
using UnityEngine;

public class BoardBlock : MonoBehaviour
{
    public Vector2Int positionOnBoard;

    public BoardTypes blockType;

    public GameObject bottomObject;
    public GameObject topObject;
    private void Awake()
    {
        if(bottomObject != null)
            bottomObject.GetComponent<Renderer>().material.color = ThemeManager.GetBottomBlockColor;
        if(topObject != null)
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
    }

    public void FadeOutAndDestroy(float durationMax = 1f)
    {
        GetComponent<BoxCollider>().enabled = false;
        float duration = Random.Range(0f, durationMax);
        transform.DOScale(1f, 0f).SetDelay(duration).OnComplete(() =>
        {
            GetComponent<Rigidbody>().isKinematic = false;

            Destroy(gameObject, duration + 1f);
        });
    }

    public void FadeIn()
    {
        // The delay is (x + y) × 0.1 s, so cell (2,3) starts after 0.5 s; the object is activated
        // when the tween starts.
        float value = positionOnBoard.x + positionOnBoard.y;
        transform.DOLocalMoveY(0, 1f).SetDelay(value * .1f).SetEase(Ease.InOutQuad).OnStart(() =>
        {
            gameObject.SetActive(true);
        });
    }

    public void TakeNecessaryObject()
    {
        BoardManager.instance.boardTypeMatrix[positionOnBoard.x, positionOnBoard.y] = 1;
        NecessaryObject necessaryObject = GetComponentInChildren<NecessaryObject>();
        if (necessaryObject != null)
        {
            necessaryObject.Take();
        }
    }
}
