// Stand-in of the Unity engine: the base of every engine object, written from Unity's documented behaviour.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// A prefab that Resources.Load built is placed in the scene; another object is not copied.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            go?.PlaceInScene();
            return original;
        }

        /// <summary>
        /// The object leaves the scene at the end of the frame; a component is removed from its object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The first component of type T on an active object, enabled or not.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            if (typeof(GameObject) == typeof(T)) return GameObject.scene.FirstOrDefault(g => g.activeInHierarchy) as T;
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return GameObject.scene.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
    }
}
