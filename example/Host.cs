// The start: plays Unity's part. Builds the scene, then reads one user action a line from the
// standard input and runs frames after each, until no coroutine waits (at most 600).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using RuntimeGizmos;

namespace Example
{
    /// <summary>
    /// Host keeps no state of its own: each command line goes through Execute, and most commands
    /// then drive frames through RunFrames, so a command's effects have settled before the next
    /// line is read.
    /// </summary>
    public static class Host
    {
        public static void Main()
        {
            // Start must come first, so the scene exists and has run its first frames before any
            // command names an object in it.
            Start();
            Run(Console.In);
        }

        /// <summary>Points Config at the server named by API_SERVER, builds the scene and runs its first frames.</summary>
        public static void Start()
        {
            string server = Environment.GetEnvironmentVariable("API_SERVER");
            // When the variable is unset or empty, Config keeps its own addresses. A trailing
            // slash is trimmed so that each joined address has a single slash, and MAIN_URL gets
            // the bare server.
            if (!string.IsNullOrEmpty(server))
            {
                server = server.TrimEnd('/');
                Config.API_URL = server + "/api";
                Config.MAIN_URL = server;
                Config.LOGO_URL = server + "/assets/logo.png";
            }
            SceneBuilder.Build();
            // The frames run here let the scene, just activated by Build, start up and finish any
            // waiting coroutines before the first command is read.
            RunFrames();
        }

        public static void Run(TextReader input)
        {
            string line;
            // The quit flag is checked before each read, so no line is read once "quit" has run.
            // End of input also ends the loop.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                // A failing line is reported and the loop goes on to the next one. The inner
                // exception is shown because reflection's Invoke wraps a called method's exception
                // in a TargetInvocationException.
                try { Execute(line); }
                catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
            }
        }

        /// <summary>Runs one frame, then more until no coroutine waits, at most 600.</summary>
        public static void RunFrames(int least = 1)
        {
            // i counts frames. With least 3 and nothing busy, exactly 3 frames run. With least 1
            // and Engine.Busy staying true, the loop stops at 600.
            for (int i = 0; i < 600 && !Engine.QuitRequested && (i < least || Engine.Busy); i++) Engine.RunFrame();
        }

        public static void Execute(string line)
        {
            // Empty entries are dropped, so repeated spaces never make empty words. A blank line
            // does nothing and runs no frames.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // rest rejoins the words from the given index with single spaces, so any run of spaces
            // in a name collapses to one.
            string rest(int from) => string.Join(" ", words.Skip(from));
            switch (words[0])
            {
                // Form: call <object> <Type.Method> [argument words]. A missing object or method
                // word makes the index throw, which Run reports.
                case "call": Call(Named(words[1]), words[2], words.Length > 3 ? rest(3) : null); break;
                // The whole rest of the line is the name, so clicked names may contain spaces.
                case "click": Click(Named(rest(1))); break;
                case "type": Named(words[1]).GetComponent<InputField>().text = rest(2); break;
                case "mouse":
                    // Form: mouse down|up|move <x> <y> [button], with button 0 when omitted. Any
                    // verb but "move" sets the button, pressed only for "down".
                    Input.SetMousePosition(new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0));
                    int button = words.Length > 4 ? int.Parse(words[4]) : 0;
                    if (words[1] != "move") Input.SetMouseButton(button, words[1] == "down");
                    break;
                case "scroll": Input.SetScroll(float.Parse(words[1])); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
                case "size": Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false); break;
                // These cases return early, so they skip the frames at the end: "frames N" runs
                // only its own frames, and "screen", "quit" and unknown lines run none.
                case "frames": RunFrames(int.Parse(words[1])); return;
                case "screen": Console.Write(ScreenText()); return;
                case "quit": Engine.QuitRequested = true; return;
                default: Console.WriteLine("unknown line: " + line); return;
            }
            // Every command that reaches this point runs at least one frame, then more while
            // coroutines wait.
            RunFrames();
        }

        /// <summary>The scene's object of that name, active ones first.</summary>
        public static GameObject Named(string name)
        {
            // OrderBy keeps scene order among equals, so the first active match wins. An inactive
            // one is chosen only when no active object has the name.
            GameObject found = Engine.SceneObjects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
            return found ?? throw new ArgumentException("no object named " + name);
        }

        /// <summary>What a UI event wired in the editor does: one argument, converted to the parameter's type (an object by its name).</summary>
        public static void Call(GameObject target, string componentMethod, string argument)
        {
            // componentMethod has the form "TypeName.Method". Without a dot, parts[1] throws.
            string[] parts = componentMethod.Split('.');
            Component component = target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0])
                ?? throw new ArgumentException(target.name + " has no " + parts[0]);
            int count = argument == null ? 0 : 1;
            // The first instance method of that name, public or not, that can take count
            // arguments. That means required parameters ≤ count ≤ all parameters. Example: with
            // one argument, f(int a, bool b = false) has 1 ≤ 1 ≤ 2, so it is chosen.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Count(p => !p.IsOptional) <= count && m.GetParameters().Length >= count)
                ?? throw new ArgumentException(parts[0] + " has no " + parts[1]);
            // Parameters past count get their declared defaults. For f above, "3" gives the
            // arguments [3, false].
            object[] args = method.GetParameters().Select((p, i) => i < count ? Convert(argument, p.ParameterType) : p.DefaultValue).ToArray();
            object result = method.Invoke(component, args);
            // A method that returns an enumerator is run as a coroutine on its component, so its
            // later steps run in the frames after the command.
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        /// <summary>
        /// Strings pass through unchanged. Enums are parsed by name, ignoring case. Unity objects
        /// are found by name: the GameObject itself, or its component of that type. Anything else
        /// is converted in the invariant culture, so "1.5" becomes 1.5 whatever the system's
        /// culture.
        /// </summary>
        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return type == typeof(GameObject) ? Named(text) : Named(text).GetComponent(type);
            return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A Button's onClick; otherwise the current camera's gizmo selects the object and it gets OnMouseDown.</summary>
        public static void Click(GameObject target)
        {
            Button button = target.GetComponent<Button>();
            // An object with a Button gets only onClick: no gizmo selection and no OnMouseDown.
            if (button != null) { button.onClick.Invoke(); return; }
            // The camera shown by the UIController's CameraController, else the main camera when
            // that object, component or camera is missing.
            Camera cam = GameObject.Find("UIController")?.GetComponent<CameraController>()?.currentCamera ?? Camera.main;
            TransformGizmo gizmo = cam != null ? cam.GetComponent<TransformGizmo>() : null;
            if (gizmo != null)
            {
                // The gizmo's selection is replaced, so afterwards only the clicked object is
                // selected.
                gizmo.ClearTargets();
                gizmo.AddTarget(target.transform);
            }
            // OnMouseDown goes to every component of the clicked object.
            foreach (Component c in target.GetComponents<Component>()) Engine.Call(c, "OnMouseDown");
        }

        /// <summary>Each active Text and InputField with its object's name: what the screen shows.</summary>
        public static string ScreenText()
        {
            var text = new System.Text.StringBuilder();
            // Only objects active in the hierarchy are listed. Field text is bracketed, so an
            // empty field shows as "[]".
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
            {
                foreach (InputField input in go.GetComponents<InputField>()) text.AppendLine(go.name + ": [" + input.text + "]");
                foreach (Text t in go.GetComponents<Text>()) text.AppendLine(go.name + ": " + t.text);
            }
            return text.ToString();
        }
    }
}
