// Stand-in of the Unity engine: Component, Behaviour and MonoBehaviour, written from Unity's documented behaviour.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the method of that name, whatever its access, after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Pending { target = this, method = methodName, due = Time.time + time });
        }

        /// <summary>
        /// Drops every pending Invoke of that method on this behaviour.
        /// </summary>
        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(p => p.target == this && p.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
