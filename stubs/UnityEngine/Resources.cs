// Stand-in of the Unity engine: Resources.Load of the prefabs that the host (the example) registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();

        /// <summary>
        /// Host side: the builder makes the prefab's objects, which stay out of the scene until Instantiate.
        /// </summary>
        public static void Register(string path, Func<GameObject> builder)
        {
            prefabs[path] = builder;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!prefabs.TryGetValue(path, out Func<GameObject> builder)) return null;
            GameObject.buildingPrefab++;
            try
            {
                return builder();
            }
            finally
            {
                GameObject.buildingPrefab--;
            }
        }
    }
}
