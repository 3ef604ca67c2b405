// Stand-in for LeanTween (the tweening library): real tweens on the engine clock, driven by an updater
// object of its own. A tween takes its start value when it starts (after its delay), updates every frame
// and completes at its end; repeat, ping-pong, cancel and sequences as LeanTween has them. Easing is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { easeShake }

public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget, started, cancelled, backwards;
    internal float delay, duration, elapsed;
    internal int legs = 1;
    internal bool repeatSet, pingPong;
    internal Func<Vector4> from;
    internal Vector4 start, to;
    internal Action<Vector4> apply, update;
    internal Action onStart, onComplete;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { update = v => onUpdate(v.x); return this; }
    public LTDescr setOnUpdate(Action<Vector2> onUpdate) { update = v => onUpdate(new Vector2(v.x, v.y)); return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { update = v => onUpdate(v); return this; }
    public LTDescr setRepeat(int repeat) { legs = repeat; repeatSet = true; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; if (!repeatSet) legs = -1; return this; }
    public LTDescr setLoopPingPong(int loops) { pingPong = true; legs = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setEase(LeanTweenType ease) { return this; }
    public LTDescr setEaseLinear() { return this; }
    public LTDescr setEaseOutExpo() { return this; }
    public LTDescr setEaseInOutExpo() { return this; }
    public LTDescr setEaseOutBack() { return this; }
    public LTDescr setEaseInOutBack() { return this; }
    public LTDescr setEaseOutElastic() { return this; }
    public LTDescr setEaseInElastic() { return this; }
    public LTDescr setEaseOutBounce() { return this; }
    public LTDescr setEaseOutQuad() { return this; }

    // Returns true once the tween is over.
    internal bool Step(float dt)
    {
        if (cancelled || (hasTarget && target == null)) return true;
        if (!started)
        {
            delay -= dt;
            if (delay > 0) return false;
            started = true;
            onStart?.Invoke();
            start = from();
            dt = -delay;
        }
        elapsed += dt;
        var t = duration <= 0 ? 1f : Math.Min(1f, elapsed / duration);
        var value = backwards ? Vector4.Lerp(to, start, t) : Vector4.Lerp(start, to, t);
        apply?.Invoke(value);
        update?.Invoke(value);
        if (t < 1f) return false;
        if (legs != -1 && --legs <= 0)
        {
            onComplete?.Invoke();
            return true;
        }
        elapsed = 0;
        if (pingPong) backwards = !backwards;
        return false;
    }
}

// Steps through its items one after another.
public class LTSeq
{
    float mTotalDelay;

    public LTSeq append(LTDescr tween)
    {
        tween.delay += mTotalDelay;
        mTotalDelay = tween.delay + tween.duration;
        return this;
    }

    public LTSeq append(Action callback)
    {
        LeanTween.Add(null, () => default(Vector4), default(Vector4), 0f, null).setDelay(mTotalDelay).setOnComplete(callback);
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> sTweens = new List<LTDescr>();
    static LeanTween sUpdater;

    void Update()
    {
        foreach (var tween in sTweens.ToList())
            if (!tween.cancelled && tween.Step(Time.deltaTime)) sTweens.Remove(tween);
    }

    internal static LTDescr Add(GameObject target, Func<Vector4> from, Vector4 to, float time, Action<Vector4> apply)
    {
        if (sUpdater == null)
        {
            sTweens.Clear();
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            sUpdater = go.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, hasTarget = target != null, from = from, to = to, duration = time, apply = apply };
        sTweens.Add(tween);
        return tween;
    }

    static Vector4 V(float x) { return new Vector4(x, 0, 0, 0); }
    static Vector4 V(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
    static Vector3 V3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

    public static void cancel(GameObject gameObject)
    {
        foreach (var tween in sTweens.Where(t => t.target == gameObject && gameObject != null).ToList())
        {
            tween.cancelled = true;
            sTweens.Remove(tween);
        }
    }

    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject); }

    public static LTSeq sequence() { return new LTSeq(); }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, () => V(t.localScale), V(to), time, v => t.localScale = V3(v));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }

    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, () => V(rectTrans.anchoredPosition.x), V(to), time,
            v => rectTrans.anchoredPosition = new Vector2(v.x, rectTrans.anchoredPosition.y));
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, () => V(rectTrans.anchoredPosition.y), V(to), time,
            v => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, v.x));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, () => V(t.localPosition.x), V(to), time,
            v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, () => V(t.localPosition.y), V(to), time,
            v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Add(gameObject, () => V(t.localRotation.eulerAngles), V(to), time, v => t.localRotation = Quaternion.Euler(V3(v)));
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        var graphic = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, () => V(graphic.color.a), V(to), time,
            v => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, v.x));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, () => V(canvasGroup.alpha), V(to), time, v => canvasGroup.alpha = v.x);
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        var graphic = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, () => graphic.color, to, time, v => graphic.color = v);
    }

    public static LTDescr value(float from, float to, float time) { return Add(null, () => V(from), V(to), time, null); }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Add(gameObject, () => V(from), V(to), time, null); }
    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) { return Add(gameObject, () => V(from), V(to), time, null); }
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) { return Add(gameObject, () => V(from), V(to), time, null); }
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time) { return Add(gameObject, () => from, to, time, null); }
}

public static class LTDescrVector3
{
    // An extension, so that an untyped lambda assigning a Vector2 is not ambiguous.
    public static LTDescr setOnUpdate(this LTDescr tween, Action<Vector3> onUpdate)
    {
        tween.update = v => onUpdate(new Vector3(v.x, v.y, v.z));
        return tween;
    }
}
