// Stand-in of the Unity engine: scene loading, with the scenes that the host (the example) registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        static Scene active = new Scene { buildIndex = -1 };
        static int pending = -1;

        /// <summary>
        /// Host side: adds a scene to the build; the builder makes its objects.
        /// </summary>
        public static void Register(string name, Action builder)
        {
            names.Add(name);
            builders.Add(builder);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// The load happens at the start of the next frame; a scene not in the build logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            int index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = index;
        }

        public static void LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            PlayerLoop.Clear();
            active = new Scene { name = names[index], buildIndex = index };
            GameObject.buildingScene++;
            try
            {
                builders[index]();
            }
            finally
            {
                GameObject.buildingScene--;
            }
            GameObject.AwakeScene();
        }
    }
}
