// Stand-in for LeanTween: move, moveX and scale tweens that really run, stepped each frame by Host.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutCubic, easeOutElastic, easeInBack }

public class LTDescr
{
    internal GameObject go;
    internal int kind;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal LeanTweenType ease;
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

    internal void Apply(Vector3 v) {
        var t = go.transform;
        if (kind == 0) t.position = v;
        else if (kind == 1) t.position = new(v.x, t.position.y, t.position.z);
        else t.localScale = v;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Add(gameObject, 0, gameObject.transform.position, to, time);
    public static LTDescr moveX(GameObject gameObject, float to, float time) => Add(gameObject, 1, gameObject.transform.position, new Vector3(to, 0, 0), time);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(gameObject, 2, gameObject.transform.localScale, to, time);

    static LTDescr Add(GameObject go, int kind, Vector3 from, Vector3 to, float time) {
        var d = new LTDescr { go = go, kind = kind, from = from, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    internal static void Clear() => tweens.Clear();

    internal static void Update(float dt) {
        foreach (var d in tweens.ToArray()) {
            if (d.go == null) { tweens.Remove(d); continue; }
            d.elapsed += dt;
            float k = d.time > 0 ? Math.Min(1f, d.elapsed / d.time) : 1f;
            if (k >= 1f) { d.Apply(d.to); tweens.Remove(d); }
            else d.Apply(d.from + (d.to - d.from) * Ease(d.ease, k));
        }
    }

    static float Ease(LeanTweenType e, float t) => e switch {
        LeanTweenType.easeInOutCubic => t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(2 - 2 * t, 3) / 2,
        LeanTweenType.easeOutElastic => MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * 2 * MathF.PI / 3) + 1,
        LeanTweenType.easeInBack => 2.70158f * t * t * t - 1.70158f * t * t,
        _ => t
    };
}
