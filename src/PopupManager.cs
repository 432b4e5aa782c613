/*
 * Keeps one popup manager across scene loads and instantiates message popups as its children.
 */
using UnityEngine;
using DG.Tweening;
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    public GameObject messagePopupPrefap;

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

        DontDestroyOnLoad(gameObject);
    }

    public MessagePopup CreateMessagePopup()
    {
        // Each call creates a fresh popup from the prefab.
        return Instantiate(messagePopupPrefap, transform).GetComponent<MessagePopup>();
    }
}
