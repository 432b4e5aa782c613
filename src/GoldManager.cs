/*
 * Keeps the player's gold total in a singleton; Awake loads it from SaveManager and shows it, and
 * each increase refreshes the label and saves at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldManager : MonoBehaviour
{
    public static GoldManager instance;
    public int GoldCount;
    public Text goldText;  

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    
        GoldCount = SaveManager.GetGoldCount();

        WriteGoldText(GoldCount);
    }

    /// <summary>
    /// A negative addCount lowers the total; no lower bound is checked.
    /// </summary>
    public void IncreaseGoldCount(int addCount = 1)
    {
        GoldCount += addCount;
        WriteGoldText(GoldCount);
        instance.SaveGoldCount();
    }

    public void WriteGoldText(int goldCount)
    {
        goldText.text = goldCount.ToString();
    }

    public void SaveGoldCount()
    {
        SaveManager.SetGoldCount(GoldCount);
    }
}
