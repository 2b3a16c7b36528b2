// Stand-in for Unity's legacy Animation and the Animator: clips or states by name, each with a
// length and AnimationEvents that fire at their time through a message on the object. Clips built
// in code (SetCurve, AddEvent, AddClip) work the same; their curves move the anchored position,
// scale, position and colour they name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys.Clear(); m_Keys.AddRange(value); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        }

        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>
        /// A key at a time that already has one is added anyway and its index returned, while Unity
        /// refuses it and returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            m_Keys.Add(key);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }

        /// <summary>Linear between keys, held before the first and after the last.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            // The keys' tangents are ignored here, while Unity builds a Hermite curve from
            // inTangent and outTangent, so eased curves give other values between keys than in
            // Unity.
            for (int i = 1; i < m_Keys.Count; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return m_Keys[m_Keys.Count - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        internal sealed class Binding
        {
            public string Path;
            public Type Type;
            public string Property;
            public AnimationCurve Curve;
        }

        internal readonly List<Binding> m_Bindings = new List<Binding>();
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        float m_Length;

        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        /// <summary>The latest key or event time; a clip made by the host may set it directly.</summary>
        public float length
        {
            get
            {
                float length = m_Length;
                foreach (Binding b in m_Bindings)
                {
                    if (b.Curve.length > 0)
                        length = Math.Max(length, b.Curve[b.Curve.length - 1].time);
                }
                foreach (AnimationEvent e in m_Events)
                    length = Math.Max(length, e.time);
                return length;
            }
            // Unity's AnimationClip.length cannot be set; here the set value is a floor that the
            // latest curve key or event time can only raise.
            set { m_Length = value; }
        }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); m_Events.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
            m_Events.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// The legacy flag is not checked, so curves set on any clip are sampled, while Unity
        /// applies SetCurve at runtime to legacy clips only.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
            if (curve != null)
                m_Bindings.Add(new Binding { Path = relativePath, Type = type, Property = propertyName, Curve = curve });
        }

        public void ClearCurves() => m_Bindings.Clear();

        /// <summary>Sets what the curves name on the object at a time of the clip.</summary>
        internal void Sample(GameObject go, float time)
        {
            foreach (Binding b in m_Bindings)
            {
                Transform target = string.IsNullOrEmpty(b.Path) ? go.transform : go.transform.Find(b.Path);
                if (target != null)
                    Apply(target, b.Type, b.Property, b.Curve.Evaluate(time));
            }
        }

        static void Apply(Transform target, Type type, string property, float value)
        {
            int dot = property.LastIndexOf('.');
            if (dot < 0)
                return;
            string name = property.Substring(0, dot).TrimStart('m', '_').ToLowerInvariant();
            int axis = "xyzw".IndexOf(property[dot + 1]);
            int channel = "rgba".IndexOf(property[dot + 1]);
            var rect = target as RectTransform;
            // Property names other than these five are ignored, unlike Unity, which animates any
            // bound property, and the type argument is only checked for colour.
            switch (name)
            {
                case "anchoredposition" when rect != null && axis >= 0:
                    Vector2 p = rect.anchoredPosition;
                    p[axis] = value;
                    rect.anchoredPosition = p;
                    break;
                case "sizedelta" when rect != null && axis >= 0:
                    Vector2 s = rect.sizeDelta;
                    s[axis] = value;
                    rect.sizeDelta = s;
                    break;
                case "localscale" when axis >= 0:
                    Vector3 scale = target.localScale;
                    scale[axis] = value;
                    target.localScale = scale;
                    break;
                case "localposition" when axis >= 0:
                    Vector3 position = target.localPosition;
                    position[axis] = value;
                    target.localPosition = position;
                    break;
                case "color" when channel >= 0:
                    var graphic = (Graphic)target.GetComponent(typeof(Graphic));
                    if (graphic != null && (type == null || type.IsInstanceOfType(graphic)))
                    {
                        Color c = graphic.color;
                        if (channel == 0) c.r = value; else if (channel == 1) c.g = value; else if (channel == 2) c.b = value; else c.a = value;
                        graphic.color = c;
                    }
                    break;
            }
        }

        /// <summary>Fires the events whose time lies in (from, to], or [from, to] on a clip's first frame.</summary>
        internal void FireEvents(GameObject go, float from, float to, bool includeStart)
        {
            foreach (AnimationEvent e in m_Events.ToArray())
            {
                if ((e.time > from || (includeStart && e.time >= from)) && e.time <= to)
                    Dispatch(go, e);
            }
        }

        static void Dispatch(GameObject go, AnimationEvent e)
        {
            foreach (Component c in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = null;
                for (Type t = c.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == e.functionName && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                // A component without a matching method is skipped silently, while Unity logs that
                // the event has no receiver when no component on the object takes it.
                if (method == null)
                    continue;
                object argument = null;
                ParameterInfo[] ps = method.GetParameters();
                if (ps.Length == 1)
                {
                    Type p = ps[0].ParameterType;
                    argument = p == typeof(AnimationEvent) ? e
                        : p == typeof(string) ? e.stringParameter
                        : typeof(Object).IsAssignableFrom(p) ? (object)e.objectReferenceParameter
                        : p == typeof(float) ? (object)e.floatParameter
                        : e.intParameter;
                }
                Engine.CallMethod(c, e.functionName, argument, out bool found);
            }
        }
    }

    public sealed class AnimationState
    {
        internal bool m_JustStarted;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] List<AnimationState> m_States = new List<AnimationState>();
        [NonSerialized] List<string> m_Queue = new List<string>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] => Find(name);

        public bool isPlaying => m_States.Exists(s => s.enabled);

        AnimationState Find(string name) => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = Find(newName);
            if (state != null)
                state.clip = clip;
            else
                m_States.Add(new AnimationState(newName, clip) { wrapMode = wrapMode });
        }

        public AnimationClip GetClip(string name) => Find(name)?.clip;

        public bool IsPlaying(string name) => Find(name)?.enabled ?? false;

        public bool Play() => clip != null && Play(clip.name, PlayMode.StopSameLayer);

        public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            StopOthers(state, mode);
            if (!state.enabled)
                Start(state);
            return true;
        }

        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);

        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);

        /// <summary>
        /// The state itself is returned, and a waiting one is queued by name, while Unity plays a
        /// copy of the state and returns that copy.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null)
                return null;
            if (queue == QueueMode.CompleteOthers && isPlaying)
            {
                m_Queue.Add(animation);
                return state;
            }
            StopOthers(state, mode);
            Start(state);
            return state;
        }

        public void Blend(string animation) => Blend(animation, 1f, 0.3f);
        public void Blend(string animation, float targetWeight) => Blend(animation, targetWeight, 0.3f);

        /// <summary>
        /// targetWeight and fadeLength are ignored: a stopped state starts at once from time zero
        /// at full weight, with none of Unity's fade.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = Find(animation);
            if (state != null && !state.enabled)
                Start(state);
        }

        public void Stop()
        {
            m_Queue.Clear();
            foreach (AnimationState s in m_States)
                StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
                StopState(state);
        }

        public void Sample()
        {
            foreach (AnimationState s in m_States)
            {
                if (s.enabled)
                    s.clip.Sample(gameObject, s.time);
            }
        }

        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (AnimationState s in m_States)
            {
                if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer))
                    StopState(s);
            }
        }

        static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        void Start(AnimationState state)
        {
            state.enabled = true;
            state.time = 0f;
            state.m_JustStarted = true;
        }

        internal override void EngineEnable()
        {
            if (playAutomatically && clip != null && !isPlaying)
                Play();
        }

        internal override bool Ticks => true;

        internal override void EngineTick(float deltaTime)
        {
            foreach (AnimationState state in m_States.ToArray())
            {
                if (!state.enabled || m_Destroyed)
                    continue;
                bool first = state.m_JustStarted;
                state.m_JustStarted = false;
                float from = state.time;
                float to = from + deltaTime * state.speed;
                float length = state.length;
                WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : state.clip.wrapMode;
                if (to < length || mode == WrapMode.ClampForever && from >= length)
                {
                    state.time = Math.Min(to, length);
                    state.clip.Sample(gameObject, state.time);
                    state.clip.FireEvents(gameObject, from, state.time, first);
                    continue;
                }
                // PingPong wraps back to the start like Loop, instead of playing backwards as in
                // Unity.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    state.clip.Sample(gameObject, length);
                    state.clip.FireEvents(gameObject, from, length, first);
                    state.time = length > 0f ? to % length : 0f;
                    state.clip.FireEvents(gameObject, 0f, state.time, true);
                    continue;
                }
                state.time = length;
                state.clip.Sample(gameObject, length);
                state.clip.FireEvents(gameObject, from, length, first);
                if (mode != WrapMode.ClampForever && state.time >= length)
                    StopState(state);
            }
            if (m_Queue.Count > 0 && !isPlaying)
            {
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                AnimationState state = Find(next);
                if (state != null)
                    Start(state);
            }
        }

        internal override void OnCloned(Component original)
        {
            foreach (AnimationState s in ((Animation)original).m_States)
                m_States.Add(new AnimationState(s.name, s.clip) { layer = s.layer, speed = s.speed, wrapMode = s.wrapMode });
        }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The states, by clip name; the first is the state the Animator starts in.</summary>
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        [NonSerialized] AnimationClip m_State;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_JustStarted;
        [NonSerialized] bool m_Stopped;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        AnimationClip FindState(string name)
        {
            if (runtimeAnimatorController == null)
                return null;
            return Array.Find(runtimeAnimatorController.animationClips, c => c.name == name);
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>
        /// The layer argument is ignored: there is a single layer, whose states are the
        /// controller's clips found by name.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip state = FindState(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            m_Stopped = false;
            if (state == m_State && float.IsNegativeInfinity(normalizedTime))
                return;
            m_State = state;
            m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * state.length;
            m_JustStarted = true;
        }

        [Obsolete("use StopPlayback")]
        public void Stop() { m_Stopped = true; }

        /// <summary>
        /// In Unity StopPlayback ends the recorder's playback mode; here, like Stop, it freezes the
        /// current state until the next Play.
        /// </summary>
        public void StopPlayback() { m_Stopped = true; }

        internal override void EngineEnable()
        {
            // keepAnimatorStateOnDisable is false: each enable starts again from the default state
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
            {
                m_State = runtimeAnimatorController.animationClips[0];
                m_Time = 0f;
                m_JustStarted = true;
            }
        }

        internal override bool Ticks => true;

        internal override void EngineTick(float deltaTime)
        {
            if (m_State == null || m_Stopped)
                return;
            AnimationClip state = m_State;
            bool first = m_JustStarted;
            m_JustStarted = false;
            float from = m_Time, to = from + deltaTime * speed, length = state.length;
            if (to < length)
            {
                m_Time = to;
                state.Sample(gameObject, to);
                state.FireEvents(gameObject, from, to, first);
            }
            else if (state.isLooping && length > 0f)
            {
                state.FireEvents(gameObject, from, length, first);
                m_Time = to % length;
                state.FireEvents(gameObject, 0f, m_Time, true);
            }
            else if (from < length || first)
            {
                m_Time = length;
                state.Sample(gameObject, length);
                state.FireEvents(gameObject, from, length, first);
            }
        }
    }
}
