// Stand-in for the Unity engine: objects, components, the scene and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? (object)a == b : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unity also clones the object behind a component and applies the rotation; this stub
            // copies GameObjects only and ignores the rotation.
            GameObject copy = Engine.Copy(original as GameObject, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            Engine.Doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.Components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        internal bool Asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(typeof(Transform));
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            // Unity calls Awake at once when a script is added to an active object; in this stub
            // Awake waits for the next Frame.
            return (T)Add(typeof(T));
        }

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // This includes inactive children, which Unity's GetComponentsInChildren leaves out by
            // default.
            return transform.Tree().SelectMany(t => t.gameObject.Components).OfType<T>().ToArray();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private Transform _parent;
        internal List<Transform> Children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?.Children.Remove(this);
                // Unity keeps the world position when parent is set; this stub keeps
                // localPosition, so the object moves with its new parent.
                _parent = value;
                value?.Children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale and rotation are ignored in this stub, unlike in Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount => Children.Count;

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform FindChild(string childName)
        {
            return Children.FirstOrDefault(c => c.name == childName);
        }

        internal IEnumerable<Transform> Tree()
        {
            return new[] { this }.Concat(Children.SelectMany(c => c.Tree()));
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken;
        internal bool Started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// The host's part: registers a prefab under its name and takes it out of the live scene.
        /// </summary>
        public static void Add(GameObject asset)
        {
            Assets[asset.name] = asset;
            foreach (Transform t in asset.transform.Tree())
            {
                t.gameObject.Asset = true;
            }
        }

        public static Object Load(string path)
        {
            return Assets.GetValueOrDefault(path);
        }

        internal static void Clear()
        {
            Assets.Clear();
        }
    }

    /// <summary>
    /// The host's side of the engine: a new scene and the frame step.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Object> Doomed = new List<Object>();
        static List<(MonoBehaviour Owner, IEnumerator Routine, float Wake)> Routines = new List<(MonoBehaviour, IEnumerator, float)>();

        public static void Clear()
        {
            Objects.Clear();
            Doomed.Clear();
            Routines.Clear();
            Resources.Clear();
            Time.time = 0;
            Application.QuitCalled = false;
        }

        internal static List<GameObject> Live()
        {
            return Objects.Where(g => !g.Asset && g.activeInHierarchy).ToList();
        }

        static List<T> LiveComponents<T>()
        {
            return Live().SelectMany(g => g.Components).OfType<T>().ToList();
        }

        static void Send(Component c, string message, params object[] args)
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour b in LiveComponents<MonoBehaviour>().Where(b => !b.Awoken))
            {
                b.Awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in LiveComponents<MonoBehaviour>().Where(b => !b.Started))
            {
                b.Started = true;
                Send(b, "Start");
            }
            Physics(deltaTime);
            foreach (MonoBehaviour b in LiveComponents<MonoBehaviour>())
            {
                Send(b, "Update");
            }
            // Unity resumes a yield of null in the next frame and stops coroutines when their
            // object is deactivated. Here a routine that yields null from Awake, Start or Update
            // resumes later in the same frame, and an inactive owner's routines still run.
            foreach (var r in Routines.Where(r => !r.Owner || r.Wake <= Time.time).ToList())
            {
                Routines.Remove(r);
                if (r.Owner)
                {
                    Run(r.Owner, r.Routine);
                }
            }
            // Destroyed objects get no OnDisable or OnDestroy message in this stub, unlike in
            // Unity.
            foreach (Object o in Doomed)
            {
                if (o is GameObject g)
                {
                    foreach (Transform t in g.transform.Tree())
                    {
                        Objects.Remove(t.gameObject);
                        t.gameObject.Destroyed = true;
                        t.gameObject.Components.ForEach(c => c.Destroyed = true);
                    }
                }
                else
                {
                    ((Component)o).gameObject.Components.Remove((Component)o);
                    o.Destroyed = true;
                }
            }
            Doomed.Clear();
            Input.Down = null;
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                Routines.Add((owner, routine, Time.time + (wait == null ? 0 : wait.Seconds)));
            }
        }

        /// <summary>
        /// Free bodies fall under gravity and rest on a solid box below that is itself at rest, lowest
        /// first; trigger boxes then report the bodies that started or stopped overlapping them.
        /// </summary>
        static void Physics(float deltaTime)
        {
            List<BoxCollider2D> boxes = LiveComponents<BoxCollider2D>();
            foreach (Rigidbody2D body in LiveComponents<Rigidbody2D>().Where(b => !b.isKinematic && b.constraints != RigidbodyConstraints2D.FreezeAll).OrderBy(b => b.transform.position.y))
            {
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                float bottom = box.Bottom;
                body.velocity.y -= 9.81f * deltaTime;
                body.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0) * deltaTime;
                foreach (BoxCollider2D below in boxes.Where(b => b != box && !b.isTrigger && b.OverlapsX(box) && b.Top <= bottom + 0.001f && b.Top > box.Bottom && (b.GetComponent<Rigidbody2D>()?.velocity.y ?? 0) == 0))
                {
                    body.transform.position += new Vector3(0, below.Top - box.Bottom, 0);
                    body.velocity = new Vector2(0, 0);
                }
            }
            foreach (BoxCollider2D trigger in boxes.Where(b => b.isTrigger))
            {
                List<Collider2D> touching = boxes.Where(b => b != trigger && b.GetComponent<Rigidbody2D>() != null && b.OverlapsX(trigger) && b.Bottom < trigger.Top && trigger.Bottom < b.Top).ToList<Collider2D>();
                foreach (MonoBehaviour b in trigger.gameObject.GetComponents<MonoBehaviour>())
                {
                    // Unity also sends trigger messages to the other collider's object; this stub
                    // tells only the trigger's own scripts.
                    touching.Except(trigger.Touching).ToList().ForEach(c => Send(b, "OnTriggerEnter2D", c));
                    trigger.Touching.Except(touching).ToList().ForEach(c => Send(b, "OnTriggerExit2D", c));
                }
                trigger.Touching = touching;
            }
        }

        /// <summary>
        /// Copies an object with its children and components; public fields are copied as the
        /// engine serialises them, the rest start fresh.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            foreach (Component c in original.Components)
            {
                Component to = c is Transform ? copy.transform : copy.Add(c.GetType());
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Unity deep-copies serialised lists, copies [SerializeField] private fields
                    // and points references inside the copy at the clones. Here each public
                    // field's value is assigned as it is, so lists and references stay shared with
                    // the original.
                    f.SetValue(to, f.GetValue(c));
                }
            }
            foreach (Transform child in original.transform.Children.ToList())
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }
}
