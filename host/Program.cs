// Stand-in for Unity's player: loads the scene, then runs the commands a person types, one a line.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads one command per line from standard input, echoes it after "&gt; ", runs it through Run and
/// prints any output. An exception thrown by a command is reported as a single "error:" line, and
/// the loop goes on with the next line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Assigned once in Main before the first command is read. Run, Target and Member all read it
    /// and cannot work before it is set.
    /// </summary>
    static Scene scene;

    public static void Main(string[] args)
    {
        // Both the thread default and the current culture are set to invariant. That way
        // float.Parse in touch and drag, and the conversions in Parse and Show, read and print
        // "0.5" with a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The save folder is the first argument, or "save" when there is none, made absolute
        // against the current directory at startup.
        scene = Scene.Load(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        // One second of engine time runs before "ready" is printed, so whatever the scene does in
        // its first second has happened before the first command.
        Engine.RunSeconds(1f);
        Console.WriteLine("ready");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Blank lines, and lines whose first non-space character is #, are skipped without an
            // echo, so command scripts can hold comments.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // Words are split on spaces with empty entries dropped, so "click  BtnPlay" gives two
            // words. Methods run by reflection surface their exceptions wrapped in
            // TargetInvocationException, so the inner exception's message is the one printed.
            try { Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message); }
        }
    }

    static void Run(string[] w)
    {
        // w[0] is the verb; Main never passes an empty array because blank lines are skipped. A
        // missing argument word throws IndexOutOfRangeException, which Main reports as an error
        // line.
        switch (w[0])
        {
            case "call":
            {
                // Only the first two dot parts are used: the object or component name, then the
                // method name.
                string[] path = w[1].Split('.');
                object target = Target(path[0], path[1]);
                MethodInfo method = target.GetType().GetMethod(path[1]);
                ParameterInfo[] ps = method.GetParameters();
                object[] values = new object[ps.Length];
                // Words from w[2] on fill the parameters in order, each converted by Parse to its
                // parameter's type, and parameters with no word take their declared default. For
                // example, "call X.M 3" on M(int a, bool b = true) invokes M(3, true).
                for (int i = 0; i < ps.Length; i++)
                    values[i] = i + 2 < w.Length ? Parse(w[i + 2], ps[i].ParameterType) : ps[i].DefaultValue;
                object result = method.Invoke(target, values);
                // The frame runs after the call and before the result is printed. The next command
                // therefore sees any effect that needs a frame, while the printed value is the one
                // the call returned.
                Engine.Frame();
                if (method.ReturnType != typeof(void)) Console.WriteLine(Show(result));
                break;
            }
            case "set":
            {
                // "set A.b.c v" walks to A.b with Member and assigns c on that owner; with only
                // two parts, as in "set A.b v", the owner is the component Target picks for b. A
                // field is tried before a property of the same name.
                string[] path = w[1].Split('.');
                object owner = Member(path, path.Length - 1);
                string name = path[path.Length - 1];
                FieldInfo f = owner.GetType().GetField(name);
                if (f != null) f.SetValue(owner, Parse(w[2], f.FieldType));
                else
                {
                    PropertyInfo p = owner.GetType().GetProperty(name);
                    if (p == null) throw new ArgumentException("no member " + name);
                    p.SetValue(owner, Parse(w[2], p.PropertyType));
                }
                Engine.Frame();
                break;
            }
            case "get":
            {
                // Unlike set, get follows every part, so "get A.b.c" prints the value of c itself.
                string[] path = w[1].Split('.');
                Console.WriteLine(w[1] + " = " + Show(Member(path, path.Length)));
                break;
            }
            case "click":
            {
                // Find prefers an active object of that name over an inactive one.
                GameObject go = scene.Find(w[1]);
                if (go == null) throw new ArgumentException("no object named " + w[1]);
                UIButton button = go.GetComponent<UIButton>();
                // An inactive object, or one whose UIButton is disabled, gets a message instead of
                // an exception, so a script can probe buttons without raising an error. OnClick
                // goes out by SendMessage, so each component on the object that has that method
                // receives it.
                if (!go.activeInHierarchy || (button != null && !button.isEnabled)) { Console.WriteLine(w[1] + " is not clickable now"); break; }
                go.SendMessage("OnClick");
                Engine.Frame();
                break;
            }
            case "touch":
            {
                Engine.Press(new Vector2(float.Parse(w[1]), float.Parse(w[2])));
                // The press is held for the given number of frames, 1 by default, then released,
                // and one more frame runs.
                Engine.RunFrames(w.Length > 3 ? int.Parse(w[3]) : 1);
                Engine.Release();
                Engine.Frame();
                break;
            }
            case "drag":
            {
                GameObject go = scene.Find(w[1]);
                if (go == null) throw new ArgumentException("no object named " + w[1]);
                Vector2 from = new Vector2(float.Parse(w[2]), float.Parse(w[3])), to = new Vector2(float.Parse(w[4]), float.Parse(w[5]));
                int frames = w.Length > 6 ? int.Parse(w[6]) : 10;
                UICamera.currentTouchID = 0;
                Engine.Frame();
                Engine.Press(from);
                go.SendMessage("OnPress", true);
                Engine.Frame();
                // Step i presses at Lerp(from, to, i / frames). With the default 10 frames the
                // pointer moves a tenth of the way each frame, and the last step lands exactly on
                // the end point. With 0 frames the loop is skipped, and the press is released
                // where it started.
                for (int i = 1; i <= frames; i++)
                {
                    Engine.Press(Vector2.Lerp(from, to, (float)i / frames));
                    Engine.Frame();
                }
                go.SendMessage("OnPress", false);
                Engine.Release();
                Engine.Frame();
                break;
            }
            case "wait":
                Engine.RunSeconds(float.Parse(w[1]));
                break;
            case "show":
                // Labels are listed first, from active objects only, then the screens active in
                // their hierarchy. A screen whose parent is closed is not listed even if it is
                // itself active.
                foreach (UILabel label in scene.Labels()) Console.WriteLine("label " + label.name + ": " + label.text);
                foreach (GameObject screen in scene.screens)
                    if (screen.activeInHierarchy) Console.WriteLine("open " + screen.name);
                break;
            default:
                Console.WriteLine("unknown command: " + w[0] + " (call, set, get, click, touch, drag, wait, show, quit)");
                break;
        }
    }

    /// <summary>A GameObject's name (its first component that has the member), or a component type's
    /// name (the first such component).</summary>
    static object Target(string name, string member)
    {
        // The name is tried as a GameObject name first, and is matched as a component type name
        // only when no object has that name. On an object, components are checked in order for a
        // method, field or property named member, and the first match is used. The GameObject
        // itself is returned only for its own methods or properties.
        GameObject go = scene.Find(name);
        if (go != null)
        {
            foreach (Component c in go.GetComponents<Component>())
                if (c.GetType().GetMethod(member) != null || c.GetType().GetField(member) != null || c.GetType().GetProperty(member) != null) return c;
            if (typeof(GameObject).GetMethod(member) != null || typeof(GameObject).GetProperty(member) != null) return go;
            throw new ArgumentException(name + " has no " + member);
        }
        Component found = scene.FindComponent(name);
        if (found == null) throw new ArgumentException("no object or component named " + name);
        return found;
    }

    /// <summary>Follows target.member.member... for the first count parts of the path.</summary>
    static object Member(string[] path, int count)
    {
        // path[1] is both the member that picks the component in Target and the first member
        // followed. A numeric part indexes into a list, so "ShopManager.shopToys.2.price" goes to
        // ShopManager, its shopToys list, element 2, then that element's price. Fields win over
        // properties of the same name.
        object o = Target(path[0], path[1]);
        for (int i = 1; i < count; i++)
        {
            if (o is IList list && int.TryParse(path[i], out int index)) { o = list[index]; continue; }
            FieldInfo f = o.GetType().GetField(path[i]);
            PropertyInfo p = f == null ? o.GetType().GetProperty(path[i]) : null;
            if (f == null && p == null) throw new ArgumentException("no member " + path[i]);
            o = f != null ? f.GetValue(o) : p.GetValue(o);
        }
        return o;
    }

    /// <summary>
    /// Enum names match without regard to case, and strings pass through unchanged. Anything else
    /// goes through Convert.ChangeType with the invariant culture, so "0.5" becomes a float and
    /// "true" a bool. A type Convert cannot handle throws, and Main reports it.
    /// </summary>
    static object Parse(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static string Show(object value)
    {
        // Unity objects print as their name, or as "null" when the object tests false, which
        // includes destroyed ones. Strings are checked before IEnumerable because a string is
        // itself enumerable.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value is string s) return s;
        if (value is IEnumerable items)
        {
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            // Collections print recursively, so a list of two GameObjects prints as "[Phase1,
            // Phase2]".
            foreach (object item in items) parts.Add(Show(item));
            return "[" + string.Join(", ", parts) + "]";
        }
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
