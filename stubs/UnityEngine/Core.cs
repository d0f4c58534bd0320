// Stand-in for the Unity engine (UnityEngine): a plain scene of GameObjects and components with
// Unity's lifecycle, Invoke and coroutines, so that the game's scripts run without the engine.
// Only what the code calls. Engine is the host's part: a fresh scene and its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Copy(original, parent);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            return copy;
        }

        // Copies the object, its children and components; fields that point inside the copied
        // tree are pointed at the copies. The copy wakes once it stands in its place.
        private static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = original.CopyTree(copies);
            foreach (object value in copies.Values)
            {
                if (!(value is Component))
                    continue;
                for (Type type = value.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object fieldValue = field.GetValue(value);
                        Object[] array = fieldValue as Object[];
                        if (array != null)
                        {
                            array = (Object[])array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                array[i] = (Object)CopyOf(array[i], copies);
                            field.SetValue(value, array);
                        }
                        else
                            field.SetValue(value, CopyOf(fieldValue, copies));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static object CopyOf(object value, Dictionary<object, object> copies)
        {
            object copy;
            return value != null && copies.TryGetValue(value, out copy) ? copy : value;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> roots = new List<GameObject>();
        private List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            roots.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
        }

        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string path)
        {
            string[] names = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in roots)
            {
                Transform found = root.name != names[0] ? null : names.Length == 1 ? root.transform : root.transform.Find(names[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Only activation is handled: turning an object off calls no OnDisable, which Unity calls
        /// on its enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy)
                Activate();
        }

        // Awake for scripts that never woke, OnEnable for enabled ones, down the active tree.
        private void Activate()
        {
            foreach (Component component in _components.ToArray())
                component.Activate();
            foreach (Transform child in _transform.children.ToArray())
                if (child.gameObject._activeSelf)
                    child.gameObject.Activate();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy)
                component.Activate();
            return component;
        }

        private void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is Transform)
                _transform = (Transform)component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
                if (component is T)
                    return (T)(object)component;
            return default(T);
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in _components)
                if (component is T)
                    results.Add((T)(object)component);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component component in _components.ToArray())
                if (component is MonoBehaviour)
                    ((MonoBehaviour)component).Call(methodName);
        }

        internal GameObject CopyTree(Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(name);
            copy._components.Clear();
            copy._activeSelf = false;
            copies[this] = copy;
            foreach (Component component in _components)
            {
                Component componentCopy = component.Clone();
                copies[component] = componentCopy;
                copy.Attach(componentCopy);
            }
            copy._transform._parent = null;
            copy._transform.children = new List<Transform>();
            foreach (Transform child in _transform.children)
            {
                GameObject childCopy = child.gameObject.CopyTree(copies);
                childCopy._activeSelf = child.gameObject._activeSelf;
                childCopy._transform.SetParent(copy._transform);
            }
            return copy;
        }

        internal void Collect(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform child in _transform.children)
                child.gameObject.Collect(all);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        internal virtual void Activate() { }

        internal virtual Component Clone()
        {
            // MemberwiseClone copies every field, private ones included, and copies share any
            // referenced lists; Unity's Instantiate copies serialized data, duplicating serialized
            // lists.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled)
                Call("OnEnable");
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }

        // Unity calls its messages by name, private methods included.
        internal void Call(string methodName)
        {
            // A Start that returns IEnumerator is not run as a coroutine here, and an exception
            // leaves Frame at once; Unity runs such a Start as a coroutine and logs message
            // exceptions, going on with other scripts.
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutine coroutine = StartCoroutine(CallAfter(methodName, time));
            coroutine.owner = this;
            coroutine.invoked = methodName;
        }

        public void CancelInvoke(string methodName)
        {
            Coroutine.running.RemoveAll(coroutine => coroutine.owner == this && coroutine.invoked == methodName);
        }

        private IEnumerator CallAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static List<Coroutine> running = new List<Coroutine>();
        private IEnumerator _routine;
        private float _resumeTime;
        internal MonoBehaviour owner;
        internal string invoked;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
            running.Add(this);
        }

        // Runs to the next yield; WaitForSeconds waits in scaled time, anything else a frame.
        internal void Step()
        {
            if (!_routine.MoveNext())
            {
                running.Remove(this);
                return;
            }
            WaitForSeconds wait = _routine.Current as WaitForSeconds;
            // A yielded Coroutine is waited on for one frame only, where Unity waits until it
            // finishes; a routine first run during Start or Update is already due in that frame's
            // StepDue, while Unity resumes yield null next frame.
            _resumeTime = Time.time + (wait == null ? 0 : wait.seconds);
        }

        internal static void StepDue()
        {
            // Coroutines of inactive objects keep stepping here; Unity stops an object's
            // coroutines when it is deactivated.
            foreach (Coroutine coroutine in running.ToArray())
                if (Time.time >= coroutine._resumeTime)
                    coroutine.Step();
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return _parent; } }

        public Vector3 position
        {
            // Parent scale and rotation are not applied; Unity's position includes them.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform parent)
        {
            if (_parent != null)
                _parent.children.Remove(this);
            else
                GameObject.roots.Remove(gameObject);
            // localPosition is kept, so the world position changes; Unity's SetParent(parent)
            // keeps the world position by default.
            _parent = parent;
            if (parent != null)
                parent.children.Add(this);
            else
                GameObject.roots.Add(gameObject);
        }

        // A slash-separated path of child names.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string childName in path.Split('/'))
            {
                found = found.children.Find(child => child.name == childName);
                if (found == null)
                    return null;
            }
            return found;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public void Translate(Vector3 translation)
        {
            localPosition = localPosition + translation;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Both are plain fields, independent of localPosition; in Unity rect is computed and
        /// read-only, and anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition;
        public Rect rect;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Engine
    {
        // An empty scene at time 0: every script of the old one gets OnDestroy.
        public static void Reset()
        {
            foreach (GameObject gameObject in Objects())
                gameObject.SendMessage("OnDestroy");
            GameObject.roots.Clear();
            Coroutine.running.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
        }

        // One frame: Start for scripts new to it (those that a Start adds included), Update for
        // every enabled script in the active tree, then due Invokes and coroutines.
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live;
            bool starting;
            do
            {
                live = Live();
                starting = false;
                foreach (MonoBehaviour script in live)
                    if (!script.started && script.enabled && script.gameObject.activeInHierarchy)
                    {
                        script.started = starting = true;
                        script.Call("Start");
                    }
            } while (starting);
            // No LateUpdate or FixedUpdate is called and fixedDeltaTime goes unused; Unity calls
            // both each frame.
            foreach (MonoBehaviour script in live)
                if (script.enabled && script.gameObject.activeInHierarchy)
                    script.Call("Update");
            Coroutine.StepDue();
        }

        private static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject gameObject in Objects())
                if (gameObject.activeInHierarchy)
                {
                    gameObject.GetComponents(scripts);
                    live.AddRange(scripts);
                }
            return live;
        }

        // Every object of the scene, parents before their children.
        public static List<GameObject> Objects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in GameObject.roots)
                root.Collect(all);
            return all;
        }
    }
}
