// Stand-in for the Unity engine's player loop (not Unity API): the host registers scene builders,
// loads levels and runs frames; scripts get Awake, OnEnable, Start (also as a coroutine), Update,
// OnDisable, OnDestroy, OnLevelWasLoaded and messages in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<string> log = new List<string>();
        public static readonly List<string> levelsLoaded = new List<string>();
        public static Action<string> output;
        public static bool quitRequested;
        public static float frameTime = 1f / 30;

        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Queue<Action> nativeMessages = new Queue<Action>();
        static bool building;
        static double clock;
        static int frame;
        internal static string pendingLevel;

        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneNames.Contains(name))
                sceneNames.Add(name);
            sceneBuilders[name] = builder;
        }

        public static void LoadLevel(string name)
        {
            pendingLevel = null;
            levelsLoaded.Add(name);
            Application.loadedLevelName = name;
            Write("[level] " + name);
            Action builder;
            // An unregistered name is still logged and set as loadedLevelName but leaves every
            // object in place, while Unity logs an error for a level not in the build and loads
            // nothing.
            if (!sceneBuilders.TryGetValue(name, out builder))
                return;
            var survivors = objects.Where(go => go.transform.parent == null && go.keepOnLoad).ToList();
            foreach (var go in objects.Where(go => go.transform.parent == null && !go.keepOnLoad).ToList())
                Destroy(go);
            var first = objects.Count;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (var go in objects.Skip(first).Where(go => go.transform.parent == null).ToList())
                Sync(go);
            foreach (var go in survivors)
                Deliver(go, "OnLevelWasLoaded", sceneNames.IndexOf(name), true);
        }

        public static void RunFrame(float deltaTime)
        {
            clock += deltaTime;
            frame++;
            Time.time = (float)clock;
            Time.deltaTime = deltaTime;
            while (nativeMessages.Count > 0)
                nativeMessages.Dequeue()();
            foreach (var b in Behaviours())
                if (!b.started && Alive(b)) {
                    b.started = true;
                    object result;
                    if (Invoke(b, "Start", null, out result) && result is IEnumerator)
                        Step(new Routine { owner = b, body = (IEnumerator)result });
                }
            foreach (var b in Behaviours())
                if (Alive(b))
                    Invoke(b, "Update", null, out _);
            foreach (var r in routines.ToList())
                if (r.frame < frame && Time.time >= r.until)
                    Step(r);
            if (pendingLevel != null)
                LoadLevel(pendingLevel);
        }

        /// <summary>
        /// Runs frames of frameTime until the given seconds have passed.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (var n = (int)Math.Ceiling(seconds / frameTime - 1e-4); n > 0; n--)
                RunFrame(frameTime);
        }

        /// <summary>
        /// A message from native plugin code, delivered at the start of the next frame.
        /// </summary>
        public static void SendNativeMessage(string objectName, string methodName, string value)
        {
            nativeMessages.Enqueue(() => {
                var go = GameObject.Find(objectName);
                if (go)
                    go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            });
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList())
                Destroy(go);
            routines.Clear();
            nativeMessages.Clear();
            log.Clear();
            levelsLoaded.Clear();
            pendingLevel = null;
            quitRequested = false;
            clock = 0;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Application.loadedLevelName = string.Empty;
        }

        internal static void Write(string line)
        {
            log.Add(line);
            output?.Invoke(line);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        static bool Alive(Component c)
        {
            return !c.destroyed && c.owner.activeInHierarchy;
        }

        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!Alive(r.owner))
                return;
            try {
                if (!r.body.MoveNext())
                    return;
            } catch (Exception e) {
                Debug.LogError(e.ToString());
                return;
            }
            r.frame = frame;
            // Only WaitForSeconds holds a routine past the next frame; any other yielded value,
            // even a nested IEnumerator, just resumes after the next frame's Update, whereas Unity
            // runs a yielded IEnumerator to its end first.
            var wait = r.body.Current as WaitForSeconds;
            r.until = wait != null ? Time.time + wait.seconds : 0;
            routines.Add(r);
        }

        /// <summary>
        /// Brings each behaviour of the object and its children in line with its activity:
        /// Awake on the first activation, OnEnable on each, OnDisable on deactivation.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (building || go.destroyed)
                return;
            var on = go.activeInHierarchy;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) {
                if (c.destroyed)
                    continue;
                if (on && !c.enabledNow) {
                    c.enabledNow = true;
                    if (!c.awoken) {
                        c.awoken = true;
                        Invoke(c, "Awake", null, out _);
                    }
                    Invoke(c, "OnEnable", null, out _);
                } else if (!on && c.enabledNow) {
                    c.enabledNow = false;
                    Invoke(c, "OnDisable", null, out _);
                }
                if (go.activeInHierarchy != on)
                    return;
            }
            foreach (var child in go.transform.children.ToList())
                Sync(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj.destroyed)
                return;
            var component = obj as Component;
            if (component != null) {
                Kill(component);
                component.owner.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            go.transform.parent = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
                Kill(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c.enabledNow) {
                c.enabledNow = false;
                Invoke(c, "OnDisable", null, out _);
            }
            if (c.awoken)
                Invoke(c, "OnDestroy", null, out _);
            c.destroyed = true;
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var c in map.Values.OfType<MonoBehaviour>())
                Remap(c, map);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.active = source.active;
            go.transform.position = source.transform.position;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform) && !c.destroyed) {
                    // MemberwiseClone makes a shallow copy, so lists and [Serializable] class
                    // instances stay shared with the original, while Unity's Instantiate gives the
                    // clone its own copies.
                    var copy = (Component)c.Copy();
                    copy.awoken = copy.enabledNow = copy.started = false;
                    map[c] = go.Attach(copy);
                }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        // References to parts of the original point at the matching parts of the clone.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            Object found;
            // Only fields declared below MonoBehaviour that hold an Object or an Object[] are
            // remapped; a List of objects keeps pointing at the original's parts, which Unity
            // would remap.
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var value = f.GetValue(c);
                    if (value is Object && map.TryGetValue((Object)value, out found))
                        f.SetValue(c, found);
                    else if (value is Object[]) {
                        var items = (Object[])((Object[])value).Clone();
                        for (var i = 0; i < items.Length; i++)
                            if (items[i] != null && map.TryGetValue(items[i], out found))
                                items[i] = found;
                        f.SetValue(c, items);
                    }
                }
        }

        internal static bool Deliver(GameObject go, string methodName, object value, bool toChildren)
        {
            var any = false;
            // Components are reached whether or not their object is active, so messages also reach
            // inactive objects, which Unity skips.
            foreach (var c in go.components.ToList())
                if (!c.destroyed)
                    any |= Invoke(c, methodName, value, out _);
            if (toChildren)
                foreach (var child in go.transform.children.ToList())
                    any |= Deliver(child.gameObject, methodName, value, true);
            return any;
        }

        // Calls the method of that name, public or not, with the value or without a parameter.
        static bool Invoke(object target, string methodName, object value, out object result)
        {
            result = null;
            MethodInfo method = null;
            for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length <= 1
                        && (method == null || (m.GetParameters().Length == 1) == (value != null)))
                        method = m;
            if (method == null)
                return false;
            var parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1) {
                var type = parameters[0].ParameterType;
                args = new[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            try {
                result = method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }
    }
}
