using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: registers the scenes, prefabs and placeholder assets, runs frames and
/// turns typed commands into the user's actions.
/// </summary>
public static class Host
{
    public const int Fps = 60;

    /// <summary>Frames are paced at 60 a second of real time (the program); tests run them at once.</summary>
    public static bool RealTime;
    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    private static long _frames;

    public static void Start(string dataFolder)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        Directory.CreateDirectory(Application.persistentDataPath);
        Assets.Register();
        SceneManager.Register(0, MenuScene.Build);
        SceneManager.Register(1, BuilderScene.Build);
        Engine.BuildScene(0);
    }

    public static void Frame()
    {
        Engine.Frame(1f / Fps);
        if (!RealTime) return;
        // Each frame waits for its time; one late by more than a frame starts the count anew.
        var ahead = ++_frames * 1000 / Fps - Clock.ElapsedMilliseconds;
        if (ahead > 0) Thread.Sleep((int)ahead);
        else if (ahead < -1000 / Fps) { Clock.Restart(); _frames = 0; }
    }

    public static void Quit()
    {
        PlayerPrefs.Save();
    }

    /// <summary>Runs one command, then one frame; false on quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) { Frame(); return true; }
        switch (words[0])
        {
            case "quit": return false;
            case "wait":
                for (int i = Mathf.RoundToInt(Float(words[1]) * Fps); i > 0; i--) Frame();
                return true;
            case "show": Show(); break;
            case "focus": Engine.Focus(bool.Parse(words[1])); break;
            case "call": Call(Find(words[1]), words[2], words.Skip(3).ToArray()); break;
            case "drag": Drag(Find(words[1]), new Vector3(Float(words[2]), Float(words[3]))); break;
            case "type": Find(words[1])?.GetComponentInChildren<InputField>().Type(string.Join(" ", words.Skip(2))); break;
            case "scroll": Scroll(Find(words[1]), Float(words[2])); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
        Frame();
        return true;
    }

    private static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static IEnumerable<GameObject> Active()
    {
        IEnumerable<GameObject> Walk(GameObject g)
        {
            if (!g.activeSelf) yield break;
            yield return g;
            for (int i = 0; i < g.transform.childCount; i++)
                foreach (var c in Walk(g.transform.GetChild(i).gameObject)) yield return c;
        }
        return Engine.Roots.SelectMany(Walk).ToList();
    }

    /// <summary>The active object of that name; NAME#N is the Nth of them, in the order show prints.</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        var found = Active().Where(g => g.name == parts[0] || g.name == parts[0] + "(Clone)").Skip(n - 1).FirstOrDefault();
        if (found == null) Console.WriteLine("No active object: " + name);
        return found;
    }

    /// <summary>A button press: the public method of that name on a component of the object.</summary>
    private static void Call(GameObject go, string method, string[] args)
    {
        if (go == null) return;
        foreach (var c in go.GetComponents<Component>())
        {
            var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length
                && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (m == null) continue;
            var values = m.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            Engine.Invoke(c, m, values);
            return;
        }
        Console.WriteLine("No method " + method + " on " + go.name);
    }

    private static object Convert(string arg, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg)?.GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, arg);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>A finger presses the object, drags it to the world point and lifts; while the input
    /// blocker is up, it takes the touch.</summary>
    private static void Drag(GameObject go, Vector3 to)
    {
        if (go == null) return;
        if (GameObject.Find("Blocker") != null)
        {
            Console.WriteLine("Blocked: the input blocker is up");
            return;
        }
        var camera = Camera.main;
        Input.mousePosition = camera.WorldToScreenPoint(go.transform.position);
        Frame();
        Send(go, "OnMouseDown");
        Input.mousePosition = camera.WorldToScreenPoint(to);
        Frame();
        Send(go, "OnMouseDrag");
        Send(go, "OnMouseUp");
    }

    /// <summary>A swipe that moves a scroll view's content up by that many units (down when negative).</summary>
    private static void Scroll(GameObject content, float up)
    {
        if (content != null) content.transform.localPosition += new Vector3(0, up);
    }

    private static void Send(GameObject go, string message)
    {
        foreach (var c in go.GetComponents<Component>()) Engine.Call(c, message);
    }

    /// <summary>Prints each active object under its parent, with what it shows.</summary>
    private static void Show()
    {
        void Print(GameObject g, int depth)
        {
            if (!g.activeSelf) return;
            var line = new string(' ', depth * 2) + g.name + " " + g.transform.position;
            foreach (var c in g.GetComponents<Component>())
            {
                if (c is Image i && i.sprite != null) line += " sprite=" + i.sprite.name;
                if (c is RawImage r && r.texture != null && r.enabled) line += " texture=" + r.texture.name + "(" + r.texture.width + "x" + r.texture.height + ")";
                if (c is Text t && t.text != "") line += " text=\"" + t.text + "\"";
                if (c is TMPro.TextMeshProUGUI tm) line += " text=\"" + tm.text + "\"";
                if (c is Renderer rd)
                {
                    line += " order=" + rd.sortingOrder;
                    foreach (var p in new[] { "_MainTex", "_MainTex2" })
                        if (rd.sharedMaterial.GetTexture(p) is Texture tx) line += " " + p + "=" + tx.name;
                }
                if (c is BearBody b) line += " color=" + b.toColor[0].GetColor("_CustomColorMultiplier");
            }
            if (g.transform.localScale != Vector3.one) line += " scale=" + g.transform.localScale;
            Console.WriteLine(line);
            for (int k = 0; k < g.transform.childCount; k++) Print(g.transform.GetChild(k).gameObject, depth + 1);
        }
        foreach (var root in Engine.Roots) Print(root, 0);
    }
}
