using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Singleton popup telling that a level is completed; it scales in after a delay and closes by
/// itself.
/// </summary>
public class levelPopup : MonoBehaviour
{
    public static levelPopup instance;

    private string levelTextString = "<color=#D9CA1C>LEVEL {0}</color>\nCOMPLETED";
    public GameObject Holder;
    public TextMeshProUGUI levelText;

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

        // Hidden at zero scale until OpenPopup, as MessagePopup does.
        Holder.transform.localScale = Vector3.zero;
    }

    public void OpenPopup(int levelID, float delay)
    {
        StartCoroutine(waitAndOpen(levelID, delay));
    }

    IEnumerator waitAndOpen(int levelID, float delay)
    {
        yield return new WaitForSeconds(delay);
        levelText.text = string.Format(levelTextString, levelID);
        Holder.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(2f);
        ClosePopup();
    }

    public void ClosePopup()
    {
        Holder.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InQuad);
    }
}
