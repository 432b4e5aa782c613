using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh launch: the game's statics (Config and the rest) back to their
/// initial values, the service stand-ins' records cleared, a reset engine and PlayerPrefs, and the
/// example host run up to the world scene.
/// </summary>
public abstract class GameTest
{
    /// <summary>The game's static fields as a launch leaves them, taken once before any test runs.</summary>
    static readonly List<(FieldInfo field, object value)> launchValues = LaunchValues();

    static List<(FieldInfo, object)> LaunchValues()
    {
        List<(FieldInfo, object)> values = new List<(FieldInfo, object)>();
        foreach (Type type in typeof(Config).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly)
                    values.Add((field, field.GetValue(null) is Array array ? array.Clone() : field.GetValue(null)));
        }
        return values;
    }

    protected GameTest(bool start = true)
    {
        foreach (var (field, value) in launchValues)
            field.SetValue(null, value is Array array ? array.Clone() : value);
        Firebase.Analytics.FirebaseAnalytics.Reset();
        Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
        AppodealAds.Unity.Api.Appodeal.Reset();
        Store.StoreService.Reset();
        Engine.Reset();
        if (start)
            Host.Start();
    }

    protected static string Run(string command)
    {
        return Host.Run(command);
    }

    protected static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    protected static GameObject Find(string path)
    {
        return Host.Find(path);
    }

    /// <summary>
    /// Runs frames until the game server has a request to the path that fits, giving the real HTTP
    /// round trip real time (up to 5 s), since the virtual clock runs far ahead of it.
    /// </summary>
    protected static void ServerGot(string path, Func<System.Collections.Generic.Dictionary<string, string>, bool> fits = null)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!Host.Server.Requests.Any(r => r.path.EndsWith(path) && (fits == null || fits(r.form))) && clock.ElapsedMilliseconds < 5000)
        {
            System.Threading.Thread.Sleep(2);
            Engine.Step();
        }
        Assert.Contains(Host.Server.Requests, r => r.path.EndsWith(path) && (fits == null || fits(r.form)));
    }

    public const string Play = "Canvas/HomePanel/BackgroundPanel/Buttons/HomeSceneButtons/Play";

    /// <summary>From the home screen: PLAY, then wait until the level's board is framed.</summary>
    protected static void PlayLevel()
    {
        Wait(3);
        Assert.Equal("", Run("tap " + Play));
        Wait(20);
    }

    /// <summary>
    /// Drags waiting group `index` so that its [0,0] cell lands on board cell (x, y): the finger ends
    /// handleDistance pixels below the spot, as BlockGroup raycasts above the finger.
    /// </summary>
    protected static string DragGroup(int index, int x, int y)
    {
        BlockGroup group = BlockGroupsManager.instance.waitingBlockGroups[index].GetComponent<BlockGroup>();
        Vector3 center = new Vector3(group.size.x / 2f - .5f, 0, group.size.y / 2f - .5f);
        Vector3 target = BoardManager.instance.boardObjectMatrix[x, y].transform.position + center;
        return DragTo(group.gameObject, target);
    }

    /// <summary>A finger drag from the object to the spot where the group's centre should land.</summary>
    protected static string DragTo(GameObject grab, Vector3 target)
    {
        Vector3 from = Camera.main.WorldToScreenPoint(grab.transform.position);
        Vector3 to = Camera.main.WorldToScreenPoint(target) - new Vector3(0, Config.handleDistance, 0);
        return Run(FormattableString.Invariant($"drag {from.x} {from.y} {to.x} {to.y}"));
    }

    /// <summary>Places every group of the current level on its hint position.</summary>
    protected static void Solve()
    {
        var paths = LevelManager.instance.GetLevelPaths(LevelManager.instance.levelID);
        for (int i = 0; i < paths.Count; i++)
        {
            DragGroup(i, paths[i].x, paths[i].y);
            Wait(0.5f);
        }
    }
}
