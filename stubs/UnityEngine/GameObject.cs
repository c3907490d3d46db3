// Stand-in of the Unity engine: GameObject, its components, activity and look-ups, written from Unity's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>
        /// Every object of the loaded scene, in creation order.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        /// <summary>
        /// Above zero while Resources.Load builds a prefab: its objects stay out of the scene until Instantiate.
        /// </summary>
        internal static int buildingPrefab;
        /// <summary>
        /// Above zero while a scene is built: Awake waits until the whole scene stands.
        /// </summary>
        internal static int buildingScene;

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }

        /// <summary>
        /// A RectTransform among the types takes the place of the Transform, as in Unity.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (Type t in components.Where(t => t != transformType)) AddComponent(t);
            if (buildingPrefab == 0) PlaceInScene();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) AwakeAll();
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene) PlayerLoop.Awake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Looks at this object and its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// An active object by name; a name with '/' is a path of parent names ending in the object's own.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            return scene.FirstOrDefault(g => g.activeInHierarchy && g.HasPath(path, path.Length - 1));
        }

        bool HasPath(string[] path, int last)
        {
            if (name != path[last]) return false;
            if (last == 0) return true;
            return transform.parent != null && transform.parent.gameObject.HasPath(path, last - 1);
        }

        public static GameObject FindWithTag(string tag)
        {
            return scene.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children)
                foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
        }

        internal void PlaceInScene()
        {
            foreach (GameObject g in Hierarchy().Where(g => !g.inScene).ToList())
            {
                g.inScene = true;
                scene.Add(g);
            }
            AwakeAll();
        }

        void AwakeAll()
        {
            if (!inScene || buildingScene > 0) return;
            foreach (GameObject g in Hierarchy().Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in g.components.ToList()) PlayerLoop.Awake(c);
        }

        internal static void AwakeScene()
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null).ToList()) g.AwakeAll();
        }
    }
}
