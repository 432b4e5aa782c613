/*
 * A scale-animated dialog: Awake collapses Holder to zero and hides the No button, and Show grows
 * it with a DOTween OutBack ease. The OK, No and X handlers each shrink it and then run any stored
 * callback. Setting No text or a No callback reveals the No button, so those setters must run
 * after Awake or it is hidden again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MessagePopup: MonoBehaviour
{

    private VoidCallback okCallback;
    private VoidCallback noCallback;

    public GameObject messagePopupPrefap;

    public GameObject Holder;
    public TextMeshProUGUI messageText;
    public GameObject ActionButton;
    public GameObject CloseButton;
    public GameObject OKButtonObject;
    public GameObject NoButtonObject;
    public Text OKButtonText;
    public Text NoButtonText;

    void Awake()
    {
        // Starting at zero scale keeps the popup invisible until Show animates it to full size.
        Holder.transform.localScale = Vector3.zero;
        NoButtonObject.SetActive(false);
    }

    public void Show()
    {
        Holder.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }

    public void ClosePopup()
    {
        Holder.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InQuad);
    }

    public void OKButton()
    {
        if (okCallback != null)
        {
            // The close animation starts first and the callback runs while it plays; with no
            // callback the button only closes.
            ClosePopup();
            okCallback();
        }
        else
        {
            ClosePopup();
        }
    }

    public void NOButton()
    {
        if (noCallback != null)
        {
            ClosePopup();
            noCallback();
        }
        else
        {
            ClosePopup();
        }
    }

    public void XButton()
    {
        ClosePopup();
        // The X button counts as a No answer and runs the No callback if one is set.
        if (noCallback != null)
        {
            noCallback();
        }
    }

    public void SetOKButtonText(string text)
    {
        OKButtonText.text = text;
    }

    public void SetNOButtonText(string text)
    {
        NoButtonText.text = text;
        // Giving No a label also reveals the button, as SetNOCallback does.
        NoButtonObject.SetActive(true);
    }

    public void SetOKCallback(VoidCallback callback)
    {
        okCallback = callback;
    }

    public void SetNOCallback(VoidCallback callback)
    {
        noCallback = callback;
        NoButtonObject.SetActive(true);
    }


    public void SetMessageText(string textValue)
    {
        messageText.text = textValue;
    }

}
