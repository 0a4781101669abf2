// Stand-in for the NGUI user-interface asset: widgets keep their values, tweens play over time,
// toggles, sliders and popup lists call their onChange delegates with `current` set, grids lay
// out their children, key bindings click. Written for this project; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using AnimationOrTween;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    private Callback _callback;

    public EventDelegate() { }

    public EventDelegate(Callback callback) { _callback = callback; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (_callback != null) _callback();
        else if (target != null && !string.IsNullOrEmpty(methodName)) target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var existing = list.FirstOrDefault(d => d._callback == callback);
        if (existing != null) return existing;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d._callback == callback) > 0; }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var eventDelegate in list.ToList()) eventDelegate.Execute();
    }

    /// <summary>Runs the delegates with the sender as the widget's static `current`.</summary>
    internal static void Notify<T>(T sender, ref T current, List<EventDelegate> list) where T : class
    {
        var previous = current;
        current = sender;
        Execute(list);
        current = previous;
    }
}

public static class NGUITools
{
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public static class UITooltip
{
    /// <summary>The text shown now; null when hidden.</summary>
    public static string ShownText { get; private set; }

    public static void Show(string text) { ShownText = string.IsNullOrEmpty(text) ? null : text; }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float _factor;
    private float _direction = 1f;

    public float tweenFactor
    {
        get { return _factor; }
        set { _factor = Mathf.Clamp01(value); Sample(_factor); }
    }

    public Direction direction { get { return _direction < 0f ? Direction.Reverse : Direction.Forward; } }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        _direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void Toggle() { Play(_direction < 0f); }

    public void ResetToBeginning() { tweenFactor = _direction < 0f ? 1f : 0f; }

    protected virtual void Update()
    {
        var delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // The tween plays once at a constant rate, with no delay or easing; NGUI's UITweener also
        // has looping and ping-pong styles, a start delay and an animation curve.
        _factor = duration > 0f ? Mathf.Clamp01(_factor + _direction * delta / duration) : (_direction > 0f ? 1f : 0f);
        Sample(_factor);
        if (_direction > 0f && _factor >= 1f || _direction < 0f && _factor <= 0f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void Sample(float factor) { value = Vector3.LerpUnclamped(from, to, factor); }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>
    /// startsActive is never read in this stub, so a toggle starts at its serialized _value; in
    /// NGUI it sets the toggle's state when it starts.
    /// </summary>
    public bool startsActive;
    [SerializeField] private bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_value == value) return;
            _value = value;
            EventDelegate.Notify(this, ref current, onChange);
        }
    }

    [JetBrains.Annotations.UsedImplicitly]
    private void OnClick() { value = !value; }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            var clamped = Mathf.Clamp01(value);
            if (_value == clamped) return;
            _value = clamped;
            EventDelegate.Notify(this, ref current, onChange);
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    [SerializeField] private string _value;

    /// <summary>The data of the selected item.</summary>
    public object data
    {
        get
        {
            var index = items.IndexOf(_value);
            return index >= 0 && index < itemData.Count ? itemData[index] : null;
        }
    }

    public void Clear()
    {
        items.Clear();
        itemData.Clear();
    }

    public void AddItem(string text, object itemDataValue)
    {
        items.Add(text);
        itemData.Add(itemDataValue);
    }

    public string value
    {
        get { return _value; }
        set
        {
            if (_value == value) return;
            _value = value;
            EventDelegate.Notify(this, ref current, onChange);
        }
    }
}

/// <summary>A text field: a click selects it, typed characters add to it, Return ends it.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string value = "";
    private bool _selected;

    [JetBrains.Annotations.UsedImplicitly]
    private void OnClick() { _selected = true; }

    protected virtual void Update()
    {
        foreach (var c in _selected ? Input.inputString : "")
        {
            if (c == '\n' || c == '\r') _selected = false;
            else if (c == '\b') value = value.Length > 0 ? value.Substring(0, value.Length - 1) : value;
            else value += c;
        }
        if (label != null) label.text = value;
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    /// <summary>Places the children in rows (or columns) of maxPerLine cells, from the top left.</summary>
    public void Reposition()
    {
        var index = 0;
        foreach (Transform child in transform)
        {
            if (hideInactive && !child.gameObject.activeSelf) continue;
            int line = maxPerLine > 0 ? index / maxPerLine : 0, cell = maxPerLine > 0 ? index % maxPerLine : index;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cell * cellWidth, -line * cellHeight, child.localPosition.z)
                : new Vector3(line * cellWidth, -cell * cellHeight, child.localPosition.z);
            index++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Scrolls back to the start of the content.</summary>
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target != null ? target.gameObject : null;
        onCenter?.Invoke(centeredObject);
    }

    /// <summary>Centers on the first active child, as nothing has been dragged here.</summary>
    public void Recenter()
    {
        // NGUI centers on the child nearest the view's center, while this stub ignores positions
        // and takes the first active child in hierarchy order.
        CenterOn(transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf));
    }
}

public class UIKeyNavigation : MonoBehaviour
{
    public enum Constraint { None, Vertical, Horizontal, Explicit }

    public Constraint constraint = Constraint.None;
    public GameObject onUp;
    public GameObject onDown;
    public GameObject onLeft;
    public GameObject onRight;
    public GameObject onClick;
}

/// <summary>A button whose click runs the delegates that the scene gave it.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [JetBrains.Annotations.UsedImplicitly]
    private void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIKeyBinding : MonoBehaviour
{
    public enum Action { PressAndClick, Select, All }
    public enum Modifier { Any, Shift, Control, Alt, None }

    public KeyCode keyCode = KeyCode.None;
    public Modifier modifier = Modifier.Any;
    public Action action = Action.PressAndClick;

    /// <summary>Clicks this object when its key goes down.</summary>
    protected virtual void Update()
    {
        // The modifier is ignored, so the key fires with or without Shift, Control or Alt. Select
        // only suppresses the click here, unlike NGUI, where it selects the object.
        if (keyCode != KeyCode.None && Input.GetKeyDown(keyCode) && action != Action.Select)
        {
            gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
