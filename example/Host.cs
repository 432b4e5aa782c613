using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using GameServer;

/// <summary>
/// The host's part that the engine plays in a real build: registers the scene builders, starts the
/// game at scene 0, runs the frames and turns a user's commands into taps, drags and key presses.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60f;
    public static GameServerStandIn Server { get; private set; }

    /// <summary>Scene 0 loaded and run until a world scene is up; saved progress is kept.</summary>
    public static void Start()
    {
        if (Server == null)
            Server = GameServerStandIn.Start();
        Engine.RegisterScene(0, () => LoadingScene.Build(Server.BaseUrl));
        for (int world = 1; world <= 6; world++)
        {
            int id = world;
            Engine.RegisterScene(id, () => WorldScene.Build(id));
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Step(FrameTime);
        Engine.Step(FrameTime);
        // Firebase sets the remote defaults on a background thread in real time; the virtual clock
        // waits for it, as the 6 seconds the loading scene allows would on a device.
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!FirebaseManager.instance.isRemoteConfigFetched && clock.ElapsedMilliseconds < 6000)
            System.Threading.Thread.Sleep(1);
        for (int i = 0; i < 60 * 10 && (BoardManager.instance == null || BoardManager.instance.levelHolder == null); i++)
            Engine.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
            Engine.Step(FrameTime);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return "";
        try
        {
            switch (parts[0])
            {
                case "tap": return Tap(Find(parts[1]));
                case "drag":
                    if (parts.Length == 5)
                        return Drag(new Vector2(F(parts[1]), F(parts[2])), new Vector2(F(parts[3]), F(parts[4])));
                    return DragUi(Find(parts[1]), new Vector2(F(parts[2]), F(parts[3])));
                case "type":
                    Find(parts[1]).GetComponent<InputField>().text = parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : "";
                    Engine.Step(FrameTime);
                    return "";
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                    Engine.Step(FrameTime);
                    return "";
                case "wait": Wait(F(parts[1])); return "";
                case "show": return Show(parts[1]);
                case "where":
                    Vector2 point = ScreenPoint(Find(parts[1]));
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1:0} {2:0}", parts[1], point.x, point.y);
                default: return "unknown command: " + parts[0];
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
        {
            return "refused: " + e.Message;
        }
    }

    static float F(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>A path from a root object: names joined by '/', where "#N" is the N-th child.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Transform current = null;
        foreach (GameObject root in Engine.Roots)
            if (root.name == names[0] && (current == null || root.activeSelf))
                current = root.transform;
        if (current == null)
            throw new ArgumentException("no object " + path);
        for (int i = 1; i < names.Length; i++)
        {
            Transform next = null;
            if (names[i].StartsWith("#"))
                next = current.GetChild(int.Parse(names[i].Substring(1)));
            else
                for (int c = 0; c < current.childCount && next == null; c++)
                    if (current.GetChild(c).name == names[i])
                        next = current.GetChild(c);
            current = next ?? throw new ArgumentException("no object " + path);
        }
        return current.gameObject;
    }

    public static string Tap(GameObject target)
    {
        if (target.GetComponent<Button>() == null || !UIInput.Click(target))
            return "refused: " + target.name + " can't be tapped";
        Engine.Step(FrameTime);
        return "";
    }

    public static string Show(string path)
    {
        GameObject target = Find(path);
        string text = target.GetComponent<Text>()?.text ?? target.GetComponent<TextMeshProUGUI>()?.text ?? target.GetComponent<InputField>()?.text;
        if (text == null)
        {
            Text child = target.GetComponentInChildren<Text>();
            text = child != null ? child.text : null;
        }
        return path + " active=" + target.activeInHierarchy + (text != null ? " text=\"" + text.Replace("\n", "\\n") + "\"" : "");
    }

    /// <summary>Where an object is on the screen: world objects through the main camera, UI by its anchored position.</summary>
    public static Vector2 ScreenPoint(GameObject target)
    {
        RectTransform rect = target.transform as RectTransform;
        if (rect != null)
            return rect.anchoredPosition;
        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
        return new Vector2(point.x, point.y);
    }

    const int DragSteps = 20;

    /// <summary>
    /// A finger drag in screen pixels: the nearest object under the finger that handles drags gets
    /// begin, drag and end, and the touch follows the finger frame by frame.
    /// </summary>
    public static string Drag(Vector2 from, Vector2 to)
    {
        Ray ray = Camera.main.ScreenPointToRay(from);
        GameObject target = null;
        foreach (RaycastHit hit in Physics.RaycastAll(ray, 1000f).OrderBy(h => h.distance))
        {
            target = UIInput.Receiver(hit.collider.gameObject);
            if (target != null)
                break;
        }
        if (target == null)
            return "nothing to drag there";
        Follow(target, from, to);
        return "dragged " + target.name;
    }

    public static string DragUi(GameObject target, Vector2 delta)
    {
        if (!target.activeInHierarchy)
            return "refused: " + target.name + " is hidden";
        Vector2 from = ScreenPoint(target);
        Follow(target, from, from + delta);
        return "";
    }

    /// <summary>The finger moves frame by frame: the touch follows it and the frame runs.</summary>
    static void Follow(GameObject target, Vector2 from, Vector2 to)
    {
        UIInput.Drag(target, from, to, DragSteps, position =>
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Moved });
            Engine.Step(FrameTime);
        });
        Input.SetTouches();
        Engine.Step(FrameTime);
    }
}
