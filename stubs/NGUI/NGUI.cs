// Stand-in for the NGUI toolkit and its HUD text add-on: widgets that hold what the game's scripts
// set on them, tweens that run over their duration on unscaled time and then call onFinished, and
// the NGUITools, UICamera and EventDelegate members that the scripts call. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    public float alpha { get => color.a; set => color.a = value; }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;
}

public class UITexture : UIWidget { }

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIProgressBar : MonoBehaviour
{
    public float value { get; set; } = 1f;
}

public class UISlider : UIProgressBar { }

public class UIToggle : MonoBehaviour
{
    public bool value { get; set; }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public void Execute() => callback();

    // Two delegates of one callback are equal, so a new EventDelegate removes the one added.
    public override bool Equals(object other) => other is EventDelegate d && Equals(d.callback, callback);
    public override int GetHashCode() => callback.GetHashCode();
}

/// <summary>Runs from its start to its end value while enabled; idle until played.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 0.5f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float direction = 1f;

    public float factor { get; private set; }

    protected UITweener() { enabled = false; }

    public void Play(bool forward = true)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void AddOnFinished(EventDelegate.Callback call) => onFinished.Add(new EventDelegate(call));
    public void RemoveOnFinished(EventDelegate del) => onFinished.Remove(del);
    public abstract void SetStartToCurrentValue();
    protected abstract void Sample(float f);

    protected void Restart()
    {
        factor = 0f;
        PlayForward();
    }

    void Update()
    {
        factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration);
        Sample(factor);
        if (factor != (direction > 0f ? 1f : 0f)) return;
        enabled = false;
        foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
    }
}

public class TweenAlpha : UITweener
{
    public float from, to = 1f;
    float _value;

    // The alpha of the widget on this object, or the tween's own where there is none.
    public float value
    {
        get => GetComponent<UIWidget>() is UIWidget w ? w.alpha : _value;
        set { if (GetComponent<UIWidget>() is UIWidget w) w.alpha = value; else _value = value; }
    }

    public override void SetStartToCurrentValue() => from = value;
    protected override void Sample(float f) => value = Mathf.Lerp(from, to, f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public override void SetStartToCurrentValue() => from = transform.localPosition;
    protected override void Sample(float f) => transform.localPosition = Vector3.Lerp(from, to, f);

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.Restart();
        return tween;
    }
}

public static class NGUITools
{
    static AudioSource source;

    public static void SetActive(GameObject go, bool state) => go.SetActive(state);

    public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        if (!source)
        {
            source = new GameObject("NGUI Sound").AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.Play();
        return source;
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch { }

    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
}

/// <summary>Floating texts, each shown for its stay and one second more.</summary>
public class HUDText : MonoBehaviour
{
    readonly List<(string text, float until)> entries = new List<(string, float)>();

    public string shown => string.Join(" | ", entries.ConvertAll(e => e.text));

    public void Add(object obj, Color c, float stayDuration) =>
        entries.Add((obj.ToString(), Time.realtimeSinceStartup + stayDuration + 1f));

    void Update() => entries.RemoveAll(e => e.until < Time.realtimeSinceStartup);
}
