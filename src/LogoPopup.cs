using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game logo over the home screen; it fades out once the player starts playing.
/// </summary>
public class LogoPopup : MonoBehaviour
{
    public bool isLogoOpened = true;

    /// <summary>
    /// Fades the logo out and hides it; does nothing when it is already closed.
    /// </summary>
    public void ClosePopup()
    {
        if (!isLogoOpened)
            return;
        isLogoOpened = false;
        GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
    }
}
