// Stand-in for the Unity engine (UnityEngine): the player loop. MonoBehaviour messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, OnApplicationPause) found by name as Unity does, Invoke and
// coroutines on the engine clock, scene loading, prefab instantiation, pointer and key input.
// `Engine` itself is the host's handle on the loop; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mEnableCalled, mStarted;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.mDone = true; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal double mResumeAt;
        internal long mResumeFrame;
        internal bool mDone;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSecondsRealtime(float time) { mSeconds = time; }
    }

    public static class Time
    {
        internal static double sTime, sLevelLoadTime, sRealtime;
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)sTime; } }
        public static float timeSinceLevelLoad { get { return (float)(sTime - sLevelLoadTime); } }
        public static float realtimeSinceStartup { get { return (float)sRealtime; } }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
    }

    public enum KeyCode { Escape }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static long FrameCount { get; private set; }

        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly List<Object> sDestroyQueue = new List<Object>();
        static readonly List<Invocation> sInvokes = new List<Invocation>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<double, Action>> sLater = new List<KeyValuePair<double, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> sPendingKeys = new HashSet<KeyCode>();
        static string sPendingScene;
        static int sBuilding;
        static bool sBuildingPrefab;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        // Scenes

        public static void RegisterScene(string name, Action build) { sScenes[name] = build; }

        public static bool HasScene(string name) { return sScenes.ContainsKey(name); }

        public static Scene ActiveScene { get; private set; }

        internal static void RequestScene(string name)
        {
            if (!sScenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            sPendingScene = name;
        }

        public static void LoadScene(string name)
        {
            RequestScene(name);
            sPendingScene = null;
            foreach (var go in sObjects.Where(g => !g.mKept && g.transform.parent == null).ToList()) DestroyNow(go);
            var previous = ActiveScene;
            int first = sObjects.Count;
            sBuilding++;
            try { sScenes[name](); } finally { sBuilding--; }
            var built = sObjects.Skip(first).ToList();
            foreach (var go in built) go.mLive = true;
            ActiveScene = new Scene(name);
            Time.sLevelLoadTime = Time.sTime;
            AwakeAll(built);
            SceneManager.RaiseActiveSceneChanged(previous, ActiveScene);
        }

        // Prefabs built here are assets: they get no lifecycle calls until instantiated.
        public static T BuildPrefab<T>(Func<T> build) where T : Object
        {
            sBuildingPrefab = true;
            try { return build(); } finally { sBuildingPrefab = false; }
        }

        internal static void Register(GameObject go)
        {
            if (sBuildingPrefab) return;
            sObjects.Add(go);
            go.mLive = sBuilding == 0;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return sObjects.Where(g => g.mLive && !g.mDestroyed); }

        public static IReadOnlyList<GameObject> Objects { get { return LiveObjects().ToList(); } }

        // Start over: every object destroyed, saved data erased, the clock kept.
        public static void Reset(string persistentDataPath = null)
        {
            foreach (var go in sObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            sObjects.Clear();
            sDestroyQueue.Clear();
            sInvokes.Clear();
            sCoroutines.Clear();
            sLater.Clear();
            sPendingKeys.Clear();
            Input.sKeysDown.Clear();
            sPendingScene = null;
            QuitRequested = false;
            ActiveScene = default(Scene);
            Application.sPersistentDataPath = persistentDataPath ?? Application.sPersistentDataPath;
            PlayerPrefs.Reload();
            // A new run of the app: the SDKs start uninitialised.
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            Facebook.Unity.FB.IsInitialized = false;
            Social.SignOut();
        }

        // Frames

        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            // Every frame advances both clocks by exactly 1/60 s, whereas Unity measures each real
            // frame's duration.
            Time.deltaTime = FrameTime;
            Time.sTime += FrameTime;
            Time.sRealtime += FrameTime;
            Input.sKeysDown.Clear();
            Input.sKeysDown.UnionWith(sPendingKeys);
            sPendingKeys.Clear();
            // A scene asked for in the last frame opens now: its Start calls come before its first frame and any input.
            if (sPendingScene != null) LoadScene(sPendingScene);

            var behaviours = LiveObjects().SelectMany(g => g.mComponents).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (!b.mStarted && b.mAwoken && b.isActiveAndEnabled) { b.mStarted = true; Send(b, "Start"); }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate.
            foreach (var b in behaviours)
                if (b.mStarted && b.isActiveAndEnabled) Send(b, "Update");

            RunInvokes();
            RunCoroutines();
            foreach (var later in sLater.Where(l => l.Key <= Time.sTime).ToList()) { sLater.Remove(later); later.Value(); }

            foreach (var obj in sDestroyQueue.ToList()) DestroyNow(obj);
            sDestroyQueue.Clear();
        }

        internal static void After(float seconds, Action action)
        {
            sLater.Add(new KeyValuePair<double, Action>(Time.sTime + seconds, action));
        }

        public static void PressKey(KeyCode key) { sPendingKeys.Add(key); }

        // The application goes to the background and is closed: pause messages, then prefs written.
        public static void Quit()
        {
            foreach (var b in LiveObjects().SelectMany(g => g.mComponents).OfType<MonoBehaviour>().ToList())
                Send(b, "OnApplicationPause", true);
            PlayerPrefs.Save();
        }

        // Lifecycle

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b.mDestroyed) return;
            if (!b.mAwoken) { b.mAwoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.mEnableCalled && b.gameObject.activeInHierarchy) { b.mEnableCalled = true; Send(b, "OnEnable"); }
        }

        internal static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour b) || !b.mEnableCalled) return;
            b.mEnableCalled = false;
            foreach (var co in sCoroutines.Where(co => co.mOwner == b)) co.mDone = true;
            Send(b, "OnDisable");
        }

        static MethodInfo Method(Type type, string name)
        {
            if (sMethods.TryGetValue((type, name), out var found)) return found;
            MethodInfo method = null;
            for (var t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return sMethods[(type, name)] = method;
        }

        internal static void Send(MonoBehaviour target, string name, object argument = null)
        {
            var method = Method(target.GetType(), name);
            if (method == null) return;
            // An exception thrown by a message is rethrown and ends the frame, whereas Unity logs
            // it and goes on to the next object.
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
                // Any message returning IEnumerator runs as a coroutine here; Unity does this for
                // Start but not for Awake or Update.
                if (result is IEnumerator routine) StartCoroutine(target, routine);
            }
            catch (TargetInvocationException e) { throw new Exception(target.GetType().Name + "." + name + " failed", e.InnerException); }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                var subtree = go.transform.Subtree().Select(t => t.gameObject).ToList();
                foreach (var g in subtree)
                    foreach (var c in g.mComponents.ToList()) Deactivate(c);
                foreach (var g in subtree)
                    foreach (var c in g.mComponents.OfType<MonoBehaviour>().ToList())
                        if (c.mAwoken) Send(c, "OnDestroy");
                go.transform.SetParent(null);
                foreach (var g in subtree)
                {
                    g.mDestroyed = true;
                    foreach (var c in g.mComponents) c.mDestroyed = true;
                    sObjects.Remove(g);
                }
            }
            else if (obj is Component component)
            {
                Deactivate(component);
                if (component is MonoBehaviour b && b.mAwoken) Send(b, "OnDestroy");
                component.mDestroyed = true;
                component.gameObject.mComponents.Remove(component);
            }
            else obj.mDestroyed = true;
        }

        // Invoke and coroutines

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            sInvokes.Add(new Invocation { owner = owner, method = method, due = Time.sTime + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in sInvokes.Where(i => i.owner == owner && i.method == method).ToList())
            {
                i.cancelled = true;
                sInvokes.Remove(i);
            }
        }

        static void RunInvokes()
        {
            foreach (var i in sInvokes.ToList())
            {
                while (!i.cancelled && i.due <= Time.sTime + 1e-6)
                {
                    if (i.owner == null) { i.cancelled = true; sInvokes.Remove(i); break; }
                    if (i.repeat <= 0f) { i.cancelled = true; sInvokes.Remove(i); }
                    else i.due += i.repeat;
                    if (i.owner.gameObject.activeInHierarchy) Send(i.owner, i.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { mOwner = owner, mRoutine = routine };
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.mDone || co.mOwner == null || !co.mRoutine.MoveNext()) { co.mDone = true; return; }
            var current = co.mRoutine.Current;
            co.mResumeFrame = FrameCount + 1;
            // Any other yielded value, a nested Coroutine or IEnumerator included, waits only one
            // frame here, whereas Unity waits for a nested coroutine to finish.
            co.mResumeAt = current is WaitForSeconds w ? Time.sTime + w.mSeconds
                : current is WaitForSecondsRealtime r ? Time.sTime + r.mSeconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (var co in sCoroutines.ToList())
                if (!co.mDone && FrameCount >= co.mResumeFrame && co.mResumeAt <= Time.sTime + 1e-6) Step(co);
            sCoroutines.RemoveAll(co => co.mDone);
        }

        // Prefab instantiation: the tree and its components are copied, references inside the tree
        // point at the copies, listeners set in the scene follow; runtime listeners and events do not.

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var rootObject = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copies = new List<GameObject>();
            CopyTree(rootObject.transform, map, copies);
            foreach (var copy in copies)
                foreach (var c in copy.mComponents) Remap(c, map);
            var copyRoot = (GameObject)map[rootObject];
            copyRoot.name = rootObject.name + "(Clone)";
            copyRoot.transform.mParent = null;
            copyRoot.transform.SetParent(parent);
            foreach (var copy in copies) Register(copy);
            if (!sBuildingPrefab && sBuilding == 0) AwakeAll(copies);
            return (T)map[original];
        }

        // A loaded scene or a new copy of a prefab wakes up children first, the order in which Unity
        // has woken this project's scenes (a bar's button is awake before its panel listens to it).
        static void AwakeAll(List<GameObject> objects)
        {
            foreach (var go in Enumerable.Reverse(objects))
                if (go.activeInHierarchy)
                    foreach (var c in go.mComponents.ToList()) Activate(c);
        }

        static void CopyTree(Transform source, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            var go = source.gameObject;
            var copy = new GameObject(go.name, false) { mActiveSelf = go.mActiveSelf };
            map[go] = copy;
            copies.Add(copy);
            foreach (var c in go.mComponents)
            {
                var cc = (Component)c.ShallowCopy();
                cc.mGameObject = copy;
                if (cc is MonoBehaviour b) { b.mAwoken = false; b.mEnableCalled = false; b.mStarted = false; }
                if (cc is Transform t) t.mChildren = new List<Transform>();
                copy.mComponents.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.mChildren)
            {
                CopyTree(child, map, copies);
                var childCopy = (Transform)map[child];
                childCopy.mParent = copy.transform;
                copy.transform.mChildren.Add(childCopy);
            }
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only direct fields and arrays are remapped; a reference inside a List, a
                    // struct or a nested class keeps pointing at the original, whereas Unity
                    // remaps every serialized reference in the copy.
                    if (field.FieldType.IsValueType || (type == typeof(Transform) && field.Name.StartsWith("m"))) continue;
                    var value = field.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(c, mapped);
                    else if (value is Array array && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me)) copy.SetValue(me, i);
                        field.SetValue(c, copy);
                    }
                    else if (value is UnityEventBase unityEvent) field.SetValue(c, unityEvent.CopyFor(map));
                    else if (value is Delegate) field.SetValue(c, null);
                }
            }
        }

        internal static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
        {
            return d.Target is Object o && map.TryGetValue(o, out var mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
        }

        // Pointer input: delivered only to an object active in the hierarchy that no CanvasGroup hides from raycasts.

        // A full-screen graphic drawn over the object (a later sibling of it or of one of its parents) catches the pointer.
        public static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>())
                    if (!group.blocksRaycasts) return false;
                if (t.parent == null) break;
                foreach (var sibling in t.parent.mChildren.SkipWhile(s => s != t).Skip(1))
                    if (sibling.Subtree().Any(s => CoversScreen(s, go.transform.root))) return false;
            }
            return true;
        }

        static bool CoversScreen(Transform t, Transform root)
        {
            var graphic = t.GetComponent<Graphic>();
            var size = ((RectTransform)t).sizeDelta;
            var screen = ((RectTransform)root).sizeDelta;
            return graphic != null && graphic.raycastTarget && t.gameObject.activeInHierarchy && size.x >= screen.x && size.y >= screen.y;
        }

        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = new PointerEventData();
            // Events go only to the object's own components; Unity's input module passes them up
            // to the nearest parent that handles them.
            Deliver<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Deliver<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Deliver<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        // A finger put down on the object and lifted: enter and down, then up and exit.
        public static bool Touch(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = new PointerEventData();
            Deliver<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
            Deliver<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Deliver<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Deliver<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            return true;
        }

        static void Deliver<T>(GameObject go, Action<T> send)
        {
            foreach (var c in go.mComponents.ToList())
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) send(handler);
        }
    }
}
