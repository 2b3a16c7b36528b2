// Stand-in for the Unity player loop. Not part of Unity's API: the host calls Engine.Frame() once a
// frame and uses the few members marked "host" to load its scene, register prefabs, pass input and
// pause or quit. Everything else here carries Unity's semantics for the game's scripts: Awake when an
// object is first active, OnEnable/OnDisable, Start before the first Update, Update, coroutines,
// Invoke, LateUpdate, end-of-frame coroutines and Destroy at the end of the frame; SendMessage by
// name to private methods with numbers converted to the parameter's type.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        static bool s_Loading;
        static int s_Cloning;
        static bool s_InEndOfFrame;
        static bool s_ListsDirty;

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        /// <summary>Set by Application.Quit; the host then calls Quit() and ends.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---------------------------------------------------------------- host

        /// <summary>Host: objects made until EndLoad() wake together, as a loaded scene does.</summary>
        public static void BeginLoad() { s_Loading = true; }

        /// <summary>Host: Awake and OnEnable for every active object of the loaded scene.</summary>
        public static void EndLoad()
        {
            s_Loading = false;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Transform.m_Parent == null && go.activeInHierarchy && !go.m_IsAsset)
                    OnBecameActive(go);
            }
        }

        /// <summary>Host: makes an object tree a prefab that Resources.Load("Prefabs/...") gives.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            MarkAsset(prefab);
            s_Prefabs[path] = prefab;
        }

        static void MarkAsset(GameObject go)
        {
            go.m_IsAsset = true;
            s_ListsDirty = true;
            foreach (Transform child in go.m_Transform.m_Children)
                MarkAsset(child.m_GameObject);
        }

        internal static GameObject FindPrefab(string path)
        {
            s_Prefabs.TryGetValue(path, out GameObject prefab);
            return prefab;
        }

        /// <summary>Thread-safe: runs the action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        /// <summary>Host: one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();

            while (s_Posted.TryDequeue(out Action action))
                Guard(action);

            // Neither FixedUpdate nor OnGUI is sent in this loop, while Unity's player loop sends
            // both.
            RunStarts();
            RunInvokes();
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled)
                    CallMessage(mb, "Update");
            }
            RunCoroutines(false);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.Ticks && b.isActiveAndEnabled)
                    Guard(() => b.EngineTick(Time.deltaTime));
            }
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled)
                    CallMessage(mb, "LateUpdate");
            }
            RunCoroutines(true);
            RunDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Host: the application loses or regains focus (OnApplicationPause).</summary>
        public static void Pause(bool paused)
        {
            // Only OnApplicationPause is sent here, while Unity also sends OnApplicationFocus when
            // the application gains or loses focus.
            foreach (MonoBehaviour mb in ActiveMonoBehaviours())
                CallMessage(mb, "OnApplicationPause", paused);
            if (!paused)
                Time.SkipPausedTime();
        }

        /// <summary>Host: the application ends (OnApplicationQuit, then the saved values are written).</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in ActiveMonoBehaviours())
                CallMessage(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Host: every object of the scene, in the order it was made.</summary>
        public static IList<GameObject> SceneObjects()
        {
            if (s_ListsDirty)
            {
                s_Objects.RemoveAll(go => go.m_Destroyed || go.m_IsAsset);
                s_Behaviours.RemoveAll(b => b.m_Destroyed || b.m_GameObject.m_IsAsset);
                s_ListsDirty = false;
            }
            return s_Objects;
        }

        static List<MonoBehaviour> ActiveMonoBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Behaviour b in s_Behaviours)
            {
                if (b is MonoBehaviour mb && mb.isActiveAndEnabled && !mb.m_GameObject.m_IsAsset)
                    list.Add(mb);
            }
            return list;
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void RegisterObject(GameObject go) => s_Objects.Add(go);

        static bool Live(GameObject go) => !s_Loading && s_Cloning == 0 && !go.m_IsAsset;

        internal static void OnComponentAdded(Component c)
        {
            if (c is Behaviour b)
                s_Behaviours.Add(b);
            if (c is Behaviour behaviour && Live(c.m_GameObject) && c.m_GameObject.activeInHierarchy)
                Wake(behaviour);
        }

        internal static void OnBecameActive(GameObject go)
        {
            if (!Live(go))
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && !b.m_Destroyed && go.activeInHierarchy)
                    Wake(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
                    OnBecameActive(child.m_GameObject);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                if (b is MonoBehaviour mb)
                    CallMessage(mb, "Awake");
            }
            if (b.m_Enabled && !b.m_EnabledState && b.isActiveAndEnabled)
                Enable(b);
        }

        static void Enable(Behaviour b)
        {
            b.m_EnabledState = true;
            if (b is MonoBehaviour mb)
            {
                if (!mb.m_Started && !s_PendingStart.Contains(mb))
                    s_PendingStart.Add(mb);
                CallMessage(mb, "OnEnable");
            }
            else
            {
                Guard(b.EngineEnable);
            }
        }

        static void Disable(Behaviour b)
        {
            b.m_EnabledState = false;
            if (b is MonoBehaviour mb)
                CallMessage(mb, "OnDisable");
        }

        internal static void OnBecameInactive(GameObject go)
        {
            if (go.m_IsAsset)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_EnabledState)
                    Disable(b);
                if (c is MonoBehaviour mb)
                    StopCoroutine(mb, (object)null);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                    OnBecameInactive(child.m_GameObject);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !Live(b.m_GameObject) || !b.m_GameObject.activeInHierarchy)
                return;
            if (b.m_Enabled)
                Wake(b);
            else if (b.m_EnabledState)
                Disable(b);
        }

        internal static void OnParentChanged(GameObject go, bool wasActive)
        {
            if (!Live(go))
                return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
                OnBecameActive(go);
            else if (wasActive && !now)
                OnBecameInactive(go);
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] pending = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                bool ran = false;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_Destroyed || mb.m_Started)
                        continue;
                    if (!mb.isActiveAndEnabled)
                        continue;
                    mb.m_Started = true;
                    ran = true;
                    CallMessage(mb, "Start");
                }
                if (!ran)
                    break;
            }
        }

        internal static void ReplaceTransform(GameObject go, RectTransform rect)
        {
            Transform old = go.m_Transform;
            rect.m_GameObject = go;
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rect;
                rect.m_Children.Add(child);
            }
            go.m_Components[go.m_Components.IndexOf(old)] = rect;
            go.m_Transform = rect;
            old.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0)
                return;
            var due = new List<Object>();
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].Value <= Time.time)
                {
                    due.Add(s_DestroyQueue[i].Key);
                    s_DestroyQueue.RemoveAt(i--);
                }
            }
            foreach (Object obj in due)
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            // Destroying a Transform does nothing here and logs nothing, while Unity logs an error
            // that a Transform cannot be destroyed.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    OnBecameInactive(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.m_EnabledState)
                        Disable(b);
                    if (b is MonoBehaviour mb)
                        Forget(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                s_ListsDirty = true;
            }
            else if (!(obj is Component))
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    Forget(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_ListsDirty = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            if (mb.m_Awoken && !mb.m_GameObject.m_IsAsset)
                CallMessage(mb, "OnDestroy");
            StopCoroutine(mb, (object)null);
            CancelInvoke(mb, null);
            s_PendingStart.Remove(mb);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo[] FindMethods(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo[] found))
                return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        list.Add(m);
                }
            }
            found = list.ToArray();
            s_Methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a method by name on one component; returns what it returned.</summary>
        internal static object CallMethod(Component target, string name, object arg, out bool found)
        {
            MethodInfo[] methods = FindMethods(target.GetType(), name);
            found = methods.Length > 0;
            if (!found)
                return null;
            MethodInfo method = methods[0];
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == (arg == null ? 0 : 1))
                {
                    method = m;
                    break;
                }
            }
            ParameterInfo[] ps = method.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ConvertArgument(arg, ps[0].ParameterType) };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static object ConvertArgument(object arg, Type type)
        {
            if (arg == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg))
                return arg;
            if (type.IsEnum && arg is IConvertible)
                return Enum.ToObject(type, Convert.ToInt64(arg));
            if (arg is IConvertible && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)))
                return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
            if (arg is Vector3 v3 && type == typeof(Vector2))
                return (Vector2)v3;
            if (arg is Vector2 v2 && type == typeof(Vector3))
                return (Vector3)v2;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>A lifecycle message: a method returning IEnumerator runs as a coroutine.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object arg = null)
        {
            if (mb.m_Destroyed)
                return;
            object result = CallMethod(mb, name, arg, out bool found);
            if (result is IEnumerator routine)
                StartCoroutine(mb, routine);
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            if (go == null)
                return;
            // No error is logged here when no component has the method, while Unity's
            // GameObject.SendMessage logs one by default because it requires a receiver.
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    object result = CallMethod(mb, name, value, out bool found);
                    if (result is IEnumerator routine)
                        StartCoroutine(mb, routine);
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.m_Done)
                    return;
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.m_Routine.Current;
                c.m_Frame = Time.frameCount;
                c.m_EndOfFramePhase = s_InEndOfFrame;
                if (y is Coroutine child)
                {
                    if (child.m_Done)
                        continue;
                    child.m_Waiter = c;
                    c.m_Wait = Coroutine.Wait.Routine;
                }
                else if (y is CustomYieldInstruction custom)
                {
                    c.m_Wait = Coroutine.Wait.Custom;
                    c.m_Custom = custom;
                }
                else if (y is IEnumerator nested)
                {
                    Coroutine inner = StartCoroutine(c.m_Owner, nested);
                    if (inner == null || inner.m_Done)
                        continue;
                    inner.m_Waiter = c;
                    c.m_Wait = Coroutine.Wait.Routine;
                }
                else if (y is WaitForSeconds seconds)
                {
                    c.m_Wait = Coroutine.Wait.Seconds;
                    c.m_Until = Time.time + seconds.m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = Coroutine.Wait.EndOfFrame;
                }
                else
                {
                    c.m_Wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            Coroutine waiter = c.m_Waiter;
            c.m_Waiter = null;
            if (waiter != null && !waiter.m_Done)
                Step(waiter);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                    continue;
                bool resume;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.EndOfFrame:
                        resume = endOfFrame && (c.m_Frame < Time.frameCount || !c.m_EndOfFramePhase);
                        break;
                    case Coroutine.Wait.NextFrame:
                        resume = !endOfFrame && c.m_Frame < Time.frameCount;
                        break;
                    case Coroutine.Wait.Seconds:
                        resume = !endOfFrame && c.m_Frame < Time.frameCount && Time.time >= c.m_Until;
                        break;
                    case Coroutine.Wait.Custom:
                        resume = !endOfFrame && c.m_Frame < Time.frameCount && !c.m_Custom.keepWaiting;
                        break;
                    default:
                        resume = false;
                        break;
                }
                if (resume)
                    Step(c);
            }
            s_InEndOfFrame = false;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object which)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner != (object)owner)
                    continue;
                // Given a string, this stops every coroutine of the owner whose routine type name
                // contains the name in angle brackets, however it was started, while Unity's
                // StopCoroutine(string) stops only coroutines started with StartCoroutine(string).
                if (which == null || which == (object)c || which == c.m_Routine
                    || (which is string name && c.m_Routine.GetType().Name.Contains("<" + name + ">")))
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                }
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Time > Time.time || !s_Invokes.Contains(e))
                    continue;
                if (e.Repeat > 0f)
                    e.Time += e.Repeat;
                else
                    s_Invokes.Remove(e);
                // A missing method is skipped silently here, while Unity logs that the invoked
                // method couldn't be called.
                if (!e.Owner.m_Destroyed)
                    CallMethod(e.Owner, e.Method, null, out bool found);
            }
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
                return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            s_Cloning++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component src)
                        CopyFields(src, (Component)pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.m_Transform;
                if (parent != null)
                {
                    t.m_Parent = parent;
                    parent.m_Children.Add(t);
                }
                if (placement != null)
                {
                    t.position = placement.Item1;
                    t.rotation = placement.Item2;
                }
            }
            finally
            {
                s_Cloning--;
            }
            if (clone.activeInHierarchy)
                OnBecameActive(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (copy is Behaviour b)
                {
                    b.m_Enabled = ((Behaviour)c).m_Enabled;
                    s_Behaviours.Add(b);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!builtIn && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                        continue;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, out object value))
                        f.SetValue(dst, value);
                }
            }
            dst.OnCloned(src);
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            // A null field of a [Serializable] class stays null in the clone here, while Unity's
            // serialization gives such fields a new instance instead of null.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
                return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped))
                    result = mapped;
                return true;
            }
            if (v.GetType().IsValueType)
                return true;
            if (v is Array array)
            {
                Type elementType = array.GetType().GetElementType();
                Array copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (CopyValue(array.GetValue(i), elementType, map, out object element))
                        copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                Type elementType = vt.GetGenericArguments()[0];
                foreach (object item in (IList)v)
                {
                    CopyValue(item, elementType, map, out object element);
                    list.Add(element);
                }
                result = list;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(vt);
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsNotSerialized && CopyValue(f.GetValue(v), f.FieldType, map, out object value))
                        f.SetValue(copy, value);
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
