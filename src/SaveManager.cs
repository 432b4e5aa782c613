using UnityEngine;

/// <summary>
/// Saved progress in PlayerPrefs under "Game.*" keys.
/// </summary>
public static class SaveManager
{
    public static int GetGoldCount()
    {
        return PlayerPrefs.GetInt("Game.gold", 0);
    }

    public static void SetGoldCount(int gold)
    {
        PlayerPrefs.SetInt("Game.gold", gold);
    }

    /// <summary>
    /// -1: price not set yet, 0: unlocked, otherwise the price recorded for the item.
    /// </summary>
    public static int GetCustomizerItemPrice(int type, int itemID)
    {
        return PlayerPrefs.GetInt("Game.itemPrice." + type + "." + itemID, -1);
    }

    public static void SetCustomizerItemPrice(int type, int itemID, int price)
    {
        PlayerPrefs.SetInt("Game.itemPrice." + type + "." + itemID, price);
    }

    /// <summary>
    /// The item ID worn in a clothes slot, -1 when nothing is stored.
    /// </summary>
    public static int GetPlayerClothes(int type)
    {
        return PlayerPrefs.GetInt("Game.clothes." + type, -1);
    }

    public static void SetPlayerClothes(int type, int itemID)
    {
        PlayerPrefs.SetInt("Game.clothes." + type, itemID);
    }

    public static bool GetIsShowTutorialUsed()
    {
        return PlayerPrefs.GetInt("Game.hintTutorialUsed", 0) == 1;
    }

    public static void SetIsShowTutorialUsed()
    {
        PlayerPrefs.SetInt("Game.hintTutorialUsed", 1);
    }

    public static void SetUnlockWorldValue(int worldOrderIndex, int value)
    {
        PlayerPrefs.SetInt("Game.unlockWorldValue." + worldOrderIndex, value);
    }

    public static void SetUnlockWorldType(int worldOrderIndex, string type)
    {
        PlayerPrefs.SetString("Game.unlockWorldType." + worldOrderIndex, type);
    }

    /// <summary>
    /// Unlock value of the current world (Config.WorldOrderIndex).
    /// </summary>
    public static int GetUnlockWorldValue()
    {
        return PlayerPrefs.GetInt("Game.unlockWorldValue." + Config.WorldOrderIndex, 0);
    }

    /// <summary>
    /// Unlock type of the current world: "l" by level, "g" by gold.
    /// </summary>
    public static string GetUnlockWorldType()
    {
        return PlayerPrefs.GetString("Game.unlockWorldType." + Config.WorldOrderIndex, "");
    }

    /// <summary>
    /// The level to play in a world; a new world starts at level 1 (0 is the home board).
    /// </summary>
    public static int GetLevel(int worldOrderIndex)
    {
        return PlayerPrefs.GetInt("Game.level." + worldOrderIndex, 1);
    }

    public static void SetLevel(int worldOrderIndex, int level)
    {
        PlayerPrefs.SetInt("Game.level." + worldOrderIndex, level);
    }

    public static bool GetSoundStatus()
    {
        return PlayerPrefs.GetInt("Game.sound", 1) == 1;
    }

    public static void SetSoundStatus(bool isOn)
    {
        PlayerPrefs.SetInt("Game.sound", isOn ? 1 : 0);
    }

    /// <summary>
    /// The furthest world order index a level was solved in.
    /// </summary>
    public static int GetLastWorldIndex()
    {
        return PlayerPrefs.GetInt("Game.lastWorldIndex", 0);
    }

    public static void SetLastWorldIndex(int worldOrderIndex)
    {
        PlayerPrefs.SetInt("Game.lastWorldIndex", worldOrderIndex);
    }
}
