/*
 * Fills the locked-world label from a rich-text TextMeshPro template, inserting SaveManager's
 * unlock-world value as either a required level or a gem count.
 */
using UnityEngine;
using TMPro;

public class lockedPopup : MonoBehaviour
{

    private string unlockTextStringWithLevel = "COMPLETE <color=#D9CA1C>LEVEL {0}</color> TO UNLOCK NEW WORLD";
    /// <summary>
    /// {0} takes the value, and the sprite tag draws the gem icon inline.
    /// </summary>
    private string unlockTextStringWithGold = "COLLECT <color=#D9CA1C>{0}</color> <sprite=\"gem\" index=0> TO UNLOCK NEW WORLD";
    public TextMeshProUGUI unlockText;

    public void SetTextForGold()
    {
        unlockText.text = string.Format(unlockTextStringWithGold, SaveManager.GetUnlockWorldValue().ToString());
    }



    public void SetTextForLevel()
    {
        unlockText.text = string.Format(unlockTextStringWithLevel, SaveManager.GetUnlockWorldValue().ToString());
    }
}
