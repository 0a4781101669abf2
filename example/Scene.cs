// What the scene builders share: a scene's objects stand under one inactive root and wake
// together, with their fields set, when the builder activates it, as in a loaded scene.
using UnityEngine;

public static class Scene
{
    private static GameObject _root;

    /// <summary>A new inactive root; the scene's objects go under it until the next one.</summary>
    public static GameObject NewRoot(string name = "Scene")
    {
        _root = new GameObject(name);
        _root.SetActive(false);
        return _root;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent((parent ?? _root).transform, false);
        return child;
    }

    /// <summary>A new object with the component, under the parent or else the scene's root.</summary>
    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A page slides in from below the screen.</summary>
    public static TweenPosition Page(GameObject parent, string name)
    {
        var tween = Add<TweenPosition>(name, parent);
        tween.from = new Vector3(0f, -2000f, 0f);
        tween.to = Vector3.zero;
        tween.duration = 0.3f;
        tween.transform.localPosition = tween.from;
        tween.enabled = false;
        return tween;
    }

    /// <summary>A label that the game's component fills.</summary>
    public static T Label<T>(Component parent, string name) where T : Component
    {
        var label = Add<UILabel>(name, parent == null ? null : parent.gameObject);
        return label.gameObject.AddComponent<T>();
    }

    /// <summary>A clickable label with the game's component.</summary>
    public static T Button<T>(Component parent, string name, string text) where T : Component
    {
        var button = Add<UILabel>(name, parent == null ? null : parent.gameObject);
        button.text = text;
        return button.gameObject.AddComponent<T>();
    }
}
