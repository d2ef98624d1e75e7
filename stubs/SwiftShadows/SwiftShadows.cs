// Stand-in for the Swift Shadows demo asset: the shadow component, its HSV colour helper and the
// camera fade. Nothing is drawn; the fade keeps its alpha over time and calls back at its end.
using System;
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
        public Transform LightSourceObject;
        public Color InitialColor = Color.white;
    }
}

public struct SS_ColorHSV
{
    readonly float h, s, v;

    /// <summary>Hue in degrees 0..360, saturation and value 0..1.</summary>
    public SS_ColorHSV(float h, float s, float v) { this.h = h; this.s = s; this.v = v; }

    public Color ToColor() => new Color(Channel(5f), Channel(3f), Channel(1f));

    float Channel(float n)
    {
        float k = (n + h / 60f) % 6f;
        return v - v * s * Math.Clamp(Math.Min(k, 4f - k), 0f, 1f);
    }
}

public class SS_CameraFade : MonoBehaviour
{
    float from, to, duration, delay, elapsed;
    Action onFinished;

    /// <summary>The fade's cover: 1 hides the view, 0 shows it.</summary>
    public float alpha { get; private set; }

    public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish = null)
    {
        GameObject go = GameObject.Find("SS_CameraFade") ?? new GameObject("SS_CameraFade");
        SS_CameraFade fade = go.GetComponent<SS_CameraFade>() ?? go.AddComponent<SS_CameraFade>();
        fade.from = isFadeIn ? color.a : 0f;
        fade.to = isFadeIn ? 0f : color.a;
        fade.alpha = fade.from;
        fade.duration = fadeDuration;
        fade.delay = fadeDelay;
        fade.elapsed = 0f;
        fade.onFinished = onFadeFinish;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01((elapsed - delay) / duration);
        alpha = Mathf.Lerp(from, to, t);
        if (t < 1f || onFinished == null) return;
        Action finished = onFinished;
        onFinished = null;
        finished();
    }
}
