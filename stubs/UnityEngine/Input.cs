// Stand-in of the Unity engine: input that the host (the example) sets, and the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool held, down, up;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static bool anyKey { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>
        /// Host side: a Bluetooth joystick axis.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// Host side: the finger (mouse button 0) is on the screen or not; down and up last one frame.
        /// </summary>
        public static void SetMouseButton(bool pressed)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        internal static void EndFrame()
        {
            down = up = false;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray { screenPoint = pos };
        }
    }
}
