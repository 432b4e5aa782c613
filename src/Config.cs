/*
 * Holds game-wide tuning values and flags as static fields with built-in defaults, which
 * SetRemoteConfigValues overwrites from Firebase Remote Config and partly copies into SaveManager.
 * World navigation comes from worldsOrder plus a current position index: WorldID, previousWorldID
 * and nextWorldID all read worldsOrder through worldOrderIndex, and the neighbour indices wrap
 * around the array. Three integer flags are kept private and exposed as booleans that are true
 * only for the value 1. SetRemoteConfigValues replaces worldsOrder and the unlock arrays with
 * arrays sized from the remote strings, so readers see the remote lengths only after it has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Firebase.RemoteConfig;
using UnityEngine;

public class Config
{
    public static bool isTest = true;
    public static float playerMovementSpeed = 0.3f;
    public static float playerRotateSpeed = 0.15f;
    public static bool isMoveableOnboard = true;
    public static Vector3 blockColliderOnAirSize = new Vector3(0.3f, 0.5f, 0.3f);
    public static Vector3 blockColliderOnboardSize = new Vector3(1, 0.2f, 1);
    public static bool isGameBusy = false;
    /// <summary>
    /// Computed once at static initialization from the current screen height: with the default
    /// divisor 12, a 1920-pixel-tall screen gives 160. SetRemoteConfigValues recomputes it with the
    /// remote divisor.
    /// </summary>
    public static float handleDistance = Screen.height / 12f;
    public static float environmentRate = .1f;
    public static float homeSceneEnvironmentRate = 0;
    public static float version = 1;
    public static float minCameraSize = 6f;
    public static float glowAllDelay = 0.07f;
    public static float glowAllDuration = 0.3f;
    public static float endStepMoveUpDuration = 0.5f;
    public static int maxTutorialLevelID = 2;
    public static String hintButtonPosition = "l";
    /// <summary>
    /// Five zeros by default; SetRemoteConfigValues replaces it with an array of whatever length
    /// the remote string splits into.
    /// </summary>
    public static int[] unlockWorldValues = new int[5];
    public static String[] unlockWorldType = new String[5];
    public static String remoteLeveltext = "";
    /// <summary>
    /// Five zeros by default, so WorldID reads 0 until remote values are applied.
    /// </summary>
    public static int[] worldsOrder = new int[5];
    public static int InterAdDelay = 60;
    public static int hintRemintTime = 25;
    /// <summary>
    /// Stored as ints so the remote values go through int.Parse; read through the bool properties
    /// at the end of the class.
    /// </summary>
    private static int gotoWorldButton = 1;
    private static int unableBlockColorOn = 1;
    private static int nextWorldPopup = 1;
    private static int worldOrderIndex = 0;

    public static int WorldOrderIndex
    {
        get { return worldOrderIndex; }
        set { worldOrderIndex = value; }
    }

    public static int WorldID
    {
        get
        {
            // Order index 5 is a special position that returns world 6 without reading
            // worldsOrder, so it works even with a five-element array. Any other index outside the
            // array throws IndexOutOfRangeException.
            if (worldOrderIndex == 5)
                return 6;
            else
                return worldsOrder[worldOrderIndex];
        }
    }

    public static int previousWorldID
    {
        get
        {
            // Uses the wrapped index, so at the first position this returns the last entry of
            // worldsOrder.
            return worldsOrder[previousOrderIndex];
        }
    }

    public static int nextWorldID
    {
        get
        {
            return worldsOrder[nextOrderIndex];
        }
    }

    public static int previousOrderIndex
    {
        get
        {
            // Wraps backwards: with five entries, index 3 gives 2 and index 0 gives 4.
            return worldOrderIndex - 1 >= 0 ? worldOrderIndex - 1 : worldsOrder.Length - 1;
        }
    }

    public static int nextOrderIndex
    {
        get
        {
            // Wraps forwards: with five entries, index 4 gives 0, and the special index 5 also
            // gives 0 because 6 is not below 5.
            return worldOrderIndex + 1 < worldsOrder.Length ? worldOrderIndex + 1 : 0;
        }
    }

    /// <summary>
    /// Scene names keyed by world ID 1 to 6; key 6 matches the value WorldID returns for order
    /// index 5.
    /// </summary>
    public static Dictionary<int, string> world_scenes = new Dictionary<int, string>()
    {
        {1, "WaterScene"},
        {2, "ForestScene"},
        {3, "LavaScene"},
        {4, "UnderworldScene"},
        {5, "SwampScene"},
        {6, "TestScene"},
    };

    public static Dictionary<int, string> world_subtitles = new Dictionary<int, string>()
    {
        {1, "Water"},
        {2, "Forest"},
        {3, "Lava"},
        {4, "Underworld"},
        {5, "Swamp"},
        {6, ""},
    };

    public static void SetRemoteConfigValues()
    {
        // Replaces the thread's current culture with a copy whose decimal separator is ".",
        // because float.Parse below uses the current culture; a remote "0.3" then parses as 0.3
        // even where the locale uses a comma. The change is not reverted afterwards.
        CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        ci.NumberFormat.NumberDecimalSeparator = ".";
        CultureInfo.CurrentCulture = ci;

        Debug.LogWarning("firebase_remoteLeveltext : " + FirebaseRemoteConfig.GetValue("remoteLeveltext").StringValue);
        Debug.LogWarning("firebase_playerMovementSpeed : " + FirebaseRemoteConfig.GetValue("playerMovementSpeed").StringValue);
        // The log lines parse most values with the same calls as the assignments below, so a
        // malformed number usually throws here, before any field has been changed.
        Debug.LogWarning("firebase_playerRotateSpeed : " + float.Parse(FirebaseRemoteConfig.GetValue("playerRotateSpeed").StringValue));
        Debug.LogWarning("firebase_handleDistance : " + float.Parse(FirebaseRemoteConfig.GetValue("handleDistance").StringValue));
        Debug.LogWarning("firebase_maxTutorialLevelID : " + int.Parse(FirebaseRemoteConfig.GetValue("maxTutorialLevelID").StringValue));
        Debug.LogWarning("firebase_InterAdDelay : " + int.Parse(FirebaseRemoteConfig.GetValue("InterAdDelay").StringValue));
        Debug.LogWarning("firebase_minCameraSize : " + float.Parse(FirebaseRemoteConfig.GetValue("minCameraSize").StringValue));
        Debug.LogWarning("firebase_environmentRate : " + float.Parse(FirebaseRemoteConfig.GetValue("environmentRate").StringValue));
        Debug.LogWarning("firebase_homeSceneEnvironmentRate : " + float.Parse(FirebaseRemoteConfig.GetValue("homeSceneEnvironmentRate").StringValue));
        Debug.LogWarning("firebase_hintButtonPosition : " + FirebaseRemoteConfig.GetValue("hintButtonPosition").StringValue);
        Debug.LogWarning("firebase_gotoWorldButton : " + int.Parse(FirebaseRemoteConfig.GetValue("gotoWorldButton").StringValue));
        Debug.LogWarning("firebase_unableBlockColorOn : " + int.Parse(FirebaseRemoteConfig.GetValue("unableBlockColorOn").StringValue));
        Debug.LogWarning("firebase_nextWorldPopup : " + int.Parse(FirebaseRemoteConfig.GetValue("nextWorldPopup").StringValue));
        Debug.LogWarning("firebase_hintRemintTime : " + int.Parse(FirebaseRemoteConfig.GetValue("hintRemintTime").StringValue));
        Debug.LogWarning("firebase_unlockWorldValue : " + FirebaseRemoteConfig.GetValue("unlockWorldValue").StringValue);
        Debug.LogWarning("firebase_unlockWorldType : " + FirebaseRemoteConfig.GetValue("unlockWorldType").StringValue);
        Debug.LogWarning("firebase_worldsOrder : " + FirebaseRemoteConfig.GetValue("worldsOrder").StringValue);


        // Each assignment parses separately; if one throws FormatException, fields assigned before
        // it keep their new values and later ones keep their old ones.
        remoteLeveltext = FirebaseRemoteConfig.GetValue("remoteLeveltext").StringValue;
        playerMovementSpeed = float.Parse(FirebaseRemoteConfig.GetValue("playerMovementSpeed").StringValue);
        playerRotateSpeed = float.Parse(FirebaseRemoteConfig.GetValue("playerRotateSpeed").StringValue);
        // The remote value is a divisor of the screen height: "12" on a 1080-pixel screen gives
        // 90, and "0" gives positive infinity through float division.
        handleDistance = Screen.height / float.Parse(FirebaseRemoteConfig.GetValue("handleDistance").StringValue);
        maxTutorialLevelID = int.Parse(FirebaseRemoteConfig.GetValue("maxTutorialLevelID").StringValue);
        InterAdDelay = int.Parse(FirebaseRemoteConfig.GetValue("InterAdDelay").StringValue);
        minCameraSize = float.Parse(FirebaseRemoteConfig.GetValue("minCameraSize").StringValue);
        environmentRate = float.Parse(FirebaseRemoteConfig.GetValue("environmentRate").StringValue);
        homeSceneEnvironmentRate = float.Parse(FirebaseRemoteConfig.GetValue("homeSceneEnvironmentRate").StringValue);
        hintButtonPosition = FirebaseRemoteConfig.GetValue("hintButtonPosition").StringValue;
        gotoWorldButton = int.Parse(FirebaseRemoteConfig.GetValue("gotoWorldButton").StringValue);
        unableBlockColorOn = int.Parse(FirebaseRemoteConfig.GetValue("unableBlockColorOn").StringValue);
        nextWorldPopup = int.Parse(FirebaseRemoteConfig.GetValue("nextWorldPopup").StringValue);
        hintRemintTime = int.Parse(FirebaseRemoteConfig.GetValue("hintRemintTime").StringValue);

        // The remote value is a '/'-separated list such as "0/10/20", which splits into three
        // entries; the array is resized to three and each parsed value is also saved to
        // SaveManager under its index.
        string[] stringUnlockWorldValues = FirebaseRemoteConfig.GetValue("unlockWorldValue").StringValue.Split('/');
        unlockWorldValues = new int[stringUnlockWorldValues.Length];

        for (int i = 0; i < stringUnlockWorldValues.Length; ++i)
        {
            unlockWorldValues[i] = int.Parse(stringUnlockWorldValues[i]);
            SaveManager.SetUnlockWorldValue(i, unlockWorldValues[i]);
        }


        // The types are kept as raw strings and saved to SaveManager index by index, the same way
        // as the values above.
        string[] stringUnlockWorldTypes = FirebaseRemoteConfig.GetValue("unlockWorldType").StringValue.Split('/');
        unlockWorldType = new string[stringUnlockWorldTypes.Length];

        for (int i = 0; i < stringUnlockWorldTypes.Length; ++i)
        {
            unlockWorldType[i] = stringUnlockWorldTypes[i];
            SaveManager.SetUnlockWorldType(i, unlockWorldType[i]);
        }


        // Replaces the whole order; for example "2/1/3/4/5" makes WorldID at index 0 return 2. The
        // wrapping properties use this new length. Unlike the unlock lists, the order is not saved
        // to SaveManager here.
        string[] values = FirebaseRemoteConfig.GetValue("worldsOrder").StringValue.Split('/');
        worldsOrder = new int[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            worldsOrder[i] = int.Parse(values[i]);
        }
    }

    public static bool UnableBlockColorOn
    {
        get
        {
            // Only exactly 1 turns the flag on; 0, 2 or any negative value reads as false.
            if (unableBlockColorOn == 1)
                return true;

            return false;
        }
    }

    public static bool GotoWorldButton
    {
        get
        {
            if (gotoWorldButton == 1)
                return true;

            return false;
        }
    }

    public static bool NextWorldPopup
    {
        get
        {
            if (nextWorldPopup == 1)
                return true;

            return false;
        }
    }
}
