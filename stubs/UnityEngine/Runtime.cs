// Stand-in for Unity's engine (UnityEngine), which cannot run here: the player loop that Unity runs, driven by a host
// (the example or a test): scenes it builds, frames, messages, invokes, coroutines, destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Runtime
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float at;
        }

        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>(), coroutines = new List<Invocation>();
        internal static string pendingLevel;
        internal static bool quit;
        static GameObject _mouseOver, _mousePressed;
        static Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        public static bool HasQuit { get { return quit; } }

        // Back to a fresh start, as a new run of the program (the host's scenes stay)
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) DestroyNow(o);
            destroyQueue.Clear(); invokes.Clear(); coroutines.Clear();
            pendingLevel = null; quit = false; _mouseOver = _mousePressed = null;
            Time.time = Time.deltaTime = 0; Time.timeScale = 1;
            Screen.width = 800; Screen.height = 600;
            Input.Reset(); GUI.Reset(); Physics.Reset(); PlayerPrefs.Reset();
            Application.loadedLevelName = string.Empty;
        }

        // A prefab: kept by the host out of the scene, so it runs nothing until it is instantiated
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>()) objects.Remove(t.gameObject);
            return go;
        }

        public static void Load(string level)
        {
            pendingLevel = null;
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null && !o.kept) DestroyNow(o);
            Application.loadedLevelName = level;
            Action build;
            if (scenes.TryGetValue(level, out build)) build();
            else Debug.LogError("Level '" + level + "' couldn't be loaded");
            FlushDestroys();
        }

        public static void Frame()
        {
            // Every frame here lasts a fixed 0.02 seconds of unscaled time and runs FixedUpdate
            // exactly once, unlike Unity, where deltaTime follows real time and FixedUpdate may
            // run several times or not at all in a frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            GUI.lines.Clear();
            Input.NextFrame();
            RunStarts();
            MouseMessages();
            Broadcast("FixedUpdate");
            Physics.Step();
            RunStarts();
            Broadcast("Update");
            foreach (Invocation i in invokes.ToArray())
                if (Time.time >= i.at && invokes.Remove(i) && i.owner != null) Send(i.owner, i.method);
            foreach (Invocation c in coroutines.ToArray())
                if (Time.time >= c.at && coroutines.Remove(c)) Step(c);
            Broadcast("LateUpdate");
            foreach (Animation a in Active<Animation>()) a.Advance(Time.deltaTime);
            Broadcast("OnGUI");
            GUI.clicked = GUI.typed = null;
            FlushDestroys();
            if (pendingLevel != null) Load(pendingLevel);
        }

        internal static void Step(Invocation c)
        {
            // Unlike Unity, the coroutine keeps running while its GameObject is inactive; it only
            // stops once its owner is destroyed.
            if (c.owner == null || !c.routine.MoveNext()) return;
            // Any yielded value other than WaitForSeconds, including a nested coroutine or
            // WaitForEndOfFrame, just waits until the next frame here, whereas Unity waits for
            // that coroutine to finish or for that point in the frame.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.at = Time.time + (wait != null ? wait.seconds : 0);
            coroutines.Add(c);
        }

        /// <summary>
        /// Only OnMouseOver, OnMouseExit and OnMouseUp are sent in this stub; Unity also sends
        /// OnMouseEnter, OnMouseDown, OnMouseDrag and OnMouseUpAsButton.
        /// </summary>
        static void MouseMessages()
        {
            RaycastHit hit;
            GameObject over = Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity) ? hit.collider.gameObject : null;
            if (_mouseOver != null && _mouseOver != over) SendMessage(_mouseOver, "OnMouseExit");
            _mouseOver = over;
            if (over != null)
            {
                SendMessage(over, "OnMouseOver");
                if (Input.GetMouseButtonDown(0)) _mousePressed = over;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (_mousePressed != null) SendMessage(_mousePressed, "OnMouseUp");
                _mousePressed = null;
            }
        }

        internal static List<T> Active<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject o in objects.ToArray())
                if (o.activeInHierarchy)
                    foreach (Component c in o.components.ToArray()) if (c is T && !c.destroyed) found.Add((T)c);
            return found;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (!b.started && b.awoken && !b.destroyed) { b.started = true; Send(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (b.started && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, message, args);
        }

        // A message is found by name on the class or its base classes, whatever its access
        internal static MethodInfo Method(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return _methods[key] = m;
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null) return;
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed)
                {
                    if (active) Wake(c);
                    else if (c is MonoBehaviour) Send((MonoBehaviour)c, "OnDisable");
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, active);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray())
                {
                    if (active && c is MonoBehaviour) Send((MonoBehaviour)c, "OnDisable");
                    c.destroyed = true;
                }
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = (Component)o;
            if (comp.gameObject.activeInHierarchy && comp is MonoBehaviour) Send((MonoBehaviour)comp, "OnDisable");
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
        }

        // Instantiate: copies what Unity serializes; references into the original's own objects point at the clone's
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.SetActive(true);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            go.activeSelf = false;
            go.tag = original.tag;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components)
                if (!(c is Transform)) map[c] = go.Attach(c.GetType());
            foreach (Transform child in original.transform.children)
            {
                GameObject copy = CloneTree(child.gameObject, map);
                copy.transform.parent = go.transform;
                copy.activeSelf = child.gameObject.activeSelf;
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(IDictionary).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            Object o = value as Object;
            if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return null;
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return result;
        }
    }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        /// <summary>
        /// Always false here, whereas Unity reports true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isLoadingLevel { get { return Runtime.pendingLevel != null; } }
        public static void LoadLevel(string name) { Runtime.pendingLevel = name; }
        /// <summary>
        /// This only sets a flag that the host reads through Runtime.HasQuit, unlike Unity, which
        /// ends the player.
        /// </summary>
        public static void Quit() { Runtime.quit = true; }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // Set by the host: the mouse's position and button 0, and the named buttons it holds
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static HashSet<string> held = new HashSet<string>();
        static bool _mouse, _mouseWas;
        static HashSet<string> _buttons = new HashSet<string>(), _buttonsWere = new HashSet<string>();

        internal static void Reset() { mousePosition = Vector3.zero; mouseHeld = _mouse = _mouseWas = false; held.Clear(); _buttons.Clear(); _buttonsWere.Clear(); }
        internal static void NextFrame()
        {
            _mouseWas = _mouse;
            _mouse = mouseHeld;
            _buttonsWere = _buttons;
            _buttons = new HashSet<string>(held);
        }

        /// <summary>
        /// Only button 0 is tracked in this stub, so any other button never reads as pressed or
        /// released, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouse && !_mouseWas; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !_mouse && _mouseWas; }
        /// <summary>
        /// A button name that the host never holds just reads false here, whereas Unity throws an
        /// ArgumentException for a button that is not set up.
        /// </summary>
        public static bool GetButton(string name) { return _buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return _buttons.Contains(name) && !_buttonsWere.Contains(name); }
        public static bool GetButtonUp(string name) { return !_buttons.Contains(name) && _buttonsWere.Contains(name); }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    // Strings kept in a file (in the working folder unless the host names another), written on each change, read at first use
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.json";
        static Dictionary<string, string> _prefs;

        internal static void Reset() { _prefs = null; }
        static Dictionary<string, string> Prefs
        {
            get
            {
                if (_prefs == null)
                    _prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return _prefs;
            }
        }
        static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Prefs)); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : string.Empty; }
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
