// Stand-in of the Unity engine (the engine itself is not rebuilt): objects, components and the MonoBehaviour lifecycle.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        /// <summary>
        /// Takes effect at once and calls neither OnDisable nor OnDestroy; Unity defers destruction
        /// to the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                g.transform.SetParent(null);
                foreach (GameObject c in g.Tree()) { c.destroyed = true; c.components.ForEach(x => x.destroyed = true); GameObject.all.Remove(c); }
            }
            else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }

        // копия дерева объекта; слушатели, добавленные в кнопки во время игры, не копируются
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, since a component original casts to null;
            // Unity also accepts a component and returns its copy.
            GameObject copy = Copy(original as GameObject, null);
            copy.name = original.name + "(Clone)";
            copy.Wake();
            return copy as T;
        }

        static GameObject Copy(GameObject o, Transform parent)
        {
            GameObject g = new GameObject(o.name) { activeSelf = o.activeSelf };
            g.transform.position = o.transform.position;
            g.transform.localScale = o.transform.localScale;
            g.transform.SetParent(parent);
            foreach (Component c in o.components.Skip(1))
            {
                Component n = (Component)c.MemberwiseClone();
                n.gameObject = g;
                if (n is MonoBehaviour m) { m.awakeCalled = false; m.startCalled = false; }
                if (n is UI.Button b) b.onClick = new Events.UnityEvent();
                g.components.Add(n);
            }
            foreach (Transform t in o.transform.children) Copy(t.gameObject, g.transform);
            return g;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>
        /// Matches the exact name only; Unity reads a name containing '/' as a path.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this).ToList();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour m) m.Enable();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was) Wake();
        }

        // Awake и OnEnable для объекта, ставшего активным, и его активных детей
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList()) m.Enable();
            foreach (Transform t in transform.children.ToList()) t.gameObject.Wake();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            T c = GetComponent<T>();
            foreach (Transform t in transform.children)
                if (c == null && t.gameObject.activeSelf) c = t.GetComponentInChildren<T>();
            return c;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Searches direct children by exact name; Unity also accepts a '/' path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(t => t.gameObject.name == name);

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awakeCalled, startCalled;

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        internal void Enable()
        {
            if (!awakeCalled) { awakeCalled = true; Call("Awake"); }
            if (this) Call("OnEnable");
        }

        /// <summary>
        /// Returns nothing here; Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public void Invoke(string method, float seconds) => Engine.Later(this, method, seconds);
    }
}
