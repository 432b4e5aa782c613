/*
 * Keeps one persistent object that starts Firebase, enables Analytics, sets up Remote Config and
 * then raises a ready flag that other code can poll. Start checks the Firebase dependencies
 * asynchronously, and InitializeFirebase runs only when that check reports Available; it registers
 * the Remote Config defaults, starts a fetch and sets session timing. Two paths set
 * isRemoteConfigFetched: the continuation after the fetch and activation, and a timer that fires
 * six seconds after Start. Both write through the static instance, so Awake must have assigned it
 * first. The two event helpers forward to Analytics and discard any exception.
 */
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Firebase;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance, assigned by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static FirebaseManager instance;

    /// <summary>
    /// Becomes true at the end of InitializeFirebase, which is after the fetch has started but not
    /// necessarily after it has finished.
    /// </summary>
    protected bool firebaseInitialized = false;
    /// <summary>
    /// Starts as UnavailableOther, so it reads as unavailable until the dependency check completes
    /// and overwrites it.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    /// <summary>
    /// Holds the Remote Config fetch task; it is static so other classes can inspect it, and it
    /// stays null until SetDefaultRemoteConfig runs.
    /// </summary>
    public static Task task;
    /// <summary>
    /// Readiness flag set by the fetch continuation or by the six second timer; nothing here resets
    /// it to false.
    /// </summary>
    [HideInInspector] public bool isRemoteConfigFetched = false;

    public void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
        // Keeps the object across scene loads so the singleton and its flags survive scene
        // changes.
        DontDestroyOnLoad(gameObject);

        // Requests 60 frames per second; some platform settings, such as vertical sync, can
        // override this request.
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Virtual so a subclass can extend startup; an override that skips base.Start loses both the
    /// dependency check and the timer.
    /// </summary>
    public virtual void Start()
    {
        Debug.LogWarning("firebase_FirebaseManager Start");
        // The lambda parameter task is the dependency check task and hides the static task field
        // inside this block; ContinueWith runs the body once the check has completed, whether it
        // succeeded or faulted.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // A failed dependency check has no Result to read; it is reported below as unavailable.
            dependencyStatus = task.IsFaulted ? Firebase.DependencyStatus.UnavailableOther : task.Result;
            // Only an Available status leads to initialization; any other status only logs an
            // error, which leaves Analytics settings and defaults unregistered while the timer
            // still raises the flag.
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Debug.LogWarning("firebase_FirebaseApp.DefaultInstance");
                Firebase.FirebaseApp app = Firebase.FirebaseApp.DefaultInstance;
                Debug.LogWarning("firebase_Initialize method Called");
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
        Debug.LogWarning("firebase_Invoke Method Called");
        // The method is named as a string, so renaming MakeTrueFetced breaks this call without a
        // compile error. It fires six seconds after Start whatever the dependency or fetch state,
        // so code waiting on the flag resumes within about that time even when Firebase never
        // becomes ready.
        Invoke("MakeTrueFetced", 6f);
    }

    /// <summary>
    /// Writes through the static instance rather than this, so it raises the flag on whichever
    /// object holds the singleton.
    /// </summary>
    public void MakeTrueFetced()
    {
        Debug.LogWarning("firebase_Initialize method runned");
        instance.isRemoteConfigFetched = true;
    }


    /// <summary>
    /// Called only from the dependency check continuation, after the status was Available.
    /// </summary>
    private void InitializeFirebase()
    {
        Debug.LogWarning("firebase_Initialize Method run");
        // Turns collection on explicitly, then sets up Remote Config before the session timing.
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        Debug.LogWarning("firebase_Initialize SetDefaultRemoteConfig Called");
        SetDefaultRemoteConfig();
        // Sessions start after 10 seconds of engagement and time out after 30 minutes of
        // inactivity; TimeSpan takes hours, minutes and seconds in that order.
        FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0, 0, 10));
        FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(0, 30, 0));
        firebaseInitialized = true;
    }

    /// <summary>
    /// Logs a parameterless event by name; any exception from LogEvent is discarded, so analytics
    /// failures never reach the caller.
    /// </summary>
    public void SendEvent(string text)
    {
        try
        {
            FirebaseAnalytics.LogEvent(text);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Same pattern with one integer parameter: name "level_end", parametreName "level" and value 5
    /// log one event that carries level = 5.
    /// </summary>
    public void sendAnalyticsEvent(string name, string parametreName, int parametreValue)
    {
        try
        {
            FirebaseAnalytics.LogEvent(name, parametreName, parametreValue);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Static, yet its continuation writes instance.isRemoteConfigFetched, so the singleton must
    /// already exist. Defaults are registered before the fetch, so every key has a value even if no
    /// fetch ever succeeds.
    /// </summary>
    public static void SetDefaultRemoteConfig()
    {
        Debug.LogWarning("firebase_Create");
        // Creates the default FirebaseApp before Remote Config is used.
        FirebaseApp.Create();
        // Key to value map for SetDefaults; Dictionary.Add throws on a duplicate key, so each key
        // can appear only once.
        Dictionary<string, object> defaults =
          new Dictionary<string, object>();

        Debug.LogWarning("firebase_SetDefault_begin");
        // Default for remoteLeveltext is one verbatim string of JSON text, where each doubled
        // quote stands for a single quote character.
        defaults.Add("remoteLeveltext", @"{""w1"":[{""i"":35,""w"":1,""h"":6,""s"":""0x0"",""e"":""0x5"",""o"":"""",""n"":"""",""b0"":""1111"",""b1"":null,""b2"":null,""b3"":null,""b4"":null,""path"":""0x1""},{""i"":33,""w"":2,""h"":4,""s"":""0x0"",""e"":""1x3"",""o"":"""",""n"":"""",""b0"":""01|11"",""b1"":""11|10"",""b2"":null,""b3"":null,""b4"":null,""path"":""0x0,0x2""},{""i"":36,""w"":2,""h"":7,""s"":""0x0"",""e"":""1x6"",""o"":"""",""n"":"""",""b0"":""011|110"",""b1"":""11|11"",""b2"":""11|10"",""b3"":null,""b4"":null,""path"":""0x0,0x3,0x5""},{""i"":17,""w"":5,""h"":7,""s"":""3x0"",""e"":""0x6"",""o"":""1x3|3x3|1x2|3x2"",""n"":"""",""b0"":""0001|1111"",""b1"":""11|01"",""b2"":""10|10|11"",""b3"":null,""b4"":null,""path"":""3x3,1x5,2x1""},{""i"":71,""w"":3,""h"":7,""s"":""0x0"",""e"":""0x6"",""o"":"""",""n"":""2x4"",""b0"":""1111"",""b1"":""11|11"",""b2"":""1|1|1"",""b3"":null,""b4"":null,""path"":""0x1,1x3,0x5""},{""i"":78,""w"":7,""h"":2,""s"":""6x0"",""e"":""0x1"",""o"":"""",""n"":""3x1"",""b0"":""11|10|10"",""b1"":""1|1|1"",""b2"":null,""b3"":null,""b4"":null,""path"":""3x0,0x0""},{""i"":72,""w"":7,""h"":7,""s"":""4x0"",""e"":""6x5"",""o"":""0x6|1x6|2x6|0x5|1x3|3x3|5x3|6x1|5x0|6x0"",""n"":"""",""b0"":""01|11|01"",""b1"":""11|10"",""b2"":""10|11|10|10"",""b3"":null,""b4"":null,""path"":""2x0,4x2,3x4""},{""i"":1,""w"":7,""h"":7,""s"":""6x0"",""e"":""0x6"",""o"":"""",""n"":""3x5|2x1"",""b0"":""100|111"",""b1"":""111|100|100"",""b2"":""111|010"",""b3"":""110|011|001"",""b4"":null,""path"":""4x0,3x3,1x4,1x0""},{""i"":7,""w"":6,""h"":10,""s"":""0x0"",""e"":""3x8"",""o"":""0x9|1x9|4x9|5x9|4x8|5x8|4x7|5x7|5x6|2x5|0x4|3x3|3x1|4x1|5x1|3x0|4x0|5x0"",""n"":"""",""b0"":""111|001"",""b1"":""101|111"",""b2"":""1111|0001"",""b3"":null,""b4"":null,""path"":""0x1,1x2,1x5""},{""i"":68,""w"":7,""h"":7,""s"":""0x0"",""e"":""4x5"",""o"":""0x6|1x6|4x6|5x6|6x6|0x5|1x5|5x5|6x5|3x4|6x4|2x3|3x3|4x3|3x2|5x1|6x1|5x0|6x0"",""n"":"""",""b0"":""10|11|10"",""b1"":""10|11"",""b2"":""10|11"",""b3"":""1|1"",""b4"":null,""path"":""0x2,1x0,2x5,1x4""},{""i"":67,""w"":6,""h"":8,""s"":""0x0"",""e"":""3x7"",""o"":""2x6|4x5|1x4|3x4|0x2"",""n"":"""",""b0"":""11|01|01"",""b1"":""111|110"",""b2"":""111|001"",""b3"":""01|01|11"",""b4"":null,""path"":""1x0,2x2,4x2,3x5""},{""i"":9,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""2x1|2x1|2x0|2x1|2x0|2x1|2x0|3x0|2x1|3x1|2x0|3x0|3x5|2x1|3x1|2x0|3x0|3x5|4x5|2x1|3x1|2x0|3x0|4x6|3x5|4x5|2x1|3x1|2x0|3x0|3x6|4x6|3x5|4x5|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0|3x6|4x6|5x6|3x5|4x5|0x4|1x4|2x1|3x1|2x0|3x0"",""n"":""0x2|4x3|0x2|4x4|4x3|0x2|4x4|4x3|0x2"",""b0"":""110|011"",""b1"":""1|1|1"",""b2"":""10|10|11"",""b3"":null,""b4"":null,""path"":""0x1,2x3,4x4""},{""i"":11,""w"":7,""h"":10,""s"":""0x0"",""e"":""4x5"",""o"":""4x8|3x6|0x5|2x4|2x3|4x3|3x1"",""n"":"""",""b0"":""111|111"",""b1"":""1111|0011"",""b2"":""011|111|100|100"",""b3"":""0001|1011|1110"",""b4"":null,""path"":""0x1,1x4,2x7,4x3""},{""i"":15,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x6|1x6|2x6|0x5|1x5|0x4|6x3|5x2|6x2|4x1|5x1|6x1|3x0|4x0|5x0|6x0"",""n"":""5x4|4x2|1x1"",""b0"":""111|110|010"",""b1"":""11|11"",""b2"":""111|011"",""b3"":null,""b4"":null,""path"":""0x1,3x2,5x3""},{""i"":32,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x6|1x6|2x6|3x6|0x5|1x5|2x5|3x5|3x3|3x2|3x1|6x0"",""n"":""1x3|1x2"",""b0"":""11|01"",""b1"":""11|01|01|01"",""b2"":""1000|1111"",""b3"":null,""b4"":null,""path"":""0x1,1x3,4x3""},{""i"":14,""w"":10,""h"":7,""s"":""0x0"",""e"":""8x4"",""o"":""1x6|2x6|7x0|8x0"",""n"":""6x6|1x4|7x3|4x2"",""b0"":""110|011|001"",""b1"":""11|10|10|10|10"",""b2"":""10|11|11|11"",""b3"":""11|01|01|01"",""b4"":null,""path"":""0x1,1x4,5x5,4x2""},{""i"":39,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":"""",""n"":"""",""b0"":""10|11|10"",""b1"":""10|10|11"",""b2"":""111|001"",""b3"":null,""b4"":null,""path"":""0x1,1x3,4x4""},{""i"":70,""w"":6,""h"":6,""s"":""0x0"",""e"":""3x5"",""o"":""2x3|3x3|2x2|3x2"",""n"":"""",""b0"":""111|001"",""b1"":""1|1|1"",""b2"":""1001|1111"",""b3"":null,""b4"":null,""path"":""0x1,0x4,3x1""},{""i"":43,""w"":7,""h"":9,""s"":""3x0"",""e"":""3x8"",""o"":""0x8|1x8|5x8|6x8|0x7|6x7|3x5|2x4|3x4|4x4|3x3|0x1|6x1|0x0|1x0|5x0|6x0"",""n"":""0x4|6x4"",""b0"":""10|10|11"",""b1"":""010|111|010"",""b2"":""01|11|10"",""b3"":""0100|1111"",""b4"":""001|111"",""path"":""1x1,4x1,3x6,5x3,0x2""},{""i"":45,""w"":7,""h"":10,""s"":""0x0"",""e"":""0x7"",""o"":""2x9|3x9|4x9|0x5|1x5|5x5|6x5|0x4|1x4|5x4|6x4|2x0|3x0|4x0"",""n"":""5x7|0x1|2x1"",""b0"":""111|001"",""b1"":""1011|1110"",""b2"":""001|111"",""b3"":""010|111|010"",""b4"":null,""path"":""0x1,2x1,1x5,3x6""},{""i"":52,""w"":9,""h"":7,""s"":""6x0"",""e"":""2x5"",""o"":""0x2|1x2|0x1|1x1|2x1|3x1|0x0|1x0|2x0|3x0|4x0|5x0"",""n"":""0x6|6x5"",""b0"":""111|001"",""b1"":""01|11|01"",""b2"":""10|10|11"",""b3"":""111|010"",""b4"":null,""path"":""6x1,1x3,4x4,0x4""},{""i"":53,""w"":7,""h"":6,""s"":""6x0"",""e"":""6x5"",""o"":""0x3|4x3|0x2|4x2"",""n"":""2x4|6x3|0x1|2x1"",""b0"":""10|11|10"",""b1"":""01|01|11"",""b2"":""111|001"",""b3"":""1|1|1|1"",""b4"":null,""path"":""3x0,4x3,2x2,0x1""},{""i"":55,""w"":7,""h"":7,""s"":""3x0"",""e"":""3x4"",""o"":""0x6|6x6|0x1|1x1|0x0|1x0|6x0"",""n"":""1x6|5x6|5x1"",""b0"":""010|111|010"",""b1"":""11|01|01"",""b2"":""111"",""b3"":""010|010|111"",""b4"":null,""path"":""2x1,1x5,5x1,3x4""},{""i"":57,""w"":9,""h"":9,""s"":""8x0"",""e"":""0x8"",""o"":""0x6|0x5|1x5|0x4|1x4|2x4|0x3|1x3|2x3|3x3|0x2|1x2|2x2|3x2|4x2|0x1|1x1|2x1|3x1|4x1|5x1|0x0|1x0|2x0|3x0|4x0|5x0|6x0"",""n"":""3x7|5x6|7x6"",""b0"":""1111|0010"",""b1"":""010|111|010"",""b2"":""01|11|01"",""b3"":""10|10|10|10|11"",""b4"":null,""path"":""7x0,6x4,4x5,0x7""},{""i"":60,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x6|1x6|2x6|0x5|1x5|0x4|6x2|5x1|6x1|4x0|5x0|6x0"",""n"":""2x5|3x4|4x3|5x2"",""b0"":""100|111"",""b1"":""010|111|010"",""b2"":""11|11"",""b3"":""010|110|011"",""b4"":null,""path"":""0x1,1x3,4x2,3x4""},{""i"":61,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x5|0x4|1x4|0x3|4x1|3x0|4x0|5x0"",""n"":""2x5|5x1"",""b0"":""11|01|01|11"",""b1"":""011|110|100"",""b2"":""1111|0001"",""b3"":""11|11"",""b4"":null,""path"":""0x1,2x3,5x1,4x5""},{""i"":63,""w"":8,""h"":8,""s"":""7x0"",""e"":""0x7"",""o"":""6x7|7x7|7x6|0x5|1x5|0x1|5x1|0x0|1x0|5x0"",""n"":""2x5|3x4|4x3|5x2"",""b0"":""10|10|11"",""b1"":""0001|1111"",""b2"":""001|111|001"",""b3"":""010|111|010"",""b4"":null,""path"":""0x6,5x0,2x3,3x1""},{""i"":64,""w"":8,""h"":8,""s"":""7x0"",""e"":""0x7"",""o"":""6x7|7x7|7x6|0x5|1x5|0x1|5x1|0x0|1x0|5x0"",""n"":""1x6|2x5|3x4|4x3|5x2|6x1"",""b0"":""10|10|11"",""b1"":""0001|1111"",""b2"":""001|111|001"",""b3"":""010|111|010"",""b4"":null,""path"":""0x6,5x0,2x3,3x1""},{""i"":65,""w"":10,""h"":6,""s"":""4x0"",""e"":""5x5"",""o"":""4x3|5x3|4x2|5x2"",""n"":""2x3|7x3|1x0"",""b0"":""10|10|11|01"",""b1"":""111"",""b2"":""11|01|01"",""b3"":""001|111|110"",""b4"":null,""path"":""1x0,1x1,2x3,5x2""},{""i"":66,""w"":10,""h"":6,""s"":""4x0"",""e"":""5x5"",""o"":""4x3|5x3|4x2|5x2"",""n"":""2x3|8x2|1x0"",""b0"":""10|11|01"",""b1"":""1000|1111"",""b2"":""01|01|11|01"",""b3"":""01|01|11"",""b4"":null,""path"":""2x4,1x0,3x0,6x1""},{""i"":73,""w"":10,""h"":10,""s"":""5x0"",""e"":""4x9"",""o"":""0x9|1x9|2x9|3x9|6x9|7x9|8x9|9x9|0x8|1x8|2x8|7x8|8x8|9x8|0x7|1x7|8x7|9x7|0x6|9x6|2x5|4x5|5x5|7x5|2x4|4x4|5x4|7x4|0x3|9x3|0x2|1x2|8x2|9x2|0x1|1x1|2x1|7x1|8x1|9x1|0x0|1x0|2x0|3x0|6x0|7x0|8x0|9x0"",""n"":"""",""b0"":""10|11"",""b1"":""1|1|1"",""b2"":""001|111|001"",""b3"":""11|01"",""b4"":null,""path"":""4x1,3x3,2x4,3x7""},{""i"":74,""w"":10,""h"":6,""s"":""9x0"",""e"":""1x1"",""o"":""3x3|2x2|3x2|4x2|3x1|4x1|5x1|4x0|5x0|6x0"",""n"":"""",""b0"":""0001|1111|0001"",""b1"":""01|11|10"",""b2"":""10|10|11|10"",""b3"":""10|11"",""b4"":null,""path"":""7x0,4x3,0x4,0x2""},{""i"":75,""w"":7,""h"":9,""s"":""0x0"",""e"":""3x8"",""o"":""1x1"",""n"":""1x5"",""b0"":""11|01"",""b1"":""100|111"",""b2"":""10|11|01"",""b3"":null,""b4"":null,""path"":""0x1,0x3,1x6""},{""i"":81,""w"":7,""h"":7,""s"":""6x0"",""e"":""0x6"",""o"":""6x6|3x4|2x3|3x3|4x3|3x2|0x0"",""n"":"""",""b0"":""01|01|11"",""b1"":""001|111|001"",""b2"":""11|10|10"",""b3"":null,""b4"":null,""path"":""4x1,4x3,1x5""},{""i"":82,""w"":7,""h"":7,""s"":""4x0"",""e"":""0x6"",""o"":""2x4|3x4|0x3|3x3|4x3|0x2|1x2|0x1|1x1|2x1|0x0|1x0|2x0|3x0"",""n"":"""",""b0"":""11|01|01"",""b1"":""011|110|100"",""b2"":""1|1|1"",""b3"":null,""b4"":null,""path"":""4x1,1x2,0x5""},{""i"":83,""w"":8,""h"":7,""s"":""0x0"",""e"":""7x0"",""o"":""5x6|6x6|7x6|6x5|7x5|7x4|0x3|1x3|3x2|3x1|3x0|6x0"",""n"":"""",""b0"":""011|010|110"",""b1"":""101|111"",""b2"":""01|01|11"",""b3"":null,""b4"":null,""path"":""2x2,1x0,5x1""},{""i"":84,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x6|1x3|3x3|5x3|6x0"",""n"":"""",""b0"":""110|111"",""b1"":""01|01|11"",""b2"":""010|111|011"",""b3"":null,""b4"":null,""path"":""1x0,3x5,1x3""},{""i"":85,""w"":7,""h"":9,""s"":""0x0"",""e"":""6x6"",""o"":"""",""n"":"""",""b0"":""0001|1111|0001"",""b1"":""11|01"",""b2"":""11|01"",""b3"":null,""b4"":null,""path"":""0x0,2x4,4x5""}],""w2"":[{""i"":5,""w"":7,""h"":7,""s"":""0x0"",""e"":""6x6"",""o"":""0x6|4x1|5x1|6x1|4x0|5x0|6x0"",""n"":""4x2|1x0"",""b0"":""11|01"",""b1"":""10|10|11"",""b2"":""11|01|01"",""b3"":null,""b4"":null,""path"":""1x0,2x2,4x4""}]}");
        // worldsOrder, unlockWorldValue and unlockWorldType are slash separated lists, each
        // holding five entries in this default.
        defaults.Add("worldsOrder", @"1/2/3/4/5");
        // Defaults mix boxed int and double values with numbers written as strings, such as
        // InterAdDelay "60"; readers must use the matching accessor for each key.
        defaults.Add("handleDistance", 12);
        defaults.Add("hintButtonPosition", "l");
        defaults.Add("environmentRate", 0.1);
        defaults.Add("homeSceneEnvironmentRate", 0);
        defaults.Add("minCameraSize", 6);
        defaults.Add("maxTutorialLevelID", 2);        
        defaults.Add("playerMovementSpeed", 0.3);
        defaults.Add("playerRotateSpeed", 0.15);
        defaults.Add("unlockWorldValue", @"0/20/200/50/500");
        defaults.Add("unlockWorldType", @"l/l/g/g/g");
        defaults.Add("InterAdDelay", "60");
        defaults.Add("gotoWorldButton", "1");
        defaults.Add("unableBlockColorOn", "1");
        defaults.Add("nextWorldPopup", "1");
        defaults.Add("hintRemintTime", "25");

        Debug.LogWarning("firebase_SetDefault_end");

        // setting default values into the game...
        FirebaseRemoteConfig.SetDefaults(defaults);
        Debug.LogWarning("firebase_SetDefault_executed");

        // fetch the remote values from the firebase...
        task = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        
        // A ContinueWith with no options runs in every completion state, so the flag is set even
        // when the fetch faulted or was cancelled.
        task.ContinueWith((t) =>
        {
            Debug.LogWarning("firebase_countinueWith");
            // Makes the last fetched values visible to readers; until this runs, reads return the
            // defaults or earlier activated values.
            FirebaseRemoteConfig.ActivateFetched();
            instance.isRemoteConfigFetched = true;
        });

        
    }
}
