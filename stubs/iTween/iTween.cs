// Stand-in for the iTween tweening library: a tween is a component on the object it moves, run by
// the frame loop, so it pauses while its object is inactive and ends with it. Keys are
// case-insensitive and whole numbers are taken as floats, as iTween cleans its arguments; every tween
// reaches its end value; onstart/onupdate/oncomplete are sent by name to their target (the tweened
// object by default) with their params, as SendMessage does. A ValueTo's onupdate gets the current
// value. A new tween identical to a running one of its kind is dropped; one that differs replaces it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
        easeInOutElastic, punch
    }

    public enum LoopType { none, loop, pingPong }

    string m_Type;
    Hashtable m_Args;
    float m_Time;
    float m_Delay;
    float m_Running;
    float m_Waited;
    bool m_Started;
    bool m_IsRunning;
    bool m_Reverse;
    bool m_Stopped;
    EaseType m_Ease;
    LoopType m_Loop;
    Action<float> m_Apply;
    Func<object> m_Value;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
            hash.Add(args[i], args[i + 1]);
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires a 'from' and 'to' value.");
            return;
        }
        Launch(target, args, "value");
    }

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "scale");
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "move");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "rotateto");
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "rotateby");
    public static void AudioTo(GameObject target, Hashtable args) => Launch(target, CleanArgs(args), "audio");

    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (!includechildren || target == null)
            return;
        foreach (Transform child in target.transform)
            Stop(child.gameObject, true);
    }

    static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int i)
                value = (float)i;
            else if (value is double d)
                value = (float)d;
            clean[item.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        if (target == null)
            return;
        var tween = target.AddComponent<iTween>();
        tween.m_Type = type;
        tween.m_Args = args;
        // Speed is read but ignored, so a tween given a speed and no time lasts 1 second, whereas
        // iTween derives the time from the amount of change divided by the speed.
        tween.m_Time = args.Contains("time") ? Convert.ToSingle(args["time"]) : args.Contains("speed") ? 1f : 1f;
        tween.m_Delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.m_Ease = ReadEase(args["easetype"]);
        tween.m_Loop = args["looptype"] is LoopType loop ? loop
            : args["looptype"] is string s && Enum.TryParse(s, out LoopType parsed) ? parsed : LoopType.none;
    }

    static EaseType ReadEase(object value)
    {
        if (value is EaseType ease)
            return ease;
        if (value is string s && Enum.TryParse(s, out EaseType parsed))
            return parsed;
        return EaseType.easeOutExpo;
    }

    void Dispose()
    {
        m_Stopped = true;
        m_IsRunning = false;
        Destroy(this);
    }

    void Update()
    {
        if (m_Stopped || m_Args == null)
            return;
        if (!m_Started)
        {
            // Time always advances by Time.deltaTime here, so a paused or scaled time scale slows
            // these tweens too; the ignoretimescale argument, which in iTween makes a tween run on
            // real time, is not read.
            m_Waited += Time.deltaTime;
            if (m_Waited < m_Delay)
                return;
            m_Started = true;
            TweenStart(true);
            if (m_Stopped)
                return;
        }
        else if (!m_IsRunning)
        {
            // Waiting out the delay before a loop starts again.
            m_Waited += Time.deltaTime;
            if (m_Waited < m_Delay)
                return;
            TweenStart(false);
        }
        m_Running += Time.deltaTime;
        Step();
    }

    void TweenStart(bool first)
    {
        CallBack("onstart");
        if (first)
        {
            ConflictCheck();
            if (m_Stopped)
                return;
            GenerateTargets();
        }
        m_Running = 0f;
        m_IsRunning = true;
        if (m_Time <= 0f)
            Step();
    }

    void Step()
    {
        if (!m_IsRunning || m_Stopped)
            return;
        float percentage = m_Time <= 0f ? 1f : Math.Min(1f, m_Running / m_Time);
        if (percentage >= 1f)
        {
            TweenComplete();
            return;
        }
        Apply(percentage);
        CallBack("onupdate");
    }

    void Apply(float percentage)
    {
        float t = m_Reverse ? 1f - percentage : percentage;
        m_Apply?.Invoke(Ease(m_Ease, t));
    }

    void TweenComplete()
    {
        m_IsRunning = false;
        Apply(1f);
        CallBack("onupdate");
        if (m_Loop == LoopType.none)
        {
            Dispose();
        }
        else
        {
            if (m_Loop == LoopType.pingPong)
                m_Reverse = !m_Reverse;
            else
                Apply(0f);
            m_Waited = 0f;
            if (m_Delay <= 0f)
                TweenStart(false);
        }
        CallBack("oncomplete");
    }

    void CallBack(string kind)
    {
        if (!m_Args.Contains(kind))
            return;
        var target = m_Args[kind + "target"] as GameObject ?? gameObject;
        object parameters = kind == "onupdate" && m_Type == "value" ? m_Value() : m_Args[kind + "params"];
        if (m_Args[kind] is string method)
            target.SendMessage(method, parameters, SendMessageOptions.DontRequireReceiver);
    }

    void ConflictCheck()
    {
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || other.m_Stopped || other.m_Type == "value" || m_Type == "value")
                continue;
            if (!other.m_IsRunning || other.m_Type != m_Type)
                continue;
            if (SameArgs(other.m_Args, m_Args))
            {
                Dispose();
                return;
            }
            other.Dispose();
        }
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
            return false;
        foreach (DictionaryEntry item in b)
        {
            if (!a.Contains(item.Key))
                return false;
            if ((string)item.Key != "id" && !Equals(a[item.Key], item.Value))
                return false;
        }
        return true;
    }

    // ------------------------------------------------------------------ targets

    bool IsLocal => m_Args["islocal"] is bool b && b;

    void GenerateTargets()
    {
        Transform t = transform;
        switch (m_Type)
        {
            case "value":
                GenerateValue(m_Args["from"], m_Args["to"]);
                break;
            case "scale":
            {
                Vector3 from = t.localScale;
                Vector3 to = Vector3Arg("scale", from);
                m_Apply = e => t.localScale = Vector3.LerpUnclamped(from, to, e);
                break;
            }
            // Only the position is driven in this stub; iTween's orienttopath, looktarget and
            // related arguments, which turn the object as it moves, are not read.
            case "move":
            {
                bool local = IsLocal;
                Vector3 from = local ? t.localPosition : t.position;
                Action<Vector3> set = v => { if (local) t.localPosition = v; else t.position = v; };
                if (m_Args["path"] is Array path)
                {
                    var points = new List<Vector3>();
                    if (!(m_Args["movetopath"] is bool moveToPath) || moveToPath)
                        points.Add(from);
                    foreach (object p in path)
                        points.Add(p is Transform pt ? (local ? pt.localPosition : pt.position) : (Vector3)p);
                    Vector3[] nodes = points.ToArray();
                    m_Apply = e => set(PathPoint(nodes, e));
                }
                else
                {
                    Vector3 to = Vector3Arg("position", from);
                    m_Apply = e => set(Vector3.LerpUnclamped(from, to, e));
                }
                break;
            }
            case "rotateby":
            {
                bool local = IsLocal;
                Vector3 from = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 amount = m_Args["amount"] is Vector3 a ? a : new Vector3(FloatArg("x", 0f), FloatArg("y", 0f), FloatArg("z", 0f));
                Vector3 to = from + amount * 360f;
                m_Apply = e => SetEuler(t, local, Vector3.LerpUnclamped(from, to, e));
                break;
            }
            case "rotateto":
            {
                bool local = IsLocal;
                Vector3 from = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 target = m_Args["rotation"] is Transform rt ? (local ? rt.localEulerAngles : rt.eulerAngles) : Vector3Arg("rotation", from);
                var to = new Vector3(NearAngle(from.x, target.x), NearAngle(from.y, target.y), NearAngle(from.z, target.z));
                m_Apply = e => SetEuler(t, local, Vector3.LerpUnclamped(from, to, e));
                break;
            }
            case "audio":
            {
                var source = m_Args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
                if (source == null)
                    break;
                float fromVolume = source.volume, fromPitch = source.pitch;
                float toVolume = FloatArg("volume", fromVolume), toPitch = FloatArg("pitch", fromPitch);
                m_Apply = e =>
                {
                    source.volume = fromVolume + (toVolume - fromVolume) * e;
                    source.pitch = fromPitch + (toPitch - fromPitch) * e;
                };
                break;
            }
        }
    }

    void GenerateValue(object from, object to)
    {
        object current = from;
        m_Value = () => current;
        if (from is float f0 && to is float f1)
            m_Apply = e => current = f0 + (f1 - f0) * e;
        else if (from is Vector2 v0 && to is Vector2 v1)
            m_Apply = e => current = Vector2.LerpUnclamped(v0, v1, e);
        else if (from is Vector3 w0 && to is Vector3 w1)
            m_Apply = e => current = Vector3.LerpUnclamped(w0, w1, e);
        else if (from is Color c0 && to is Color c1)
            m_Apply = e => current = Color.LerpUnclamped(c0, c1, e);
        else if (from is Rect r0 && to is Rect r1)
            m_Apply = e => current = new Rect(r0.x + (r1.x - r0.x) * e, r0.y + (r1.y - r0.y) * e, r0.width + (r1.width - r0.width) * e, r0.height + (r1.height - r0.height) * e);
        else
            Debug.LogError("iTween Error: ValueTo() only works with float, Vector2, Vector3, Color and Rect values.");
    }

    static void SetEuler(Transform t, bool local, Vector3 euler)
    {
        if (local)
            t.localEulerAngles = euler;
        else
            t.eulerAngles = euler;
    }

    static float NearAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return from + d;
    }

    float FloatArg(string key, float fallback) => m_Args.Contains(key) ? Convert.ToSingle(m_Args[key]) : fallback;

    Vector3 Vector3Arg(string key, Vector3 current)
    {
        object v = m_Args[key];
        if (v is Vector3 v3)
            return v3;
        if (v is Vector2 v2)
            return new Vector3(v2.x, v2.y, current.z);
        if (v is Transform tr)
            return key == "scale" ? tr.localScale : IsLocal ? tr.localPosition : tr.position;
        return new Vector3(FloatArg("x", current.x), FloatArg("y", current.y), FloatArg("z", current.z));
    }

    /// <summary>A Catmull-Rom spline through the nodes, each span an equal share of the tween.</summary>
    static Vector3 PathPoint(Vector3[] nodes, float t)
    {
        if (nodes.Length == 1)
            return nodes[0];
        int spans = nodes.Length - 1;
        float scaled = Mathf.Clamp(t, 0f, 1f) * spans;
        int i = Math.Min((int)Math.Floor(scaled), spans - 1);
        float u = scaled - i;
        if (t >= 1f)
            return nodes[spans];
        Vector3 p0 = nodes[Math.Max(i - 1, 0)], p1 = nodes[i], p2 = nodes[i + 1], p3 = nodes[Math.Min(i + 2, spans)];
        return 0.5f * ((2f * p1) + (-1f * p0 + p2) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-1f * p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u));
    }

    // ------------------------------------------------------------------ easing (0..1 to 0..1)

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
            case EaseType.easeInOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
            case EaseType.easeInQuint: return t * t * t * t * t;
            case EaseType.easeOutQuint: { float u = t - 1f; return u * u * u * u * u + 1f; }
            case EaseType.easeInOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Math.Max(0f, 1f - t * t));
            case EaseType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(Math.Max(0f, 1f - u * u)); }
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f : (Mathf.Sqrt(Math.Max(0f, 1f - (2f * t - 2f) * (2f * t - 2f))) + 1f) / 2f;
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            case EaseType.easeInOutBack:
            {
                const float s2 = s * 1.525f;
                if (t < 0.5f) return 2f * t * t * ((s2 + 1f) * 2f * t - s2);
                float u = 2f * t - 2f;
                return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
            }
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f) return t;
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * (2f * Mathf.PI / 3f));
            case EaseType.easeOutElastic:
            // In this stub spring and punch reuse the out-elastic curve, whereas iTween gives each
            // of them its own curve.
            case EaseType.spring:
            case EaseType.punch:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f
                    ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f))) / 2f
                    : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f)) / 2f + 1f;
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
