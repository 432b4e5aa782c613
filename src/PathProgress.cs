/*
 * Draws a level progress bar. CreatePoints lays out evenly spaced lines and points twice: once as
 * a background copy, and once as a highlighted copy under mask. GlowPoints then tweens the mask
 * Image's fill so the highlighted copies show up to the reached fraction. GlowEndPoint fills the
 * bar, fills the end point, then hides the buttons panel and fades the whole bar out through its
 * CanvasGroup. CreatePoints must run before GlowPoints or GlowOffEndPoint, since both read the
 * arrays it builds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class PathProgress : MonoBehaviour
{
    public static PathProgress instance;
    public Text levelText;
    public GameObject pointPrefap, linePrefap, pathProgressHolder, topShadow, mask, innerHolder, startPoint, endPoint;
     public Image endPointMask, endPointBackgroundInner, endPointBackgroundBorder;
     public Image endBorderImage, endInnerImage, startPointBorder, startPointInner;
    /// <summary>
    /// Index i of each mask array is the highlighted clone of index i of the matching background
    /// array, and the line arrays hold one more entry than the point arrays.
    /// </summary>
    public GameObject[] backgroundPoints, maskPoints, backgroundLines, maskLines;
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

        startPointBorder.color = ThemeManager.GetInnerConnectColor;
        startPointInner.color = ThemeManager.GetInnerGlowColor;
        endBorderImage.color = ThemeManager.GetInnerConnectColor;
        endInnerImage.color = ThemeManager.GetInnerGlowColor;
        endPointBackgroundBorder.color = ThemeManager.GetProgressBarColor;
        endPointBackgroundInner.color = ThemeManager.GetProgressBarColor;
    }

    public void CreatePoints(int pointCount)
    {
        // Empties the highlight before rebuilding, so a new layout starts with nothing lit.
        mask.GetComponent<Image>().fillAmount = 0;
        int lineCount = pointCount + 1;

        // Objects from a previous call are destroyed here; the arrays are null only before the
        // first call.
        if (backgroundPoints != null)
            foreach (var item in backgroundPoints)
            {
                Destroy(item);
            }

        if (backgroundLines != null)
            foreach (var item in backgroundLines)
            {
                Destroy(item);
            }

        if (maskPoints != null)
            foreach (var item in maskPoints)
            {
                Destroy(item);
            }

        if (maskLines != null)
            foreach (var item in maskLines)
            {
                Destroy(item);
            }

        backgroundPoints = new GameObject[pointCount];
        backgroundLines = new GameObject[lineCount];
        maskPoints = new GameObject[pointCount];
        maskLines = new GameObject[lineCount];

        // The holder's width is split evenly into line segments. Example: pointCount 3 and width
        // 400 give lineCount 4 and distance 100, with lines centred at 50, 150, 250, 350 and
        // points at 100, 200, 300.
        float distance = pathProgressHolder.GetComponent<RectTransform>().sizeDelta.x / lineCount;
        for (int i = 0; i < lineCount; i++)
        {
            GameObject line = Instantiate(linePrefap, innerHolder.transform);
            Vector2 size = line.GetComponent<RectTransform>().sizeDelta;
            size.x = distance;
            line.GetComponent<RectTransform>().sizeDelta = size;
            line.GetComponent<RectTransform>().anchoredPosition = new Vector2(distance * (i+1) - distance / 2, 0);
            backgroundLines[i] = line;
            line.GetComponent<Image>().color = ThemeManager.GetProgressBarColor;

            // Cloning the already sized and placed line carries its size and position over, so the
            // highlighted copy sits exactly over the background one.
            GameObject maskLine = Instantiate(line, mask.transform);
            maskLine.GetComponent<Image>().color = ThemeManager.GetInnerConnectColor;

            maskLines[i] = maskLine;
        }

        for (int i = 0; i < pointCount; i++)
        {
            GameObject point = Instantiate(pointPrefap, innerHolder.transform);
            point.GetComponent<RectTransform>().anchoredPosition = new Vector2(distance * (i+1), 0);
            // Later siblings draw on top in UI, so each point covers the line ends around it.
            point.transform.SetAsLastSibling();
            backgroundPoints[i] = point;
            point.GetComponent<Image>().color = ThemeManager.GetProgressBarColor;

            GameObject maskPoint = Instantiate(point, mask.transform);
            maskPoint.GetComponent<Image>().color = ThemeManager.GetInnerConnectColor;


            maskPoints[i] = maskPoint;
        }

        GlowOffEndPoint();
    }

    public delegate void EndDelegate();

    public void GlowPoints(int count, EndDelegate endDelegate = null, bool onlyLines = false)
    {
        // A nonzero count gets a fixed extra 0.068 of fill, while zero leaves the bar empty.
        // Example: count 2 with 4 lines gives 0.5 + 0.068 = 0.568.
        float x = (count == 0) ? 0 : 68 * 0.001f;

        float y;
        if (onlyLines)
        {
            x = 0;
            // With onlyLines the fraction is taken over BlockGroupsManager's waiting block groups
            // instead of over the lines, and the extra fill is dropped.
            y = (float)count / BlockGroupsManager.instance.waitingBlockGroups.Length;
        }
        else
        {
            y = (float)count / backgroundLines.Length + x;
        }
        
        
        // The callback runs only after the half-second fill tween completes.
        mask.GetComponent<Image>().DOFillAmount(y, 0.5f).OnComplete(() =>
        {
            if(endDelegate != null)
            {
                endDelegate();
            }
        });

        
        
    }

    public void GlowEndPoint()
    {
        // Passing every line gives a full fill, and only then do the end-point fill, panel hide
        // and fade run in that order.
        GlowPoints(maskLines.Length, delegate ()
        {
            endPointMask.DOFillAmount(1, .5f).OnComplete(() =>
            {
               

                ButtonsPanel.instance.HideButtonsPanel(1, 0.3f);
                // Fades to transparent over one second after a 0.3 second delay.
                FadePathProgress(0, 1, 0.3f);
            });
        });

    }

    public void GlowOffEndPoint()
    {
        
        // Guards against a zero-length array, but the array must already exist.
        if (backgroundLines.Length > 0)
            backgroundLines[backgroundLines.Length - 1].GetComponent<Image>().color = ThemeManager.GetProgressBarColor;

        endPointMask.fillAmount = 0;
    }

    public void FadePathProgress(float value, float duration = 0.5f, float delay = 0)
    {
        GetComponent<CanvasGroup>().DOFade(value, duration).SetDelay(delay);
    }

    public void SetLevelText(int levelID)
    {
        levelText.text = "LEVEL " + levelID;
    }
}
