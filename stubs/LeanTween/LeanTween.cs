// Stand-in for LeanTween: tweens advance on game time each frame after Update, set their value and
// call their callbacks; a tween whose object is gone is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time, passed, delay;
    internal Action<float> apply;
    internal Func<float, float> ease = t => t;
    internal Action onComplete;
    internal Action<float> onUpdate;
    internal Func<float, float> report = e => e;
    internal bool done;
    internal Func<Action<float>> start;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEaseInQuart() { ease = t => t * t * t * t; return this; }
    public LTDescr setEaseOutCubic() { ease = t => 1 - (1 - t) * (1 - t) * (1 - t); return this; }
    public LTDescr setEaseOutElastic() { ease = t => t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1); return this; }

    /// <summary>Advances by dt; true once finished.</summary>
    internal bool Step(float dt)
    {
        if (done) return true;
        if (!ReferenceEquals(target, null) && target == null) return done = true;
        if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
        if (apply == null) apply = start();
        passed += dt;
        var t = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
        var e = ease(t);
        apply(e);
        onUpdate?.Invoke(report(e));
        if (t < 1) return false;
        done = true;
        onComplete?.Invoke();
        return true;
    }
}

public class LTBezierPath
{
    readonly Vector3[] _pts;
    /// <summary>Points in groups of four, in LeanTween's order: start, end control, start control, end.</summary>
    public LTBezierPath(Vector3[] pts) { _pts = pts; }
    public Vector3 point(float t)
    {
        int curves = Math.Max(1, _pts.Length / 4);
        // Gives each curve of the path an equal share of t, whereas LeanTween's LTBezierPath
        // divides t by each curve's share of the path's length. So on a path whose curves differ
        // in length, the speed along the path differs from LeanTween's.
        var f = Mathf.Clamp01(t) * curves; int i = Math.Min((int)f, curves - 1); var u = f - i;
        Vector3 p0 = _pts[i * 4], p1 = _pts[i * 4 + 2], p2 = _pts[i * 4 + 1], p3 = _pts[i * 4 + 3];
        var v = 1 - u;
        return p0 * (v * v * v) + p1 * (3 * v * v * u) + p2 * (3 * v * u * u) + p3 * (u * u * u);
    }
}

public class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.AfterUpdate += () => { foreach (var t in _tweens.ToList()) if (t.Step(Time.deltaTime)) _tweens.Remove(t); };
        Engine.ResetHooks += () => _tweens.Clear();
    }

    static LTDescr Add(GameObject target, float time, Func<Action<float>> start)
    {
        var d = new LTDescr { target = target, time = time, start = start };
        _tweens.Add(d);
        return d;
    }
    static Action<float> Lerp(float from, float to, Action<float> set) => e => set(from + (to - from) * e);
    static Action<float> Lerp(Vector3 from, Vector3 to, Action<Vector3> set) => e => set(from + (to - from) * e);

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time) => Add(group.gameObject, time, () => Lerp(group.alpha, to, v => group.alpha = v));
    public static LTDescr alpha(GameObject go, float to, float time) => Add(go, time, () =>
    {
        var sprites = go.GetComponentsInChildren<SpriteRenderer>(true);
        var graphics = go.GetComponents<UnityEngine.UI.Graphic>();
        var from = sprites.Length > 0 ? sprites[0].color.a : graphics.Length > 0 ? graphics[0].color.a : 1;
        return Lerp(from, to, v =>
        {
            foreach (var s in sprites) { var c = s.color; c.a = v; s.color = c; }
            foreach (var g in graphics) { var c = g.color; c.a = v; g.color = c; }
        });
    });
    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, time, () => Lerp(go.transform.position, to, v => go.transform.position = v));
    public static LTDescr move(GameObject go, LTBezierPath path, float time) => Add(go, time, () => e => go.transform.position = path.point(e));
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, () => Lerp(go.transform.localPosition, to, v => go.transform.localPosition = v));
    public static LTDescr moveX(GameObject go, float to, float time) => Add(go, time, () => Lerp(go.transform.position.x, to, v => { var p = go.transform.position; p.x = v; go.transform.position = p; }));
    public static LTDescr moveY(GameObject go, float to, float time) => Add(go, time, () => Lerp(go.transform.position.y, to, v => { var p = go.transform.position; p.y = v; go.transform.position = p; }));
    public static LTDescr moveX(RectTransform rt, float to, float time) => Add(rt.gameObject, time, () => Lerp(rt.anchoredPosition.x, to, v => rt.anchoredPosition = new Vector2(v, rt.anchoredPosition.y)));
    public static LTDescr moveY(RectTransform rt, float to, float time) => Add(rt.gameObject, time, () => Lerp(rt.anchoredPosition.y, to, v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v)));
    /// <summary>
    /// Lerps each Euler angle straight from its start to its target, whereas LeanTween's rotate
    /// turns each axis the short way round. For example, from 350 to 10 degrees this stub sweeps
    /// back through 340 degrees instead of turning 20.
    /// </summary>
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Add(go, time, () => Lerp(go.transform.eulerAngles, to, v => go.transform.eulerAngles = v));
    public static LTDescr rotateZ(GameObject go, float to, float time) => Add(go, time, () =>
    {
        var e = go.transform.localEulerAngles;
        return Lerp(e.z, to, v => go.transform.localEulerAngles = new Vector3(e.x, e.y, v));
    });
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () => Lerp(go.transform.localScale, to, v => go.transform.localScale = v));
    public static LTDescr scaleY(GameObject go, float to, float time) => Add(go, time, () => Lerp(go.transform.localScale.y, to, v => { var s = go.transform.localScale; s.y = v; go.transform.localScale = s; }));
    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        var d = Add(go, time, () => e => { });
        d.report = e => from + (to - from) * e;
        return d;
    }

    public static void cancel(GameObject go) => cancel(go, false);
    /// <summary>Drops the object's tweens; with callOnComplete their completion callbacks run.</summary>
    public static void cancel(GameObject go, bool callOnComplete)
    {
        foreach (var t in _tweens.Where(t => t.target == go).ToList())
        {
            _tweens.Remove(t);
            t.done = true;
            if (callOnComplete) t.onComplete?.Invoke();
        }
    }
}
