using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Small helpers for the scene builders: Unity's editor would hold these objects in scene files.
static class Build
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject Ui(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T)) || typeof(CanvasGroup) == typeof(T)
            ? Ui(name, parent)
            : Obj(name, parent);
        return go.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    // A button's onClick bound to what the scene calls (an Image for the pointer to meet, a Button if there is none).
    public static void Click(GameObject go, UnityAction onClick)
    {
        if (go.GetComponent<Image>() == null)
        {
            go.AddComponent<Image>();
        }
        var button = go.GetComponent<Button>();
        if (button == null)
        {
            button = go.AddComponent<Button>();
        }
        button.onClick.AddListener(onClick);
    }

    public static void Trigger(GameObject go, EventTriggerType type, UnityAction call)
    {
        var trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
        }
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => call());
        trigger.triggers.Add(entry);
    }

    // Blank placeholders for art and sound.
    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    public static Material Material(string name)
    {
        return new Material { name = name };
    }
}
