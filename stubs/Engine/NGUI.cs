// Stand-in for the NGUI widgets the client uses (labels, sprites, textures, inputs, buttons, scroll
// views, the event listener, UICamera.Raycast and the alpha/position tweens). Widgets keep their
// state; nothing is drawn. Not NGUI's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRect : MonoBehaviour { public float alpha = 1f; }
public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100, height = 100;
}
public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public string spriteName = ""; }
public class UITexture : UIWidget { public Texture mainTexture; }
public class UIRoot : MonoBehaviour { }
public class UIScrollView : MonoBehaviour { }
public class UIButton : MonoBehaviour { }

/// <summary>Typing sets the value and the label on the same object.</summary>
public class UIInput : MonoBehaviour
{
    string _value = "";
    public string value
    {
        get { return _value; }
        // Writes the UILabel on the same object, unlike NGUI, whose UIInput updates its assigned
        // label.
        set { _value = value ?? ""; UILabel l = GetComponent<UILabel>(); if (l != null) l.text = _value; }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>True while the pointer is on a widget; the host sets it for taps on the UI.</summary>
    public static bool pointerOnWidget;
    /// <summary>
    /// Ignores the position and returns the pointerOnWidget flag, unlike NGUI, which raycasts from
    /// its UI cameras.
    /// </summary>
    public static bool Raycast(Vector3 inPos) { return pointerOnWidget; }

    /// <summary>A tap on a widget as NGUI delivers it: nothing when inactive or its collider is disabled.</summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        if (go.GetComponents<Collider>().Any(c => !c.enabled)) return false;
        UIEventListener l = go.GetComponents<UIEventListener>().FirstOrDefault();
        if (l != null && l.onClick != null) l.onClick(go);
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

public class UITweener : MonoBehaviour
{
    public static UITweener current;
    public float duration = 1f, delay;
    protected float factor;
    float elapsed;
    protected virtual void OnUpdate(float f, bool finished) { }
    public void ResetToBeginning() { elapsed = 0; factor = 0; OnUpdate(0, false); }
    /// <summary>
    /// Plays once only, with none of NGUI's loop or ping-pong styles or finish callbacks.
    /// </summary>
    protected void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        factor = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
        OnUpdate(factor, factor >= 1);
        if (factor < 1) return;
        enabled = false;
        current = this;
    }
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.duration = duration; t.delay = 0; t.elapsed = 0; t.factor = 0; t.enabled = true;
        if (duration <= 0) { t.OnUpdate(1, true); t.enabled = false; }
        return t;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value { get; private set; } = 1f;
    protected override void OnUpdate(float f, bool finished)
    {
        value = Mathf.Lerp(from, to, f);
        UIRect r = GetComponent<UIRect>();
        if (r != null) r.alpha = value;
    }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha) { return Begin(go, duration, alpha, 0f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay)
    {
        TweenAlpha old = go.GetComponent<TweenAlpha>();
        // Starts from the previous tween's value or 1, not from the widget's current alpha as NGUI
        // does.
        float start = old != null ? old.value : 1f;
        TweenAlpha t = Begin<TweenAlpha>(go, 0f);
        t.from = start; t.to = alpha; t.duration = duration; t.delay = delay;
        t.enabled = true;
        if (duration <= 0 && delay <= 0) { t.OnUpdate(1, true); t.enabled = false; }
        return t;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool finished) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
}
