/*
 * Runs one typed command at a time against the running game and returns the result as text.
 * Execute splits the line, checks the word count and dispatches to handlers that load scenes, run
 * PlayerLoop frames, set Input state, move sliders and joysticks, or reach into types by
 * reflection. Exceptions raised by game code are wrapped so they print as "exception:", while bad
 * commands print as "error:". Reflection look-ups try static members first and then fall back to
 * the first component of the type on an active object. The only state kept between calls is the
 * set of pressed joysticks and their scene, so the first stick command sends a pointer-down and
 * later ones send drags until a release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs the typed commands: scene loads, game time, button presses, touches and look-ups.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// DeclaredOnly limits each search to one type, so the loops below walk the base chain
        /// themselves and reach public and non-public members alike.
        /// </summary>
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// The invariant culture keeps "1.5" parsing and printing the same under any system locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // The joysticks held down since their last release, and the scene they were pressed in.
        static readonly HashSet<Component> pressed = new HashSet<Component>();
        /// <summary>
        /// The key is the build index plus the scene name. Loading a different scene clears the
        /// presses, but reloading the same scene keeps them.
        /// </summary>
        static string pressedScene;

        /// <summary>
        /// One command line; the text to print, null for a blank or comment line, never an exception.
        /// </summary>
        public static string Execute(string line)
        {
            // Blank lines, lines of only whitespace and lines starting with "#" return null before
            // any work is done.
            if (line == null || line.Trim().Length == 0 || line.Trim().StartsWith("#")) return null;
            try
            {
                Scenes.Register();
                // The trimmed line is non-empty and starts with a non-space character, so Split
                // yields at least one word and w[0] always exists.
                List<string> w = Split(line);
                string[] rest = w.Skip(1).ToArray();
                switch (w[0])
                {
                    case "load": Need(rest, 1); return Load(rest[0]);
                    // The reply echoes the argument as typed, not as parsed.
                    case "wait": Need(rest, 1); PlayerLoop.Run(Num(rest[0])); return "waited " + rest[0];
                    case "call": Need(rest, 2); return Call(rest[0], rest[1], rest.Skip(2).ToArray());
                    case "slide": Need(rest, 2); return Slide(rest[0], Num(rest[1]));
                    case "stick": Need(rest, 2); return Stick(rest);
                    case "touch": Need(rest, 1); return Touch(rest);
                    case "drag":
                        Need(rest, 2);
                        // drag moves the pointer by an offset from where it is and holds the
                        // button down. From (100, 100), "drag 50 -20" ends at (150, 80).
                        Input.mousePosition += new Vector3(Num(rest[0]), Num(rest[1]), 0);
                        Input.SetMouseButton(true);
                        PlayerLoop.RunFrame();
                        return "drag to " + Format(Input.mousePosition.x) + " " + Format(Input.mousePosition.y);
                    case "release":
                        Input.SetMouseButton(false);
                        PlayerLoop.RunFrame();
                        return "released";
                    case "tilt":
                        Need(rest, 3);
                        // tilt and axis change Input state without running a frame, so the change
                        // is seen at the next command that runs one.
                        Input.acceleration = new Vector3(Num(rest[0]), Num(rest[1]), Num(rest[2]));
                        return "tilt " + string.Join(" ", rest.Take(3));
                    case "axis":
                        Need(rest, 2);
                        Input.SetAxis(rest[0], Num(rest[1]));
                        return "axis " + rest[0] + " " + rest[1];
                    case "show": Need(rest, 1); return Show(rest[0]);
                    case "get": Need(rest, 2); return Get(rest[0], rest[1], rest.Skip(2).ToArray());
                    default: return "error: unknown command '" + w[0] + "'";
                }
            }
            catch (TargetInvocationException e)
            {
                // Invoke and Game both raise this wrapper. The inner exception is reported, which
                // keeps failures in game code apart from the "error:" replies to bad input.
                Exception inner = e.InnerException ?? e;
                return "exception: " + inner.GetType().Name + ": " + inner.Message;
            }
            catch (Exception e)
            {
                // Any other exception lands here, including those from Need, Num, Split and the
                // look-ups.
                return "error: " + e.Message;
            }
        }

        /// <summary>
        /// Words split on spaces; a double-quoted word may hold spaces.
        /// </summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char ch in line.Trim())
            {
                // A quote toggles quoting and starts a word even when nothing follows it, so ""
                // yields an empty word. Quotes inside a word only join text: a"b c"d gives ab cd.
                // Runs of spaces produce no empty words.
                if (ch == '"') { quoted = !quoted; word = word ?? new StringBuilder(); }
                else if (ch == ' ' && !quoted) { if (word != null) words.Add(word.ToString()); word = null; }
                else (word = word ?? new StringBuilder()).Append(ch);
            }
            if (quoted) throw new Exception("unclosed quote");
            if (word != null) words.Add(word.ToString());
            return words;
        }

        /// <summary>
        /// Game code called directly: its exception is reported as a method's would be.
        /// </summary>
        static void Game(Action a)
        {
            // Game code called directly is wrapped so its failure prints the same way as a method
            // reached by reflection.
            try { a(); }
            catch (Exception e) { throw new TargetInvocationException(e); }
        }

        static void Need(string[] args, int count)
        {
            // Only a minimum is checked, so most commands ignore extra words.
            if (args.Length < count) throw new Exception("too few words");
        }

        static float Num(string s)
        {
            // NumberStyles.Float accepts a sign, a decimal point and an exponent, but not
            // thousands separators.
            if (!float.TryParse(s, NumberStyles.Float, Inv, out float f)) throw new Exception("not a number: '" + s + "'");
            return f;
        }

        static string Load(string name)
        {
            // The load takes effect only after a frame runs. If the scene did not load, the old
            // scene is still active and its name differs from the one asked for.
            SceneManager.LoadScene(name);
            PlayerLoop.RunFrame();
            if (SceneManager.GetActiveScene().name != name) return "error: scene '" + name + "' is not in the build";
            return "scene " + SceneManager.GetActiveScene().name;
        }

        static string Call(string typeName, string method, string[] args)
        {
            Type type = FindType(typeName);
            object target = null;
            // Static methods are tried first. Only when none has that name and argument count is
            // an instance method called, on the first active component of the type.
            MethodInfo m = FindMethod(type, method, args.Length, true);
            if (m == null)
            {
                m = FindMethod(type, method, args.Length, false)
                    ?? throw new Exception(typeName + " has no method " + method + " taking " + args.Length + " argument(s)");
                target = FindComponent(type);
            }
            object result = m.Invoke(target, Convert(m.GetParameters(), args));
            // A void method prints "ok", and any other method prints its formatted return value.
            return m.ReturnType == typeof(void) ? "ok" : Format(result);
        }

        static string Slide(string name, float value)
        {
            Slider s = Find(name).GetComponent<Slider>() ?? throw new Exception(name + " has no Slider");
            // The value is set through Game, so an exception in an onValueChanged listener is
            // reported. The Slider clamps to its range: "slide FlapSlider 7" prints FlapSlider =
            // 4.
            Game(() => s.value = value);
            return name + " = " + Format(s.value);
        }

        static string Stick(string[] args)
        {
            string scene = SceneManager.GetActiveScene().buildIndex + " " + SceneManager.GetActiveScene().name;
            if (scene != pressedScene) pressed.Clear();
            pressedScene = scene;

            GameObject g = Find(args[0]);
            // The joystick is the first component on the object that handles pointer-down or drag
            // events.
            Component c = g.GetComponents<Component>().FirstOrDefault(x => x is IPointerDownHandler || x is IDragHandler)
                ?? throw new Exception(args[0] + " has no joystick");
            if (args[1] == "release")
            {
                if (c is IPointerUpHandler up) Game(() => up.OnPointerUp(new PointerEventData()));
                // The component leaves the pressed set, so its next press starts with a
                // pointer-down again.
                pressed.Remove(c);
            }
            else
            {
                Need(args, 3);
                PointerEventData e = new PointerEventData { position = new Vector2(Num(args[1]), Num(args[2])) };
                // HashSet.Add returns true only for the first press since the last release, so the
                // first command sends OnPointerDown and later ones send OnDrag. A component that
                // only handles drags gets OnDrag even on its first press.
                if (pressed.Add(c) && c is IPointerDownHandler down) Game(() => down.OnPointerDown(e));
                else if (c is IDragHandler drag) Game(() => drag.OnDrag(e));
            }
            Joystick j = c as Joystick;
            if (j == null) return args[0] + ": ok";
            // The axes are read after the event, so the reply shows the joystick's new state.
            return args[0] + ": Horizontal " + Format(j.Horizontal) + " Vertical " + Format(j.Vertical);
        }

        static string Touch(string[] args)
        {
            Vector2 p;
            // Two numbers give the point directly. A single name gives the centre of that object's
            // screen box: for the gear lever's 260..340 by 660..740 box, that is (300, 700).
            if (args.Length >= 2)
            {
                p = new Vector2(Num(args[0]), Num(args[1]));
            }
            else
            {
                UnityEngine.Collider col = Find(args[0]).GetComponent<UnityEngine.Collider>() ?? throw new Exception(args[0] + " has no Collider");
                p = (col.screenMin + col.screenMax) / 2f;
            }
            Input.mousePosition = new Vector3(p.x, p.y, 0);
            // The button stays held after the frame runs, and only a release command lifts it.
            Input.SetMouseButton(true);
            PlayerLoop.RunFrame();
            return "touch at " + Format(p.x) + " " + Format(p.y);
        }

        static string Show(string name)
        {
            string[] path = name.Split('/');
            // Inactive objects are searched too. A match whose object is active in the hierarchy
            // is preferred over an inactive one.
            GameObject g = UnityEngine.Object.FindObjectsOfType<Transform>(true)
                .Select(t => t.gameObject)
                .Where(o => HasPath(o, path, path.Length - 1))
                .OrderBy(o => o.activeInHierarchy ? 0 : 1)
                .FirstOrDefault() ?? throw new Exception("no object " + name);
            Text text = g.GetComponent<Text>();
            // A Text prints its string and its colour. Any other object prints its active state
            // and each Behaviour's enabled flag.
            if (text != null) return name + ": \"" + text.text + "\" " + Format(text.color);
            StringBuilder s = new StringBuilder(name + ": active " + g.activeInHierarchy);
            foreach (Behaviour b in g.GetComponents<Behaviour>()) s.Append(" " + b.GetType().Name + " enabled " + b.enabled);
            return s.ToString();
        }

        static bool HasPath(GameObject g, string[] path, int last)
        {
            // The path is matched from its last segment upward. Objects above the first segment
            // are not checked, so "a/b" matches any b whose parent is named a.
            if (g.name != path[last]) return false;
            if (last == 0) return true;
            return g.transform.parent != null && HasPath(g.transform.parent.gameObject, path, last - 1);
        }

        static string Get(string typeName, string path, string[] args)
        {
            Type type = FindType(typeName);
            string[] names = path.Split('.');
            object value;
            // Only the last path segment receives the extra words as method arguments. The first
            // segment is looked up as a static member, then on the type's first active component.
            if (!TryMember(type, null, names[0], names.Length == 1 ? args : null, out value))
            {
                if (!typeof(Component).IsAssignableFrom(type)) throw new Exception(typeName + " has no static member " + names[0]);
                object target = FindComponent(type);
                if (!TryMember(type, target, names[0], names.Length == 1 ? args : null, out value))
                    throw new Exception(typeName + " has no member " + names[0]);
            }
            for (int i = 1; i < names.Length; i++)
            {
                if (value == null) throw new Exception(string.Join(".", names.Take(i)) + " is null");
                // Later segments are resolved on the value's runtime type, not the declared type,
                // with instance look-up because value is non-null.
                if (!TryMember(value.GetType(), value, names[i], i == names.Length - 1 ? args : null, out value))
                    throw new Exception(names[i - 1] + " has no member " + names[i]);
            }
            return typeName + "." + path + " = " + Format(value);
        }

        /// <summary>
        /// A field, property or method (the last segment's, given args) of the target, or static if target is null.
        /// </summary>
        static bool TryMember(Type type, object target, string name, string[] args, out object value)
        {
            // A null target limits the search to static members, and any other target to instance
            // members.
            BindingFlags flags = Declared | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                // Within each type, fields are tried before properties, and indexed properties are
                // skipped. Methods are tried only after the whole base chain has no field or
                // property of that name.
                if (f != null) { value = f.GetValue(target); return true; }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.GetIndexParameters().Length == 0) { value = p.GetValue(target); return true; }
            }
            MethodInfo m = FindMethod(type, name, args?.Length ?? 0, target == null);
            value = m == null ? null : m.Invoke(target, Convert(m.GetParameters(), args ?? new string[0]));
            return m != null;
        }

        static Type FindType(string name)
        {
            // GlobalSettings' assembly is searched before UnityEngine's. The first type whose
            // simple or full name matches wins, so two types with the same simple name resolve to
            // whichever GetTypes lists first.
            foreach (Assembly a in new[] { typeof(GlobalSettings).Assembly, typeof(GameObject).Assembly })
            {
                Type t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) return t;
            }
            throw new Exception("no type " + name);
        }

        static MethodInfo FindMethod(Type type, string name, int count, bool isStatic)
        {
            BindingFlags flags = Declared | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            for (Type t = type; t != null; t = t.BaseType)
            {
                // Methods are matched by name and parameter count only, so among overloads with
                // the same count the first one found is used.
                MethodInfo m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == count);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>
        /// The first component of the type on an active object, enabled or not.
        /// </summary>
        static Component FindComponent(Type type)
        {
            // Passing false excludes inactive objects but still returns components that are
            // disabled.
            return UnityEngine.Object.FindObjectsOfType<Component>(false).FirstOrDefault(type.IsInstanceOfType)
                ?? throw new Exception("no active " + type.Name);
        }

        static GameObject Find(string name)
        {
            // GameObject.Find only sees active objects.
            return GameObject.Find(name) ?? throw new Exception("no active object " + name);
        }

        static object[] Convert(ParameterInfo[] ps, string[] args)
        {
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                // Enum names match without regard to case, strings pass through unchanged, and
                // other types convert under the invariant culture: "3" becomes 3 for an int
                // parameter.
                if (t.IsEnum) values[i] = Enum.Parse(t, args[i], true);
                else if (t == typeof(string)) values[i] = args[i];
                else values[i] = System.Convert.ChangeType(args[i], t, Inv);
            }
            return values;
        }

        static string Format(object v)
        {
            switch (v)
            {
                case null: return "null";
                // Floats show up to three decimals with no trailing zeros: 0.12345 gives 0.123 and
                // 2 gives 2.
                case float f: return f.ToString("0.###", Inv);
                case Color c:
                    // A colour is named only when it exactly equals one of these four, and
                    // otherwise uses Color.ToString.
                    if (c == Color.red) return "red";
                    if (c == Color.green) return "green";
                    if (c == Color.yellow) return "yellow";
                    if (c == Color.white) return "white";
                    return c.ToString();
                case IFormattable x: return x.ToString(null, Inv);
                default: return v.ToString();
            }
        }
    }
}
