// The console player: stands in for the device and the Unity player. It starts the engine stand-in,
// runs the game's [RuntimeInitializeOnLoadMethod] start, then reads commands, one a line, and runs
// frames of 1/30 s for each (see README.md for the commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Start takes the data and scenes folders from "--data" and "--scenes" option pairs, falling back
/// to a Scenes folder beside the program, and then calls, through reflection, the static
/// RuntimeInitializeOnLoadMethod methods of the game's assembly. Main then feeds stdin lines to Run
/// until "quit", end of input or an engine quit request, and saves PlayerPrefs before returning.
/// Each command injects input through UICamera or Input and then advances at least one frame. Drag
/// and pinch spread their touches over GestureFrames moved frames, plus a begin frame and an end
/// frame. Tap, hold and release find their object by a name path or by a button's label text, and
/// "show" prints the visible widget tree and the enabled sprites outside the UI root.
/// </summary>
public static class Player
{
    private const int GestureFrames = 6;

    public static int Main(string[] args)
    {
        Start(args);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Reads the options, runs the game's start and its first frame.</summary>
    public static void Start(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
            if (args[i] == "--scenes") Engine.ScenesFolder = Path.GetFullPath(args[i + 1]);
        }
        if (!Directory.Exists(Engine.ScenesFolder)) Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");

        foreach (MethodInfo start in typeof(UIController).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
        {
            start.Invoke(null, null);
        }
        Engine.Frame();
    }

    /// <summary>Runs one command line; false for `quit`.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        if (words[0] == "quit") return false;
        Run(words[0], words.Length > 1 ? words[1].Trim() : "");
        return true;
    }

    private static void Frames(int n)
    {
        for (int i = 0; i < Math.Max(1, n) && !Engine.QuitRequested; i++) Engine.Frame();
    }

    private static void Run(string command, string arg)
    {
        switch (command)
        {
            case "show":
                Show();
                Frames(1);
                break;
            case "tap":
            case "hold":
            case "release":
                Engine.StartPending();
                GameObject target = FindTarget(arg);
                if (target == null)
                {
                    Console.WriteLine("no object " + arg);
                }
                else if (command == "tap")
                {
                    UICamera.Tap(target);
                }
                else
                {
                    UICamera.Press(target, command == "hold");
                }
                Frames(1);
                break;
            case "back":
                Input.PressButton("Cancel");
                Frames(1);
                break;
            case "press":
                Input.PressButton(arg);
                Frames(2);
                break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(arg, true, out key)) Input.PressKey(key);
                else Console.WriteLine("no key " + arg);
                Frames(1);
                break;
            case "drag":
                Drag(Number(arg, 0), Number(arg, 1));
                break;
            case "pinch":
                Pinch(Number(arg, 0));
                break;
            case "wait":
                Frames((int)Math.Ceiling(Number(arg, 0) / Engine.FrameTime - 0.001f));
                break;
            case "frames":
                Frames((int)Number(arg, 0));
                break;
            default:
                Console.WriteLine("unknown command " + command);
                Frames(1);
                break;
        }
    }

    private static float Number(string arg, int index)
    {
        string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float value;
        return index < parts.Length && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    /// <summary>One finger over empty space: down, moved by the distance over a few frames, up.</summary>
    private static void Drag(float dx, float dy)
    {
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 step = new Vector2(dx, dy) / GestureFrames;
        Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
        UICamera.Press(null, true);
        Frames(1);
        for (int i = 1; i <= GestureFrames; i++)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = start + step * i, deltaPosition = step, phase = TouchPhase.Moved });
            UICamera.Drag(step);
            Frames(1);
        }
        Input.SetTouches(new Touch { fingerId = 0, position = start + step * GestureFrames, phase = TouchPhase.Ended });
        UICamera.Press(null, false);
        Frames(1);
    }

    /// <summary>Two fingers, 200 pixels apart, moved apart (or together) until their distance is FACTOR times as large.</summary>
    private static void Pinch(float factor)
    {
        Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float from = 200f, to = 200f * factor;
        Touch[] Fingers(float distance, float last, TouchPhase phase)
        {
            Vector2 half = new Vector2(distance / 2f, 0f), delta = new Vector2((distance - last) / 2f, 0f);
            return new[]
            {
                new Touch { fingerId = 0, position = center - half, deltaPosition = -delta, phase = phase },
                new Touch { fingerId = 1, position = center + half, deltaPosition = delta, phase = phase }
            };
        }
        Input.SetTouches(Fingers(from, from, TouchPhase.Began));
        Frames(1);
        for (int i = 1; i <= GestureFrames; i++)
        {
            float d = from + (to - from) * i / GestureFrames, last = from + (to - from) * (i - 1) / GestureFrames;
            Input.SetTouches(Fingers(d, last, TouchPhase.Moved));
            Frames(1);
        }
        Input.SetTouches(Fingers(to, to, TouchPhase.Ended));
        Frames(1);
    }

    /// <summary>Every active object in tree order: the roots in creation order, each followed by its children.</summary>
    private static IEnumerable<GameObject> Tree()
    {
        foreach (GameObject root in Engine.Roots())
        {
            foreach (GameObject g in root.GetComponentsInChildren<Transform>().Select(t => t.gameObject)) yield return g;
        }
    }

    private static bool IsButton(GameObject g)
    {
        return g.GetComponents<MonoBehaviour>().Any(c => c is ButtonBase || c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    /// <summary>NAME or NAME(Clone); A/B is a B under an A; NAME#2 the second; else the button whose label reads NAME.</summary>
    private static GameObject FindTarget(string spec)
    {
        int nth = 1;
        int hash = spec.LastIndexOf('#');
        if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out nth)) spec = spec.Substring(0, hash);
        else nth = 1;
        string[] path = spec.Split('/');
        bool Named(GameObject g, string name) { return g.name == name || g.name == name + "(Clone)"; }
        bool Matches(GameObject g)
        {
            if (!Named(g, path[path.Length - 1])) return false;
            Transform t = g.transform.parent;
            for (int i = path.Length - 2; i >= 0; i--)
            {
                while (t != null && !Named(t.gameObject, path[i])) t = t.parent;
                if (t == null) return false;
                t = t.parent;
            }
            return true;
        }
        List<GameObject> named = Tree().Where(Matches).ToList();
        if (named.Count >= nth) return named[nth - 1];
        List<GameObject> labelled = Tree().Where(g => IsButton(g) && g.GetComponentsInChildren<UILabel>().Any(l => l.text == spec)).ToList();
        return labelled.Count >= nth ? labelled[nth - 1] : null;
    }

    private static void Show()
    {
        UIController ui = UIController.GetInstance();
        GameLogic game = GameLogic.GetInstance();
        Console.WriteLine("state " + (ui != null ? ui.currentState.ToString() : "-") + " game " + (game != null ? game.currentState.ToString() : "-")
            + " timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        Transform uiRoot = ui != null && ui.RootPanel != null ? ui.RootPanel.transform.root : null;
        if (uiRoot != null)
        {
            foreach (GameObject g in uiRoot.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
            {
                UIWidget w = g.GetComponent<UIWidget>();
                if (w == null || !w.enabled || w.alpha <= 0.001f || g.transform.lossyScale.x == 0f) continue;
                string depth = new string(' ', Depth(g.transform, uiRoot) * 2);
                string what = w is UILabel label ? " \"" + label.text.Replace("\n", "\\n") + "\"" : (w is UISprite sprite ? " " + sprite.spriteName : "");
                float scale = g.transform.lossyScale.x;
                string scaled = Math.Abs(scale - 1f) > 0.001f ? " x" + scale.ToString("0.###", CultureInfo.InvariantCulture) : "";
                Console.WriteLine(depth + g.name + what + scaled + (IsButton(g) ? " [tap]" : ""));
            }
        }
        foreach (GameObject g in Tree())
        {
            if (uiRoot != null && g.transform.IsChildOf(uiRoot)) continue;
            SpriteRenderer r = g.GetComponent<SpriteRenderer>();
            if (r == null || !r.enabled) continue;
            Vector3 p = g.transform.position;
            Console.WriteLine("object " + g.name + " at " + p.x.ToString("F1", CultureInfo.InvariantCulture) + " " + p.y.ToString("F1", CultureInfo.InvariantCulture));
        }
    }

    private static int Depth(Transform t, Transform root)
    {
        int d = 0;
        for (; t != null && t != root; t = t.parent) d++;
        return d;
    }
}
