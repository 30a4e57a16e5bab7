// Stand-in for UnityEngine's player loop: the host-facing Engine class (scenes, frames, input, focus,
// keyboard) and what Unity does behind the scripts: Awake/OnEnable/Start/Update/OnDisable/OnDestroy,
// coroutines, SendMessage, deferred Destroy, level loading, and the filling of scene references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Frames are a fixed 1/30 s of simulated time advanced by Step, not real time as in
        /// Unity's player loop.
        /// </summary>
        internal const int FramesPerSecond = 30;
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static float time;
        internal static int frame;
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static bool escapeDown;

        private static readonly Queue<Vector2> pendingTouches = new Queue<Vector2>();
        private static bool pendingEscape;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static int? pendingLevel;
        private static int buildDepth;
        private static readonly List<MonoBehaviour> built = new List<MonoBehaviour>();
        private static TouchScreenKeyboard keyboard;
        private static bool focusLossPending;
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // ---- host API ----

        /// <summary>Forgets all objects, scenes, time and input; sets the data folder (created) and the Random seed.</summary>
        public static void Reset(string dataPath, int seed)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); roots.Clear(); components.Clear(); behaviours.Clear(); coroutines.Clear();
            destroyQueue.Clear(); nextFrame.Clear(); scenes.Clear(); built.Clear(); methodCache.Clear();
            pendingTouches.Clear(); touches.Clear();
            pendingEscape = escapeDown = false;
            pendingLevel = null; LoadedLevel = -1; buildDepth = 0;
            time = 0; frame = 0;
            keyboard = null; focusLossPending = false; QuitRequested = false;
            Resources.cache.Clear();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            Random.InitState(seed);
            Application.DropScriptHandlers();
        }

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        /// <summary>At the end of the current frame: destroys the roots not kept by DontDestroyOnLoad, then builds scene index.</summary>
        public static void LoadLevel(int index) { pendingLevel = index; }
        public static int LoadedLevel { get; private set; } = -1;
        internal static bool LevelPending { get { return pendingLevel.HasValue; } }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Root objects in creation order (a copy).</summary>
        public static List<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToList(); } }

        /// <summary>Runs a builder with Awake/OnEnable deferred, fills the new scripts' null references, then wakes the active ones.</summary>
        public static void Build(Action build)
        {
            buildDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            if (buildDepth > 1) { buildDepth--; return; }
            for (int i = 0; i < built.Count; i++) Fill(built[i]);
            buildDepth--;
            List<MonoBehaviour> list = built.ToList();
            built.Clear();
            foreach (MonoBehaviour mb in list) mb.pending = false;
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        /// <summary>One frame of 1/30 s: next-frame actions, Start, Update, coroutines, destroys, level load.</summary>
        public static void Step()
        {
            frame++;
            time = frame / (float)FramesPerSecond;
            touches.Clear();
            if (pendingTouches.Count > 0)
                touches.Add(new Touch { position = pendingTouches.Dequeue(), phase = TouchPhase.Began, tapCount = 1 });
            escapeDown = pendingEscape;
            pendingEscape = false;

            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions) Guard(a);

            MonoBehaviour[] scripts = behaviours.ToArray();
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.onEnabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "Update");
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, "LateUpdate");

            // Coroutines resume here after LateUpdate, where Unity resumes yield null and
            // WaitForSeconds between Update and LateUpdate.
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);

            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in doomed) DestroyNow(o);

            if (pendingLevel.HasValue)
            {
                int index = pendingLevel.Value;
                pendingLevel = null;
                foreach (GameObject root in roots.ToArray())
                    if (!root.dontDestroyOnLoad) DestroyNow(root);
                LoadedLevel = index;
                Action builder;
                if (scenes.TryGetValue(index, out builder)) Build(builder);
                else Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered");
            }
            touches.Clear();
            escapeDown = false;
        }

        public static void Run(float seconds, Action afterEachFrame = null)
        {
            int n = (int)Math.Round(seconds * FramesPerSecond);
            if (n < 1 && seconds > 0) n = 1;
            for (int i = 0; i < n; i++)
            {
                Step();
                if (afterEachFrame != null) afterEachFrame();
            }
        }

        /// <summary>Runs a at the start of the next frame.</summary>
        public static void NextFrame(Action a) { nextFrame.Add(a); }

        /// <summary>Input reports one Began touch at that screen point during the next frame (queued taps go one per frame).</summary>
        public static void Touch(Vector2 screenPoint) { pendingTouches.Enqueue(screenPoint); }
        public static void Escape() { pendingEscape = true; }

        /// <summary>OnApplicationFocus(focus) on every active, enabled script.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.onEnabled) CallBest(mb, "OnApplicationFocus", focus);
        }

        public static bool KeyboardOpen { get { return keyboard != null && !keyboard.done; } }

        /// <summary>Finishes the open TouchScreenKeyboard with text and gives the app its focus back.</summary>
        public static void Type(string text)
        {
            if (keyboard == null) return;
            LoseFocusIfPending();
            keyboard.text = text ?? "";
            keyboard.done = true;
            keyboard.active = false;
            keyboard = null;
            Focus(true);
        }

        // ---- objects and lifecycle ----

        internal static void KeyboardOpened(TouchScreenKeyboard kb)
        {
            keyboard = kb;
            focusLossPending = true;
            NextFrame(LoseFocusIfPending);
        }

        private static void LoseFocusIfPending()
        {
            if (focusLossPending) { focusLossPending = false; Focus(false); }
        }

        internal static void ObjectCreated(GameObject go) { objects.Add(go); roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!go.destroyed) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c is T t) yield return t;
        }

        internal static Camera MainCamera()
        {
            Camera any = null;
            foreach (Camera cam in Live<Camera>())
            {
                if (!cam.isActiveAndEnabled) continue;
                // Unlike Unity's Camera.main, which gives null without an enabled camera tagged
                // MainCamera, this falls back to the first active camera and, failing that,
                // creates a tagged one at z = -10.
                if (cam.gameObject.tag == "MainCamera") return cam;
                if (any == null) any = cam;
            }
            if (any != null) return any;
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }

        /// <summary>The type GetComponent adds when T is missing: engine and tk2d components only, never scripts.</summary>
        internal static Type AddableType(Type t)
        {
            // Unity's GetComponent returns null for a missing component; here only components from
            // this stub assembly qualify to be added, Renderer as MeshRenderer and Collider as
            // BoxCollider, and the game's own scripts never are.
            if (t.Assembly != typeof(Engine).Assembly || !typeof(Component).IsAssignableFrom(t)) return null;
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) return null;
            return t;
        }

        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            // Inside Build, Awake and OnEnable wait until the builder finishes and references are
            // filled, where Unity calls Awake as soon as the component is added.
            if (buildDepth > 0) { mb.pending = true; built.Add(mb); }
            else if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.pending || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            StopCoroutines(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.pending || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        /// <summary>go's activeInHierarchy flipped: wake or disable the scripts of go and of the children that follow it.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (nowActive) Activate(mb); else Deactivate(mb);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag && !child.destroyed) ActiveChanged(child.gameObject, nowActive);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            if (!(obj is GameObject) && !(obj is Component)) { obj.destroyed = true; return; }
            if (immediate) DestroyNow(obj);
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null) { DestroyComponent((Component)obj); return; }
            if (go.activeInHierarchy) ActiveChanged(go, false);
            Forget(go);
            Transform parent = go.transform.parentTransform;
            if (parent != null) parent.children.Remove(go.transform); else roots.Remove(go);
        }

        private static void Forget(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Forget(child.gameObject);
            foreach (Component c in go.components.ToArray()) Forget(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void Forget(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) { if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy"); StopCoroutines(mb); behaviours.Remove(mb); }
            c.destroyed = true;
            components.Remove(c);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb) Deactivate(mb);
            Forget(c);
            c.gameObject.components.Remove(c);
        }

        // ---- calling scripts ----

        private static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Instance methods named name, most derived first, overridden ones once (types below MonoBehaviour only).</summary>
        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            var seen = new HashSet<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared).OrderBy(m => m.MetadataToken))
                    if (m.Name == name && !m.IsGenericMethodDefinition && seen.Add(m.GetBaseDefinition())) list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the parameterless method name (Awake, Start, Update...), if the script has one.</summary>
        private static void Call(MonoBehaviour mb, string name)
        {
            foreach (MethodInfo m in Methods(mb.GetType(), name))
                if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
        }

        private static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine && !mb.destroyed) StartCoroutine(mb, routine);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Calls the overload of name that best takes value: one whose first parameter fits value and whose other
        /// parameters are optional, else a parameterless one; with no value, a parameterless one, else one whose
        /// parameters are all optional. Returns whether a method was called.
        /// </summary>
        private static bool CallBest(MonoBehaviour mb, string name, object value)
        {
            MethodInfo best = null;
            int bestScore = 0;
            foreach (MethodInfo m in Methods(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                int score;
                if (ps.Length == 0) score = value == null ? 3 : 1;
                else if (ps.Skip(1).Any(p => !p.IsOptional)) continue;
                else if (value != null) score = ps[0].ParameterType.IsInstanceOfType(value) ? 3 : 0;
                else score = ps[0].IsOptional ? 2 : ps[0].ParameterType.IsValueType ? 0 : 1;
                if (score > bestScore) { best = m; bestScore = score; }
            }
            if (best == null) return false;
            ParameterInfo[] bp = best.GetParameters();
            object[] args = new object[bp.Length];
            for (int i = 0; i < bp.Length; i++)
            {
                if (i == 0 && (value != null || !bp[0].IsOptional)) { args[0] = value; continue; }
                args[i] = bp[i].HasDefaultValue ? bp[i].DefaultValue
                    : bp[i].ParameterType.IsValueType ? Activator.CreateInstance(bp[i].ParameterType) : null;
            }
            Invoke(mb, best, args);
            return true;
        }

        /// <summary>Unity's SendMessage: every script on an active object that has a fitting method receives it.</summary>
        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            if (!go.destroyed && go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && CallBest(mb, name, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (object '" + go.name + "')");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        private static bool Ready(Coroutine co)
        {
            if (frame < co.resumeFrame) return false;
            object w = co.waitFor;
            if (w is WaitForSeconds) return time >= co.resumeAt - 1e-4f;
            if (w is WWW www) return www.isDone;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.resumeFrame = frame + 1;
                if (y is WaitForSeconds ws) co.resumeAt = time + ws.seconds;
                return;
            }
        }

        // ---- scene references (DESIGN sec. 3, last bullet) ----

        /// <summary>
        /// Null public or [SerializeField] fields of a game script: GameObject/Transform/engine or tk2d component
        /// get a child named after the field (found or made) with that component; Camera gets Camera.main; a script
        /// type gets the first live instance of that script. Arrays are left alone.
        /// </summary>
        private static void Fill(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            // Unity leaves unassigned references null; this stub fills them, but only for scripts
            // outside the stub assembly and only as they come out of Build.
            if (type.Assembly == typeof(Engine).Assembly || mb.destroyed) return;
            var chain = new List<Type>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Declared).OrderBy(f => f.MetadataToken))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(ft) || f.GetValue(mb) != null) continue;
                    object v = null;
                    if (ft == typeof(GameObject)) v = mb.transform.Find(f.Name).gameObject;
                    else if (ft == typeof(Transform)) v = mb.transform.Find(f.Name);
                    else if (ft == typeof(Camera)) v = MainCamera();
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        if (ft.Assembly == typeof(Engine).Assembly)
                        {
                            Type add = AddableType(ft);
                            if (add != null) v = mb.transform.Find(f.Name).gameObject.GetComponent(add);
                        }
                        else v = components.FirstOrDefault(c => !c.destroyed && ft.IsInstanceOfType(c));
                    }
                    if (v != null) f.SetValue(mb, v);
                }
        }
    }
}
