// Stand-in of the Unity engine, not Unity: objects, components, the frame loop, coroutines and scenes,
// with only the members that the game's scripts call, plus EngineHost, the part that the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return EngineHost.Clone(original, null, original.transform.position);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Places the clone at the parent's position; Unity keeps the original's local position
            // under the parent.
            return EngineHost.Clone(original, parent, parent.position);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation is ignored here, unlike Unity.
            return EngineHost.Clone(original, null, position);
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are removed, and at once; Unity also destroys components and does
            // so at the end of the frame.
            if (obj is GameObject go)
                EngineHost.Remove(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).persistent = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool persistent;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineHost.Add(this);
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            EngineHost.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity; activating only sends Awake
            // to scripts not yet awoken.
            activeSelf = value;
            if (value)
                EngineHost.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            EngineHost.AwakeTree(this);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            // A method name no script has is silently ignored, while Unity by default logs an
            // error when there is no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// worldPositionStays is ignored and position is always world space, so moving a parent
        /// here does not move its children, unlike Unity.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public Transform Find(string childName)
        {
            // Matches direct children by exact name only; Unity's Find also accepts a path such as
            // a/b.
            return children.FirstOrDefault(c => c.name == childName);
        }

        internal override Component Clone()
        {
            Transform copy = (Transform)base.Clone();
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
        internal bool endOfFrame;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Unlike Unity, yielding a Coroutine resumes next frame instead of waiting for it, and
        /// routines keep running on inactive objects, which Unity stops on deactivation; only
        /// leaving the scene ends them here.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(coroutine);
            EngineHost.Step(coroutine);
            return coroutine;
        }

        // Unity calls Awake, Start, Update and the collision messages by name, whatever their access.
        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.GetParameters().Length == args.Length)
                method.Invoke(this, args);
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 1/60 s; Unity's deltaTime varies with the real frame time.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float time;
    }

    // What the host program (Unity's part) drives: the scenes, the frames and the objects in the scene.
    public static class EngineHost
    {
        static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static bool building;
        static int pendingScene = -1;
        internal static int activeScene;
        internal static int frame;
        // The sounds played, in order, for the host to read and clear.
        public static List<AudioSource> played = new List<AudioSource>();

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => o.inScene).ToList(); }
        }

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            pendingScene = -1;
            frame = 0;
            played.Clear();
            Time.time = 0;
            Input.SetMouse(Vector3.zero, false);
        }

        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        internal static void RequestScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        // Loads a scene at once: the old scene's objects go (but those kept with DontDestroyOnLoad),
        // the builder makes the new ones, then every active object is awoken.
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.persistent))
                Remove(go);
            building = true;
            int first = objects.Count;
            scenes[buildIndex]();
            building = false;
            activeScene = buildIndex;
            List<GameObject> loaded = objects.Skip(first).ToList();
            foreach (MonoBehaviour behaviour in loaded.SelectMany(o => o.components).OfType<MonoBehaviour>())
                FillSerializedCollections(behaviour);
            foreach (GameObject go in loaded)
                AwakeTree(go);
        }

        // Unity's serializer never leaves a public list or array of a script null.
        static void FillSerializedCollections(MonoBehaviour behaviour)
        {
            foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(behaviour) != null)
                    continue;
                if (field.FieldType.IsArray)
                    field.SetValue(behaviour, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(behaviour, Activator.CreateInstance(field.FieldType));
            }
        }

        // Keeps an object and its children out of the scene, as a prefab.
        public static GameObject Prefab(GameObject go)
        {
            Remove(go);
            return go;
        }

        public static void RunFrame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                    behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.endOfFrame && frame >= coroutine.frame && Time.time >= coroutine.until)
                    Step(coroutine);
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.endOfFrame).ToList())
                Step(coroutine);
            if (pendingScene >= 0)
            {
                int buildIndex = pendingScene;
                pendingScene = -1;
                LoadScene(buildIndex);
            }
            Input.EndFrame();
        }

        public static void SendCollision(GameObject receiver, GameObject other)
        {
            foreach (MonoBehaviour behaviour in receiver.components.OfType<MonoBehaviour>().ToList())
                behaviour.Call("OnCollisionEnter2D", new Collision2D { gameObject = other });
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.endOfFrame = false;
            if (!coroutine.owner.gameObject.inScene || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.frame = frame + 1;
            coroutine.until = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : 0;
            coroutine.endOfFrame = wait is WaitForEndOfFrame;
        }

        internal static void Add(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static void Remove(GameObject go)
        {
            go.transform.SetParent(null);
            RemoveTree(go);
        }

        static void RemoveTree(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                RemoveTree(child.gameObject);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                if (go.inScene)
                    behaviour.Call("Awake");
            }
            foreach (Transform child in go.transform.children.ToList())
                AwakeTree(child.gameObject);
        }

        // Clones an object with its children and components into the scene, and points the clones' fields
        // that referred to objects inside the original at their clones.
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, clones);
            foreach (Component component in clones.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && clones.ContainsKey(value))
                            field.SetValue(component, clones[value]);
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            AwakeTree(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> clones)
        {
            GameObject copy = new GameObject(original.name, original.activeSelf);
            clones[original] = copy;
            foreach (Component component in original.components)
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                clones[component] = clone;
            }
            copy.transform = copy.GetComponent<Transform>();
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, clones).transform.SetParent(copy.transform);
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = EngineHost.activeScene };
        }
    }
}
