// Stand-in for the Unity player loop, the part of the engine that the host program drives: the scene's
// objects, Awake/OnEnable/Start/FixedUpdate/Update/OnDisable/OnDestroy, coroutines, Destroy with a delay,
// Instantiate's clone of a hierarchy and scene loading. Unity itself has no such class; start/ and the
// tests call it where Unity would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static int loading;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;

        /// <summary>Every object of the loaded scene, inactive ones included, in creation order.</summary>
        public static GameObject[] AllObjects()
        {
            return Objects.ToArray();
        }

        /// <summary>Registers the code that builds the scene of that name (the host's scene files).</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>Clears every object and loads the named scene: its objects are built, then awoken.</summary>
        public static void LoadScene(string sceneName)
        {
            // The old scene is told it goes away before any of it is gone.
            MonoBehaviour[] old = Behaviours().Where(mb => mb.awoken).ToArray();
            foreach (MonoBehaviour mb in old.Where(Runs))
                Call(mb, "OnDisable");
            foreach (MonoBehaviour mb in old)
                Call(mb, "OnDestroy");
            foreach (GameObject g in Objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
            }
            Objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            loading++;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                loading--;
            }
            WakeActive(Objects.ToArray());
        }

        internal static void RequestScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            MonoBehaviour[] all = Behaviours().ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in all)
            {
                // FixedUpdate runs exactly once per Frame whatever dt is, unlike Unity, which runs
                // it zero or more times per frame to keep a fixed timestep.
                if (mb.started && Runs(mb))
                    Call(mb, "FixedUpdate");
            }
            foreach (MonoBehaviour mb in all)
            {
                if (mb.started && Runs(mb))
                    Call(mb, "Update");
            }
            // Frame calls no LateUpdate, unlike Unity, which runs it after every Update and before
            // the frame ends.
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (coroutines.Contains(c) && c.resumeFrame <= Time.frameCount && c.resumeTime <= Time.time)
                    Step(c);
            }
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingScene != null)
                LoadScene(pendingScene);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch
            {
                coroutines.Remove(c);
                throw;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds, a nested IEnumerator or Coroutine
            // included, waits just one frame here, unlike Unity, which waits until the nested
            // routine has finished.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void Register(GameObject g)
        {
            Objects.Add(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading == 0 && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Call(mb, "OnEnable");
        }

        /// <summary>Wakes the behaviours of the new objects that are active in the hierarchy.</summary>
        static void WakeActive(IEnumerable<GameObject> objects)
        {
            foreach (GameObject g in objects)
            {
                if (!g.activeInHierarchy)
                    continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    Wake(mb);
            }
        }

        /// <summary>The object and its descendants; inactive ones and theirs only when withInactive.</summary>
        static IEnumerable<GameObject> Subtree(GameObject g, bool withInactive)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (withInactive || child.gameObject.activeSelf)
                    foreach (GameObject d in Subtree(child.gameObject, withInactive))
                        yield return d;
            }
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (loading > 0)
                return;
            foreach (GameObject d in Subtree(g, false).ToArray())
            {
                // An animator that is switched off forgets its parameters, as Unity's does.
                foreach (Animator a in d.components.OfType<Animator>())
                {
                    if (!nowActive)
                        a.ResetParameters();
                }
                foreach (MonoBehaviour mb in d.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive)
                    {
                        if (d.activeInHierarchy)
                            Wake(mb);
                    }
                    else
                    {
                        coroutines.RemoveAll(c => c.owner == mb);
                        if (mb.awoken && mb.enabled)
                            Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
                pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject g)
            {
                bool active = g.activeInHierarchy;
                foreach (GameObject d in Subtree(g, true).ToArray())
                {
                    foreach (Component c in d.components.ToArray())
                        DestroyComponent(c, active && d.activeInHierarchy);
                    d.destroyed = true;
                    Objects.Remove(d);
                }
                g.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(r => r.owner == mb);
                if (mb.awoken && active && mb.enabled)
                    Call(mb, "OnDisable");
                if (mb.awoken)
                    Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        internal static void Call(MonoBehaviour mb, string methodName)
        {
            var key = Tuple.Create(mb.GetType(), methodName);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = mb.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null)
                return;
            try
            {
                // The returned value is dropped, so a Start written as an IEnumerator never runs
                // its body here, unlike Unity, which starts it as a coroutine.
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                // The behaviour's exception is rethrown and leaves Frame or LoadScene, skipping
                // the rest of that frame's calls, unlike Unity, which logs it and goes on with the
                // next behaviour.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // ---- Instantiate: a new instance of every component, serialised fields copied, inner references remapped.

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            // Clone does not read parent and leaves the copy at the root, unlike Unity's
            // Instantiate with a parent, which puts the copy under it.
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            loading++;
            GameObject copy;
            try
            {
                copy = CopyObjects(source, map, created);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally
            {
                loading--;
            }
            WakeActive(created);
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map, List<GameObject> created)
        {
            Type[] kind = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            GameObject copy = new GameObject(source.name + (created.Count == 0 ? "(Clone)" : string.Empty), kind);
            created.Add(copy);
            copy.tag = source.tag;
            copy.SetActiveQuiet(source.activeSelf);
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyObjects(child.gameObject, map, created).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Serialised(f))
                        continue;
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serialised(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            // A dictionary value is copied entry by entry here, unlike Unity, whose serialiser
            // skips dictionaries, so a clone's dictionary field keeps its initial value.
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                    copy[e.Key] = CopyValue(e.Value, map);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    if (Serialised(f))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
