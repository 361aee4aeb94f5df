using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scenes and prefabs are built with.
/// </summary>
public static class Make
{
    public static GameObject Go(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        return Place(go, parent, active, x, y);
    }

    /// <summary>A UI object: its transform is a RectTransform of the given size.</summary>
    public static GameObject Ui(string name, Transform parent = null, bool active = true, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return Place(go, parent, active, x, y);
    }

    private static GameObject Place(GameObject go, Transform parent, bool active, float x, float y)
    {
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// <summary>A UI object with an Image showing the sprite at that Resources path.</summary>
    public static Image Image(string name, Transform parent, string sprite = null, bool active = true, float x = 0, float y = 0)
    {
        return Add<Image>(Ui(name, parent, active, x, y), i => i.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite));
    }

    public static Text Text(string name, Transform parent, bool active = true, string text = "")
    {
        return Add<Text>(Ui(name, parent, active), t => t.text = text);
    }

    public static RawImage Raw(string name, Transform parent, bool active = true, float w = 100, float h = 100)
    {
        return Add<RawImage>(Ui(name, parent, active, 0, 0, w, h));
    }

    /// <summary>A blank placeholder texture (missing art).</summary>
    public static Texture2D Blank(string name)
    {
        var t = new Texture2D(2, 2);
        t.name = name;
        return t;
    }
}
