// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine, the control surface for the start program and tests), lifecycle callbacks found by name, coroutines, Invoke, Destroy, Instantiate and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Engine.Wait wait;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal Coroutine parent;
    }

    // Runs the scene: one Step is one frame (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, Destroy).
    public static partial class Engine
    {
        public static float DeltaTime = 1f / 30f;
        public static Action<string> SceneLoader;
        public static int ExceptionCount;
        public static bool QuitRequested;
        // Layer names of the project settings (LayerMask.NameToLayer); the start program may name the project's own layers.
        public static readonly string[] LayerNames = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water" }.Concat(new string[27]).ToArray();

        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Until }
        sealed class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<MonoBehaviour> running = new List<MonoBehaviour>();
        static readonly List<Component> ticking = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<string> levelNames = new List<string>();
        static string pendingLevel;
        static bool pendingAdditive;
        static AsyncOperation pendingOperation;
        static float fixedTimeLeft;
        static int building;

        public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / DeltaTime - 1e-4));

        // Makes an asset that Resources.Load returns for this path (a prefab GameObject leaves the scene and becomes an asset).
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g) MakeAsset(g);
            resources[path] = asset;
        }
        internal static void MakeAsset(GameObject g)
        {
            foreach (GameObject d in g.Descendants(true)) { d.isAsset = true; scene.Remove(d); foreach (var c in d.components.OfType<MonoBehaviour>()) Refresh(c); }
        }

        public static void Step()
        {
            if (pendingLevel != null) LoadPendingLevel();
            Time.frameCount++;
            // realtimeSinceStartup grows by the fixed DeltaTime on each frame, not by wall-clock
            // time as in Unity.
            Time.realtimeSinceStartup += DeltaTime;
            float dt = Math.Min(DeltaTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (var b in running.ToArray()) if (b.enabledCalled && !b.startCalled) { b.startCalled = true; CallByName(b, "Start"); }
            fixedTimeLeft += dt;
            while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Phase("FixedUpdate");
                Physics.SendTriggers();
                Resume(Wait.Fixed);
                Time.inFixedStep = false;
            }
            Phase("Update");
            Resume(Wait.Frame);
            foreach (var inv in invocations.ToArray())
            {
                if (!invocations.Contains(inv) || Time.time < inv.at) continue;
                invocations.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method);
                if (m != null) Call(inv.owner, m, null);
            }
            foreach (var c in ticking.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy && !c.go.isAsset && (!(c is Behaviour b) || b.enabled)) Guard(() => c.Tick(dt));
            Phase("LateUpdate");
            GUILayout.Labels.Clear();
            // OnGUI runs once per frame here, whereas Unity calls it several times per frame, once
            // for each GUI event such as layout and repaint.
            Phase("OnGUI");
            Resume(Wait.EndOfFrame);
            foreach (var entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time) { destroyQueue.Remove(entry); DestroyNow(entry.Key); }
            Input.EndFrame();
            // PlayerPrefs is written at the end of every frame that changed it, while Unity writes
            // it on quit or on an explicit Save.
            PlayerPrefs.Save();
            if (pendingLevel != null) LoadPendingLevel();
        }

        // Ends every object and puts time and the random numbers back to their start (for tests).
        public static void Reset()
        {
            foreach (GameObject g in scene.ToArray()) if (g.transform.parentTransform == null) DestroyNow(g);
            scene.Clear(); running.Clear(); ticking.Clear(); coroutines.Clear(); invocations.Clear(); destroyQueue.Clear(); resources.Clear(); levelNames.Clear();
            pendingLevel = null; pendingOperation = null; fixedTimeLeft = 0f; ExceptionCount = 0;
            Time.Reset(); Input.Clear(); Physics.Clear(); Random.Reset();
            Application.loadedLevelName = "";
        }

        static void Phase(string method)
        {
            foreach (var b in running.ToArray())
            {
                if (!b.enabledCalled || !b.startCalled) continue;
                var m = FindMethod(b.GetType(), method);
                if (m != null) Call(b, m, null);
            }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { ExceptionCount++; Debug.LogException(e); }
        }

        // ---- callbacks by name ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }
        internal static void CallByName(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m != null) Call(b, m, null);
        }
        // Calls a script method with its one argument if it takes one; a method that returns IEnumerator runs as a coroutine.
        internal static void Call(MonoBehaviour target, MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                if (m.Invoke(target, args) is IEnumerator e) StartCoroutine(target, e);
            }
            catch (Exception e) { ExceptionCount++; Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }
        internal static void Message(GameObject[] targets, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    var m = FindMethod(b.GetType(), method);
                    if (m == null) continue;
                    received = true;
                    Call(b, m, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return typesByName[name] = t;
        }

        // ---- lifecycle ----
        internal static void Register(GameObject g) => scene.Add(g);
        internal static void ComponentAdded(Component c)
        {
            if (c.Ticks) ticking.Add(c);
            if (c is MonoBehaviour b) Refresh(b);
        }
        internal static void RefreshTree(GameObject g)
        {
            if (building > 0) return;
            foreach (GameObject d in g.Descendants(true).ToArray())
                foreach (var b in d.components.OfType<MonoBehaviour>().ToArray()) Refresh(b);
        }
        // Awake once the object is active, OnEnable/OnDisable as the script's enabled state in an active object changes.
        internal static void Refresh(Behaviour behaviour)
        {
            if (building > 0 || !(behaviour is MonoBehaviour b)) return;
            bool Live() => !b.destroyed && !b.go.destroyed && !b.go.isAsset && b.go.activeInHierarchy;
            if (Live() && !b.awakeCalled) { b.awakeCalled = true; CallByName(b, "Awake"); }
            bool on = Live() && b.enabled;
            if (on && !b.enabledCalled) { b.enabledCalled = true; running.Add(b); CallByName(b, "OnEnable"); }
            else if (!on && b.enabledCalled) { b.enabledCalled = false; running.Remove(b); CallByName(b, "OnDisable"); }
            if (!Live()) StopCoroutines(b);
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.Descendants(true).ToArray();
                var scripts = all.SelectMany(d => d.components.OfType<MonoBehaviour>()).ToArray();
                foreach (var b in scripts) if (b.enabledCalled) { b.enabledCalled = false; running.Remove(b); CallByName(b, "OnDisable"); }
                foreach (var b in scripts) if (b.awakeCalled && !b.destroyed) CallByName(b, "OnDestroy");
                foreach (GameObject d in all)
                {
                    foreach (var c in d.components) EndComponent(c);
                    d.destroyed = true;
                    scene.Remove(d);
                }
                g.transform.parentTransform?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is skipped silently here, while Unity refuses it and logs
                // an error.
                if (c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    if (b.enabledCalled) { b.enabledCalled = false; running.Remove(b); CallByName(b, "OnDisable"); }
                    if (b.awakeCalled) CallByName(b, "OnDestroy");
                }
                EndComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void EndComponent(Component c)
        {
            c.destroyed = true;
            ticking.Remove(c);
            if (c is MonoBehaviour b) { StopCoroutines(b); invocations.RemoveAll(i => i.owner == b); }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception e) { ExceptionCount++; Debug.LogException(e); Finish(co); return; }
            object y = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.waitingFor = null;
            switch (y)
            {
                case WaitForSeconds w: co.wait = Wait.Seconds; co.resumeAt = Time.time + w.seconds; break;
                case WaitForFixedUpdate _: co.wait = Wait.Fixed; break;
                case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; break;
                case Coroutine child: co.wait = Wait.Until; co.waitingFor = child; if (child.done) Advance(co); else child.parent = co; break;
                case IEnumerator nested:
                    co.wait = Wait.Until;
                    var sub = new Coroutine { owner = co.owner, routine = nested, parent = co };
                    co.waitingFor = sub;
                    coroutines.Add(sub);
                    Advance(sub);
                    break;
                case WWW _: case AsyncOperation _: co.wait = Wait.Until; co.waitingFor = y; break;
                default: co.wait = Wait.Frame; break;
            }
        }
        static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            coroutines.Remove(co);
            var p = co.parent;
            if (p != null && !p.done && p.waitingFor == co) Advance(p);
        }
        static bool Ready(Coroutine co, Wait phase)
        {
            switch (co.wait)
            {
                case Wait.Frame: return phase == Wait.Frame && co.yieldFrame < Time.frameCount;
                case Wait.Seconds: return phase == Wait.Frame && Time.time >= co.resumeAt && co.yieldFrame < Time.frameCount;
                case Wait.Until:
                    return phase == Wait.Frame && (co.waitingFor is WWW w ? w.isDone : co.waitingFor is AsyncOperation a ? a.isDone : ((Coroutine)co.waitingFor).done);
                default: return co.wait == phase;
            }
        }
        static void Resume(Wait phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == owner) { co.done = true; coroutines.Remove(co); }
        }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time });

        // ---- finding ----
        internal static IEnumerable<GameObject> SceneObjects() => scene.ToArray();
        internal static GameObject FindByPath(string path)
        {
            string[] parts = path.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Length == 0) return null;
            foreach (GameObject g in scene)
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.transform.parentTransform;
                int i = parts.Length - 2;
                for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parentTransform;
                if (i < 0 && (!path.StartsWith("/") || t == null)) return g;
            }
            return null;
        }
        internal static Object[] FindObjects(Type type, bool includeInactive, bool includeAssets)
        {
            IEnumerable<GameObject> gos = scene.Where(g => includeInactive || g.activeInHierarchy);
            if (includeAssets) gos = gos.Concat(resources.Values.OfType<GameObject>().SelectMany(g => g.Descendants(true)));
            IEnumerable<object> found = type.IsAssignableFrom(typeof(GameObject)) ? gos : gos.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
            if (includeAssets) found = found.Concat(resources.Values.Where(r => !(r is GameObject) && type.IsInstanceOfType(r)));
            return TypedArray<Object>(type, found.Distinct());
        }
        // An array whose element type is the asked type, so that callers may cast it ("as AudioSource[]").
        internal static T[] TypedArray<T>(Type type, IEnumerable<object> items)
        {
            var list = items.ToList();
            var array = Array.CreateInstance(typeof(T).IsAssignableFrom(type) ? type : typeof(T), list.Count);
            for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return (T[])array;
        }

        // ---- Instantiate: copies a GameObject with its children and components ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            }
            finally { building--; }
            RefreshTree(copy);
            return original is GameObject ? copy : map[original];
        }
        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null) { g.transform.parentTransform = parent; parent.children.Add(g.transform); }
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                g.Attach(n);
                map[c] = n;
                ComponentAdded(n);
            }
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, g.transform, map);
            return g;
        }
        const BindingFlags InstanceFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Scripts: the fields the engine would save (public or [SerializeField], of a savable type); engine components: all their state.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    bool engineState = t.Namespace == "UnityEngine";
                    if (f.IsLiteral || f.IsNotSerialized || (f.IsInitOnly && !engineState)) continue;
                    if (!engineState && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Savable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
        }
        // What the engine's serializer leaves in a script's saved fields that its scene or prefab gives no
        // value: empty strings, arrays and lists, and a new instance of each savable class (to its depth).
        internal static void FillSerializedDefaults(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    Type ft = f.FieldType;
                    if (f.IsLiteral || f.IsNotSerialized || f.IsInitOnly || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Savable(ft) || f.GetValue(target) != null) continue;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (depth < 7 && !ft.IsAbstract && ft.GetConstructor(InstanceFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                    {
                        object value = Activator.CreateInstance(ft, true);
                        FillSerializedDefaults(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }
        static bool Savable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Savable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Savable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                    return copy;
            }
            Type t = value.GetType();
            bool engineState = t.Namespace == "UnityEngine" && !t.IsValueType;
            if (t.IsPrimitive || t.IsEnum || depth > 7 || t.IsValueType && t.Namespace == "UnityEngine" || !Savable(t) && !engineState) return value;
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(InstanceFields))
                    if (!f.IsLiteral && !f.IsNotSerialized) f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        // ---- levels ----
        internal static AsyncOperation RequestLevel(string name, bool additive)
        {
            pendingLevel = name; pendingAdditive = additive;
            return pendingOperation = new AsyncOperation();
        }
        static void LoadPendingLevel()
        {
            string name = pendingLevel; bool additive = pendingAdditive; var operation = pendingOperation;
            pendingLevel = null; pendingOperation = null;
            if (!additive)
            {
                foreach (GameObject g in scene.ToArray())
                    if (!g.destroyed && g.transform.parentTransform == null && !g.keepOnLoad) DestroyNow(g);
                destroyQueue.RemoveAll(e => e.Key.destroyed);
                Application.loadedLevelName = name;
                Time.levelLoadTime = Time.time;
            }
            if (!levelNames.Contains(name)) levelNames.Add(name);
            var before = new HashSet<GameObject>(scene);
            building++;
            // With no SceneLoader set, the level stays empty and only an error is logged, while
            // Unity builds the scene from the project's build.
            try { if (SceneLoader != null) Guard(() => SceneLoader(name)); else Debug.LogError("Level '" + name + "' couldn't be loaded: no scene loader is set (Engine.SceneLoader)."); }
            finally { building--; }
            foreach (GameObject g in scene.ToArray())
                if (!before.Contains(g)) foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Refresh(b);
            // The number passed to OnLevelWasLoaded is the order in which each level name was
            // first loaded, so the first is 0 and the next new name is 1, while Unity passes the
            // level's index in the build settings.
            if (!additive) Message(scene.ToArray(), "OnLevelWasLoaded", levelNames.IndexOf(name), SendMessageOptions.DontRequireReceiver);
            if (operation == null) return;
            // As on the engine, what waits for the load goes on as soon as the level is in place, before its objects start.
            operation.isDone = true;
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.waitingFor == operation && !co.owner.destroyed) Advance(co);
        }
    }
}
