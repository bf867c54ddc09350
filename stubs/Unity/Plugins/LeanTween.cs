// Stand-in for the LeanTween plug-in (LeanTween, LTDescr, LeanTweenType): each tween runs over
// StubEngine's frames, eases and applies its value, calls setOnUpdate each frame and setOnComplete
// at the end; loops, ping-pong, delay and cancel are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutCubic, easeOutQuint, easeOutSine, easeInExpo }

public class LTDescr
{
    private static int s_NextId;

    internal readonly GameObject m_Target;
    internal readonly bool m_HasTarget;
    internal float m_Time, m_Delay, m_Passed;
    internal LeanTweenType m_Ease = LeanTweenType.linear;
    internal int m_Loops = 1, m_LoopsDone;
    internal bool m_PingPong, m_Reverse, m_Begun, m_DestroyOnComplete, m_IsValue;
    internal float m_From, m_To;
    internal Action m_Begin, m_OnComplete;
    internal Action<float> m_Apply, m_OnUpdate;
    internal Action<Color> m_OnUpdateColor;

    internal LTDescr(GameObject target, float time)
    {
        // Ids here run 1, 2, 3 and are never reused; the real LeanTween packs a slot index and a
        // counter into each id.
        id = ++s_NextId;
        m_Target = target;
        m_HasTarget = !(target is null);
        m_Time = time;
    }

    public int id { get; }

    public LTDescr setDelay(float delay) { m_Delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { m_Ease = easeType; return this; }
    public LTDescr setOnComplete(Action onComplete) { m_OnComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { m_OnUpdate = onUpdate; return this; }
    public LTDescr setOnUpdateColor(Action<Color> onUpdate) { m_OnUpdateColor = onUpdate; return this; }
    public LTDescr setDestroyOnComplete(bool doesDestroy) { m_DestroyOnComplete = doesDestroy; return this; }
    /// <summary>Plays that many times; a negative count loops for ever.</summary>
    public LTDescr setLoopCount(int loopCount) { m_Loops = loopCount == 0 ? 1 : loopCount; return this; }
    public LTDescr setRepeat(int repeat) { return setLoopCount(repeat); }
    /// <summary>There and back that many times; zero or negative loops for ever.</summary>
    public LTDescr setLoopPingPong(int loops) { m_PingPong = true; m_Loops = loops <= 0 ? -1 : loops; return this; }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
            case LeanTweenType.easeOutQuint: return 1 - (float)Math.Pow(1 - t, 5);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            default: return t;
        }
    }

    /// <summary>Advances by dt; true once finished.</summary>
    internal bool Advance(float dt)
    {
        m_Passed += dt;
        if (m_Passed < m_Delay) return false;
        if (!m_Begun) { m_Begun = true; m_Begin?.Invoke(); }
        float r = m_Time <= 0 ? 1f : Mathf.Clamp01((m_Passed - m_Delay) / m_Time);
        float e = Ease(m_Ease, m_Reverse ? 1 - r : r);
        m_Apply?.Invoke(e);
        m_OnUpdate?.Invoke(m_IsValue ? m_From + (m_To - m_From) * e : e);
        if (r < 1f) return false;
        if (m_PingPong && !m_Reverse) { m_Reverse = true; Restart(); return false; }
        m_Reverse = false;
        m_LoopsDone++;
        if (m_Loops < 0 || m_LoopsDone < m_Loops) { Restart(); return false; }
        return true;
    }

    private void Restart() { m_Passed = 0; m_Delay = 0; }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    static LeanTween() { StubEngine.FrameTick += () => Tick(Time.deltaTime); }

    private static void Tick(float dt)
    {
        foreach (var d in s_Tweens.ToArray())
        {
            if (!s_Tweens.Contains(d)) continue;
            if (d.m_HasTarget && d.m_Target == null) { s_Tweens.Remove(d); continue; }
            bool done;
            try { done = d.Advance(dt); }
            catch (Exception e) { Debug.LogException(e); done = true; }
            if (!done) continue;
            s_Tweens.Remove(d);
            try { d.m_OnComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            if (d.m_DestroyOnComplete && d.m_Target != null) Destroy(d.m_Target);
        }
    }

    private static LTDescr Add(GameObject go, float time, Action<LTDescr> begin)
    {
        var d = new LTDescr(go, time);
        d.m_Begin = () => begin(d);
        s_Tweens.Add(d);
        return d;
    }

    private static Action<float> Lerp(float from, float to, Action<float> set) { return e => set(from + (to - from) * e); }

    private static LTDescr Value(GameObject go, float from, float to, float time)
    {
        var d = new LTDescr(go, time) { m_IsValue = true, m_From = from, m_To = to };
        s_Tweens.Add(d);
        return d;
    }

    /// <summary>setOnUpdate of a value tween gets the value from..to, not the eased ratio.</summary>
    public static LTDescr value(float from, float to, float time) { return Value(null, from, to, time); }

    public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Value(gameObject, from, to, time); }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = Value(gameObject, from, to, time);
        d.m_Apply = Lerp(from, to, callOnUpdate);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        var d = new LTDescr(gameObject, time);
        d.m_Apply = e => d.m_OnUpdateColor?.Invoke(Color.Lerp(from, to, e));
        s_Tweens.Add(d);
        return d;
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, d =>
        {
            // Only an NGUI UIRect on the object is faded, and without one the tween runs with no
            // effect; the real alpha fades renderer materials and has no NGUI support.
            var rect = gameObject.GetComponent<UIRect>();
            if (rect != null) d.m_Apply = Lerp(rect.alpha, to, a => { if (rect != null) rect.alpha = a; });
        });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, d =>
        {
            var from = gameObject.transform.localPosition;
            d.m_Apply = e => gameObject.transform.localPosition = from + (to - from) * e;
        });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, d =>
        {
            var t = gameObject.transform;
            d.m_Apply = Lerp(t.localPosition.x, to, x => { var p = t.localPosition; p.x = x; t.localPosition = p; });
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, d =>
        {
            var t = gameObject.transform;
            d.m_Apply = Lerp(t.localPosition.y, to, y => { var p = t.localPosition; p.y = y; t.localPosition = p; });
        });
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Add(gameObject, time, d =>
        {
            var from = gameObject.transform.localRotation;
            d.m_Apply = e => gameObject.transform.localRotation = from * Quaternion.AngleAxis(add * e, axis);
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, d =>
        {
            var from = gameObject.transform.localScale;
            d.m_Apply = e => gameObject.transform.localScale = from + (to - from) * e;
        });
    }

    /// <summary>Calls back once the time has passed.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var d = new LTDescr(null, delayTime);
        d.m_OnComplete = callback;
        s_Tweens.Add(d);
        return d;
    }

    public static void cancel(GameObject gameObject) { s_Tweens.RemoveAll(d => d.m_HasTarget && d.m_Target == (object)gameObject); }
    public static void cancel(GameObject gameObject, int uniqueId) { s_Tweens.RemoveAll(d => d.id == uniqueId && d.m_Target == (object)gameObject); }
    public static void cancel(int uniqueId) { s_Tweens.RemoveAll(d => d.id == uniqueId); }
}
