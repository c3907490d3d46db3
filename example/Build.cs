using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Makes objects as the editor would: named, under a parent, with components and inspector values.
    /// </summary>
    public static class Build
    {
        public static GameObject Obj(string name, GameObject parent, params Type[] components)
        {
            GameObject g = new GameObject(name, components);
            if (parent != null)
            {
                g.transform.parent = parent.transform;
                g.transform.localPosition = Vector3.zero;
                g.transform.localRotation = Quaternion.identity;
            }
            return g;
        }

        public static GameObject Obj(string name, GameObject parent, Vector3 localPosition, params Type[] components)
        {
            GameObject g = Obj(name, parent, components);
            g.transform.localPosition = localPosition;
            return g;
        }

        public static Text Text(string name, GameObject parent, string text = "")
        {
            Text t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// A blank placeholder clip of a minute, named after the field it fills.
        /// </summary>
        public static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 44100 * 60, 1, 44100, false);
        }

        /// <summary>
        /// Fills every public AudioClip field of the component with a blank clip named after the field.
        /// </summary>
        public static T Clips<T>(T component) where T : Component
        {
            foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
                if (f.FieldType == typeof(AudioClip)) f.SetValue(component, Clip(f.Name));
            return component;
        }

        /// <summary>
        /// A behaviour that the scene holds disabled until a script enables it.
        /// </summary>
        public static T Disabled<T>(GameObject g) where T : Behaviour
        {
            T b = g.AddComponent<T>();
            b.enabled = false;
            return b;
        }

        /// <summary>
        /// A collider that a touch at screen point x, y (within 40 pixels) hits.
        /// </summary>
        public static void Switch(GameObject g, float x, float y)
        {
            Collider c = g.AddComponent<Collider>();
            c.screenMin = new Vector2(x - 40, y - 40);
            c.screenMax = new Vector2(x + 40, y + 40);
        }

        /// <summary>
        /// A screen-space UI element at screen point x, y of the given size.
        /// </summary>
        public static GameObject Rect(string name, GameObject parent, float x, float y, float size)
        {
            GameObject g = Obj(name, parent, typeof(RectTransform));
            g.transform.position = new Vector3(x, y, 0);
            ((RectTransform)g.transform).sizeDelta = new Vector2(size, size);
            return g;
        }

        public static Slider Slider(string name, GameObject parent, float min, float max, Action<float> onChange)
        {
            Slider s = Obj(name, parent, typeof(Slider)).GetComponent<Slider>();
            s.minValue = min;
            s.maxValue = max;
            s.onValueChanged.AddListener(onChange);
            return s;
        }
    }
}
